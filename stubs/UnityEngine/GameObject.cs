// Stand-in for UnityEngine.GameObject (Unity engine): components, active flags, tags, layers and Find, for real.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool m_activeSelf = true;
        internal Scene m_scene;
        string m_tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool withTransform)
        {
            m_name = name;
            m_scene = SceneManager.loadingScene ?? SceneManager.GetActiveScene();
            if (withTransform) AddComponent(typeof(Transform));
            World.Objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public Scene scene { get { return transform.root.gameObject.m_scene; } }
        /// <summary>
        /// Any int is kept as the layer here, while Unity reports an error for a layer outside
        /// 0..31.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is stored as the tag in this stub, while Unity throws a UnityException for a
        /// tag that is not defined in the project.
        /// </summary>
        public string tag { get { return m_tag; } set { m_tag = value; } }
        public bool CompareTag(string tag) { return m_tag == tag; }

        public bool activeSelf { get { return m_activeSelf; } }
        public bool activeInHierarchy
        {
            get { return m_activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (m_activeSelf == value) return;
            bool was = activeInHierarchy;
            m_activeSelf = value;
            if (was != activeInHierarchy) World.Activate(this, !was);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                    if (t != null && GetComponent(t) == null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(componentType, true);
            c.m_gameObject = this;
            if (c is Transform tr && components.Count > 0) transform.ReplaceWith(tr);
            else components.Add(c);
            if (c is MonoBehaviour mb)
            {
                World.InitSerializedFields(mb);
                World.Behaviours.Add(mb);
                if (activeInHierarchy) World.Wake(mb);
            }
            return c;
        }

        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        /// <summary>
        /// A type that is neither a Component nor an interface gives null here, while Unity throws
        /// the ArgumentException that CheckComponentType throws below.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c)) return c;
            return null;
        }
        public T[] GetComponents<T>() { return GetComponents(typeof(T)).Cast<T>().ToArray(); }
        public Component[] GetComponents(Type type) { return components.Where(c => type.IsInstanceOfType(c)).ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
        public Component GetComponentInChildren(Type type) { return GetComponentInChildren(type, false); }
        public Component GetComponentInChildren(Type type, bool includeInactive)
        {
            return Descendants(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
        {
            CheckComponentType(type);
            return Descendants(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();
        }

        public T GetComponentInParent<T>() { return (T)(object)GetComponentInParent(typeof(T)); }
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                if (!t.gameObject.activeInHierarchy) continue;
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) found.AddRange(t.gameObject.GetComponents<T>());
            return found.ToArray();
        }

        // this object (if active or includeInactive) and its descendants, depth first, as Unity walks them
        internal IEnumerable<GameObject> Descendants(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Descendants(includeInactive)) yield return g;
        }

        static void CheckComponentType(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) && !type.IsInterface)
                throw new ArgumentException("GetComponent requires that the requested component '" + type.Name + "' derives from MonoBehaviour or Component or is an interface.");
        }

        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in World.Objects)
            {
                if (go.destroyed || !go.activeInHierarchy || go.m_name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                int i = parts.Length - 2;
                for (; i >= 0 && t.parent != null && t.parent.name == parts[i]; i--) t = t.parent;
                if (i < 0 && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from FindWithTag and
        /// FindGameObjectWithTag, while Unity throws a UnityException.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return World.Objects.Where(g => !g.destroyed && g.activeInHierarchy && g.m_tag == tag).ToArray();
        }
    }
}
