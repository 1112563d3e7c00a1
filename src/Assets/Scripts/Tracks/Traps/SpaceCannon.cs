/*
 * One cannon of a space cannon trap. Fire turns on the laser guide, grows the target marker and,
 * after _timeBeforeFire seconds, starts a burst of _nrofShotsToFire beam shots spaced
 * _nextShotTime apart. Each shot is followed _timeOfShot seconds later by a projectile that
 * explodes at the target, with particles there. All timers run in Update and stop while the game
 * is paused. When the laser time ends, the laser goes off, the explosion particles are hidden and
 * the marker shrinks to zero.
 */
using System.Collections;
using UnityEngine;

public class SpaceCannon : MonoBehaviour
{
    [SerializeField]
    private GameObject _spaceProjectile;
    [SerializeField]
    private GameObject _targetPositionObj;
    [SerializeField]
    private GameObject _startPositionObj;
    [SerializeField]
    private LaserSettings _laserSettings;
    [SerializeField]
    private float _timeBeforeFire = 1;
    [SerializeField]
    private float _timeOfShot = 0.5f;
    [SerializeField]
    public GameObject Shot1;

    private float _laserTime;
    private float _timeBeforeShotTimer;
    private float _timeOfShotTimer;

    [SerializeField]
    private float _projectileExplosionRadius = 15;
    [SerializeField]
    private float _projectileExplosionStrengthMultiplyier = 5;

    private ParticleSystem[] _ParticlesExplosion;
    [SerializeField]
    private AnimationCurve _targetScaleEffectCurve;

    [SerializeField, Range(0.01f, 0.5f)]
    private float _scaleSpeedEffect = 1f;

    private float _laserTimer = 2.5f;
    [SerializeField]
    private int _nrofShotsToFire = 3;
    [SerializeField]
    private float _nextShotTime = 0.5f;
    private BeamParam beamParam;
    private SpaceCannonsTrap _trapScript;
    private int _nrShotsFired = 0;

    // Use this for initialization
    void Start()
    {
        if (_laserSettings == null)
        {
            Debug.LogError("SpaceCannon:Laser Not added");
        }
        else
        {
            _laserSettings.Activate(false);
            _laserSettings.Deactivate(false);
        }

        beamParam = GetComponent<BeamParam>();
        // The beam length is the distance from start to target, and each beam lasts _timeOfShot
        // seconds, the same as the delay before its explosion.
        beamParam.Distance = (_targetPositionObj.transform.position - _startPositionObj.transform.position).magnitude;
        beamParam.LifeTime = _timeOfShot;

        // The particles under the target are reused for every explosion: ExplosionFire switches
        // them on and the end of the laser switches them off.
        _ParticlesExplosion = _targetPositionObj.GetComponentsInChildren<ParticleSystem>();
        // The laser stays on for 2.5 seconds plus the length of the burst. With defaults that is
        // 2.5 + 3 * 0.5 = 4 seconds from Fire.
        _laserTimer += _nrofShotsToFire * _nextShotTime;
    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.GameIsPaused)
        {
            return;
        }

        if (_laserTime > 0)
        {
            _laserTime -= Time.deltaTime;
            if (_laserTime <= 0)
            {
                if (_ParticlesExplosion != null)
                {
                    for (int i = 0; i < _ParticlesExplosion.Length; i++)
                    {
                        _ParticlesExplosion[i].gameObject.SetActive(false);
                    }
                }
                _laserSettings.Activate(false);
                // The marker shrinks from half the explosion radius to zero, which is 7.5 with the
                // default radius of 15.
                StartCoroutine(ScaleEffect(Vector3.one * (_projectileExplosionRadius * 0.5f), Vector3.zero));
            }
        }

        if (_timeBeforeShotTimer > 0)
        {
            _timeBeforeShotTimer -= Time.deltaTime;
            if (_timeBeforeShotTimer <= 0)
            {
                _timeOfShotTimer = _timeOfShot;
                VisualFire();
            }
        }

