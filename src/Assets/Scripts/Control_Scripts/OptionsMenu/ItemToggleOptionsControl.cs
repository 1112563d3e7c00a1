/*
 * Thin wrapper over one UI Toggle that reads and writes its state, as a bool or as 1/0, and sets
 * its interactivity and its downward navigation target.
 */
using UnityEngine;
using UnityEngine.UI;


public class ItemToggleOptionsControl : MonoBehaviour
{

    [SerializeField]
    private Toggle _toggle;

    public void SetToggle(bool value)
    {
        _toggle.isOn = value;
    }

    public bool GetToggle()
    {
        return _toggle.isOn;
    }

    public int GetToggleInt()
    {
        if(_toggle.isOn)
        {
            return 1;
        }

        return 0;
    }

    public void SetInteractable(bool enable)
    {
        _toggle.interactable = enable;
    }

    public void SetNavOnDown(Selectable selectable)
    {
        // Navigation is a struct, so the edited copy must be assigned back for the change to take
        // effect.
        Navigation nav = _toggle.navigation;
        nav.selectOnDown = selectable;
        _toggle.navigation = nav;
    }

    public Selectable GetNavOnDown()
    {
        return _toggle.navigation.selectOnDown;
    }

    public Toggle GetToggleObject()
    {
        return _toggle;
    }

}
