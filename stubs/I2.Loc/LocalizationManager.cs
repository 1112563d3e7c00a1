// Stand-in for I2.Loc.LocalizationManager (I2 Localization): the current language, kept in Unity's "I2 Language" pref as I2 keeps it.
// The translation tables are assets and are not present: the languages known are the ones the host gives with
// LocalizationManager.SetLanguages(params string[]) (the stand-in's own; default "English"). On StandIn.Host.WorldReset the
// language is forgotten and read back from the pref on first use, as a new start of the game would.
using System;
using StandIn;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private static string[] s_Languages;
        private static string s_CurrentLanguage;

        static LocalizationManager()
        {
            Host.WorldReset += () =>
            {
                s_Languages = new[] { "English" };
                s_CurrentLanguage = null;
            };
            s_Languages = new[] { "English" };
        }

        public static void SetLanguages(params string[] languages)
        {
            s_Languages = languages;
            s_CurrentLanguage = null;
        }

        // As I2 starts: the saved language if it is known, else the system language if it is known, else the first one.
        public static string CurrentLanguage
        {
            get
            {
                if (s_CurrentLanguage == null)
                {
                    string saved = PlayerPrefs.GetString("I2 Language");
                    string system = Application.systemLanguage.ToString();
                    s_CurrentLanguage = HasLanguage(saved) ? saved : HasLanguage(system) ? system : s_Languages.Length > 0 ? s_Languages[0] : string.Empty;
                }
                return s_CurrentLanguage;
            }
            set
            {
                if (!HasLanguage(value) || value == CurrentLanguage)
                {
                    return;
                }
                s_CurrentLanguage = value;
                PlayerPrefs.SetString("I2 Language", value);
                LocalizeAll();
            }
        }

        public static bool HasLanguage(string language)
        {
            return Array.IndexOf(s_Languages, language) >= 0;
        }

        internal static void LocalizeAll()
        {
            foreach (Localize localize in UnityEngine.Object.FindObjectsOfType<Localize>())
            {
                localize.OnLocalize(true);
            }
        }
    }
}
