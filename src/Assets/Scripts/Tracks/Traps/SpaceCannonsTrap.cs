/*
 * Fires all its SpaceCannons at once and warns the targeted player. The trap can be reset, and at
 * start it links each cannon back to itself; the cannons pass this trap on to their projectiles
 * for hit reporting.
 */
using UnityEngine;

public class SpaceCannonsTrap : AbstractTrap
{
    [SerializeField]
    private SpaceCannon[] _cannons;
    private GameObject ThisObject;

    protected override void DerivedTrigger()
    {
        for (int i = 0; i < _cannons.Length; i++)
        {
            _cannons[i].Fire();
        }

        GameObject player = GetTargetPlayer();
        OnShipUI DangerNotifier = player.GetComponentInChildren<OnShipUI>();
        if (DangerNotifier != null)
        {
            DangerNotifier.IncomingDanger(ref ThisObject, 8, 200, 10);
        }
    }

    protected override void DerivedStart()
    {
        _canReset = true;
        SpaceCannonsTrap thisCannon = GetComponent<SpaceCannonsTrap>();
        for (int i = 0; i < _cannons.Length; i++)
        {
            _cannons[i].SetTrapScript(thisCannon);
        }
        ThisObject = gameObject;
    }

    protected override void DerivedUpdate()
    {
    }
}
