/*
 * Update does three jobs each frame: it counts down the direction-ignore timer, eases the
 * _shipVisual child's roll toward a lean worked out from the rigidbody velocity, and, while a race
 * runs, records whether the speed reached the achievement threshold and later fell below it.
 * Dissolve runs a single coroutine at a time: each call cancels the running fade, so the new fade
 * starts from the current _dissolveAmount. isDissolved reports the requested end state as soon as
 * Dissolve is called, while isDissolving stays true until the fade ends. Start reads the headlight
 * range, intensity and always-on flag from GameSetupScript.Instance, and SetHeadlightIntensity
 * later scales against that stored intensity.
 */
using System.Collections;
using UnityEngine;

/**
 * class VehicleVisuals
 * The ship's looks: dissolving in and out ("_DissolveAmount" on the ship's materials, 1 visible .. 0 gone), the boost and hit
 * explosion particles, the headlight, the body leaning into the direction it slides (ignored for a while after a respawn)
 * and the speed kept for the "stayed above 400" achievement.
 */
public class VehicleVisuals : MonoBehaviour
{
    /// <summary>
    /// Every material of each renderer gets the dissolve value, and null entries are skipped.
    /// </summary>
    [SerializeField]
    private Renderer[] _shipRenderers;
    [SerializeField]
    private Light _headLight;
    [SerializeField]
    private ParticleSystem _explosion;
    /// <summary>
    /// Each entry is stopped and played again on every boost, so a boost that is already showing
    /// restarts from its beginning.
    /// </summary>
    [SerializeField]
    private ParticleSystem[] _boostParticles;

    [SerializeField]
    [Header("Leaning")]
    private Transform _shipVisual;
    /// <summary>
    /// The roll in degrees reached when the ship slides fully sideways.
    /// </summary>
    [SerializeField]
    private float _maxLeanAngle = 15f;
    /// <summary>
    /// Slerp factor per second; at 60 frames per second, 5 closes about 5/60 ≈ 0.083 of the
    /// remaining gap each frame, and a long frame is clamped to 1.
    /// </summary>
    [SerializeField]
    private float _leanSpeed = 5f;
    /// <summary>
    /// Used when SetDirectionIgnore is given a negative time.
    /// </summary>
    [SerializeField]
    private float _defaultDirectionIgnoreTime = 1f;

    /// <summary>
    /// GetSpeed is multiplied by this before the comparison; with 8, a speed of 50 gives 400 and
    /// reaches the default threshold.
    /// </summary>
    [SerializeField]
    [Header("Achievement")]
    private float _speedMultiplier = 8f;
    [SerializeField]
    private float _minimumAchievementSpeed = 400f;

    public bool IsChased { get; set; }

    private VehicleBehaviour _vehicleBehaviour;
    private Rigidbody _rigBod;
    private Coroutine _dissolveRoutine;
    /// <summary>
    /// Starts at 1 (fully visible); every fade starts from this value.
    /// </summary>
    private float _dissolveAmount = 1;
    /// <summary>
    /// The end state asked for, set at once rather than when the fade finishes.
    /// </summary>
    private bool _isDissolved;
    private bool _isDissolving;
    private float _directionIgnoreTimer;
    private float _headLightIntensity;
    private bool _headLightAlwaysOn;
    /// <summary>
    /// Set once the speed first reaches the threshold; together with the next flag it records
    /// "reached, then dropped".
    /// </summary>
    private bool _reachedMinimumSpeed;
    private bool _wentBelowMinimumSpeed;

    /// <summary>
    /// Components are cached in Awake, so they are set before any other object's Start calls
    /// Dissolve or SetDirectionIgnore.
    /// </summary>
    private void Awake()
    {
        _vehicleBehaviour = GetComponent<VehicleBehaviour>();
        _rigBod = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        if (_headLight != null)
        {
            _headLight.range = GameSetupScript.Instance.HeadLightRange();
            _headLightIntensity = GameSetupScript.Instance.HeadLightIntensity();
            _headLightAlwaysOn = GameSetupScript.Instance.IsHeadLightAlwaysOn();
            // Off unless the level keeps it on; SetHeadlightIntensity turns it up later.
            _headLight.intensity = _headLightAlwaysOn ? _headLightIntensity : 0;
        }
    }

