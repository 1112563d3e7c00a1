/*
 * Shows an on/off state by switching a UI image between two fixed tints, remembers that state for
 * IsActive, and scales the dot relative to the RectTransform scale captured in Start.
 */
using UnityEngine;
using UnityEngine.UI;

public partial class PowerUIDot : MonoBehaviour
{
    private Vector3 _scale;
    private bool _isActive;
    private Image _image;

    void Start()
    {
        _image = GetComponent<Image>();
        _scale = GetComponent<RectTransform>().localScale;
    }

    public void SetActive()
    {
        _image.color = new Color(141f / 255f, 246f / 255f, 1, 1);
        _isActive = true;
    }

    public void SetInActive()
    {
        _image.color = new Color(148f / 255f, 148f / 255f, 148f / 255f, 148f / 255f);
        _isActive = false;
    }

    public void SetColor(Color color)
    {
        _image.color = color;
    }

    public bool IsActive()
    {
        return _isActive;
    }

    public void SetScaleOffset(float scale)
    {
        // The offset multiplies the scale captured in Start, so repeated calls don't compound. For
        // example, a base of (1,1,1) with 1.5 gives (1.5,1.5,1.5).
        GetComponent<RectTransform>().localScale = _scale * scale;
    }
}
