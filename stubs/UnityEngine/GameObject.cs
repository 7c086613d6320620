// Stand-in for Unity's UnityEngine.GameObject (engine not available).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // blank: a placeholder for scene/prefab content; it grows the components and children asked of it.
        internal bool blank, asset;
        bool m_active = true;

        public GameObject(string name) : this(name, true) { }
        internal GameObject(string name, bool withTransform)
        {
            this.name = name;
            // Every new object gets a RectTransform here, where Unity gives a plain Transform.
            if (withTransform) { var t = new RectTransform(); t.m_go = this; components.Add(t); }
            Engine.objects.Add(this);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return m_active; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || !m_active) return false;
                Transform p = transform.m_parent;
                return ReferenceEquals(p, null) ? !asset : p.gameObject.activeInHierarchy;
            }
        }

        internal void SetActiveRaw(bool value) { m_active = value; }

        public void SetActive(bool value)
        {
            if (m_active == value) return;
            bool was = activeInHierarchy;
            m_active = value;
            if (was && !value) Engine.Deactivate(this);
            else if (!was && activeInHierarchy) Engine.Wake(this);
        }

        public T AddComponent<T>() where T : Component { return (T)Engine.AddComponent(this, typeof(T)); }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found && !c.destroyed) return found;
            return (T)(object)(blank ? AddMissing(typeof(T)) : null);
        }

        public T GetComponentInChildren<T>()
        {
            T[] found = GetComponentsInChildren<T>();
            if (found.Length > 0) return found[0];
            return (T)(object)(blank ? AddMissing(typeof(T)) : null);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            Collect(this, list, includeInactive);
            return list.ToArray();
        }

        static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
        {
            // The object's own components are taken even when it is inactive, and children are
            // judged by activeSelf; Unity skips components on any object not active in the
            // hierarchy.
            foreach (Component c in go.components)
                if (c is T t && !c.destroyed) list.Add(t);
            foreach (Transform child in go.transform.m_children.ToArray())
                if (includeInactive || child.gameObject.activeSelf) Collect(child.gameObject, list, includeInactive);
        }

        Component AddMissing(Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) return null;
            return Engine.AddComponent(this, type);
        }
    }
}