    private void Update()
    {
        if (_directionIgnoreTimer > 0)
        {
            _directionIgnoreTimer -= Time.deltaTime;
        }

        if (_shipVisual != null && _rigBod != null)
        {
            float targetRoll = 0;
            // Below 1 unit per second no lean is computed, so targetRoll stays 0 and the body
            // rights itself; during the ignore window it also rights itself.
            if (_directionIgnoreTimer <= 0 && _rigBod.velocity.magnitude > 1f)
            {
                // The dot product of the velocity direction with the ship's right axis lies
                // between -1 and 1; moving at 45° toward the right gives about 0.707, so the roll
                // is about -10.6° with a 15° maximum.
                targetRoll = -Vector3.Dot(_rigBod.velocity.normalized, transform.right) * _maxLeanAngle;
            }
            _shipVisual.localRotation = Quaternion.Slerp(_shipVisual.localRotation, Quaternion.Euler(0, 0, targetRoll), Mathf.Clamp01(_leanSpeed * Time.deltaTime));
        }

        // Speed only counts while the race runs, is not paused, and this ship has not finished.
        if (_vehicleBehaviour != null && GameManager.Instance.GameIsStarted && !GameManager.Instance.GameIsPaused && !_vehicleBehaviour.HasFinished())
        {
            float speed = _vehicleBehaviour.GetSpeed() * _speedMultiplier;
            if (speed >= _minimumAchievementSpeed)
            {
                _reachedMinimumSpeed = true;
            }
            else if (_reachedMinimumSpeed)
            {
                _wentBelowMinimumSpeed = true;
            }
        }
    }

    /// <summary>
    /// Dissolves the ship away (true) or back in (false) over time seconds, after delay seconds.
    /// </summary>
    public void Dissolve(bool dissolve, float time = 0.5f, float delay = 0f)
    {
        // Stopping the old fade keeps two coroutines from writing the dissolve amount at the same
        // time.
        if (_dissolveRoutine != null)
        {
            StopCoroutine(_dissolveRoutine);
        }
        _isDissolved = dissolve;
        _isDissolving = true;
        // The target is 0 when dissolving away and 1 when coming back in.
        _dissolveRoutine = StartCoroutine(DissolveOverTime(dissolve ? 0 : 1, time, delay));
    }

    private IEnumerator DissolveOverTime(float target, float time, float delay)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        // Starting from the current amount keeps an interrupted fade smooth; if a fade stopped at
        // 0.4, fading back in goes 0.4 → 1 over the new time.
        float start = _dissolveAmount;
        float timer = 0;
        // With a time of 0 or less the loop is skipped and the amount jumps straight to the
        // target.
        while (timer < time)
        {
            timer += Time.deltaTime;
            SetDissolveAmount(Mathf.Lerp(start, target, Mathf.Clamp01(timer / time)));
            yield return null;
        }
        // Setting the target once more guarantees the exact end value, even when the loop never
        // ran.
        SetDissolveAmount(target);
        _isDissolving = false;
        _dissolveRoutine = null;
    }

    private void SetDissolveAmount(float amount)
    {
        _dissolveAmount = amount;
        if (_shipRenderers == null)
        {
            return;
        }
        for (int i = 0; i < _shipRenderers.Length; i++)
        {
            if (_shipRenderers[i] == null)
            {
                continue;
            }
            foreach (Material material in _shipRenderers[i].materials)
            {
                material.SetFloat("_DissolveAmount", amount);
            }
        }
    }

    public bool isDissolved()
    {
        return _isDissolved;
    }

    public bool isDissolving()
    {
        return _isDissolving;
    }

    public void BoostEffect()
    {
        if (_boostParticles == null)
        {
            return;
        }
        for (int i = 0; i < _boostParticles.Length; i++)
        {
            // Calling Stop before Play restarts a system that is still playing.
            _boostParticles[i].Stop();
            _boostParticles[i].Play();
        }
    }

    public void TriggerExplosion()
    {
        if (_explosion != null)
        {
            _explosion.Stop();
            _explosion.Play();
        }
    }

    public Light GetHeadLight()
    {
        return _headLight;
    }

    /// <summary>
    /// Headlight at percentage of the level's intensity (tunnels); a level with the headlight always on keeps it full.
    /// </summary>
    public void SetHeadlightIntensity(float percentage)
    {
        // On a level with the headlight always on, scaling is ignored and the light keeps its full
        // intensity.
        if (_headLight == null || _headLightAlwaysOn)
        {
            return;
        }
        // For example, a level intensity of 2 at a percentage of 0.5 gives 1.
        _headLight.intensity = _headLightIntensity * percentage;
    }

    /// <summary>
    /// The body stops leaning into the direction it moves for time seconds (after a respawn the old motion means nothing).
    /// </summary>
    public void SetDirectionIgnore(float time = -1f)
    {
        // A negative time uses the default; a time of 0 leaves the timer at 0, so leaning resumes
        // on the next frame.
        _directionIgnoreTimer = time < 0 ? _defaultDirectionIgnoreTime : time;
        if (_shipVisual != null)
        {
            // The body is snapped upright so the lean eases in from neutral once the timer runs
            // out.
            _shipVisual.localRotation = Quaternion.identity;
        }
    }

    public bool HasGoneBelowMinimumAchievementSpeed()
    {
        // Returns false only when the threshold was reached and the speed never dropped below it
        // afterwards; a race that never reached it counts as having gone below.
        return !_reachedMinimumSpeed || _wentBelowMinimumSpeed;
    }
}
