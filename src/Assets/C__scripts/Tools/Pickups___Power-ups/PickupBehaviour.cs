/*
 * A pickup that registers with ObjectManager on Start and keeps the returned index for online
 * messages. When a player vehicle with a free inventory slot enters, it hides its visual. Update
 * then counts down RespawnTime and shows it again, unless it was disabled permanently.
 */
using UnityEngine;
using UnityEngine.Networking;


public class PickupBehaviour : NetworkBehaviour
{
    [SerializeField]
    private GameObject _comp1;

    private float RespawnTime = 1.0f;
    private float _timer = 0.0f;
    private bool _isAvailable = true;
    private int _onlinePickupIndex = -1;
    private bool _respawnPickup = true;

    void Start()
    {
        PickupBehaviour pickup = this;
        // The index identifies this pickup in the pickup-taken message sent in online mode.
        _onlinePickupIndex = ObjectManager.Instance.AddPickup(ref pickup);
    }

    void Update()
    {
        // The countdown runs only while the pickup is hidden and respawning is still allowed.
        if (!_isAvailable && _respawnPickup == true)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0.0f)
            {                
                _isAvailable = true;
                _comp1.SetActive(true);
            }
        }
    }

    void OnTriggerEnter(Collider hit)
    {
    if (_isAvailable && hit.CompareTag("Player"))
        {
            // Expects the Player-tagged collider's own object to carry a VehicleBehaviour.
            bool pickupByPlayer = hit.GetComponent<VehicleBehaviour>().AddPickup(); //Does player have an empty placeholder in their inventory
            if (pickupByPlayer)
            {
                DisablePickup();

                if (GameSetupScript.Instance.OnlineMode)
                {
                    GameSparksMessages.Instance.MssSendPickupPickedUp(_onlinePickupIndex);
                   
                }
            }
        }
    }

    public void DisablePickup()
    {
        _isAvailable = false;
        // Restarts the countdown, so the pickup reappears one second after each disable.
        _timer = RespawnTime;
        _comp1.SetActive(false);
    }

    /// <summary>
    /// Clearing _respawnPickup stops the Update countdown, so the visual stays hidden for good.
    /// </summary>
    public void DiablePickupPermanent()
    {
        _isAvailable = false;
        this._respawnPickup = false;
        _comp1.SetActive(false);
    }
}
