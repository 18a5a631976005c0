// Part of the Unity stand-in (Object.Instantiate): clones an object tree into the scene as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Dictionary<Type, FieldInfo[]> s_fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Clones the tree of <paramref name="original"/> (named "(Clone)", at the scene's root, at the original's
        /// position): every component is constructed anew (initialisers and constructors run), then gets the original's
        /// serialized fields, references into the tree pointing at the clones; then Awake/OnEnable on the active clones.
        /// Returns the clone's root, or the clone of <paramref name="component"/> when given.</summary>
        internal static Object Clone(GameObject original, Component component)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = CloneTree(original, null, map);
            root.name = original.name + "(Clone)";
            root.transform.localPosition = original.transform.position;
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform))
                    foreach (FieldInfo f in SerializedFields(c.GetType()))
                        f.SetValue(pair.Value, Copy(f.GetValue(c), map));
            root.Refresh();
            return component == null ? root : map[component];
        }

        static GameObject CloneTree(GameObject original, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(original.name, true) { layer = original.layer };
            go.m_activeSelf = original.m_activeSelf;
            Transform t = go.transform, o = original.transform;
            t.parent = parent;
            t.localPosition = o.localPosition;
            t.localRotation = o.localRotation;
            t.localScale = o.localScale;
            map[original] = go;
            map[o] = t;
            foreach (Component c in original.m_components)
                if (!(c is Transform)) map[c] = go.Create(c.GetType());
            foreach (Transform child in o.m_children) CloneTree(child.gameObject, t, map);
            return go;
        }

        // References into the tree become the clones; arrays and lists get new containers, other collections a shallow copy.
        static object Copy(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object clone) ? clone : o;
                case string _: return value;
                case Array a:
                    Array array = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) array.SetValue(Copy(a.GetValue(i), map), i);
                    return array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var copy = (IList)Activator.CreateInstance(value.GetType());
                    foreach (object item in list) copy.Add(Copy(item, map));
                    return copy;
                case IEnumerable _ when value.GetType().GetConstructor(new[] { value.GetType() }) is ConstructorInfo ctor:
                    return ctor.Invoke(new[] { value });
                default: return value;
            }
        }

        /// <summary>The fields that Unity saves: public or [SerializeField] instance fields of the type and its bases,
        /// not [NonSerialized], readonly, delegates or events.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (s_fields)
            {
                if (s_fields.TryGetValue(type, out FieldInfo[] found)) return found;
                var list = new List<FieldInfo>();
                for (Type t = type; t != typeof(Object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly
                            && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            list.Add(f);
                return s_fields[type] = list.ToArray();
            }
        }
    }
}
