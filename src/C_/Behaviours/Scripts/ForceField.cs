/*
 * A trap that, once triggered, switches on each ForceFieldTrapObject for _activeTime seconds and
 * warns the targeted player's ship UI. DerivedTrigger starts the timer, and DerivedUpdate counts
 * it down and clears _isTriggered when it reaches zero.
 */
using UnityEngine;

public class ForceField : AbstractTrap
{
    #region Protected Methods

    protected override void DerivedStart()
    {
        // A TriggerTimeMax of zero or less is replaced with 5 before the base setup runs.
        if (TriggerTimeMax <= 0)
        {
            TriggerTimeMax = 5;
        }

        base.DerivedStart();

        for (int i = 0; i < _trapObjects.Length; ++i)
        {
            // Each trap object is given this force field as its parent.
            _trapObjects[i].SetParent(GetComponent<ForceField>());
        }
    }

    protected override void DerivedUpdate()
    {
        // The timer only runs while positive, so _isTriggered is cleared once per activation.
        if (_timer > 0)
        {
            _timer -= Time.deltaTime;
            if (_timer <= 0)
            {
                _isTriggered = false;
            }
        }
    }

    [ContextMenu("Toggle Trap")]
    protected override void DerivedTrigger()
    {
        _timer = _activeTime;

        for (int i = 0; i < _trapObjects.Length; ++i)
        {
            _trapObjects[i].Trigger(_timer);
        }

        _isTriggered = true;

        GameObject playerObj = GetTargetPlayer();
        // The warning is skipped when the target player has no OnShipUI among its children.
        OnShipUI playerDanger = playerObj.GetComponentInChildren<OnShipUI>();

        if (playerDanger != null)
        {
            playerDanger.IncomingDanger(ref _trapLocation, _timer);
        }
    }

    #endregion Protected Methods

    #region Private Fields

    private float _timer;
    [SerializeField] private GameObject _trapLocation;
    [SerializeField] private ForceFieldTrapObject[] _trapObjects;
    [SerializeField] private float _activeTime = 7;

    #endregion Private Fields
}
