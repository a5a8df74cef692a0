// Stand-in for Unity's serialization (Unity engine): the fields Unity serializes, their defaults, and Instantiate's copy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        // The instance fields Unity serializes: public or [SerializeField], not [NonSerialized], not readonly.
        internal static FieldInfo[] Fields(Type type)
        {
            if (_fields.TryGetValue(type, out var cached)) return cached;
            // Auto-property backing fields are always skipped here, even with [field:
            // SerializeField]. Unity serializes those.
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false)
                        && !f.Name.Contains("k__BackingField") && IsSerializable(f.FieldType))
                        list.Add(f);
            return _fields[type] = list.ToArray();
        }

        // Types Unity serializes: primitives, strings, enums, engine objects, [Serializable] types, and arrays or lists of them.
        private static bool IsSerializable(Type t)
        {
            // An array or list whose elements are themselves arrays or lists passes this check
            // here. Unity does not serialize such nested collections.
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
                || (t.IsDefined(typeof(SerializableAttribute), false) && !t.IsGenericTypeDefinition && !typeof(Delegate).IsAssignableFrom(t)
                    && !(t.Namespace ?? "").StartsWith("System"));
        }

        private static bool IsSerializableClass(Type t)
        {
            return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && IsSerializable(t) && !t.IsArray && !IsList(t)
                && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        private static bool IsList(Type t) { return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>); }

        // Gives empty lists, arrays and strings and new [Serializable] objects to the serialized fields left null.
        internal static void FillDefaults(object target) { FillDefaults(target, 0); }

        private static void FillDefaults(object target, int depth)
        {
            // Nesting is capped at depth 7 here. Unity's serializer allows ten levels.
            if (target == null || depth > 7) return;
            foreach (var f in Fields(target.GetType()))
            {
                var type = f.FieldType;
                var value = f.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string)) value = "";
                    else if (type.IsArray && type.GetArrayRank() == 1) value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (IsList(type)) value = Activator.CreateInstance(type);
                    else if (IsSerializableClass(type) && depth < 7) value = Activator.CreateInstance(type, true);
                    else continue;
                    f.SetValue(target, value);
                }
                if (IsSerializableClass(type)) FillDefaults(value, depth + 1);
            }
        }

        // Copies the serialized fields of source onto target; references to objects in map point at their copies.
        internal static void CopyFields(object source, object target, IDictionary<Object, Object> map)
        {
            foreach (var f in Fields(source.GetType()))
                f.SetValue(target, Copy(f.GetValue(source), map, 0));
        }

        private static object Copy(object value, IDictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map != null && map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || depth > 7) return value;
            if (type.IsArray)
            {
                var src = (Array)value;
                var arr = Array.CreateInstance(type.GetElementType(), src.Length);
                for (int i = 0; i < src.Length; i++) arr.SetValue(Copy(src.GetValue(i), map, depth + 1), i);
                return arr;
            }
            if (IsList(type))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) list.Add(Copy(item, map, depth + 1));
                return list;
            }
            if (IsSerializableClass(type) || (type.IsValueType && type.IsDefined(typeof(SerializableAttribute), false)))
            {
                var copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                foreach (var f in Fields(type)) f.SetValue(copy, Copy(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }

    // Instantiate: copies a GameObject hierarchy (or a single object) and wakes the copy.
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Action<Transform> place)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                var copy = (Object)Activator.CreateInstance(original.GetType(), true);
                SerializedFields.CopyFields(original, copy, null);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            Engine.BeginDefer();
            try
            {
                var clone = CloneHierarchy(go, map);
                clone.name = go.name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component c) SerializedFields.CopyFields(c, pair.Value, map);
                if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
                else Engine.AddRoot(clone);
                place?.Invoke(clone.transform);
                Engine.Refresh(clone);
                return map[original];
            }
            finally
            {
                Engine.EndDefer();
            }
        }

        private static GameObject CloneHierarchy(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false) { tag = source.tag, layer = source.layer };
            copy.isAsset = false;
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            foreach (var c in source.components)
            {
                if (c.destroyed) continue;
                Component componentCopy;
                if (c is Transform)
                {
                    componentCopy = c.GetType() == typeof(Transform) ? copy.transform : Engine.AddComponentInternal(copy, c.GetType());
                }
                else
                {
                    componentCopy = (Component)Activator.CreateInstance(c.GetType(), true);
                    componentCopy.owner = copy;
                    copy.components.Add(componentCopy);
                    Engine.RegisterClone(componentCopy);
                }
                map[c] = componentCopy;
            }
            foreach (var child in source.transform.children)
            {
                var childCopy = CloneHierarchy(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }
    }
}
