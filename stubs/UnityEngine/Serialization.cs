// Stand-in for what Unity's serializer does to objects (not a Unity API): Instantiate's deep copy of a GameObject
// hierarchy, with references inside it remapped to the copies, and the defaults that deserializing gives a field
// that a scene or prefab left empty ("" for a string, empty arrays and lists, new [Serializable] objects and
// UnityEvents, a child object named after the field for a GameObject or Component, a blank asset), depth-bounded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Serialization
    {
        const int MaxDepth = 2;
        static readonly Type[] bases = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

        static bool IsEngine(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>The fields a copy carries: every field of a stand-in component, the serialized ones of the game's.</summary>
        static IEnumerable<FieldInfo> Fields(Type type, bool engine)
        {
            for (Type t = type; t != null && !bases.Contains(t) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), true)) yield return f;
                }
        }

        static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
                && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays)
        {
            if (original is GameObject go) return CloneTree(go, parent, worldPositionStays, null);
            if (original is Component c)
            {
                Component found = null;
                CloneTree(c.gameObject, parent, worldPositionStays, map => found = (Component)map[c]);
                return found;
            }
            // Instantiating an asset here makes a memberwise copy, so the clone shares its arrays,
            // lists and nested serializable objects with the original. Unity's copy of a
            // ScriptableObject gets its own copies of its serialized fields.
            return original.CloneAsset();
        }

        static GameObject CloneTree(GameObject original, Transform parent, bool worldPositionStays, Action<Dictionary<object, object>> done)
        {
            var map = new Dictionary<object, object>();
            GameObject root = null;
            PlayerLoop.Batch(() =>
            {
                root = CopyObjects(original, map);
                foreach (var pair in map.ToArray())
                    if (pair.Key is Component from && !(from is Transform && !(from is RectTransform)))
                        CopyFields(from, pair.Value, map, IsEngine(from.GetType()), 0);
                root.name = original.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldPositionStays);
                done?.Invoke(map);
            }, false);
            return root;
        }

        static GameObject CopyObjects(GameObject original, Dictionary<object, object> map)
        {
            var go = new GameObject(original.name);
            go.SetActiveQuiet(original.activeSelf);
            go.tag = original.tag;
            go.layer = original.layer;
            go.isPlaceholder = original.isPlaceholder;
            map[original] = go;
            foreach (Component c in original.components)
            {
                if (c.destroyed) continue;
                Component copy = c is Transform ? go.AddComponent(c.GetType()) : go.AddComponentRaw(c.GetType());
                if (c is Behaviour b) ((Behaviour)copy).SetEnabledQuiet(b.enabled);
                map[c] = copy;
            }
            Transform t = original.transform, ct = go.transform;
            ct.localPosition = t.localPosition; ct.localRotation = t.localRotation; ct.localScale = t.localScale;
            foreach (Transform child in t.children)
                if (!child.destroyed) CopyObjects(child.gameObject, map).transform.SetParentQuiet(ct);
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map, bool engine, int depth)
        {
            foreach (FieldInfo f in Fields(from.GetType(), engine))
            {
                object v = f.GetValue(from);
                bool ok;
                object copy = CopyValue(v, map, depth, out ok);
                if (ok) f.SetValue(to, copy);
            }
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth, out bool ok)
        {
            ok = true;
            if (v == null) return null;
            if (v is Object o) { object m; return map.TryGetValue(o, out m) ? m : o; }
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            // Every UnityEvent in the copy starts with no listeners. Unity's Instantiate copies
            // the persistent listeners set in the Inspector and drops only those added at run
            // time.
            if (v is UnityEventBase) return Activator.CreateInstance(t, true);
            if (v is Array a)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map, depth + 1, out _), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v) copy.Add(CopyValue(item, map, depth + 1, out _));
                return copy;
            }
            if (IsSerializableClass(t) && depth < 8)
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(v, copy, map, false, depth + 1);
                return copy;
            }
            ok = false;
            return null;
        }

        /// <summary>Gives the empty serialized fields of a component built for a scene or a prefab their deserialized defaults.</summary>
        internal static void FillDefaults(Component c)
        {
            if (c.destroyed || IsEngine(c.GetType())) return;
            FillObject(c, c, c.fillDepth);
        }

        static void FillObject(object target, Component owner, int depth)
        {
            foreach (FieldInfo f in Fields(target.GetType(), false))
            {
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v != null)
                {
                    if (IsSerializableClass(t) && depth < MaxDepth) FillObject(v, owner, depth + 1);
                    continue;
                }
                if (owner.noneFields != null && owner.noneFields.Contains(f.Name)) continue;
                object value = Default(t, f.Name, owner, depth);
                if (value != null) f.SetValue(target, value);
            }
        }

        static object Default(Type t, string fieldName, Component owner, int depth)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.IsAbstract || t.IsInterface) return null;
            if (typeof(UnityEventBase).IsAssignableFrom(t)) return Activator.CreateInstance(t, true);
            // A GameObject or Component field left empty becomes a placeholder child named after
            // the field, down to MaxDepth levels. Unity leaves such a reference null.
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                if (depth >= MaxDepth) return null;
                var child = owner.gameObject.isAsset ? PlayerLoop.BuildAsset(() => new GameObject(fieldName)) : new GameObject(fieldName);
                child.isPlaceholder = true;
                child.transform.SetParentQuiet(owner.transform);
                if (t == typeof(GameObject)) return child;
                Component comp = child.AddComponent(t);
                foreach (Component part in child.components) part.fillDepth = depth + 1;
                return comp;
            }
            // Unity leaves an empty asset reference null, but here it is a blank instance of the
            // field's type, named after the field.
            if (typeof(Object).IsAssignableFrom(t))
            {
                var blank = (Object)Activator.CreateInstance(t, true);
                blank.name = fieldName;
                return blank;
            }
            if (IsSerializableClass(t) && depth < MaxDepth)
            {
                object instance = Activator.CreateInstance(t);
                FillObject(instance, owner, depth + 1);
                return instance;
            }
            return null;
        }
    }

    public partial class Object
    {
        internal Object CloneAsset()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = ++nextInstanceId;
            return copy;
        }
    }

    public sealed partial class GameObject
    {
        internal void SetActiveQuiet(bool value) { active = value; }

        internal Component AddComponentRaw(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            PlayerLoop.ComponentAdded(c);
            return c;
        }
    }

    public partial class Behaviour
    {
        internal void SetEnabledQuiet(bool value) { enabledSelf = value; }
    }
}
