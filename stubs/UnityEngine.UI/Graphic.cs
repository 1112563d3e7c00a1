// Stand-in for uGUI graphics (UnityEngine.UI.Graphic, MaskableGraphic): color kept; nothing is drawn.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;

        public virtual Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        // uGUI tweens the canvas renderer's alpha; here the color's alpha takes the target value at once.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = m_Color;
            c.a = alpha;
            m_Color = c;
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
