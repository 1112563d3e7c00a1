/*
 * One wall of a ForceField. It rests as an invisible trigger, and Trigger shows its mesh and
 * starts a looping sound for the given time. While active, a Player-tagged vehicle without a
 * shield that enters has its respawn point moved to the forward or reverse marker for the current
 * track direction, is killed, and is reported to the parent set through SetParent.
 */
using MEC;
using UnityEngine;


public class ForceFieldTrapObject : MonoBehaviour
{

    private bool _isTriggered;
    private float _timer;
    private Collider coll;
    private MeshRenderer _meshrenderer;
    private int SoundIndex;
    GameObject _thisObject;

    [SerializeField]
    private Transform _respawnPositionForward;
    [SerializeField]
    private Transform _respawnPositionReverse;

    private ForceField _parent;
    // Start is called before the first frame update
    void Start()
    {
        coll = GetComponent<Collider>();
        _meshrenderer = GetComponent<MeshRenderer>();

        coll.isTrigger = true;
        _isTriggered = false;
        _meshrenderer.enabled = false;
        _thisObject = gameObject;
    }

    // Update is called once per frame
    void Update()
    {

        if(_timer > 0)
        {
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                // Trigger never changes isTrigger, so the wall stays passable and acts only
                // through OnTriggerEnter.
                coll.isTrigger = true;
                _meshrenderer.enabled = false;
                _isTriggered = false;
                AudioManager.Instance.StopTrapEffect(SoundIndex);
            }  
        }
    }

    public void Trigger(float time)
    {
        _isTriggered = true;
        _timer = time;
        _meshrenderer.enabled = true;
        SoundIndex = AudioManager.Instance.PlayTrapForceFieldLoop(ref _thisObject);
    }

    void Kill(GameObject player)
    {
        // On a reversed track only the reverse marker is used; if it is missing, the respawn point
        // is left as it is, even when a forward marker exists.
        if(GameSetupScript.Instance.ReverseTrack)
        {
            if (_respawnPositionReverse != null)
            {
                player.GetComponent<VehicleBehaviour>().OverwritingRespawnPosition(_respawnPositionReverse.position, true);
            }
        }
        else if(_respawnPositionForward != null)
        {
            player.GetComponent<VehicleBehaviour>().OverwritingRespawnPosition(_respawnPositionForward.position, true);
        }

        player.GetComponent<PlayerCollision>().KillPlayer(false);
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player") && _isTriggered)
        {
            var vehicule = other.gameObject.GetComponent<VehicleBehaviour>();
            if (vehicule != null)
            {
                if (!vehicule.isShieldOn())
                {
                    Kill(other.gameObject);
                    _parent.TrapHitPlayer(vehicule.GetPLayerID());
                }
            }
        }
    }
    public void SetParent(ForceField parent)
    {
        _parent = parent;
    }
}
