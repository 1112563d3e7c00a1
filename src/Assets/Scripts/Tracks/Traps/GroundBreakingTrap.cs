/*
 * One-shot trap that makes the floor under _breakFloor fall and warns the targeted player. Besides
 * normal triggering, DerivedUpdate fires it directly once the lead player is in the final laps and
 * within 200 units of _trackPos. _wasTriggered keeps either path from running twice.
 */
using UnityEngine;

public class GroundBreakingTrap : AbstractTrap
{
    [SerializeField]
    private LetChilderenFall _breakFloor;
    private bool _wasTriggered;
    private GameObject ThisObject;
    [SerializeField]
    private bool DisableInRevrse = true;
    protected override void DerivedTrigger()
    {
        if (_wasTriggered)
        {
            return;
        }
        _breakFloor.MakeThemFall();

        GameObject player = GetTargetPlayer();
        OnShipUI DangerNotifier = null;
        if (player != null)
        {
            DangerNotifier = player.GetComponentInChildren<OnShipUI>();
        }
        if (DangerNotifier != null)
        {
            DangerNotifier.IncomingDanger(ref ThisObject, 8, 200, 50);
        }
        _wasTriggered = true;
    }

    protected override void DerivedStart()
    {
        _canReset = false;
        // Precedence groups this as (DisableInRevrse and reverse track) or DeathRace or Countdown.
        // DeathRace and Countdown races therefore disable the trap even when DisableInRevrse is
        // false.
        if (DisableInRevrse && ObjectManager.Instance.RaceTrackManager.isReverseTrack() || (GameManager.Instance.CurrentRaceType == GameManager.RaceType.DeathRace || GameManager.Instance.CurrentRaceType == GameManager.RaceType.Countdown))
        {
            Disabled = true;
        }
        ThisObject = gameObject;
    }

    // Update is called once per frame
    protected override void DerivedUpdate()
    {
        if (_isTriggered == false && _wasTriggered == false)
        {
            // Example: with NumLaps = 3, the lead player's lap count must exceed 1.
            if (ObjectManager.Instance.RaceTrackManager.GetLaps(ObjectManager.Instance.RaceTrackManager.GetLeadPlayerIndex()) > GameManager.Instance.NumLaps - 2)
            {
                if ((_trackPos.transform.position - ObjectManager.Instance.RaceTrackManager.GetleadPlayer().transform.position).magnitude < 200f)
                {
                    // This path calls DerivedTrigger directly rather than going through the base
                    // class, so _wasTriggered alone prevents a repeat.
                    DerivedTrigger();
                }
            }
        }
    }
}
