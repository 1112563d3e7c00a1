/*
 * Raises every Mine under MineField for five seconds, plays the appear sound and warns the
 * targeted player. At start it collects the mines and links each one to this trap so their hits
 * are reported here. GetComponentsInChildren only collects mines on active objects by default.
 */
using UnityEngine;


public class MineFieldTrap : AbstractTrap
{
    [SerializeField]
    private GameObject MineField;
    private Mine[] _mines;

    protected override void DerivedTrigger()
    {
        for (int i = 0; i < _mines.Length; i++)
        {
            _mines[i].Activate(5);
        }
        AudioManager.Instance.PlayTrapMineAppear(ref MineField);

        GameObject player = GetTargetPlayer();
        OnShipUI DangerNotifier = player.GetComponentInChildren<OnShipUI>();
        if (DangerNotifier != null)
        {
            DangerNotifier.IncomingDanger(ref MineField, 8, 200, 50);
        }


    }

    protected override void DerivedStart()
    {
        _canReset = true;
        _mines = MineField.transform.GetComponentsInChildren<Mine>();
        MineFieldTrap mineFieldTrap = GetComponent<MineFieldTrap>();
        for (int i = 0; i < _mines.Length; i++)
        {
            _mines[i].SetMineFieldTrap(mineFieldTrap);
        }
    }

    protected override void DerivedUpdate()
    {
    }
}
