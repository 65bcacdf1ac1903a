// Stand-in for Unity's UnityEngine.GameObject, Component, Behaviour and MonoBehaviour (headless; the run time is in Runtime.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal readonly RectTransform m_transform;
        internal bool m_activeSelf = true;
        internal bool m_dontDestroy;
        /// <summary>Placeholder objects create missing children and components on demand.</summary>
        internal bool m_lenient;
        /// <summary>Assets (Resources prefabs) are never in a scene and never run.</summary>
        internal bool m_asset;
        internal bool m_destroying;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }

        internal GameObject(string name, bool asset)
        {
            m_name = name;
            m_asset = asset;
            m_transform = new RectTransform();
            m_transform.m_gameObject = this;
            m_components.Add(m_transform);
            if (!asset) Engine.s_objects.Add(this);
        }

        public Transform transform { get { return m_transform; } }
        public GameObject gameObject { get { return this; } }
        public int layer { get; set; }
        public bool activeSelf { get { return m_activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_activeSelf || m_asset || m_destroying || m_destroyed) return false;
                Transform t_p = m_transform.m_parent;
                return t_p == null || t_p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value) { Engine.SetActive(this, value); }

        /// <summary>
        /// Compares against each object's whole name only, so a path such as "Parent/Child" never
        /// matches here, unlike Unity's Find, which walks a path through the hierarchy.
        /// </summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject t_go in Engine.s_objects.ToArray())
                if (t_go.m_name == name && t_go.activeInHierarchy) return t_go;
            return null;
        }

        internal Component FindComponent(Type type)
        {
            foreach (Component t_c in m_components)
                if (type.IsInstanceOfType(t_c) && !t_c.m_destroyed) return t_c;
            return null;
        }

        public T GetComponent<T>()
        {
            Component t_c = FindComponent(typeof(T));
            // On a placeholder object a missing component is added and returned, unlike Unity,
            // whose GetComponent returns null and never adds a component.
            if (t_c == null && m_lenient) t_c = Engine.AddPlaceholderComponent(this, typeof(T));
            return t_c is T t ? t : default(T);
        }

        /// <summary>Components on this object and its children, skipping inactive objects.</summary>
        public T[] GetComponentsInChildren<T>()
        {
            List<T> t_found = new List<T>();
            CollectInChildren(this, t_found);
            return t_found.ToArray();
        }

        static void CollectInChildren<T>(GameObject go, List<T> found)
        {
            if (!go.m_activeSelf) return;
            foreach (Component t_c in go.m_components) if (t_c is T t && !t_c.m_destroyed) found.Add(t);
            foreach (Transform t_child in go.m_transform.m_children.ToArray()) CollectInChildren(t_child.gameObject, found);
        }

        public T GetComponentInChildren<T>()
        {
            T[] t_all = GetComponentsInChildren<T>();
            return t_all.Length > 0 ? t_all[0] : default(T);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        /// <summary>Awake and OnEnable run inside the call when the object is active.</summary>
        public Component AddComponent(Type componentType)
        {
            return Engine.AddComponent(this, componentType);
        }

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Engine.SendMessage(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!Broadcast(this, methodName, parameter) && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
        }

        static bool Broadcast(GameObject go, string methodName, object parameter)
        {
            bool t_any = Engine.SendMessage(go, methodName, parameter);
            foreach (Transform t_child in go.m_transform.m_children.ToArray()) t_any |= Broadcast(t_child.gameObject, methodName, parameter);
            return t_any;
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;

        public GameObject gameObject { get { return m_gameObject; } }
        public Transform transform { get { return m_gameObject?.m_transform; } }
        public override string name { get { return m_gameObject?.name; } set { if (m_gameObject != null) m_gameObject.name = value; } }

        public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

        public void BroadcastMessage(string methodName, object parameter = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            m_gameObject.BroadcastMessage(methodName, parameter, options);
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        /// <summary>On an active object, enabling a script runs OnEnable and disabling it OnDisable.</summary>
        public bool enabled
        {
            get { return m_enabled; }
            set
            {
                if (m_enabled == value) return;
                m_enabled = value;
                if (this is MonoBehaviour t_mb && m_gameObject != null && m_gameObject.activeInHierarchy) Engine.Activate(t_mb);
            }
        }

        public bool isActiveAndEnabled { get { return m_enabled && m_gameObject != null && m_gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;
        /// <summary>True between OnEnable and OnDisable.</summary>
        internal bool m_onEnabled;

        /// <summary>Runs the routine to its first yield at once.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            if (m_gameObject == null || !m_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return Engine.StartCoroutine(this, routine);
        }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            object t_ret = Engine.CallByName(this, methodName, value, true);
            return t_ret is IEnumerator t_routine ? StartCoroutine(t_routine) : null;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine t_c in Engine.s_coroutines) if (t_c.m_routine == routine && t_c.m_owner == this) t_c.m_done = true;
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.m_done = true; }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        /// <summary>Calls the method by name after the delay in scaled time; reaches non-public and overridden methods.</summary>
        public void Invoke(string methodName, float time)
        {
            Engine.s_invokes.Add(new Engine.PendingInvoke { owner = this, method = methodName, due = Time.s_time + time, frame = Time.frameCount });
        }

        public void CancelInvoke() { Engine.s_invokes.RemoveAll(i => i.owner == this); }
        public void CancelInvoke(string methodName) { Engine.s_invokes.RemoveAll(i => i.owner == this && i.method == methodName); }
    }
}
