// Stand-in for Unity's UnityEngine.Object (destroyed-is-null, Instantiate, Destroy, look-ups), its attributes and small enums (headless).
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool m_destroyed;
        internal string m_name = "";

        public virtual string name { get { return m_name; } set { m_name = value; } }

        static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.m_destroyed; }

        /// <summary>A destroyed object compares equal to null, as in Unity.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool t_aNull = IsNull(a), t_bNull = IsNull(b);
            if (t_aNull || t_bNull) return t_aNull && t_bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }

        public override bool Equals(object other)
        {
            if (other == null) return IsNull(this);
            return other is Object o && this == o;
        }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return m_destroyed ? "null" : name + " (" + GetType().FullName + ")"; }

        internal Object ShallowCopy() { return (Object)MemberwiseClone(); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { if (!IsNull(obj)) Engine.s_pendingDestroy.Add(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject t_go = target as GameObject ?? (target as Component)?.gameObject;
            if (IsNull(t_go)) return;
            if (t_go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            t_go.m_dontDestroy = true;
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original); }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            T t_clone = (T)Engine.Clone(original);
            Transform t_tr = (t_clone as GameObject)?.transform ?? (t_clone as Component)?.transform;
            if (t_tr != null) { t_tr.position = position; t_tr.rotation = rotation; }
            return t_clone;
        }

        /// <summary>The first component of that type on an active object of the loaded scenes.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject t_go in Engine.s_objects.ToArray())
            {
                if (!t_go.activeInHierarchy) continue;
                Component t_c = t_go.FindComponent(type);
                if (t_c != null) return t_c;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }

        /// <summary>
        /// The sort mode is ignored here; results follow the order in which the objects were
        /// created, not instance IDs as Unity gives for InstanceID.
        /// </summary>
        public static T[] FindObjectsByType<T>(FindObjectsInactive findObjectsInactive, FindObjectsSortMode sortMode) where T : Object
        {
            List<T> t_found = new List<T>();
            foreach (GameObject t_go in Engine.s_objects.ToArray())
            {
                if (findObjectsInactive == FindObjectsInactive.Exclude && !t_go.activeInHierarchy) continue;
                foreach (Component t_c in t_go.m_components)
                    if (t_c is T t && !t_c.m_destroyed) t_found.Add(t);
            }
            return t_found.ToArray();
        }
    }

    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }

    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }
    public enum FindObjectsInactive { Exclude = 0, Include = 1 }
    public enum FindObjectsSortMode { None = 0, InstanceID = 1 }
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
}
