/*
 * Runs one ice vent of an icing trap. Activate turns the steam particles and the looping steam
 * sound on or off. While the vent is on, the first unshielded player vehicle to enter its trigger
 * is reported to the linked IcingTrap, loses friction and gets a screen effect for _freezeTime
 * seconds, and takes high damage. OnTriggerEnter does nothing while _icingTrap is null, so
 * SetIcingTrap must be called before any hit can count.
 */
using UnityEngine;

public class FreezePlayer : MonoBehaviour
{
    private GameObject _iceTrap;
    private bool _Active = false;
    private IcingTrap _icingTrap;
    [SerializeField]
    private float _freezeTime = 4.5f;
    [SerializeField]
    private ParticleSystem IceSteamCloud;
    /// <summary>
    /// Holds the index of the steam sound returned by the audio manager, so Activate(false) can
    /// stop that same sound. It stays -1 until the first Activate(true).
    /// </summary>
    private int SoundIndex = -1;
    private float _timer;
    private GameObject thisObject;
    // Use this for initialization
    void Start()
    {
        thisObject = gameObject;
        IceSteamCloud.Stop();
        _iceTrap = IceSteamCloud.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {

        if ((other.CompareTag("Player")) && _Active)
        {
            VehicleBehaviour vehicle = other.GetComponent<VehicleBehaviour>();
            if (_icingTrap != null && vehicle != null && !vehicle.isShieldOn())
            {
                _icingTrap.TrapHitPlayer(vehicle.GetPLayerID());
                AudioManager.Instance.PlayTrapIceImpact(ref thisObject);
                vehicle.SetNoFriction(_freezeTime, true);
                vehicle.EnableScreenSpaceEffect(_freezeTime);
                other.gameObject.GetComponent<PlayerCollision>().HighDamagePlayer();
                // Clearing the flag limits each activation to one hit, although the steam keeps
                // playing until Activate(false).
                _Active = false;
            }
        }
    }
    public void Activate(bool activate)
    {
        _Active = activate;
        if (!activate)
        {
            IceSteamCloud.Stop();
            AudioManager.Instance.StopTrapEffect(SoundIndex);
        }
        else
        {
            IceSteamCloud.Clear();
            IceSteamCloud.Play();
            SoundIndex = AudioManager.Instance.PlayTrapIceSteam(ref _iceTrap);
        }
    }
    public void SetIcingTrap(IcingTrap icingTrap) { _icingTrap = icingTrap; }
}
