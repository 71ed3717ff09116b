// Stand-in for UnityEngine's Object, ScriptableObject and the asset types (Sprite, Texture2D, Material, AudioClip, TextAsset) (Unity engine is not available here).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [SerializeField] string m_Name = "";

        /// <summary>A component's name is its GameObject's name, as in Unity.</summary>
        public string name
        {
            get => this is Component c && c.go != null ? c.go.name : m_Name;
            set { if (this is Component c && c.go != null) c.go.name = value; else m_Name = value ?? ""; }
        }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().FullName + ")";

        // ---- Instantiate: deep copy (see Cloner) ----
        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Clone(original, parent, false, null);
        public static Object Instantiate(Object original, Transform parent, bool worldPositionStays) => Cloner.Clone(original, parent, worldPositionStays, null);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Cloner.Clone(original, null, false, position);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => Cloner.Clone(original, parent, false, position);
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Cloner.Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Cloner.Clone(original, null, false, position);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Cloner.Clone(original, parent, false, position);

        // ---- Destroy: at the end of the frame (see EngineLoop) ----
        public static void Destroy(Object obj) => EngineLoop.QueueDestroy(obj, 0f);
        public static void Destroy(Object obj, float t) => EngineLoop.QueueDestroy(obj, t);
        public static void DestroyImmediate(Object obj) => EngineLoop.DestroyNow(obj);
        [Obsolete("use Object.Destroy instead.")]
        public static void DestroyObject(Object obj) => EngineLoop.QueueDestroy(obj, 0f);
        /// <summary>
        /// This stub marks the root of any object's hierarchy, even when target is a child. Unity
        /// only accepts root objects and warns otherwise.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroy = true;
        }

        /// <summary>Strict: only components on live (active, in-scene, not destroyed) objects.</summary>
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (GameObject go in EngineLoop.SceneObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                    if (c is T t && !c.destroyed) return t;
            }
            return null;
        }
    }

    public class ScriptableObject : Object { }

    public class Texture : Object
    {
        [SerializeField] protected int m_Width = 1, m_Height = 1;
        public int width => m_Width;
        public int height => m_Height;
    }

    public class Texture2D : Texture
    {
        [SerializeField] Color32[] pixels = new Color32[1];
        internal Texture2D() : this(1, 1) { }
        public Texture2D(int width, int height)
        {
            m_Width = Math.Max(width, 1); m_Height = Math.Max(height, 1);
            pixels = new Color32[m_Width * m_Height];
        }
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
        /// <summary>Reads back what SetPixels32 stored (tests use it).</summary>
        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        /// <summary>
        /// Apply does nothing in this stub; in Unity it uploads the pixel changes to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public class Sprite : Object
    {
        public Sprite() { }
    }

    public class Material : Object
    {
        internal Material() { }
        [SerializeField] Color m_Color = Color.white;
        public Color color { get => m_Color; set => m_Color = value; }
    }

    public class AudioClip : Object
    {
        internal AudioClip() { }
        /// <summary>Placeholder clips last one second.</summary>
        public float length => 1f;
    }

    public class TextAsset : Object
    {
        [SerializeField] string m_Text = "";
        internal TextAsset() { }
        internal TextAsset(string text) { m_Text = text ?? ""; }
        public string text => m_Text;
        public override string ToString() => m_Text;
    }
}
