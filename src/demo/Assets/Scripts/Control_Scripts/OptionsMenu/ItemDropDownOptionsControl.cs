/*
 * Wraps a TextMeshPro dropdown so menu code can fill it with text options, select an entry by
 * index or by its text, and read the selection back as an index, a string or a parsed integer.
 */
using TMPro;
using UnityEngine;

public class ItemDropDownOptionsControl : MonoBehaviour
{


    public TMP_Dropdown DropDown
    {
        get
        {
            return _dropdown;
        }

    }

    [SerializeField]
    private TMP_Dropdown _dropdown;


    #region Public Functions


    

    public void AddOption(string optionText)
    {
        TMP_Dropdown.OptionData option = new TMP_Dropdown.OptionData();

        option.text = optionText;

        // Appending to the list bypasses the options setter, so the shown caption is not refreshed
        // here; RefreschShownValue is there for that.
        _dropdown.options.Add(option);

    }

    public void ClearOptions()
    {
        _dropdown.ClearOptions();
    }

    public void SetDefaultOption(int optionNr)
    {
        _dropdown.value = optionNr;
        _dropdown.RefreshShownValue();
    }

    public int GetCurrentValue()
    {
        return _dropdown.value;
    }

    public int GetCurrentValueTextAsInt()
    {
        // int.Parse throws a FormatException if the selected text is not a whole number, e.g.
        // "Low".
        return int.Parse(_dropdown.options[GetCurrentValue()].text);
    }

    public string GetCurrentValueText()
    {
        return _dropdown.options[GetCurrentValue()].text;
    }

    public void RefreschShownValue()
    {
        _dropdown.RefreshShownValue();
    }

    public int Count()
    {
        return _dropdown.options.Count;
    }

    public int GetDefaultOptionOnValue(string value)
    {

        // Returns the index of the first exact, case-sensitive text match; with no match it logs a
        // warning and falls back to 0.
        for (int i = 0; i < _dropdown.options.Count; i++)
        {
            if (_dropdown.options[i].text.Equals(value))
            {
                return i;
            }
        }

        Debug.LogWarning("DropDown option Value not found! Setting drop down to first option!");
        return 0;

    }
    #endregion

}
