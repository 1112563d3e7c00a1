/*
 * Timed trap that switches all its FreezePlayer vents on when triggered and off after _activeTime
 * seconds. At start it turns each vent off and links it back to this trap, so vent hits are
 * reported through TrapHitPlayer. When the timer runs out it clears _isTriggered so the trap can
 * fire again.
 */
using UnityEngine;

public class IcingTrap : AbstractTrap
{
    [SerializeField]
    private GameObject _trapLocation;

    [SerializeField]
    private FreezePlayer[] _trapObjects;

    [SerializeField]
    private float _activeTime = 7;
    private float _timer;

    protected override void DerivedStart()
    {
        base.DerivedStart();
        for (int i = 0; i < _trapObjects.Length; i++)
        {
            _trapObjects[i].Activate(false);
            _trapObjects[i].SetIcingTrap(GetComponent<IcingTrap>());
        }
    }

    protected override void DerivedUpdate()
    {
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                for (int i = 0; i < _trapObjects.Length; i++)
                {
                    _trapObjects[i].Activate(false);
                }
                _isTriggered = false;
            }
        }
    }

    protected override void DerivedTrigger()
    {
        _timer = _activeTime;

        for (int i = 0; i < _trapObjects.Length; i++)
        {
            _trapObjects[i].Activate(true);
        }
        GameObject player = GetTargetPlayer();
        OnShipUI DangerNotifier = player.GetComponentInChildren<OnShipUI>();
        if (DangerNotifier != null)
        {
            // The warning gets the full active time, because _timer was just set to _activeTime.
            DangerNotifier.IncomingDanger(ref _trapLocation, _timer, 200, 50);
        }
    }
}
