/*
 * A fire trap that shows PsOnActivate and plays its sound for seven seconds after a trigger,
 * pushing vehicles through StartStrafeRoll along Dir. While _isTriggered is set, each physics step
 * that a Player-tagged vehicle without a shield spends inside the trigger reports a hit and
 * applies a push. Leaving the trigger gives one more push if DurationOnExit is above zero. When
 * the timer runs out, Update clears the flag, hides the effect and stops the sound.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MEC;
public class EngineFireTrap : AbstractTrap
{
    public GameObject PsOnActivate;

    float _timer;
    [Range(0.01f, 10)]
    public float Intensity = 0.1f;

    public float DurationOnExit = 1f;

    float _activeTime = 7f;

    private int SoundIndex = -1;

    private void OnTriggerStay(Collider other)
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
                        // TrapHitPlayer runs on every OnTriggerStay step, not once per entry.
                        TrapHitPlayer(vehicule.GetPLayerID());
                        AppliedEffect(vehicule);
                    }
                }
            }
        }
    }

    private void OnTriggerExit(Collider other)
    {
        if (_isTriggered)
        {
            if (DurationOnExit > 0)
            {
                if (other.CompareTag("Player"))
                {
                    var vehicule = other.GetComponent<VehicleBehaviour>();
                    if (vehicule != null)
                    {
                        if (!vehicule.isShieldOn())
                        {
                            AppliedEffect(vehicule);
                        }
                    }
                }
            }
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
                PsOnActivate.SetActive(false);
                AudioManager.Instance.StopTrapEffect(SoundIndex);
            }
        }
    }
    [ContextMenu("Toggle Trap")]
    protected override void DerivedTrigger()
    {
        _timer = _activeTime;
        PsOnActivate.SetActive(true);

        SoundIndex = AudioManager.Instance.PlayTrapEngineTrap(ref PsOnActivate);

        GameObject targetObj = GetTargetPlayer();
        // A target player is needed here, because targetObj is used without a check.
        OnShipUI playerOnship = targetObj.GetComponentInChildren<OnShipUI>();
        if (playerOnship != null)
            playerOnship.IncomingDanger(ref PsOnActivate, _timer);
    }


    void AppliedEffect(VehicleBehaviour vehicule)
    {
        // Every push uses the same fixed arguments, so the total effect depends on Intensity and
        // on how many physics steps the vehicle stays inside.
        vehicule.StartStrafeRoll(false, 0.01f, false, true, Dir, Intensity);
    }

    IEnumerator AppliedEffectWithDuration(VehicleBehaviour vehicule)
    {
        float timer = 0;
        while (timer < DurationOnExit)
        {
            if (!GameManager.Instance.GameIsPaused)
            {
                timer += Time.deltaTime;
                vehicule.StartStrafeRoll(false, 0.01f, false,true, Dir, Intensity);
            }

            yield return null;
        }
    }

    void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // In the editor, draws Dir times 2 from the trap as a red line ending in a sphere, to show
        // the push direction.
        Gizmos.DrawLine(transform.position, transform.position + Dir * 2);
        Gizmos.DrawWireSphere(transform.position+ Dir * 2, 0.5f);

    }
}
