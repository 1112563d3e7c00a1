/*
 * On Start, looks up the parent dropdown's language entry whose display name equals this label's
 * text and applies that entry's font.
 */
using UnityEngine;
using TMPro;

using I2.Loc;

public class SetFontByLanguage : MonoBehaviour {


    TextMeshProUGUI Language = null;
    SetLanguageDropdownTmp DropdownParent = null;

    void Start()
    {
        Language = GetComponent<TextMeshProUGUI>();
        DropdownParent = GetComponentInParent<SetLanguageDropdownTmp>();

        // Language is a struct, so when nothing matches, Find returns a default entry whose Font
        // is null.
        SetLanguageDropdownTmp.Language t = DropdownParent.languages.Find(x => x.DisplayLanguage == Language.text);

        Language.font = t.Font;
    }
}
