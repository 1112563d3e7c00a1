/*
 * Fills a TextMeshPro dropdown with the display names from the inspector list and selects the
 * entry that matches the current I2 language. When the user changes the selection, it maps the
 * chosen display name back to a localization language and applies it.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;

namespace I2.Loc
{
    public class SetLanguageDropdownTmp : MonoBehaviour
    {
        public List<Language> languages = new List<Language>();

        void Start()
        {
            TMP_Dropdown dropdown = GetComponent<TMP_Dropdown>();
            // Without a dropdown on this object nothing is filled and no listener is added.
            if (dropdown == null)
                return;

            Language current = languages.Find(x => x.LocalizeLanguage == LocalizationManager.CurrentLanguage);

            List<string> displayNames = new List<string>();
            for (int i = 0; i < languages.Count; i++)
            {
                displayNames.Add(languages[i].DisplayLanguage);
            }

            dropdown.ClearOptions();
            dropdown.AddOptions(displayNames);
            // If no entry matches the current language, current is a default struct, and IndexOf
            // gives -1 unless the list holds an identical entry.
            dropdown.value = languages.IndexOf(current);

            // Removing before adding keeps a single subscription if Start runs more than once.
            dropdown.onValueChanged.RemoveListener(OnValueChanged);
            dropdown.onValueChanged.AddListener(OnValueChanged);
        }

        void OnValueChanged(int index)
        {
            TMP_Dropdown dropdown = GetComponent<TMP_Dropdown>();

            // A negative index is replaced by the first option, and the dropdown is moved to it.
            if (index < 0)
            {
                index = 0;
                dropdown.value = index;
            }

            // The lookup goes by option text, so display names should be unique; the first match
            // wins.
            Language selected = languages.Find(x => x.DisplayLanguage == dropdown.options[index].text);

            LocalizationManager.CurrentLanguage = selected.LocalizeLanguage;
            dropdown.captionText.text = selected.DisplayLanguage;

            if (PlayerDetailsCanvas.Instance != null)
            {
                PlayerDetailsCanvas.Instance.EloScore = PlayerDetailsCanvas.Instance.EloScore;
            }
        }

        [System.Serializable]
        public struct Language
        {
            public string DisplayLanguage;
            public string LocalizeLanguage;
            public TMP_FontAsset Font;
        }
    }
}
