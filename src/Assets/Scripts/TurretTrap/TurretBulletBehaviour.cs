/*
 * A homing rocket fired by TurretTrap. After SetTarget, each unpaused frame sets its speed from
 * the distance to the target and the target's own speed. During the first second it uses
 * VelocityCalculation, and after that a speed fixed once. It also turns toward a point just ahead
 * of the target by at most _torque degrees. It blows up when its lifetime ends, when the target is
 * no longer alive, or on touching a Player-tagged collider, where it damages and slows unshielded
 * ships, shakes every camera and reports the hit. While alive it marks the target's VehicleVisuals
 * as chased, and OnDestroy clears the mark.
 */
using UnityEngine;

public class TurretBulletBehaviour : MonoBehaviour
{
    /// <summary>
    /// This is the start speed; SetRocketSpeed_Torque replaces it.
    /// </summary>
    [SerializeField]
    private float _velocity = 400;
    float _targetvelocity;
    /// <summary>
    /// This is the most the rocket may turn per frame, in degrees, and it is not scaled by frame
    /// time.
    /// </summary>
    [SerializeField]
    private float _torque = 25;
    /// <summary>
    /// This is the lifetime in seconds. TurretTrap uses it as the warning duration.
    /// </summary>
    private float _TTL = 5;
    [SerializeField]
    private GameObject _explosionPS;
    [SerializeField]
    private GameObject _DustPS;
    [SerializeField]
    private GameObject _trails;
    [SerializeField]
    private GameObject _explosionMarkings;
    [SerializeField]
    private GameObject _explosionLight;
    float _timeToLiveTimer;
    GameObject thisObject;
    TurretTrap _turrent;

    bool finalspeed = false;

    [Header("CameraShake")]
    [SerializeField] private float _shakeStrength = 5.0f;
    [SerializeField] private float _shakeRange = 100.0f;

    private float minVelocity = 80; //can be 0 = impossible to shoot backwards
    private float maxVelocity = 1000;

    Transform _target;
    VehicleVisuals _tV;
    VehicleBehaviour _tVB;
    PlayerCollision _tpC;

    private float _projectingpercentage = 0.85f; //how much it will try to chase bevor the last moment
    private Rigidbody _rb;

    private float _rocketDamage = 0.5f;

    private float _velocityChangeSpeed = 1;
    /// <summary>
    /// Counts down from 1 second. The speed is re-planned each frame until the countdown drops
    /// below 0.1.
    /// </summary>
    private float Timer = 1;

    // Start is called before the first frame update
    void Start()
    {

        _rb = GetComponent<Transform>().GetComponent<Rigidbody>();

        thisObject = gameObject;
        // Until SetTarget is called, the rocket keeps this velocity.
        _rb.velocity = this.transform.forward * _velocity;

    }

    // Update is called once per frame
    void Update()
    {
        // Without a target that carries VehicleBehaviour, or while paused, nothing below runs,
        // including the lifetime timer.
        if (_target == null || _rb == null || _tVB == null || GameManager.Instance.GameIsPaused)
        {
            return;
        }

        Timer -= Time.deltaTime;
        // Timer is held at 0.1, so later frames stay in this branch. The final speed is set once
        // as distance/3.5 plus target speed. For example, 350 away with the target at 60 gives 100
        // + 60 = 160, then clamped to at least minVelocity.
        if (Timer < 0.1)
        {
            Timer = 0.1f;
            if (finalspeed == false)
            {
                finalspeed = true;
                _targetvelocity = ((_target.transform.position - this.transform.position).magnitude / 3.5f) + _tVB.GetSpeedVector().magnitude;
                _targetvelocity = Mathf.Clamp(_targetvelocity, minVelocity, 10000);
            }
        }
        else
        {
            // During the first second, the speed is re-planned with the remaining Timer as the
            // travel time.
            _targetvelocity = VelocityCalculation((_target.transform.position - this.transform.position).magnitude, _tVB.GetSpeedVector().magnitude, Timer);
            _targetvelocity = Mathf.Clamp(_targetvelocity, minVelocity, 10000);
        }

        // Speed is applied along the rocket's current forward, so turning bends its path.
        _rb.velocity = this.transform.forward * _targetvelocity;



        // The rocket aims 2 units ahead of the target along the target's forward.
        Quaternion _direction = Quaternion.LookRotation(_target.position + (_target.transform.forward * 2.0f) - transform.position);

        _rb.MoveRotation(Quaternion.RotateTowards(transform.rotation, _direction, _torque));



        _timeToLiveTimer += Time.deltaTime;
        
        // Destroy takes effect after this frame, so the explosion effects below still spawn. The
        // trails are detached so they stay after the rocket is gone.
        if (_timeToLiveTimer > _TTL || _tpC.Alive == false)
        {

            Destroy(this.gameObject);

            GameObject explosionPS = Instantiate(_explosionPS, this.transform.localPosition, this.transform.localRotation);
            explosionPS.GetComponent<ParticleSystem>().Play();
            Instantiate(_explosionLight, this.transform.localPosition, this.transform.localRotation);
            AudioManager.Instance.PlayTrapRocketImpact(ref thisObject);
            _trails.transform.parent = null;
            Destroy(explosionPS, 1.0f);
        }

        if (_tV == null)
        {
            return;
        }

        // This is set every frame while the rocket lives, and OnDestroy clears it.
        _tV.IsChased = true;
    }


