/*
 * A trap that starts disabled and enables itself once the lead player's lap count passes half the
 * race. When it fires, it warns the targeted player's ship UI and restarts a timeline that plays
 * the falling tree with its sound. It overrides the DerivedStart, DerivedUpdate and DerivedTrigger
 * hooks of AbstractTrap.
 */
using UnityEngine;
using UnityEngine.Playables;

/**
 * class TreeTrap
 * The trap that activates Tree falling(precise timeline)
 */
public class TreeTrap : AbstractTrap
{
    private float _timer = 0;
    private GameObject thisPositionObject;
    private GameObject thisObject;


    [SerializeField] private PlayableDirector _trapDirectorsList;
    [SerializeField] private float _activeTime = 8;

    protected override void DerivedStart()
    {
        base.DerivedStart();
        thisPositionObject = _trackPos.gameObject;
        thisObject = base.gameObject;
        Disabled = true;
    }

    protected override void DerivedUpdate()
    {
        // One is added to the lead player's lap count and compared against half of NumLaps as a
        // float. With NumLaps 3 the bar is 1.5, so a count of 1 (1 + 1 = 2) enables the trap while
        // 0 does not.
        if(ObjectManager.Instance.RaceTrackManager.GetLaps(ObjectManager.Instance.RaceTrackManager.GetLeadPlayerIndex()) + 1 > GameManager.Instance.NumLaps / 2f)
        {
            Disabled = false;
        }
    }

    protected override void DerivedTrigger()
    {
        _timer = _activeTime;
        var targetPlayer = GetTargetPlayer();

        //Show warning for targeted player
        if (targetPlayer != null)
        {
            var ui = targetPlayer.GetComponentInChildren<OnShipUI>();
            if (ui != null)
            {
                // The warning lasts the full active time. The position object is passed by ref,
                // which needs a variable, hence the cached field.
                ui.IncomingDanger(ref thisPositionObject, _timer, 200, 50, false, true);
            }
        }

        // Stopping before Play makes a repeated trigger restart the timeline from its start rather
        // than continue a fall already running.
        _trapDirectorsList.Stop();
        _trapDirectorsList.Play();

        AudioManager.Instance.PlayTrapTreeFalling(ref thisObject);

    }




}
