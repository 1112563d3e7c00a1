/*
 * When triggered, opens its GateControl for four seconds, switches on the child DamageCollider and
 * sends a danger warning to the targeted player's OnShipUI. The trap can be reset, and it
 * registers itself with that DamageCollider at start.
 */
using UnityEngine;

public class GateTrap : AbstractTrap
{
    [SerializeField]
    private GateControl Gate;
    private GameObject ThisObject;
    private float _gateTime = 4.0f;
    protected override void DerivedTrigger()
    {
        Gate.Activate(_gateTime);
        gameObject.GetComponentInChildren<DamageCollider>().isActive(true);

        GameObject player = GetTargetPlayer();
        OnShipUI DangerNotifier = player.GetComponentInChildren<OnShipUI>();
        if (DangerNotifier != null)
        {
            DangerNotifier.IncomingDanger(ref ThisObject, 8, 200, 50);
        }

    }

    protected override void DerivedStart()
    {
        _canReset = true;
        gameObject.GetComponentInChildren<DamageCollider>().SetGateTrap(this);
        ThisObject = gameObject;
    }

    protected override void DerivedUpdate()
    {
    }
}
