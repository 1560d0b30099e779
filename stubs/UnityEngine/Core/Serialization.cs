// Stands in for the Unity engine: what its serializer does to scripts' fields. New components and
// assets get their null serialized fields filled, and Instantiate copies serialized fields, pointing
// references into the copied hierarchy at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Serialization
    {
        private const int MaxDepth = 10;

        /// <summary>Public or [SerializeField] instance fields, not [NonSerialized], of the type and its bases.</summary>
        private static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly)
                        yield return f;
        }

        private static bool IsSerializableClass(Type type) =>
            type.IsClass && !type.IsAbstract && type.IsSerializable && !typeof(Object).IsAssignableFrom(type)
            && !type.IsArray && type != typeof(string) && !typeof(Delegate).IsAssignableFrom(type)
            && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;

        private static bool IsList(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        internal static void FillDefaults(object target, int depth = 0)
        {
            if (depth > MaxDepth)
                return;
            foreach (FieldInfo field in SerializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                object value = field.GetValue(target);
                if (value == null)
                {
                    if (type == typeof(string))
                        value = "";
                    else if (type.IsArray)
                        value = Array.CreateInstance(type.GetElementType(), 0);
                    else if (IsList(type) || IsSerializableClass(type))
                        value = Activator.CreateInstance(type, true);
                    else
                        continue;
                }
                if (IsSerializableClass(type) || type.IsValueType && type.IsSerializable && !type.IsPrimitive && !type.IsEnum)
                    FillDefaults(value, depth + 1);
                field.SetValue(target, value);
            }
        }

        internal static GameObject CloneHierarchy(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneObjects(original, null, map);
            root.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map.ToList())
                if (pair.Key is Component source && !(source is Transform))
                    CopyFields(source, pair.Value, map, 0);
            if (root.activeInHierarchy)
                foreach (GameObject o in root.Hierarchy().Where(o => o.activeInHierarchy))
                    foreach (Component c in o.components.ToArray())
                        c.Activate();
            return root;
        }

        /// <summary>Copies the objects, transforms and empty components of a hierarchy, with no messages.</summary>
        private static GameObject CloneObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
            clone.SetActive(original.activeSelf);
            clone.transform.localPosition = original.transform.localPosition;
            clone.transform.localRotation = original.transform.localRotation;
            clone.transform.localScale = original.transform.localScale;
            clone.transform.SetParent(parent, false);
            map[original] = clone;
            map[original.transform] = clone.transform;
            foreach (Component c in original.components.Where(c => !(c is Transform)))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                if (c is Behaviour b)
                    ((Behaviour)copy)._enabled = b.enabled;
                clone.Attach(copy);
                map[c] = copy;
            }
            foreach (Transform child in original.transform.children)
                CloneObjects(child.gameObject, clone.transform, map);
            return clone;
        }

        internal static Object CloneObject(Object original)
        {
            var clone = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, clone, new Dictionary<Object, Object>(), 0);
            clone.name = original.name + "(Clone)";
            return clone;
        }

        private static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo field in SerializedFields(source.GetType()))
                field.SetValue(target, Copy(field.GetValue(source), map, depth + 1));
        }

        private static object Copy(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        arrayCopy.SetValue(Copy(array.GetValue(i), map, depth), i);
                    return arrayCopy;
                case IList list when IsList(list.GetType()):
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        listCopy.Add(Copy(item, map, depth));
                    return listCopy;
            }
            Type type = value.GetType();
            // A value whose type is not marked serializable is handed to the clone as the same
            // reference. Unity does not serialize such a field, so its clone keeps its own initial
            // value.
            if (depth > MaxDepth || type.IsPrimitive || type.IsEnum || value is string || !type.IsSerializable)
                return value;
            // Copies by the value's runtime type, so a subclass instance in a base-class field
            // stays a subclass. Unity's serializer, without SerializeReference, copies by the
            // field's declared type.
            if (IsSerializableClass(type) || type.IsValueType)
            {
                object copy = type.IsValueType ? value : Activator.CreateInstance(type, true);
                CopyFields(value, copy, map, depth);
                return copy;
            }
            return value;
        }
    }
}
