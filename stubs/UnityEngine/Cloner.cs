// Internals of the Unity stand-in: Object.Instantiate as a deep clone of serialized state.
// Serialized fields: public or [SerializeField], not [NonSerialized], static, const, readonly or delegates, of
// serializable types (primitives, enums, strings, Unity Objects, 1-D arrays and List<T> of them, [Serializable]
// classes/structs, engine value types). Engine components (UnityEngine namespaces) copy all their instance fields.
// Unity Object references into the cloned hierarchy are remapped to the clones; outside references are kept.
// UnityEvent fields get a fresh empty event (run-time listeners are not copied). Every other field keeps the
// value the new instance's initializers gave it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, List<FieldInfo>> s_fields = new Dictionary<Type, List<FieldInfo>>();

        internal static Object Instantiate(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.name = original.name + "(Clone)";
                return copy;
            }

            GameObject root = CloneTree(source, null, map);
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            }
            root.name = source.name + "(Clone)";
            if (placed)
            {
                root._transform.position = position;
                root._transform.rotation = rotation;
            }
            World.Activate(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject source, GameObject parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false);
            map[source] = go;
            go._activeSelf = source._activeSelf;
            go.tag = source.tag;
            foreach (Component c in source.components)
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(copy);
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
            }
            Transform from = source._transform, to = go._transform;
            to._localPosition = from._localPosition;
            to._localRotation = from._localRotation;
            to._localScale = from._localScale;
            if (parent != null)
            {
                to._parent = parent._transform;
                parent._transform._children.Add(to);
            }
            foreach (Transform child in from._children) CloneTree(child.gameObject, go, map);
            return go;
        }

        static void CopyFields(object source, object target, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in FieldsOf(source.GetType()))
            {
                object value = CopyValue(f.GetValue(source), f.FieldType, map, 0);
                if (value != Skip) f.SetValue(target, value);
            }
        }

        // The serialized fields of a type, base classes included (down to the engine's own bookkeeping classes).
        static List<FieldInfo> FieldsOf(Type type)
        {
            if (s_fields.TryGetValue(type, out List<FieldInfo> list)) return list;
            list = new List<FieldInfo>();
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
                && t != typeof(Component) && t != typeof(Object) && t != typeof(Transform); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) list.Add(f);
                }
            }
            s_fields[type] = list;
            return list;
        }

        static bool IsEngineType(Type t)
        {
            return t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine", StringComparison.Ordinal);
        }

        static bool IsSerializableClass(Type t)
        {
            return !t.IsAbstract && !t.IsInterface && t.IsDefined(typeof(SerializableAttribute), false)
                && (t.Namespace == null || !t.Namespace.StartsWith("System", StringComparison.Ordinal));
        }

        // A copy of a serialized value, or Skip when the declared type is not serialized.
        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal)) return value;
            if (typeof(Object).IsAssignableFrom(type))
            {
                var o = value as Object;
                return o is null ? null : map.TryGetValue(o, out Object clone) ? clone : o;
            }
            if (typeof(UnityEventBase).IsAssignableFrom(type))
            {
                // Unity copies the event's persistent listeners into the clone; here none carry
                // over.
                return value == null ? null : Activator.CreateInstance(value.GetType(), true);
            }
            if (depth > 10) return Skip;
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                if (type.GetArrayRank() != 1 || element.IsArray) return Skip;
                if (value == null) return null;
                var source = (Array)value;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    object v = CopyValue(source.GetValue(i), element, map, depth + 1);
                    if (v == Skip) return Skip;
                    copy.SetValue(v, i);
                }
                return copy;
            }
            // Nested lists and lists of arrays are copied here, though Unity's serializer leaves
            // them out.
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                if (value == null) return null;
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    object v = CopyValue(item, element, map, depth + 1);
                    if (v == Skip) return Skip;
                    copy.Add(v);
                }
                return copy;
            }
            // Every field of the struct, serialized or not, keeps the source's value in the copy;
            // Unity's serializer copies only serialized fields and leaves the others at their
            // defaults.
            if (type.IsValueType)
            {
                if (!IsEngineType(type) && !type.IsDefined(typeof(SerializableAttribute), false)) return Skip;
                if (value == null) return Skip;
                // value is already a boxed copy; deep-copy its reference-typed fields in place
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (f.FieldType.IsPrimitive || f.FieldType.IsEnum) continue;
                    object v = CopyValue(f.GetValue(value), f.FieldType, map, depth + 1);
                    if (v != Skip) f.SetValue(value, v);
                }
                return value;
            }
            if (IsSerializableClass(type))
            {
                // A null stays null here, as does a null string, array or list above; Unity's
                // serializer has no null for these and gives the clone an empty string, an empty
                // collection or a new default instance instead.
                if (value == null) return null;
                object copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                    ? Activator.CreateInstance(type, true)
                    : RuntimeHelpers.GetUninitializedObject(type);
                foreach (FieldInfo f in FieldsOf(type))
                {
                    object v = CopyValue(f.GetValue(value), f.FieldType, map, depth + 1);
                    if (v != Skip) f.SetValue(copy, v);
                }
                return copy;
            }
            return Skip;
        }
    }
}
