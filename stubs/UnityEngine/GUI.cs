// Stand-in for UnityEngine's immediate-mode GUI (GUI, GUIStyle, GUIStyleState, TextAnchor) (Unity engine): styles keep their values; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
        }

        // no one types into it: the text comes back unchanged
        public static string TextArea(Rect position, string text)
        {
            return text;
        }
    }
}
