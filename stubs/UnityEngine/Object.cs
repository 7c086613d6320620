// Stand-in for Unity's UnityEngine.Object and the inspector attributes (engine not available).
using System;

namespace UnityEngine
{
    public class Object
    {
        string m_name = "";
        internal bool destroyed;

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return (other == null || other is Object) && this == (other as Object); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        public static GameObject Instantiate(GameObject original) { return Engine.Clone(original, null); }
        public static GameObject Instantiate(GameObject original, Transform parent) { return Engine.Clone(original, parent); }
        /// <summary>
        /// Destruction happens at once here, so the object equals null straight after this call;
        /// Unity waits until the end of the current frame.
        /// </summary>
        public static void Destroy(Object obj) { Engine.Destroy(obj); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }
}
