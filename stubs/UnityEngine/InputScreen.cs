// Stand-in for UnityEngine.Input, KeyCode, Screen, Resolution and Cursor (Unity engine): input is a state the host sets; the screen is a plain value.
// Host setters (not Unity's): Input.SetKey(KeyCode, bool down), Input.SetButton(string, bool down). A key or button set down is
// "Down" (GetKeyDown/GetButtonDown) in the frame it was set in and in the next frame (the one the loop runs after a host call).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        None = 0,
        Return = 13,
        Escape = 27,
        A = 97,
        C = 99,
        D = 100,
        L = 108,
        X = 120,
        F8 = 289
    }

    public static class Input
    {
        // key or button held -> Time.frameCount when it went down
        static readonly Dictionary<KeyCode, int> keys = new Dictionary<KeyCode, int>();
        static readonly Dictionary<string, int> buttons = new Dictionary<string, int>();

        static Input()
        {
            StandIn.Host.WorldReset += () =>
            {
                keys.Clear();
                buttons.Clear();
            };
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (!down)
            {
                keys.Remove(key);
            }
            else if (!keys.ContainsKey(key))
            {
                keys[key] = Time.frameCount;
            }
        }

        public static void SetButton(string buttonName, bool down)
        {
            if (!down)
            {
                buttons.Remove(buttonName);
            }
            else if (!buttons.ContainsKey(buttonName))
            {
                buttons[buttonName] = Time.frameCount;
            }
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keys.TryGetValue(key, out int frame) && Time.frameCount <= frame + 1;
        }

        public static bool GetButton(string buttonName)
        {
            return buttons.ContainsKey(buttonName);
        }

        public static bool GetButtonDown(string buttonName)
        {
            return buttons.TryGetValue(buttonName, out int frame) && Time.frameCount <= frame + 1;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        static int m_Width, m_Height;

        public static bool fullScreen;

        static Screen()
        {
            StandIn.Host.WorldReset += Reset;
            Reset();
        }

        static void Reset()
        {
            m_Width = 1920;
            m_Height = 1080;
            fullScreen = true;
        }

        public static int width { get { return m_Width; } }
        public static int height { get { return m_Height; } }

        public static Resolution currentResolution
        {
            get { return new Resolution { width = m_Width, height = m_Height, refreshRate = 60 }; }
        }

        public static Resolution[] resolutions
        {
            get
            {
                return new[]
                {
                    new Resolution { width = 1280, height = 720, refreshRate = 60 },
                    new Resolution { width = 1920, height = 1080, refreshRate = 60 },
                    new Resolution { width = 2560, height = 1440, refreshRate = 60 }
                };
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            m_Width = width;
            m_Height = height;
            fullScreen = fullscreen;
        }
    }

    public static class Cursor
    {
        public static bool visible = true;

        static Cursor()
        {
            StandIn.Host.WorldReset += () => { visible = true; };
        }
    }
}
