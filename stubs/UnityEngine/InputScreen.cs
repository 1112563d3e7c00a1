// Stand-in for UnityEngine.Input, KeyCode, Screen, Resolution and Cursor (Unity engine): input is a state the host sets; the screen keeps the resolution last set (in Unity's own prefs).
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

    // As Unity's standalone player, the resolution and full-screen mode last set are kept in its own prefs ("Screenmanager ...")
    // and a start (a new world) begins with them (1920 x 1080 full screen the first time).
    public static class Screen
    {
        static int m_Width, m_Height;
        static bool m_FullScreen, m_Loaded;

        static Screen()
        {
            StandIn.Host.WorldReset += Reset;
            Reset();
        }

        static void Reset()
        {
            m_Loaded = false;
        }

        static void Load()
        {
            if (m_Loaded) return;
            m_Loaded = true;
            m_Width = PlayerPrefs.GetInt("Screenmanager Resolution Width", 1920);
            m_Height = PlayerPrefs.GetInt("Screenmanager Resolution Height", 1080);
            m_FullScreen = PlayerPrefs.GetInt("Screenmanager Is Fullscreen mode", 1) == 1;
        }

        static void Store()
        {
            PlayerPrefs.SetInt("Screenmanager Resolution Width", m_Width);
            PlayerPrefs.SetInt("Screenmanager Resolution Height", m_Height);
            PlayerPrefs.SetInt("Screenmanager Is Fullscreen mode", m_FullScreen ? 1 : 0);
        }

        public static bool fullScreen
        {
            get { Load(); return m_FullScreen; }
            set { Load(); m_FullScreen = value; Store(); }
        }

        public static int width { get { Load(); return m_Width; } }
        public static int height { get { Load(); return m_Height; } }

        public static Resolution currentResolution
        {
            get { Load(); return new Resolution { width = m_Width, height = m_Height, refreshRate = 60 }; }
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
            m_Loaded = true;
            m_Width = width;
            m_Height = height;
            m_FullScreen = fullscreen;
            Store();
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
