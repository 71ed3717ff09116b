// Stand-in for Unity's serializer: Instantiate's deep copy and the default values it gives serialized fields (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    /// <summary>
    /// Serialized fields are, as in Unity, the instance fields that are public or [SerializeField],
    /// not [NonSerialized], not readonly, of a serializable type (primitive, enum, string, struct,
    /// UnityEngine.Object, [Serializable] class, or a 1-d array / List of those).
    ///
    /// Instantiate copies the whole hierarchy; each component is a fresh instance made with its
    /// constructor (so other fields keep their initializer values) whose serialized fields are
    /// copied: references to objects/components inside the copied hierarchy point into the copy,
    /// others stay; arrays/lists are copied element-wise; [Serializable] classes deep-copied;
    /// UnityEvents start fresh (no runtime listeners).
    ///
    /// Filling (when a game script is added): null serialized fields get what the serializer or the
    /// missing prefab would have supplied — a GameObject field a new child named after the field, a
    /// concrete Component field a new child named after the field carrying that component, a
    /// List/array an empty one, a string "", a UnityEvent or [Serializable] class a new instance.
    /// Recursion guard: components created to fill a field are filled in turn, but only down to two
    /// levels below the component that was added; at that depth GameObject/Component fields stay
    /// null (strings, lists, events are still filled). Only game types (not this assembly's) are filled.
    /// </summary>
    internal static class Cloner
    {
        const int MaxFillDepth = 2;
        internal static int fillDepth;
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out FieldInfo[] fs)) return fs;
            var list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializable(f.FieldType, true)) continue;
                    list.Add(f);
                }
            return fieldCache[type] = list.ToArray();
        }

        static bool IsUserSerializableClass(Type t) =>
            t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)
            && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");

        static bool IsSerializable(Type t, bool allowCollection)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t) || typeof(UnityEventBase).IsAssignableFrom(t)) return true;
            if (allowCollection && t.IsArray && t.GetArrayRank() == 1) return IsSerializable(t.GetElementType(), false);
            if (allowCollection && IsList(t)) return IsSerializable(t.GetGenericArguments()[0], false);
            return IsUserSerializableClass(t);
        }

        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

        static bool IsGameType(Type t) => t.Assembly != typeof(Object).Assembly;

        // ---------------- Instantiate ----------------

        internal static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var asset = (Object)Activator.CreateInstance(original.GetType(), true);
                CopyFields(original, asset, new Dictionary<object, object>(ReferenceEqualityComparer.Instance), 0);
                asset.name = original.name + "(Clone)";
                return asset;
            }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<(Component, Component)>();
            GameObject copy = CopyTree(src, null, map, pairs);
            copy.name = src.name + "(Clone)";
            foreach (var (from, to) in pairs) CopyFields(from, to, map, 0);

            foreach (var (_, to) in pairs) if (to is MonoBehaviour mb) EngineLoop.AddBehaviour(mb, false);
            copy.isAsset = false;
            Vector3 world = src.transform.position;
            if (parent != null) copy.transform.Reparent(parent, false, false);
            // Unity: an explicit position wins; without a parent, or with worldPositionStays, the copy keeps the original's world position.
            if (position.HasValue) copy.transform.position = position.Value;
            else if (parent == null || worldPositionStays) copy.transform.position = world;
            EngineLoop.SyncTree(copy);
            return (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            var dst = new GameObject(src.name, parent == null);
            if (parent != null) dst.transform.Reparent(parent, false, false);
            dst.tag = src.tag;
            dst.strict = src.strict;
            if (!src.activeSelf) dst.SetActive(false);
            map[src] = dst;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                Component d = c is Transform ? dst.transform : (Component)NewInstance(c.GetType());
                if (!(c is Transform)) { d.go = dst; dst.components.Add(d); }
                map[c] = d;
                pairs.Add((c, d));
            }
            foreach (Transform ch in src.transform.children.ToArray())
                if (!ch.destroyed) CopyTree(ch.go, dst.transform, map, pairs);
            return dst;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
            {
                if (typeof(UnityEventBase).IsAssignableFrom(f.FieldType))
                {
                    if (f.GetValue(to) == null) f.SetValue(to, Activator.CreateInstance(f.FieldType, true));
                    continue;
                }
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (v is Array a)
            {
                Array r = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return r;
            }
            if (IsList(t))
            {
                var r = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) r.Add(CopyValue(e, map, depth));
                return r;
            }
            if (v is UnityEventBase) return Activator.CreateInstance(t, true);
            if (depth < 8 && IsUserSerializableClass(t))
            {
                object r = NewInstance(t);
                CopyFields(v, r, map, depth + 1);
                return r;
            }
            return null;
        }

        /// <summary>
        /// As Unity makes a script: its parameterless constructor when it has one, else the bare
        /// object with the engine's part (the nearest base with one) constructed.
        /// </summary>
        internal static object NewInstance(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException)
            {
                object o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
                for (Type b = t.BaseType; b != null; b = b.BaseType)
                {
                    ConstructorInfo ctor = b.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    if (ctor != null) { ctor.Invoke(o, null); break; }
                }
                return o;
            }
        }

        // ---------------- Filling ----------------

        internal static void FillSerializedFields(Component c)
        {
            if (!IsGameType(c.GetType())) return;
            FillObject(c, c, 0);
        }

        static void FillObject(object target, Component owner, int depth)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                if (f.GetValue(target) != null) continue;
                Type t = f.FieldType;
                object value = null;
                if (t == typeof(string)) value = "";
                else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
                else if (IsList(t)) value = Activator.CreateInstance(t);
                else if (typeof(UnityEventBase).IsAssignableFrom(t)) value = Activator.CreateInstance(t, true);
                else if ((t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t)) && owner != null && fillDepth < MaxFillDepth)
                {
                    if (t != typeof(GameObject) && (t.IsAbstract || t.IsInterface)) continue;
                    var child = new GameObject(f.Name);
                    child.transform.Reparent(owner.transform, false, true);
                    if (t == typeof(GameObject)) value = child;
                    else
                    {
                        fillDepth++;
                        try { value = child.AddComponent(t); }
                        finally { fillDepth--; }
                    }
                }
                else if (depth < 8 && IsUserSerializableClass(t))
                {
                    value = NewInstance(t);
                    FillObject(value, null, depth + 1);
                }
                if (value != null) f.SetValue(target, value);
            }
        }
    }
}
