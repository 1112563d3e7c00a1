// Stand-in for TMPro.TMP_Text, TextMeshProUGUI and TMP_FontAsset (TextMeshPro): text and style values kept; nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_Text : MaskableGraphic
    {
        [SerializeField]
        protected string m_text = string.Empty;

        public virtual string text
        {
            get { return m_text; }
            set { m_text = value; }
        }

        public TMP_FontAsset font;
        public float fontSize = 36f;
        public Color32 faceColor = new Color32(255, 255, 255, 255);
        public Color32 outlineColor = new Color32(0, 0, 0, 255);
    }

    public class TextMeshProUGUI : TMP_Text
    {
    }

    public class TMP_FontAsset : ScriptableObject
    {
    }
}
