// Stand-in for UnityEngine's GameObject, Component and Behaviour (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go?.transform;
        public string tag { get => go?.tag; set { if (go != null) go.tag = value; } }

        public T GetComponent<T>() => go == null ? default : go.GetComponent<T>();
        public Component GetComponent(Type type) => go?.GetComponent(type);
        public T[] GetComponents<T>() => go == null ? new T[0] : go.GetComponents<T>();
        public T GetComponentInChildren<T>() => go == null ? default : go.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => go == null ? new T[0] : go.GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => go == null ? new T[0] : go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go == null ? default : go.GetComponentInParent<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; (this as MonoBehaviour)?.Sync(); }
        }
        internal bool isActiveAndEnabled => m_Enabled && !destroyed && go != null && go.activeInHierarchy;
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isAsset;      // root of a prefab loaded from a view file: not in the scene
        [NonSerialized] internal bool dontDestroy;  // root marked DontDestroyOnLoad
        [NonSerialized] internal bool strict;       // its view file lists all its children: Transform.Find creates none
        bool m_Active = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, whereas a new GameObject in Unity gets a
            // plain Transform.
            components.Add(new RectTransform { go = this });
            EngineLoop.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public string tag { get => m_Tag; set => m_Tag = value ?? "Untagged"; }
        public bool activeSelf => m_Active;

        /// <summary>Active itself and all parents, and in the scene (a prefab asset is never active in the hierarchy).</summary>
        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    if (!t.go.m_Active) return false;
                    if (t.parent == null) return !t.go.isAsset;
                }
                return true;
            }
        }

        /// <summary>This object and all parents are activeSelf (whether in the scene or a prefab asset).</summary>
        internal bool ActiveChain
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent) if (!t.go.m_Active) return false;
                return true;
            }
        }

        internal bool IsAsset => transform.root.go.isAsset;
        internal bool Live => !destroyed && activeInHierarchy;

        public void SetActive(bool value)
        {
            if (m_Active == value || destroyed) return;
            m_Active = value;
            EngineLoop.SyncTree(this);
        }

        internal Component FindComponent(Type type)
        {
            if (type == typeof(GameObject)) return null;
            foreach (Component c in components)
                if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }

        static bool CanAdd(Type t) =>
            typeof(Component).IsAssignableFrom(t) && !t.IsAbstract && !t.IsInterface && !t.ContainsGenericParameters;

        /// <summary>Lenient: a concrete component type that is missing is added (a prefab or scene would have supplied it).</summary>
        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type)
        {
            Component c = FindComponent(type);
            // Where Unity's GetComponent returns null for a missing component, this one adds the
            // component whenever the type can be added, so game code's null checks do not see null
            // for concrete types.
            if (c == null && !destroyed && CanAdd(type)) c = AddComponent(type);
            return c;
        }

        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        /// <summary>First T on this object or an active child (depth first); not lenient.</summary>
        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>(false);
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive, true);
            return list.ToArray();
        }

        static void Collect<T>(GameObject g, List<T> list, bool includeInactive, bool top)
        {
            if (g.destroyed) return;
            if (!includeInactive && !g.ActiveChain) return;
            foreach (Component c in g.components) if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform ch in g.transform.children.ToArray()) Collect(ch.go, list, includeInactive, false);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
                foreach (Component c in t.go.components) if (c is T r && !c.destroyed) return r;
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type) => AddComponent(type, true);

        internal Component AddComponent(Type type, bool fill)
        {
            if (destroyed) return null;
            if (typeof(Transform).IsAssignableFrom(type)) return transform;
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && FindComponent(rc.m_Type0) == null && CanAdd(rc.m_Type0)) AddComponent(rc.m_Type0, fill);
            // No DisallowMultipleComponent check is made here, so a second instance is added where
            // Unity would refuse it.
            var c = (Component)Cloner.NewInstance(type);
            c.go = this;
            components.Add(c);
            if (fill) Cloner.FillSerializedFields(c);
            if (c is MonoBehaviour mb) EngineLoop.AddBehaviour(mb, true);
            return c;
        }

        /// <summary>Strict: only active scene objects; a name, or a '/'-joined path (a leading '/' anchors it at a root).</summary>
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool anchored = name.StartsWith("/");
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject g in EngineLoop.SceneObjects())
            {
                if (!g.activeInHierarchy) continue;
                Transform t = g.transform;
                int i = parts.Length - 1;
                while (i >= 0 && t != null && t.go.name == parts[i]) { t = t.parent; i--; }
                if (i < 0 && (!anchored || t == null)) return g;
            }
            return null;
        }
    }
}