        // This check comes after the pre-shot block, so a shot started this frame has already
        // reset _timeOfShotTimer and gets its first decrement now.
        if (_timeOfShotTimer > 0)
        {
            _timeOfShotTimer -= Time.deltaTime;
            if (_timeOfShotTimer <= 0)
            {
                ExplosionFire();
            }
        }
    }
    /// <summary>
    /// Without a laser assigned, only the burst is scheduled; the laser, marker growth and sound
    /// all need _laserSettings.
    /// </summary>
    public void Fire()
    {
        _timeBeforeShotTimer = _timeBeforeFire;
        if (_laserSettings != null)
        {
            _laserSettings.Activate(true);
            _laserTime = _laserTimer;
            // The marker grows from its current scale to 1.75 times the explosion radius, which is
            // 26.25 with defaults.
            StartCoroutine(ScaleEffect(_targetPositionObj.transform.localScale, Vector3.one * (_projectileExplosionRadius * 1.75f)));

            AudioManager.Instance.PlayTrapLazerForceField(ref _startPositionObj);
        }
    }
    /// <summary>
    /// Spawns one beam aimed at the target with this cannon's BeamParam settings and counts it.
    /// Until the count reaches _nrofShotsToFire it schedules the next shot; then it resets the
    /// count so the next Fire starts a full burst. Trace with 3 shots: Fire at t=0, shots at 1.0,
    /// 1.5 and 2.0.
    /// </summary>
    public void VisualFire()
    {
        GameObject go = Instantiate(Shot1, transform.position, Quaternion.LookRotation((_targetPositionObj.transform.position - transform.position)));
        go.GetComponent<BeamParam>().SetBeamParam(beamParam);
        AudioManager.Instance.PlayTrapLazerFire(ref _targetPositionObj);
        _nrShotsFired++;

        if (_nrShotsFired < _nrofShotsToFire)
        {
            _timeBeforeShotTimer = _nextShotTime;
        }
        else
        {
            _nrShotsFired = 0;
        }
    }
    /// <summary>
    /// Lerps the target's scale along _targetScaleEffectCurve over _scaleSpeedEffect seconds and
    /// holds still while paused. The scale is set before the timer advances, so the last value
    /// applied is the curve sampled just short of 1.
    /// </summary>
    IEnumerator ScaleEffect(Vector3 from, Vector3 to)
    {
        float timer = 0;
        while (timer < _scaleSpeedEffect)
        {
            if (!GameManager.Instance.GameIsPaused)
            {
                _targetPositionObj.transform.localScale = Vector3.Lerp(from, to, _targetScaleEffectCurve.Evaluate(timer / _scaleSpeedEffect));
                timer += Time.deltaTime;
            }
            yield return null;
        }
    }
    /// <summary>
    /// Spawns a projectile at the target and gives it the trap for hit reporting, along with the
    /// explosion radius and strength multiplier. It explodes the projectile at once, then restarts
    /// the target's particles.
    /// </summary>
    public void ExplosionFire()
    {
        GameObject projectileOBJ = Instantiate(_spaceProjectile, _targetPositionObj.transform.position, _targetPositionObj.transform.rotation);
        SpaceProjectile projectile = projectileOBJ.GetComponent<SpaceProjectile>();
        projectile.SetTrapScript(_trapScript);
        projectile.SetExplosionParamteres(_projectileExplosionRadius, _projectileExplosionStrengthMultiplyier);
        projectile.Explode();
        if (_ParticlesExplosion != null)
        {
            for (int i = 0; i < _ParticlesExplosion.Length; i++)
            {
                _ParticlesExplosion[i].gameObject.SetActive(true);
                _ParticlesExplosion[i].Stop();
                _ParticlesExplosion[i].Play();
            }
        }
    }

    public void SetTrapScript(SpaceCannonsTrap trap) { _trapScript = trap; }
}
