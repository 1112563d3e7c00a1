/*
 * Fires a group of SquashTrapPart pieces with staggered delays. At start each listed part is
 * linked to this trap. On trigger, each part gets its own offset and the shared _activeTime, and
 * the targeted player is warned. _timer keeps _isTriggered set until it runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Each inspector entry gives how long a part waits after the trigger and which part it is.
/// </summary>
[System.Serializable]
public class TrapPart
{
    public float _timeoffset;
    public SquashTrapPart _trapPartScript;
}

public class SquashingTrap : AbstractTrap
{
    public List<TrapPart> _trapList;
    private float _timer;
    private GameObject _thisObject;
    private GameObject thisPositionObject;

    [SerializeField] private float _activeTime = 8.0f;

    private int SoundIndex = -1;

    protected override void DerivedStart()
    {
        base.DerivedStart();
        // Danger warnings point at the object of _trackPos rather than at this trap's own object.
        thisPositionObject = _trackPos.gameObject;
        _thisObject = gameObject;
        
        for (int i = 0; i < _trapList.Count; i++)
        {
            _trapList[i]._trapPartScript.SetTrapParent(GetComponent<SquashingTrap>());
        }
    }

    protected override void DerivedUpdate()
    {
        if(_timer > 0)
        {
            _timer -= Time.deltaTime;
            if(_timer <= 0)
            {
                _isTriggered = false;
            }
        }
    }

    protected override void DerivedTrigger()
    {
        // The extra second keeps _isTriggered set a little past the parts' active time. With 8,
        // the trap stays triggered for 9 seconds and the warning lasts as long.
        _timer = _activeTime + 1;
        
        GameObject PlayerThatTrack = GetTargetPlayer();
        
        OnShipUI playerUI = PlayerThatTrack.GetComponentInChildren<OnShipUI>();
        if (playerUI != null)
        {
            playerUI.IncomingDanger(ref thisPositionObject, _timer, 200.0f, 50.0f);
        }

        for (int i = 0; i < _trapList.Count; i++)
        {
            _trapList[i]._trapPartScript.TriggerTrapPart(_trapList[i]._timeoffset, _activeTime);
        }
    }
}
