using UnityEngine;
using UnityEngine.UI;

//the pickup storage stat of the hangar: as many pickup icons shown as the ship stores, blue/green/red like StatsSettingBar
public class StatsSettingPickups : MonoBehaviour
{
    [SerializeField]
    private Image[] _pickups;
    [SerializeField]
    private Color _blueColor;
    [SerializeField]
    private Color _greenColor;
    [SerializeField]
    private Color _redColor;

    public void SetBluePickups(int amount)
    {
        SetPickups(amount, _blueColor);
    }

    public void SetGreenPickups(int amount)
    {
        SetPickups(amount, _greenColor);
    }

    public void SetRedPickups(int amount)
    {
        SetPickups(amount, _redColor);
    }

    private void SetPickups(int amount, Color color)
    {
        for (int i = 0; i < _pickups.Length; i++)
        {
            _pickups[i].gameObject.SetActive(i < amount);
            _pickups[i].color = color;
        }
    }
}
