/*
 * Controls one block of a stack trap that is blasted loose and later restored. The block hangs
 * kinematic until AddBomb applies an explosion push, registers it as an obstacle and starts a
 * countdown. While the countdown runs, Update adds extra gravity, then dissolves the materials
 * over the last _dissolveTime seconds. At zero, Update puts the block back at its start pose,
 * unregistered, with its dissolve value reset. Collisions with players report hits to the parent
 * CubeStackTrap or, against a shield, push the block off. Early impacts play a box or rock sound.
 */
using UnityEngine;

public partial class StackTrapComponentBehaviour : MonoBehaviour
{
    public Vector3 Gravity;
    public Vector3 StartPosition;
    public Quaternion StartRotation;
    [SerializeField]
    private float _mass;
    private Rigidbody _rigBod;
    private float _timer;
    private float _totalTimeTimer;

    private float _rockImpactSoundTime;

    private bool _started;

    public Transform ThisTransform;

    public GameObject ThisObject;
    private CubeStackTrap _trapScript;

    [SerializeField] private bool isCube;

    private float _dissolveTime;

    private Collider _collider;

    private Material[] _materials;

    /// <summary>
    /// These are defaults only; serialized fields override them.
    /// </summary>
    public StackTrapComponentBehaviour()
    {
        Gravity = new Vector3(0, -40, 0);
        _mass = 1;

        _rockImpactSoundTime = 4;
        isCube = true;

        _dissolveTime = 1;
    }

    void Start()
    {
        // This makes sure a DamageCollider exists on every block.
        if(GetComponent<DamageCollider>() == null)
        {
            gameObject.AddComponent<DamageCollider>();

        }

        if (_rigBod == null)
        {
            // The Rigidbody is created kinematic here, so the block hangs until AddBomb.
            _rigBod = gameObject.AddComponent<Rigidbody>();
            _rigBod.mass = _mass;
            _rigBod.isKinematic = true;
        }

        ThisObject = gameObject;
        ThisTransform = transform;

        StartPosition = ThisTransform.position;
        StartRotation = ThisTransform.rotation;

        // The search runs from the parent upward, so the CubeStackTrap can sit on any ancestor.
        _trapScript = ThisTransform.parent.GetComponentInParent<CubeStackTrap>();

        // Blocks whose grandparent's name contains "Rock" use rock impact sounds instead of box
        // sounds.
        if (ThisTransform.parent.transform.parent.name.Contains("Rock"))
        {
            isCube = false;
        }

        // Renderer.materials returns this renderer's own material instances, so dissolving one
        // block leaves the others unchanged.
        _materials = GetComponent<MeshRenderer>().materials;
        for (int i = 0; i < _materials.Length; i++)
        {
            _materials[i].SetFloat("_DissolveAmount", 1);
            
        }
        _collider = GetComponent<Collider>();
    }

    // Update is called once per frame
    void Update()
    {
        // While the game is paused, the timers and the extra gravity stop.
        if (GameManager.Instance.GameIsPaused)
        {
            return;
        }

        if (_started)
        {
            // Over the last _dissolveTime seconds, the dissolve value follows
            // _timer/_dissolveTime: with _dissolveTime 1 and _timer 0.25 it is 0.25. The block
            // also turns kinematic and a trigger, so it stops moving and pushing things while it
            // fades.
            if(_timer < _dissolveTime && _timer > 0)
            {
                
                for (int i = 0; i < _materials.Length; i++)
                {
                    _materials[i].SetFloat("_DissolveAmount", _timer/_dissolveTime);

                }
                _rigBod.isKinematic = true;
                _collider.isTrigger = true;
            }

            // The reset check runs before the decrement, so the reset happens on the frame after
            // _timer drops to zero or below.
            if (_timer <= 0) //remove the force component from being affected
            {
                
                ThisTransform.position = StartPosition;
                ThisTransform.rotation = StartRotation;
                ObjectManager.Instance.RemoveAnObstacles(ref ThisObject);
                _rigBod.mass = _mass;

                _rigBod.isKinematic = true;

                _started = false;
                _collider.isTrigger = false;

                for (int i = 0; i < _materials.Length; i++)
                {
                    _materials[i].SetFloat("_DissolveAmount", 1);

                }



            }
            else
            {
                _timer -= Time.deltaTime;
            }
        }

        // Forces do not move kinematic bodies, so this gravity acts only between AddBomb and the
        // start of the dissolve.
        if (_rigBod)
        {
            _rigBod.AddForce(Gravity, ForceMode.Acceleration);
        }

    }

    /// <summary>
    /// VelocityChange ignores mass, so blocks at the same distance get the same speed change, and
    /// blocks beyond maxDist are not pushed. The block stays an ObjectManager obstacle until it is
    /// reset removeTime seconds later.
    /// </summary>
    public void AddBomb(Vector3 pos, float maxDist, float force, float removeTime)
    {
        if (_rigBod == null)
        {
            _rigBod = gameObject.AddComponent<Rigidbody>();
            _rigBod.mass = _mass;
        }

        _rigBod.isKinematic = false;
        _rigBod.AddExplosionForce(force, pos, maxDist, 0.0f, ForceMode.VelocityChange);

        _timer = removeTime;

        // This is kept so OnCollisionEnter can compute the elapsed time as _totalTimeTimer -
        // _timer.
        _totalTimeTimer = removeTime;
        _started = true;

        ObjectManager.Instance.AddAnObstacle(ref ThisObject);
    }

    private void OnCollisionStay(Collision collisionInfo)
    {

        // This runs every physics step while touching, so an unshielded player is reported as hit
        // on each step.
        if (collisionInfo.transform.CompareTag("Player")) //check if the player got hit
        {

            VehicleBehaviour player = collisionInfo.other.GetComponent<VehicleBehaviour>();
            if (player != null && !player.isShieldOn())
            {
                _trapScript.TrapHitPlayer(player.GetPLayerID());
            }
            else if (player != null && player.isShieldOn())
            {
                // Scaling the force by mass gives the same push whatever the block's mass. The
                // push is centred on the first contact point, with radius 20.
                _rigBod.AddExplosionForce(10000 * _rigBod.mass, collisionInfo.contacts[0].point, 20);
            }
        }


        

    }

    private void OnCollisionEnter(Collision collisionInfo)
    {
        if (collisionInfo.transform.CompareTag("Player") )
        {
            // The impact sound is attached to the object that carries the player's Rigidbody.
            GameObject parentPlayerGameObject = collisionInfo.rigidbody.gameObject;

            // Sounds play only in the first _rockImpactSoundTime seconds after AddBomb. For
            // example, removeTime 10 and _timer 7.5 give 2.5 seconds elapsed, under 4, so the
            // sound plays. Before any AddBomb both values are 0, so contacts then play sounds too.
            if (_totalTimeTimer - _timer < _rockImpactSoundTime)
            {
                if (isCube)
                {
                    AudioManager.Instance.PlayTrapBoxImpact(ref parentPlayerGameObject);
                }
                else
                {
                    AudioManager.Instance.PlayTrapRockImpact(ref parentPlayerGameObject);

                }
            }

        }
        // Contacts with layer index 21 or higher play the sound at the block itself.
        if (collisionInfo.other.gameObject.layer >= 21)
        {

            if (_totalTimeTimer - _timer < _rockImpactSoundTime)
            {

                if (isCube)
                {
                    AudioManager.Instance.PlayTrapBoxImpact(ref ThisObject);
                }
                else
                {
                    AudioManager.Instance.PlayTrapRockImpact(ref ThisObject);

                }
            }

        }
    }
}
