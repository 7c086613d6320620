// Stand-in for Unity's scene and prefab content: blank placeholders for serialized references, and Instantiate's copy (engine not available).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Scene
    {
        const int MaxDepth = 6;
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        // The game classes being filled, outermost first: a field that one of them could hold is left alone (no cycles).
        static readonly List<Type> filling = new List<Type>();

        // The game's own classes, base first (fields of the stand-ins themselves are engine state).
        static IEnumerable<Type> GameTypes(Type type)
        {
            var chain = new List<Type>();
            for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) chain.Insert(0, t);
            return chain;
        }

        internal static Component Create(GameObject go, Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.m_go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb) Engine.behaviours.Add(mb);
            if (filling.Count < MaxDepth)
            {
                filling.Add(type);
                try { Fill(c); }
                finally { filling.RemoveAt(filling.Count - 1); }
            }
            return c;
        }

        static bool Cyclic(Type type) { return filling.Any(t => type.IsAssignableFrom(t)); }

        static void Fill(Component c)
        {
            foreach (FieldInfo f in GameTypes(c.GetType()).SelectMany(t => t.GetFields(Fields)))
            {
                if (f.IsInitOnly || !(f.IsPublic && !f.IsDefined(typeof(NonSerializedAttribute)) || f.IsDefined(typeof(SerializeField)))) continue;
                Type ft = f.FieldType;
                object value = f.GetValue(c);
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    // A reference left null gets a blank placeholder object; in Unity an
                    // unassigned field stays null.
                    if (value as Object == null && !Cyclic(ft))
                        f.SetValue(c, Blank(c.gameObject, f.Name, ft));
                }
                else if (ft.IsArray && typeof(Object).IsAssignableFrom(ft.GetElementType()))
                {
                    if (Cyclic(ft.GetElementType())) continue;
                    // A null array becomes ten placeholders, where Unity's serializer would give
                    // an empty array.
                    var array = (Array)value ?? Array.CreateInstance(ft.GetElementType(), 10);
                    for (int i = 0; i < array.Length; i++)
                        if (array.GetValue(i) as Object == null)
                            array.SetValue(Blank(c.gameObject, f.Name + i, ft.GetElementType()), i);
                    f.SetValue(c, array);
                }
                else if (value == null && ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(ft));
            }
        }

        static Object Blank(GameObject parent, string name, Type type)
        {
            if (type.IsAbstract) return null;
            if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
            {
                var asset = (Object)Activator.CreateInstance(type, true);
                asset.name = name;
                return asset;
            }
            var child = new GameObject(name) { blank = true };
            child.transform.Attach(parent.transform);
            if (type == typeof(GameObject)) return child;
            if (typeof(Transform).IsAssignableFrom(type)) return child.transform;
            return Create(child, type);
        }

        internal static GameObject CloneTree(GameObject source)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject root = Copy(source, map);
            foreach (var pair in map)
                if (pair.Value is Component c)
                    foreach (FieldInfo f in GameTypes(c.GetType()).SelectMany(t => t.GetFields(Fields)))
                        f.SetValue(c, Remap(f.GetValue(c), map));
            return root;
        }

        static GameObject Copy(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name, false) { blank = source.blank };
            go.SetActiveRaw(source.activeSelf);
            map[source] = go;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, serialized or not, and the original and the
                // copy share nested plain class instances; Unity's Instantiate copies only
                // serialized fields and gives nested classes new instances.
                var copy = (Component)c.ShallowCopy();
                copy.m_go = go;
                copy.OnCloned();
                go.components.Add(copy);
                if (copy is MonoBehaviour mb) Engine.behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in source.transform.m_children)
                Copy(child.gameObject, map).transform.Attach(go.transform);
            return go;
        }

        // References into the copied tree point at the copies; arrays and lists are copied, as Unity's serializer does.
        static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            return value;
        }
    }
}
