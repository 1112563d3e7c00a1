// The stand-in's own engine core (not Unity API): object registry, MonoBehaviour messages, Instantiate copying and the player loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal static class World
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, float time)> Destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string, int), MethodInfo> messages = new Dictionary<(Type, string, int), MethodInfo>();
        const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static int worlds;

        // ---- messages, found by name on the type and its bases at any access level, as Unity does

        internal static MethodInfo FindMessage(Type type, string name, int argCount)
        {
            if (messages.TryGetValue((type, name, argCount), out MethodInfo found)) return found;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                found = t.GetMethods(AnyInstance).FirstOrDefault(m => m.Name == name && m.GetParameters().Length == argCount);
            messages[(type, name, argCount)] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name, object arg = null, bool withArg = false)
        {
            MethodInfo m = withArg ? FindMessage(mb.GetType(), name, 1) ?? FindMessage(mb.GetType(), name, 0) : FindMessage(mb.GetType(), name, 0);
            if (m == null) return null;
            try
            {
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        static bool Live(MonoBehaviour mb) { return !mb.destroyed && mb.m_enabled && mb.m_gameObject.activeInHierarchy; }

        // while a scene (or Host.Build) puts its objects together, Awake/OnEnable wait until all are there and their fields set
        static int building;

        internal static void Build(Action build)
        {
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            if (building > 0) return;
            foreach (MonoBehaviour mb in Behaviours.ToArray())
                if (!mb.destroyed && mb.m_gameObject.activeInHierarchy) Wake(mb);
        }

        // Awake once, then OnEnable if enabled; for a behaviour whose object is active
        internal static void Wake(MonoBehaviour mb)
        {
            if (building > 0) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (mb.m_enabled && !mb.onEnabled && !mb.destroyed && mb.m_gameObject.activeInHierarchy)
            {
                mb.onEnabled = true;
                Call(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.onEnabled) return;
            mb.onEnabled = false;
            Call(mb, "OnDisable");
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (mb.m_enabled && mb.m_gameObject.activeInHierarchy) Wake(mb);
            else if (!mb.m_enabled) Disable(mb);
        }

        // the object and the descendants whose own active flag is set
        static IEnumerable<GameObject> SelfActiveTree(GameObject go)
        {
            yield return go;
            foreach (Transform child in go.transform.children.ToArray())
                if (child.gameObject.m_activeSelf)
                    foreach (GameObject g in SelfActiveTree(child.gameObject)) yield return g;
        }

        static IEnumerable<GameObject> Tree(GameObject go) { return go.Descendants(true); }

        internal static void Activate(GameObject go, bool active)
        {
            foreach (GameObject g in SelfActiveTree(go))
                foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (mb.destroyed) continue;
                    if (active) Wake(mb);
                    else
                    {
                        Disable(mb);
                        StopCoroutines(mb);
                    }
                }
        }

        static void StopCoroutines(MonoBehaviour mb)
        {
            foreach (Coroutine co in Coroutines) if (co.owner == mb) co.done = true;
        }

        // ---- destruction

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                GameObject[] tree = Tree(go).ToArray();
                if (messages)
                {
                    if (go.activeInHierarchy)
                        foreach (GameObject g in SelfActiveTree(go))
                            foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray()) Disable(mb);
                    foreach (GameObject g in tree)
                        foreach (MonoBehaviour mb in g.components.OfType<MonoBehaviour>().ToArray())
                            if (mb.awoken && !mb.destroyed) Call(mb, "OnDestroy");
                }
                if (go.transform.m_parent != null) go.transform.m_parent.children.Remove(go.transform);
                foreach (GameObject g in tree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) Forget(c);
                }
                Objects.RemoveAll(g => g.destroyed);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed.");
            }
            else if (obj is Component c)
            {
                if (messages && c is MonoBehaviour mb)
                {
                    Disable(mb);
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.m_gameObject.components.Remove(c);
                Forget(c);
            }
            else obj.destroyed = true;
        }

        static void Forget(Component c)
        {
            c.destroyed = true;
            if (c is MonoBehaviour mb)
            {
                Behaviours.Remove(mb);
                StopCoroutines(mb);
            }
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                var due = Destroys.Where(d => d.time <= Time.m_time).ToList();
                if (due.Count == 0) return;
                Destroys.RemoveAll(d => d.time <= Time.m_time);
                foreach (var d in due) DestroyNow(d.obj, true);
            }
        }

        // Single scene load: everything not DontDestroyOnLoad goes, with OnDisable/OnDestroy
        internal static void DestroyScene(Scene scene, bool all)
        {
            foreach (GameObject go in Objects.Where(g => g.transform.m_parent == null).ToArray())
                if (all ? go.m_scene != SceneManager.dontDestroyScene : go.m_scene == scene) DestroyNow(go, true);
        }

        // ---- the player loop

        static void Starts()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.started || !mb.awoken || !Live(mb)) continue;
                mb.started = true;
                if (Call(mb, "Start") is IEnumerator routine) mb.StartCoroutine(routine);
            }
        }

        static void Message(string name)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray()) if (mb.started && Live(mb)) Call(mb, name);
        }

        internal static void FixedStep()
        {
            Starts();
            Time.m_fixedTime += Time.fixedDeltaTime;
            Time.inFixedStep = true;
            Message("FixedUpdate");
            Physics.Simulate(Time.fixedDeltaTime);
            foreach (Coroutine co in Coroutines.ToArray())
                if (!co.done && co.waiting is WaitForFixedUpdate) co.Step();
            Time.inFixedStep = false;
        }

        /// <summary>
        /// deltaTime is dt times timeScale with no upper bound, and the loop runs every fixed step
        /// that fits into the new time. For example, a dt of 1 with a fixedDeltaTime of 0.02 gives
        /// 50 FixedUpdate calls in one frame. Unity caps a frame's delta at Time.maximumDeltaTime,
        /// which is a third of a second by default.
        /// </summary>
        internal static void Frame(float dt)
        {
            SceneManager.Advance();
            Time.frameCount++;
            Time.m_unscaledDeltaTime = dt;
            Time.m_deltaTime = dt * Time.timeScale;
            Time.m_time += Time.m_deltaTime;
            Time.m_unscaledTime += dt;
            while (Time.timeScale > 0f && Time.m_fixedTime + Time.fixedDeltaTime <= Time.m_time + 1e-5f) FixedStep();
            Starts();
            Message("Update");
            foreach (Coroutine co in Coroutines.ToArray())
                if (!co.done && co.ReadyAfterUpdate()) co.Step();
            Starts();
            Message("LateUpdate");
            foreach (Coroutine co in Coroutines.ToArray())
                if (!co.done && co.waiting is WaitForEndOfFrame) co.Step();
            ProcessDestroys();
            Coroutines.RemoveAll(co => co.done);
        }

        internal static void FixedSteps(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Time.m_time += Time.fixedDeltaTime;
                Time.m_unscaledTime += Time.fixedDeltaTime;
                FixedStep();
            }
            ProcessDestroys();
        }

        // ---- a new world: every object gone without messages, time, scenes, prefs and folders fresh

        internal static void Reset()
        {
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Objects.Clear();
            Behaviours.Clear();
            Coroutines.Clear();
            Destroys.Clear();
            building = 0;
            Time.Reset();
            if (Application.tempRoot != null && Directory.Exists(Application.tempRoot)) Directory.Delete(Application.tempRoot, true);
            Application.m_persistentDataPath = null;
            Application.backgroundLoadingPriority = ThreadPriority.BelowNormal;
            PlayerPrefs.prefs = null;
            SceneManager.Reset();
        }

        /// <summary>
        /// Any folder whose environment variable is unset is made under a fresh temp directory, one
        /// per process and world. Reset deletes that directory, so data saved to persistentDataPath
        /// does not outlive a world here. In Unity, persistentDataPath is the same folder from run
        /// to run.
        /// </summary>
        internal static void EnsurePaths()
        {
            if (Application.m_persistentDataPath != null) return;
            string temp = Path.Combine(Path.GetTempPath(), "antigrav-" + Environment.ProcessId + "-" + ++worlds);
            string Folder(string variable, string name)
            {
                string path = Environment.GetEnvironmentVariable(variable);
                if (string.IsNullOrEmpty(path))
                {
                    Application.tempRoot = temp;
                    path = Path.Combine(temp, name);
                }
                Directory.CreateDirectory(path);
                return path;
            }
            Application.tempRoot = null;
            Application.m_streamingAssetsPath = Folder("ANTIGRAV_STREAMING", "StreamingAssets");
            Application.m_dataPath = Folder("ANTIGRAV_DATA", "Data");
            Application.m_persistentDataPath = Folder("ANTIGRAV_PERSISTENT", "Persistent");
        }

        // ---- Instantiate: the hierarchy, its components and their serialized fields; references inside point at the copies

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion rotation)
        {
            if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
            if (source == null)
            {
                Object copy = (Object)memberwiseClone.Invoke(original, null);
                copy.id = Object.NewId();
                copy.m_name = original.m_name + "(Clone)";
                map[original] = copy;
                CopyFields(original, copy, map);
                return copy;
            }
            GameObject root = CloneTree(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component c) CopyFields(c, (Component)pair.Value, map);
            root.m_name = source.m_name + "(Clone)";
            Transform from = source.transform, to = root.transform;
            if (parent == null || worldPositionStays)
            {
                to.localPosition = from.position;
                to.localRotation = from.rotation;
            }
            if (parent != null)
                to.SetParentQuiet(parent, worldPositionStays);
            if (position.HasValue)
            {
                to.position = position.Value;
                to.rotation = rotation;
            }
            if (root.activeInHierarchy) Activate(root, true);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            var go = new GameObject(source.m_name, false) { tag = source.tag, layer = source.layer };
            go.m_activeSelf = source.m_activeSelf;
            map[source] = go;
            foreach (Component c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_gameObject = go;
                go.components.Add(copy);
                map[c] = copy;
                if (copy is Behaviour b) b.m_enabled = ((Behaviour)c).m_enabled;
                if (copy is MonoBehaviour mb) Behaviours.Add(mb);
                if (copy is Transform t)
                {
                    t.localPosition = ((Transform)c).localPosition;
                    t.localRotation = ((Transform)c).localRotation;
                    t.localScale = ((Transform)c).localScale;
                }
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject copy = CloneTree(child.gameObject, map);
                copy.transform.m_parent = go.transform;
                go.transform.children.Add(copy.transform);
            }
            return go;
        }

        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(object) };
        internal static readonly Assembly standIns = typeof(World).Assembly;

        // the fields Unity would copy: all fields of stand-in types, serialized fields of the game's types
        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); !coreTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                    if (t.Assembly == standIns ? !f.IsLiteral : IsSerialized(f))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        // as Unity's serializer leaves a new component: serialized strings "", arrays and lists empty, [Serializable] classes made
        internal static void InitSerializedFields(MonoBehaviour mb)
        {
            for (Type t = mb.GetType(); t.Assembly != standIns; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(AnyInstance))
                {
                    if (!IsSerialized(f) || f.GetValue(mb) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    Type ft = f.FieldType;
                    if (ft == typeof(string)) f.SetValue(mb, string.Empty);
                    else if (ft.IsArray) f.SetValue(mb, Array.CreateInstance(ft.GetElementType(), 0));
                    else if (ft.IsClass && ft.GetConstructor(Type.EmptyTypes) != null) f.SetValue(mb, Activator.CreateInstance(ft));
                }
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            return (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly && !f.IsLiteral && !f.IsStatic
                && !f.IsNotSerialized && IsSerializableType(f.FieldType, true);
        }

        internal static bool IsSerializableType(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract && !t.IsArray) return false;
            if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
            if (t.Assembly == standIns) return true;
            return !t.IsGenericType && t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        /// <summary>
        /// A [Serializable] game class or struct is copied field by field with MemberwiseClone,
        /// including private and [NonSerialized] fields. Null stays null, and an instance reached
        /// from two fields becomes one shared copy through map. Unity's Instantiate copies such
        /// values by serialization instead. There, only serialized fields carry over, a null field
        /// gets a new instance, and fields that shared one instance end up with separate copies
        /// unless they are marked SerializeReference.
        /// </summary>
        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null) return null;
            if (map.TryGetValue(value, out object mapped)) return mapped;
            Type t = value.GetType();
            if (value is Object || t.IsPrimitive || t.IsEnum || value is string || value is Delegate) return value;
            if (value is Array a)
            {
                var copy = (Array)a.Clone();
                map[value] = copy;
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && (t.GetGenericTypeDefinition() == typeof(List<>) || t.GetGenericTypeDefinition() == typeof(Dictionary<,>)))
            {
                var copy = Activator.CreateInstance(t);
                map[value] = copy;
                if (copy is IList list)
                    foreach (object item in (IList)value) list.Add(CopyValue(item, map));
                else
                    foreach (DictionaryEntry e in (IDictionary)value) ((IDictionary)copy)[e.Key] = CopyValue(e.Value, map);
                return copy;
            }
            if (t.Assembly != standIns && !(t.IsDefined(typeof(SerializableAttribute), false) && (t.Namespace == null || !t.Namespace.StartsWith("System"))))
                return value;
            object clone = memberwiseClone.Invoke(value, null);
            if (!t.IsValueType) map[value] = clone;
            for (Type b = t; b != null && b != typeof(object) && b != typeof(ValueType); b = b.BaseType)
                foreach (FieldInfo f in b.GetFields(AnyInstance))
                    if (!f.IsLiteral && !f.FieldType.IsPrimitive) f.SetValue(clone, CopyValue(f.GetValue(value), map));
            return clone;
        }
    }
}
