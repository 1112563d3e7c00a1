/*
 * An EMP field. A trigger switches on PsOnActivate, scales it from zero up to endScale over
 * SpawnSpeed seconds, starts a sound and warns the targeted player. After 4.5 seconds, Update
 * shrinks the field and disarms it. A Player-tagged vehicle without a shield that enters while the
 * field is armed is reported as hit, gets a broken engine, and has its braking driven by
 * CurveEffect for 4.5 seconds of unpaused time. The road side is flipped at start on a reversed
 * track.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class EmpTrap : AbstractTrap
{
    [SerializeField]
    private float SpawnSpeed;
    [SerializeField]
    [Range(0f, 1f)]
    private float Intensity = 0.5f;

    public AnimationCurve CurveEffect;
    public AnimationCurve CurveScale;

    public GameObject PsOnActivate;
    public GameObject PsOnTriggerEnter;

    float _timerEffect;
    float _timer;
    float _activeTime = 4.5f;
    [SerializeField]
    bool _isOnLeftSidOfTheRoad = true;

    [SerializeField]
    private float endScale;

    private int SoundIndex = -1;

    protected override void DerivedStart()
    {
        if (GameSetupScript.Instance.ReverseTrack)
        {
            _isOnLeftSidOfTheRoad = !_isOnLeftSidOfTheRoad;
        }
    }

    protected override void DerivedUpdate()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _isTriggered = false;
                // Shrinks from whatever scale the field has now, which may already be smaller
                // after a hit.
                StartCoroutine(LerpScale(PsOnActivate.transform.localScale, Vector3.zero));
                AudioManager.Instance.StopTrapEffect(SoundIndex);
            }
        }
    }
    IEnumerator EmpEffect(VehicleControl vehicleControl)
    {
        var vehicleBehaviour = vehicleControl.GetComponent<VehicleBehaviour>();
        vehicleBehaviour.SetEngineBroken(4f, _isOnLeftSidOfTheRoad);
        vehicleBehaviour.setActiveElectricParticle(true);

        // A hit starts shrinking the field from endScale to zero at once, while the field stays
        // armed until _timer runs out.
        StartCoroutine(LerpScale(Vector3.one * endScale, Vector3.zero));

        float timerEffect = 0;

        if (PsOnTriggerEnter != null)
        {
            PsOnTriggerEnter.SetActive(true);
        }

        //Timing
        while (timerEffect < _activeTime)
        {
            if (GameManager.Instance.GameIsPaused)
            {
                yield return null;
                continue;
            }

            timerEffect += Time.deltaTime;

            // Lerp(0, 1, x) returns x clamped to the range 0 to 1, so braking is the curve read at
            // the elapsed fraction; at 2.25 of 4.5 seconds the curve is read at 0.5.
            vehicleBehaviour.OverwriteBreakingPercentage(Mathf.Lerp(0, 1, CurveEffect.Evaluate(timerEffect / _activeTime)));

            yield return null;
        }

        vehicleBehaviour.setActiveElectricParticle(false);
    }
    [ContextMenu("Toggle Trap")]
    protected override void DerivedTrigger()
    {
        _isTriggered = true;
        if (PsOnActivate != null)
        {
            PsOnActivate.SetActive(true);

        }
        _timer = _activeTime;
        StartCoroutine(LerpScale(Vector3.zero, Vector3.one * endScale));
        SoundIndex = AudioManager.Instance.PlayTrapEMPForceField(ref PsOnActivate);

        GameObject targetObj = GetTargetPlayer();
        OnShipUI playerOnship = null;
        if (targetObj != null)
        {
            playerOnship = targetObj.GetComponentInChildren<OnShipUI>();
        }

        if (playerOnship != null)
        {
            playerOnship.IncomingDanger(ref PsOnActivate, _timer);
        }
    }

    public IEnumerator LerpScale(Vector3 from, Vector3 to)
    {

        // Without PsOnActivate the coroutine ends at once.
        if (PsOnActivate != null)
        {
            float t = 0;
            // The loop runs while t <= SpawnSpeed, so the final frame reads the curve slightly
            // past 1. Vector3.Lerp clamps its factor, so the scale stays between from and to
            // whatever the curve returns.
            while (t <= SpawnSpeed)
            {
                if (GameManager.Instance.GameIsPaused)
                {
                    yield return null;
                }
                t += Time.deltaTime;
                PsOnActivate.transform.localScale = Vector3.Lerp(from, to, CurveScale.Evaluate(t / SpawnSpeed));
                yield return null;
            }
        }
    }
    private void OnTriggerEnter(Collider other)
    {
        if (_isTriggered)
        {
            if (other.CompareTag("Player"))
            {
                var vehicule = other.GetComponent<VehicleBehaviour>();
                if (vehicule != null)
                {
                    if (!vehicule.isShieldOn())
                    {
                        TrapHitPlayer(vehicule.GetPLayerID());
                        StartCoroutine(EmpEffect(other.GetComponent<VehicleControl>()));
                        AudioManager.Instance.PlayTrapEMPImpact(vehicule.GetPLayerID());
                        AudioManager.Instance.StopTrapEffect(SoundIndex);
                    }
                }
            }
        }
    }
}
