/*
 * Keeps a label in step with a slider: the label is refreshed in Start, on each slider change
 * through a listener, and when SetSliderValue sets the value.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ItemSliderOptionControl : MonoBehaviour {

    [SerializeField]
    private Slider _mainSlider;

    [SerializeField]
    public TextMeshProUGUI _valueText;

    public void Start()
    {

        setTextValue();

        _mainSlider.onValueChanged.AddListener(delegate
        {
            ValueChangeCheck();
        });

    }

    public void ValueChangeCheck()
    {
        setTextValue();
    }

    public void SetSliderValue(float value)
    {
    
        _mainSlider.value = value;

        setTextValue();
    }

    private void setTextValue()
    {
        // Format "0.##" keeps at most two decimals, e.g. 0.5 shows "0.5", 1.234 shows "1.23" and 2
        // shows "2".
        _valueText.text = _mainSlider.value.ToString("0.##");
    }

    public float GetValue()
    {
        return _mainSlider.value;
    }

	
}
