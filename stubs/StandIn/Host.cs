// The stand-in's own host API (not Unity's): worlds, the player loop, scene contents, serialized fields and physics messages, for the example and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace StandIn
{
    public static class Host
    {
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // raised by NewWorld; stand-ins with static state clear it here
        public static event Action WorldReset;
        // raised while a scene loads (the old scene's objects gone, before sceneLoaded): the host puts the scene's objects in it;
        // their Awake/OnEnable run once the handlers return (fields set by then), as a scene's objects wake after it is loaded
        public static event Action<Scene> SceneLoading;

        public static float FrameTime { get; set; } = 1f / 60f;
        public static bool QuitRequested { get; set; }
        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly List<string> Logs = new List<string>();
        // exceptions the game threw in messages, coroutines and handlers (logged, and the loop goes on, as in Unity)
        public static readonly List<string> Errors = new List<string>();

        // a fresh world: every object gone without messages; time, scenes, build list, prefs (read back from the file), folders, logs reset
        public static void NewWorld()
        {
            World.Reset();
            SceneLoading = null;
            QuitRequested = false;
            OpenedUrls.Clear();
            Logs.Clear();
            Errors.Clear();
            FrameTime = 1f / 60f;
            WorldReset?.Invoke();
        }

        // runs n frames of the player loop (stops once Application.Quit was called)
        public static void Frames(int n = 1)
        {
            for (int i = 0; i < n && !QuitRequested; i++) World.Frame(FrameTime);
        }

        public static void RunSeconds(float seconds)
        {
            Frames((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        // n fixed steps only (FixedUpdate, Physics.Simulate, WaitForFixedUpdate), time advancing by fixedDeltaTime each
        public static void FixedSteps(int n) { World.FixedSteps(n); }

        public static void SetBuildScenes(params string[] names) { SceneManager.buildScenes = names; }

        // builds objects as a scene holds them: Awake/OnEnable of what the action creates run once it returns, after its fields are set
        public static void Build(Action build) { World.Build(build); }

        internal static void RaiseSceneLoading(Scene scene) { SceneLoading?.Invoke(scene); }

        // sets a field as a scene would (any access level, also declared on a base class)
        public static void SetField(object target, string field, object value)
        {
            FieldInfo f = FindField(target.GetType(), field);
            if (value != null && !f.FieldType.IsInstanceOfType(value) && value is IConvertible && !f.FieldType.IsEnum)
                value = Convert.ChangeType(value, f.FieldType);
            f.SetValue(target, value);
        }

        public static T GetField<T>(object target, string field) { return (T)FindField(target.GetType(), field).GetValue(target); }

        static FieldInfo FindField(Type type, string field)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, AnyInstance);
                if (f != null) return f;
            }
            throw new MissingFieldException(type.Name, field);
        }

        // the application gains or loses focus: OnApplicationFocus(hasFocus) on every active behaviour
        public static void Focus(bool hasFocus)
        {
            foreach (MonoBehaviour mb in World.Behaviours.ToArray())
                if (mb.isActiveAndEnabled) World.Call(mb, "OnApplicationFocus", hasFocus, true);
        }

        // delivers a message (e.g. "OnTriggerEnter" with a Collider) to every behaviour of the object having it, as the physics engine would
        public static void Send(GameObject go, string message, object arg = null)
        {
            foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                World.Call(mb, message, arg, true);
        }
    }
}
