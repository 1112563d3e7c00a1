using UnityEngine;
using UnityEngine.UI;

//a ship stat bar of the hangar: filled to the value; blue when the value is the current one, green when higher, red when lower
public class StatsSettingBar : MonoBehaviour
{
    [SerializeField]
    private Image _bar;
    [SerializeField]
    private Color _blueColor;
    [SerializeField]
    private Color _greenColor;
    [SerializeField]
    private Color _redColor;

    public void SetFillValue(float value)
    {
        _bar.fillAmount = value;
    }

    public void SetBlueMaterial()
    {
        _bar.color = _blueColor;
    }

    public void SetGreenMaterial()
    {
        _bar.color = _greenColor;
    }

    public void SetRedMaterial()
    {
        _bar.color = _redColor;
    }
}
