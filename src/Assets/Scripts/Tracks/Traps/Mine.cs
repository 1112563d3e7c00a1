/*
 * Handles one mine of a minefield. Activate shows the mine mesh at this object's position for a
 * given time, after which Update hides it at the position captured in Start. While the mine is
 * shown and not cooling down, anything entering the sphere trigger sets it off. An unshielded
 * player vehicle is pushed sideways, rolled, damaged, vibrated and reported to the linked
 * MineFieldTrap. In every case the mesh hides, an explosion light, sound and particles play, and
 * the mine stays inert for as long as it was activated.
 */
using UnityEngine;

public partial class Mine : MonoBehaviour
{
    private Vector3 _hiddenPositionMine;
    [SerializeField]
    private float _forceStrength = 150.0f;
    private float ColliderSize;

    private float _time;
    private float _timer;

    private bool _activated = false;
    private bool _enabled = true;

    [SerializeField]
    private GameObject _explosionLight;
    private float _coolDownTimer;
    private float _explosionDamage = 0.55f;


    [SerializeField, Header("CameraShake")]
    private float _shakeStrength = 5.0f;

    [SerializeField]
    private float _shakeRange = 100.0f;
    private Rigidbody _rigidBody;

    [SerializeField]
    private ParticleSystem _particleSystem;

    [SerializeField]
    private GameObject MineMesh;
    private MineFieldTrap _mineFieldTrap;

    // Use this for initialization
    void Start()
    {
        ColliderSize = GetComponent<SphereCollider>().radius;
        _rigidBody = GetComponent<Rigidbody>();
        // The mesh's start position is where Retract puts it back.
        _hiddenPositionMine = MineMesh.transform.position;
    }

    // Update is called once per frame
    void Update()
    {

        if (_activated)
        {
            _timer += Time.deltaTime;
            if (_timer > _time)
            {
                _activated = false;
                Retract();
            }
        }
        // The cooldown runs separately from the activation timer. Activate does not touch
        // _enabled, so a mine that exploded stays inert until _coolDownTimer reaches zero.
        if (!_enabled)
        {
            _coolDownTimer -= Time.deltaTime;
            if (_coolDownTimer <= 0)
            {
                _enabled = true;
            }
        }
    }
    public void Activate(float time)
    {
        _timer = 0;
        _time = time;
        _activated = true;
        Setup();
    }

    private void Setup()
    {
        MineMesh.transform.position = transform.position;
        MineMesh.SetActive(true);
    }

    private void Retract()
    {
        MineMesh.transform.position = _hiddenPositionMine;
        MineMesh.SetActive(false);
    }

    void OnTriggerEnter(Collider collider)
    {
        if (!_activated || !_enabled)
        {
            return;
        }

        if (collider.gameObject.CompareTag("Player"))
        {
            VehicleBehaviour vehicle = collider.gameObject.GetComponent<VehicleBehaviour>();
            if (vehicle != null && !vehicle.isShieldOn())
            {
                Vector3 forceDirection = collider.transform.position - transform.position;
                Rigidbody rgdBody = collider.gameObject.GetComponent<Rigidbody>();

                // The push is the vehicle's offset from the mine with its part along the vehicle's
                // up axis removed. It is scaled to _forceStrength and applied as an instant
                // velocity change.
                Vector3 forceToAdd = Vector3.ProjectOnPlane(forceDirection, collider.transform.up).normalized * _forceStrength;

                // The push is applied at the point on the mine's sphere that faces the vehicle.
                // Example: for a radius 2 mine at the origin and a vehicle at (3, 0, 4), that
                // point is (1.2, 0, 1.6).
                rgdBody.AddForceAtPosition(forceToAdd, forceDirection.normalized * ColliderSize + transform.position, ForceMode.VelocityChange);
                vehicle.StartStrafeRoll(true, 0.5f, false, true, forceDirection);

                collider.gameObject.GetComponent<PlayerCollision>().Damage(_explosionDamage);
                _mineFieldTrap.TrapHitPlayer(vehicle.GetPLayerID());

                if (collider.gameObject.GetComponent<VehicleControl>() != null)
                {
                    collider.gameObject.GetComponent<VehicleControl>().SetControllerVibration(1.0f, 1.0f);
                }
                else
                {
                    Debug.LogError("[Mines] vehiclecontrol==null");
                }
            }
        }

        // These steps run for any collider that reaches this point, not only for unshielded
        // players.
        MineMesh.SetActive(false);
        Instantiate(_explosionLight, MineMesh.transform.position, MineMesh.transform.rotation);
        AudioManager.Instance.PlayTrapMineExplosion(ref MineMesh);
        _enabled = false;
        // With the 5-second activation from MineFieldTrap, a mine stays inert for 5 seconds after
        // it explodes.
        _coolDownTimer = _time;

        _particleSystem.Play();

    }

    public void SetMineFieldTrap(MineFieldTrap mineFieldTrap) { _mineFieldTrap = mineFieldTrap; }
}
