// Stand-in for TMPro.TMP_InputField (TextMeshPro): the text is kept; there is no typing.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_InputField : Selectable
    {
        [SerializeField]
        protected string m_Text = string.Empty;

        /// <summary>
        /// Setting text here raises no onValueChanged, unlike TextMeshPro.
        /// </summary>
        public string text
        {
            get { return m_Text; }
            set { m_Text = value ?? string.Empty; }
        }
    }
}
