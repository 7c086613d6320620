// Stand-in for Unity's UnityEngine.Component, Behaviour, Transform and RectTransform (engine not available).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject m_go;

        public GameObject gameObject { get { return m_go; } }
        public Transform transform { get { return m_go.transform; } }
        public override string name { get { return m_go.name; } set { m_go.name = value; } }

        public T GetComponent<T>() { return m_go.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return m_go.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_go.GetComponentsInChildren<T>(includeInactive); }
        public T[] GetComponentsInParent<T>(bool includeInactive)
        {
            var found = new List<T>();
            for (Transform t = transform; !ReferenceEquals(t, null); t = t.m_parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.components)
                        if (c is T match && !c.destroyed) found.Add(match);
            return found.ToArray();
        }

        // Resets engine-held state on a copy made by Instantiate.
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        bool m_enabled = true;

        public bool enabled
        {
            get { return m_enabled; }
            set { if (m_enabled != value) { m_enabled = value; Engine.EnabledChanged(this); } }
        }
    }

    // Every GameObject here carries a RectTransform (UI scenes), so both types answer for it.
    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;
        public Vector3 localEulerAngles { get; set; }
        // Rotations here are about one axis (a 2D UI), so angles add up along the parents.
        public Vector3 eulerAngles
        {
            get { return ReferenceEquals(m_parent, null) ? localEulerAngles : m_parent.eulerAngles + localEulerAngles; }
            set { localEulerAngles = ReferenceEquals(m_parent, null) ? value : value - m_parent.eulerAngles; }
        }

        public Transform parent { get { return m_parent; } }

        public void SetParent(Transform parent) { SetParent(parent, true); }
        /// <summary>
        /// worldPositionStays is ignored, and local position, rotation and scale stay as they were,
        /// whereas Unity with true changes them to keep the world pose.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            bool was = m_go.activeInHierarchy;
            Attach(parent);
            bool now = m_go.activeInHierarchy;
            if (was && !now) Engine.Deactivate(m_go);
            else if (!was && now) Engine.Wake(m_go);
        }

        internal void Attach(Transform parent)
        {
            if (!ReferenceEquals(m_parent, null)) m_parent.m_children.Remove(this);
            m_parent = parent;
            if (!ReferenceEquals(parent, null)) parent.m_children.Add(this);
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                Transform next = t.m_children.Find(c => c.name == part);
                // On a blank object a missing child is made on the spot, so from a blank root any
                // path resolves, whereas Unity's Find returns null for a missing child.
                if (ReferenceEquals(next, null) && t.m_go.blank)
                {
                    var child = new GameObject(part) { blank = true };
                    child.transform.Attach(t);
                    next = child.transform;
                }
                if (ReferenceEquals(next, null)) return null;
                t = next;
            }
            return t;
        }

        List<Transform> Siblings { get { return ReferenceEquals(m_parent, null) ? null : m_parent.m_children; } }
        public int GetSiblingIndex() { return Siblings == null ? 0 : Siblings.IndexOf(this); }
        public void SetSiblingIndex(int index)
        {
            List<Transform> s = Siblings;
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal override void OnCloned() { m_parent = null; m_children = new List<Transform>(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
    }
}
