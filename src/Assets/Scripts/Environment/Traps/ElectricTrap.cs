/*
 * Groups several ElectricTrapObject pieces. Start hands each piece this trap as its parent. A
 * trigger turns every piece on for seven seconds, warns the targeted player's on-ship UI and marks
 * the trap triggered until its own countdown runs out.
 */
using MEC;
using UnityEngine;
using RVP;
public class ElectricTrap : AbstractTrap
{
    [SerializeField]
    private ElectricTrapObject[] _trapObjects;

    private float _activeTime = 7f;
    private float _timer;
    private bool Actived;

    [SerializeField]
    private GameObject _trapLocation;
    protected override void DerivedStart()
    {
        base.DerivedStart();
        for (int i = 0; i < _trapObjects.Length; i++)
        {
            _trapObjects[i].SetParent(this.GetComponent<ElectricTrap>());
        }
    }

    protected override void DerivedUpdate()
    {

        // The countdown runs only while it is positive, so _isTriggered is cleared once, on the
        // frame the timer crosses zero; the pieces keep their own timers.
        if (_timer > 0)
        {

            //Timing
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
        _isTriggered = true;
        _timer = _activeTime;
        for (int i = 0; i < _trapObjects.Length; i++)
        {
            _trapObjects[i].Trigger(_timer);
        }

        GameObject targetObj = GetTargetPlayer();
        OnShipUI playerOnShip = null;
        if (targetObj != null)
        {
            playerOnShip = targetObj.GetComponentInChildren<OnShipUI>();
        }

        if (playerOnShip != null)
        {
            playerOnShip.IncomingDanger(ref _trapLocation, _timer);
        }

    }

}
