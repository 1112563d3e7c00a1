// Stand-in for I2.Loc.Localize (I2 Localization): keeps its term and shows it (with TermSuffix) on the TMP_Text or UI Text of its
// GameObject, since the translation tables are assets and are not present. A term left empty leaves the label's text as it is.
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace I2.Loc
{
    public class Localize : MonoBehaviour
    {
        public string mTerm = string.Empty;
        public string TermSuffix;
        public bool AlwaysForceLocalize;
        private string m_LastLocalizedLanguage;

        public string Term
        {
            get { return mTerm; }
            set { mTerm = value; }
        }

        private void OnEnable()
        {
            OnLocalize();
        }

        public void SetTerm(string primary)
        {
            mTerm = primary;
            OnLocalize(true);
        }

        public void OnLocalize(bool Force = false)
        {
            if (!Force && !isActiveAndEnabled)
            {
                return;
            }
            // as I2: OnEnable does not localize again what was already shown in the current language
            if (!Force && !AlwaysForceLocalize && m_LastLocalizedLanguage == LocalizationManager.CurrentLanguage)
            {
                return;
            }
            m_LastLocalizedLanguage = LocalizationManager.CurrentLanguage;
            if (string.IsNullOrEmpty(mTerm))
            {
                return;
            }
            string shown = mTerm + TermSuffix;
            TMP_Text tmp = GetComponent<TMP_Text>();
            if (tmp != null)
            {
                tmp.text = shown;
                return;
            }
            Text label = GetComponent<Text>();
            if (label != null)
            {
                label.text = shown;
            }
        }
    }
}