    void OnTriggerEnter(Collider other)
    {

        // Trigger contacts are ignored until SetTarget.
        if (_target != null)
        {
     
            // When two rockets touch, each destroys itself with a spark effect.
            if (other.transform.CompareTag("TurretBullet"))
            {
                Destroy(this.gameObject);

                GameObject DestructionSparkles = Instantiate(_explosionPS, this.transform.localPosition, this.transform.localRotation);
                DestructionSparkles.GetComponent<ParticleSystem>().Play();
                Destroy(DestructionSparkles, 1.0f);
            }

            // Any Player-tagged collider detonates the rocket, not only the target. A shield
            // blocks the damage, slowdown and hit report, but not the explosion or camera shake.
            if (other.transform.CompareTag("Player"))
            {
                VehicleBehaviour tempv = other.transform.GetComponent<VehicleBehaviour>();
                if (tempv != null)
                {
                    if (!tempv.isShieldOn())
                    {
                        other.transform.GetComponent<PlayerCollision>().Damage(_rocketDamage);
                        tempv.SlowHit();

                        other.transform.GetComponent<VehicleVisuals>().TriggerExplosion();
                        if (_turrent != null)
                        {
                            _turrent.TrapHitPlayer(tempv.GetPLayerID());
                        }

                    }


                }

                // Every camera is asked to shake, with the blast position and _shakeRange passed
                // to CameraFollow.
                GameObject[] cameras = ObjectManager.Instance.AllPlayerCameras;
                for (int i = 0; i < cameras.Length; i++)
                {
                    if (cameras[i] != null)
                    {
                        cameras[i].GetComponent<CameraFollow>().StartShakePosition(this.transform.position, _shakeStrength, _shakeRange);
                    }
                }
                Destroy(this.gameObject);

                
                // The effects are placed 1.5 units ahead of the hit ship.
                Vector3 offsetForwards = other.transform.position + (other.transform.forward * 1.5f);


                GameObject explosionPS = Instantiate(_explosionPS, offsetForwards, this.transform.localRotation);
                explosionPS.GetComponent<ParticleSystem>().Play();
                Instantiate(_explosionLight, this.transform.localPosition, this.transform.localRotation);
                AudioManager.Instance.PlayTrapRocketImpact(ref thisObject);
                Instantiate(_explosionMarkings, offsetForwards, Quaternion.identity);

                _trails.transform.parent = null;

                Destroy(explosionPS, 1.0f);
            }

        }


    }

    /// <summary>
    /// Any of these components may be null. Without VehicleBehaviour, Update never steers.
    /// </summary>
    public void SetTarget(Transform Target)
    {
        _target = Target;
        _tV = _target.GetComponent<VehicleVisuals>();
        _tVB = _target.GetComponent<VehicleBehaviour>();
        _tpC = _target.GetComponent<PlayerCollision>();
    }

    /// <summary>
    /// Clears the chased flag when the rocket is removed.
    /// </summary>
    private void OnDestroy()
    {
        if (_tV == null)
        {
            return;
        }

        _tV.IsChased = false;
    }

    public void SetRocketSpeed_Torque(float speed, float Torque)
    {
        _targetvelocity = speed;
        _velocity = speed;
        _torque = Torque;
    }

    public float GetMaxTimeToLive()
    {
        return _TTL;
    }

    public void SetTurrent(TurretTrap turrentTrap)
    {
        _turrent = turrentTrap;
    }

    /// <summary>
    /// Returns (distance - endvelocity*t²/2) / (t - t²/2). With distance 100, endvelocity 50 and t
    /// 0.5, that is (100 - 6.25) / 0.375 = 250. For t between 0.1 and 1, as Update passes, the
    /// denominator stays between 0.095 and 0.5. A negative result is clamped by the caller.
    /// </summary>
    public float VelocityCalculation(float distance, float endvelocity, float TravelTime)
    {
        return ((distance) - (endvelocity * Mathf.Pow(TravelTime, 2) * 0.5f)) / ((TravelTime) - (Mathf.Pow(TravelTime, 2) * 0.5f));
    }
}
