/*
 * A trap that arms all of its ControlInvertObject pieces for _activeTime seconds when triggered.
 * It also warns the target player through that player's on-ship UI, pointing at _trapLocation. In
 * DerivedStart each piece gets this trap as its parent, so the pieces can report hits back.
 */
using UnityEngine;

public class ControlInverterTrap : AbstractTrap
{
    [SerializeField]
    private ControlInvertObject[] _trapObjects = null;
    [SerializeField]
    private float _invertedTime = 7.0f;
    [SerializeField]
    private GameObject _trapLocation = null;
    private float _timer = 0.0f;
    private float _activeTime = 7.0f;
    private int SoundIndex = -1;

    protected override void DerivedStart()
    {
        base.DerivedStart();
        for (int i = 0; i < _trapObjects.Length; i++)
        {
			_trapObjects [i].SetParent (GetComponent<ControlInverterTrap> ());
        }
    }

    protected override void DerivedUpdate()
    {
        if (_timer > 0.0f)
        {
            // _timer is private here and is only ever set, never counted down, so after a trigger
            // has run this clears _isTriggered on every following update.
            _isTriggered = false;
        }
    }

    [ContextMenu("Toggle Trap")]
    protected override void DerivedTrigger()
    {
        _isTriggered = true;
        _timer = _activeTime;
        GameObject Target = GetTargetPlayer();
        for (int i = 0; i < _trapObjects.Length; i++)
        {
            _trapObjects[i].Trigger(_activeTime);
        }
        OnShipUI OnScreenParent = Target.GetComponentInChildren<OnShipUI>();
        if (OnScreenParent != null)
        {
            OnScreenParent.IncomingDanger(ref _trapLocation, _timer, 200f, 50f, false, true);
        }
        
    }

}
