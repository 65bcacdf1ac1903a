// Stand-in for the Unity player loop: frames, lifecycle messages, coroutines, Invoke, Destroy, Instantiate, scenes and scene placeholders (headless).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
    /// <summary>
    /// The engine's run time. The start registers the root scripts of each scene, loads the first
    /// scene and runs frames; each frame advances time by 1 / Application.targetFrameRate (40 when
    /// unset), so a run is the same every time.
    /// </summary>
    public static class Engine
    {
        internal sealed class PendingInvoke { public MonoBehaviour owner; public string method; public double due; public int frame; }
        sealed class SceneRoot { public Type script; public Action<GameObject> setup; }

        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> s_invokes = new List<PendingInvoke>();
        internal static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<string, List<SceneRoot>> s_scenes = new Dictionary<string, List<SceneRoot>>();
        internal static string s_activeScene = "";
        internal static string s_pendingScene;
        /// <summary>Mouse message (OnMouseDown/Drag/Up) and its receiver for the next frame, set by the command reader.</summary>
        internal static string s_mouseMessage;
        internal static GameObject s_mouseTarget;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Adds a root to a scene: a GameObject named after the script, carrying it. May be called several times per scene; a null script registers an empty scene.</summary>
        public static void RegisterScene(string sceneName, Type rootScript, Action<GameObject> setup = null)
        {
            if (!s_scenes.TryGetValue(sceneName, out List<SceneRoot> t_roots)) s_scenes[sceneName] = t_roots = new List<SceneRoot>();
            if (rootScript != null) t_roots.Add(new SceneRoot { script = rootScript, setup = setup });
        }

        internal static bool HasScene(string sceneName) { return s_scenes.ContainsKey(sceneName); }

        public static void Start(string firstScene) { LoadSceneNow(firstScene); }

        /// <summary>Runs frames for that much unscaled game time (at least one).</summary>
        public static void RunFor(float seconds)
        {
            int t_frames = Math.Max(1, (int)Math.Round(seconds / FrameStep()));
            for (int i = 0; i < t_frames && !QuitRequested; i++) RunFrame();
        }

        static float FrameStep() { return 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 40); }

        public static void RunFrame()
        {
            float t_step = FrameStep();
            // Game time runs ahead of real time, except while a network fetch is out: then a frame
            // lasts its real step, as in Unity, so a wait gives a server the time it names.
            if (WebFetch.Pending > 0) System.Threading.Thread.Sleep((int)(t_step * 1000));
            Time.frameCount++;
            Time.unscaledDeltaTime = t_step;
            Time.deltaTime = t_step * Time.timeScale;
            Time.s_time += Time.deltaTime;
            Time.s_unscaledTime += t_step;

            if (s_pendingScene != null) { string t_scene = s_pendingScene; s_pendingScene = null; LoadSceneNow(t_scene); }

            if (s_mouseMessage != null)
            {
                string t_msg = s_mouseMessage;
                s_mouseMessage = null;
                SendMouse(s_mouseTarget, t_msg);
            }

            MonoBehaviour[] t_all = s_behaviours.ToArray();
            foreach (MonoBehaviour b in t_all)
                if (!b.m_started && IsRunning(b)) { b.m_started = true; Call(b, "Start"); }
            // No FixedUpdate is ever called here, unlike Unity, which calls it on its fixed
            // physics step.
            foreach (MonoBehaviour b in t_all) if (b.m_started && IsRunning(b)) Call(b, "Update");

            RunInvokes();
            RunCoroutines();
            Animator.RunTransitions();
            foreach (MonoBehaviour b in t_all) if (b.m_started && IsRunning(b)) Call(b, "LateUpdate");

            if (Event.s_pendingKey != null)
            {
                Event.current = Event.s_pendingKey;
                Event.s_pendingKey = null;
                foreach (MonoBehaviour b in s_behaviours.ToArray()) if (IsRunning(b)) Call(b, "OnGUI");
            }
            Event.current = Event.s_repaint;
            // OnGUI runs once per frame as a repaint, plus once before that for a pending key;
            // Unity also sends a Layout event before each of these, which never happens here.
            foreach (MonoBehaviour b in s_behaviours.ToArray()) if (IsRunning(b)) Call(b, "OnGUI");

            while (s_pendingDestroy.Count > 0)
            {
                Object[] t_dead = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in t_dead) DestroyNow(o);
            }
            Input.EndFrame();
        }

        static bool IsRunning(MonoBehaviour b) { return !b.m_destroyed && b.m_awoken && b.m_enabled && b.m_gameObject.activeInHierarchy; }

        /// <summary>OnMouseDown/Drag/Up go to the object or its nearest ancestor that handles them; failing that, to every running handler.</summary>
        static void SendMouse(GameObject target, string message)
        {
            for (Transform t = target != null ? target.transform : null; t != null; t = t.m_parent)
            {
                bool t_any = false;
                foreach (Component c in t.gameObject.m_components.ToArray())
                    if (c is MonoBehaviour b && IsRunning(b) && FindMethod(b.GetType(), message, 0) != null) { t_any = true; Call(b, message); }
                if (t_any) return;
            }
            // Unity sends these messages only to the object whose collider was hit, so this
            // fallback to every running handler has no Unity counterpart.
            foreach (MonoBehaviour b in s_behaviours.ToArray())
                if (IsRunning(b) && FindMethod(b.GetType(), message, 0) != null) Call(b, message);
        }

        // ---- messages by name -------------------------------------------------------------

        static readonly Dictionary<(Type, string, int), MethodInfo> s_methods = new Dictionary<(Type, string, int), MethodInfo>();

        /// <summary>The most-derived method of that name taking argc parameters, public or not, searching base classes.</summary>
        internal static MethodInfo FindMethod(Type type, string name, int argc)
        {
            if (s_methods.TryGetValue((type, name, argc), out MethodInfo t_found)) return t_found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t_found == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == argc && !m.IsGenericMethodDefinition) { t_found = m; break; }
            s_methods[(type, name, argc)] = t_found;
            return t_found;
        }

        /// <summary>Calls a message; an exception is logged and the frame goes on. An IEnumerator result is started as a coroutine.</summary>
        internal static void Call(MonoBehaviour b, string message)
        {
            MethodInfo m = FindMethod(b.GetType(), message, 0);
            if (m == null) return;
            object t_ret = Invoke(b, m, null);
            // Here any message that returns an IEnumerator becomes a coroutine. Unity does this
            // for Start, but not for Update, LateUpdate or OnGUI.
            if (t_ret is IEnumerator t_routine && !b.m_destroyed) b.StartCoroutine(t_routine);
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (Exception e) { Debug.LogException(e); }
            return null;
        }

        /// <summary>Calls the named method with the value when it takes one parameter, else without.</summary>
        internal static object CallByName(MonoBehaviour b, string name, object value, bool logMissing)
        {
            MethodInfo m = FindMethod(b.GetType(), name, 1);
            if (m != null && (value == null ? !m.GetParameters()[0].ParameterType.IsValueType : m.GetParameters()[0].ParameterType.IsInstanceOfType(value)))
                return Invoke(b, m, new[] { value });
            m = FindMethod(b.GetType(), name, 0);
            if (m != null) return Invoke(b, m, null);
            if (logMissing) Debug.LogError("Trying to call method " + b.GetType().Name + "." + name + " which couldn't be found.");
            return null;
        }

        /// <summary>SendMessage to the MonoBehaviours of an active object; true when one had the method.</summary>
        internal static bool SendMessage(GameObject go, string name, object value)
        {
            if (!go.activeInHierarchy) return false;
            bool t_any = false;
            foreach (Component c in go.m_components.ToArray())
            {
                if (!(c is MonoBehaviour b) || b.m_destroyed) continue;
                if (FindMethod(b.GetType(), name, 1) == null && FindMethod(b.GetType(), name, 0) == null) continue;
                t_any = true;
                CallByName(b, name, value, false);
            }
            return t_any;
        }

        static void RunInvokes()
        {
            foreach (PendingInvoke i in s_invokes.ToArray())
            {
                if (!s_invokes.Contains(i) || i.frame >= Time.frameCount || Time.s_time < i.due) continue;
                s_invokes.Remove(i);
                if (i.owner.m_destroyed) continue;
                MethodInfo m = FindMethod(i.owner.GetType(), i.method, 0);
                if (m == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else Invoke(i.owner, m, null);
            }
        }

        // ---- lifecycle ----------------------------------------------------------------------

        /// <summary>
        /// Adds the component (after the ones its [RequireComponent] names); on an active object its
        /// Awake and OnEnable then run, after beforeAwake (which fills placeholder fields).
        /// </summary>
        internal static Component AddComponent(GameObject go, Type type, Action<Component> beforeAwake = null)
        {
            foreach (RequireComponent t_req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (t_req.m_Type0 != null && go.FindComponent(t_req.m_Type0) == null) AddComponent(go, t_req.m_Type0);
            Component c = CreateComponent(go, type);
            beforeAwake?.Invoke(c);
            if (go.activeInHierarchy) Activate(c);
            return c;
        }

        internal static Component CreateComponent(GameObject go, Type type)
        {
            Component t_c = (Component)Activator.CreateInstance(type, true);
            t_c.m_gameObject = go;
            go.m_components.Add(t_c);
            if (t_c is MonoBehaviour b) s_behaviours.Add(b);
            return t_c;
        }

        /// <summary>For a behaviour on an active object: Awake once, then OnEnable or OnDisable to match enabled.</summary>
        internal static void Activate(Component c)
        {
            if (!(c is MonoBehaviour b) || b.m_destroyed) return;
            if (!b.m_awoken) { b.m_awoken = true; Call(b, "Awake"); }
            if (b.m_destroyed || !b.m_gameObject.activeInHierarchy) return;
            if (b.m_enabled && !b.m_onEnabled) { b.m_onEnabled = true; Call(b, "OnEnable"); }
            else if (!b.m_enabled && b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
        }

        static void Deactivate(Component c)
        {
            if (!(c is MonoBehaviour b)) return;
            StopCoroutines(b);
            if (b.m_onEnabled) { b.m_onEnabled = false; Call(b, "OnDisable"); }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.m_activeSelf == value || go.m_destroyed) return;
            bool t_was = go.activeInHierarchy;
            go.m_activeSelf = value;
            if (t_was != go.activeInHierarchy) PropagateActive(go, !t_was);
        }

        /// <summary>Runs Awake/OnEnable (or OnDisable) through an object and its self-active children.</summary>
        internal static void PropagateActive(GameObject go, bool active)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (go.m_destroyed || go.activeInHierarchy != active) return;
                if (active) Activate(c); else Deactivate(c);
            }
            foreach (Transform t_child in go.m_transform.m_children.ToArray())
                if (t_child.gameObject.m_activeSelf) PropagateActive(t_child.gameObject, active);
        }

        internal static void DestroyNow(Object o)
        {
            if (ReferenceEquals(o, null) || o.m_destroyed) return;
            if (o is GameObject go)
            {
                bool t_wasActive = go.activeInHierarchy;
                go.m_destroying = true;
                if (t_wasActive) PropagateActive(go, false);
                go.m_transform.m_parent?.m_children.Remove(go.m_transform);
                DestroyTree(go);
            }
            else if (o is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c.m_gameObject != null && c.m_gameObject.activeInHierarchy) Deactivate(c);
                DestroyComponent(c);
                c.m_gameObject?.m_components.Remove(c);
            }
            else o.m_destroyed = true;
        }

        static void DestroyTree(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray()) DestroyComponent(c);
            foreach (Transform t_child in go.m_transform.m_children.ToArray()) DestroyTree(t_child.gameObject);
            go.m_destroyed = true;
            s_objects.Remove(go);
        }

        static void DestroyComponent(Component c)
        {
            if (c.m_destroyed) return;
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                if (b.m_awoken) Call(b, "OnDestroy");
                s_invokes.RemoveAll(i => i.owner == b);
                s_behaviours.Remove(b);
            }
            c.m_destroyed = true;
        }

        // ---- coroutines ---------------------------------------------------------------------

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine };
            s_coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in s_coroutines) if (c.m_owner == owner) c.m_done = true;
        }

        /// <summary>Runs the routine to its next yield and records what it waits for.</summary>
        static void Step(Coroutine c)
        {
            while (true)
            {
                bool t_more;
                try { t_more = c.m_routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); t_more = false; }
                if (c.m_done) return;
                if (!t_more)
                {
                    c.m_done = true;
                    if (c.m_waiter != null && !c.m_waiter.m_done) Step(c.m_waiter);
                    return;
                }
                object t_wait = c.m_routine.Current;
                if (t_wait is Coroutine t_child)
                {
                    if (t_child.m_done) continue;
                    t_child.m_waiter = c;
                }
                c.m_wait = t_wait;
                c.m_frame = Time.frameCount;
                if (t_wait is WaitForSeconds w) c.m_until = Time.s_time + w.m_seconds;
                return;
            }
        }

        static bool Ready(Coroutine c)
        {
            switch (c.m_wait)
            {
                case WaitForSeconds _: return Time.timeScale > 0f && Time.s_time >= c.m_until;
                case Coroutine t_child: return false;
                case CustomYieldInstruction t_custom: return !t_custom.keepWaiting;
                case AsyncOperation t_op: return t_op.isDone;
                // Any other yielded value, null included, resumes at the next frame's coroutine
                // pass after Update. Unity instead resumes WaitForEndOfFrame late in the same
                // frame and WaitForFixedUpdate after the physics step.
                default: return true;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in s_coroutines.ToArray())
            {
                if (c.m_done || c.m_frame >= Time.frameCount) continue;
                if (c.m_owner.m_destroyed) { c.m_done = true; continue; }
                bool t_ready;
                try { t_ready = Ready(c); }
                catch (Exception e) { Debug.LogException(e); c.m_done = true; continue; }
                if (t_ready) Step(c);
            }
            s_coroutines.RemoveAll(c => c.m_done);
        }

        // ---- Instantiate --------------------------------------------------------------------

        /// <summary>Deep-clones an object's hierarchy and components, remapping references that point inside it.</summary>
        internal static Object Clone(Object original)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject t_src = original as GameObject ?? (original as Component)?.gameObject;
            if (t_src == null) { Object t_copy = original.ShallowCopy(); t_copy.m_name = original.m_name + "(Clone)"; return t_copy; }

            Dictionary<Object, Object> t_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<Component> t_srcComps = new List<Component>();
            GameObject t_dst = CloneTree(t_src, null, t_map, t_srcComps);
            t_dst.m_name = t_src.m_name + "(Clone)";
            t_dst.m_transform.m_localPosition = t_src.transform.position;
            t_dst.m_transform.m_localRotation = t_src.transform.rotation;
            foreach (Component c in t_srcComps) CopyFields(c, (Component)t_map[c], t_map);
            t_dst.m_activeSelf = t_src.m_activeSelf;
            if (t_dst.activeInHierarchy) PropagateActive(t_dst, true);
            return t_map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<Component> srcComps)
        {
            GameObject t_go = new GameObject(src.m_name) { m_activeSelf = parent != null && src.m_activeSelf, m_lenient = src.m_lenient, layer = src.layer };
            map[src] = t_go;
            map[src.m_transform] = t_go.m_transform;
            t_go.m_transform.CopyFrom(src.m_transform);
            if (parent != null) { t_go.m_transform.m_parent = parent.m_transform; parent.m_transform.m_children.Add(t_go.m_transform); }
            foreach (Component c in src.m_components)
            {
                if (c is Transform || c.m_destroyed) continue;
                map[c] = CreateComponent(t_go, c.GetType());
                srcComps.Add(c);
            }
            foreach (Transform t_child in src.m_transform.m_children) CloneTree(t_child.gameObject, t_go, map, srcComps);
            return t_go;
        }

        static readonly object s_keep = new object();

        static bool IsStandIn(Type t) { return t.Assembly == typeof(Object).Assembly; }

        /// <summary>
        /// Copies what Unity would serialize: public or [SerializeField] fields of game types, and every
        /// field of the stand-in's own types. Run-time listeners and other unserializable references
        /// keep the clone's own (constructor) values.
        /// </summary>
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            if (src is Behaviour t_sb) ((Behaviour)dst).m_enabled = t_sb.m_enabled;
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (!IsStandIn(t) && !f.IsPublic && !f.IsDefined(typeof(SerializeField))) continue;
                    object t_v = CloneValue(f.GetValue(src), map, depth);
                    if (!ReferenceEquals(t_v, s_keep)) f.SetValue(dst, t_v);
                }
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object t_mapped) ? t_mapped : o;
            Type t = v.GetType();
            if (t.IsValueType || v is string) return v;
            if (depth > 8 || v is Delegate || v is UnityEngine.Events.UnityEventBase) return s_keep;
            if (v is Array t_arr)
            {
                Array t_copy = Array.CreateInstance(t.GetElementType(), t_arr.Length);
                for (int i = 0; i < t_arr.Length; i++) t_copy.SetValue(CloneElement(t_arr.GetValue(i), map, depth), i);
                return t_copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList t_copy = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) t_copy.Add(CloneElement(e, map, depth));
                return t_copy;
            }
            if (t.IsDefined(typeof(SerializableAttribute), false) && !IsStandIn(t))
            {
                object t_copy = RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, t_copy, map, depth + 1);
                return t_copy;
            }
            return s_keep;
        }

        /// <summary>A collection element that is not copied keeps the original reference.</summary>
        static object CloneElement(object e, Dictionary<Object, Object> map, int depth)
        {
            object v = CloneValue(e, map, depth + 1);
            return ReferenceEquals(v, s_keep) ? e : v;
        }

        // ---- scenes and the scene stand-in ------------------------------------------------

        /// <summary>Destroys every root not kept by DontDestroyOnLoad, then creates the scene's registered roots.</summary>
        static void LoadSceneNow(string sceneName)
        {
            if (!s_scenes.TryGetValue(sceneName, out List<SceneRoot> t_roots))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.parent == null && !go.m_dontDestroy) DestroyNow(go);
            s_activeScene = sceneName;
            List<GameObject> t_created = new List<GameObject>();
            foreach (SceneRoot r in t_roots)
            {
                GameObject go = new GameObject(r.script.Name) { m_activeSelf = false, m_lenient = true };
                Component c = AddComponent(go, r.script);
                FillFields(c, 0);
                try { r.setup?.Invoke(go); }
                catch (Exception e) { Debug.LogException(e); }
                t_created.Add(go);
            }
            foreach (GameObject go in t_created) go.SetActive(true);
        }

        const int c_maxDepth = 4;
        /// <summary>Game types being filled on the current path, so that a cycle of fields stops.</summary>
        static readonly List<Type> s_fillChain = new List<Type>();

        /// <summary>
        /// Fills the still-null serialized fields of a game component as a scene would: a child object
        /// named after the field carrying the field's type, or a blank asset. Collections become empty.
        /// </summary>
        internal static void FillFields(Component owner, int depth)
        {
            s_fillChain.Add(owner.GetType());
            try { FillFieldsOf(owner, depth); }
            finally { s_fillChain.RemoveAt(s_fillChain.Count - 1); }
        }

        static void FillFieldsOf(Component owner, int depth)
        {
            for (Type t = owner.GetType(); t != null && !IsStandIn(t); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || (!f.IsPublic && !f.IsDefined(typeof(SerializeField)))) continue;
                    if (f.GetValue(owner) != null) continue;
                    Type ft = f.FieldType;
                    object t_v = null;
                    // Strings, arrays, lists and serializable classes get the values Unity's
                    // serializer also gives an unset field. An Object reference, which Unity
                    // leaves null, gets a placeholder here.
                    if (ft == typeof(string)) t_v = "";
                    else if (ft.IsArray) t_v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) t_v = Activator.CreateInstance(ft);
                    else if (typeof(Object).IsAssignableFrom(ft)) t_v = MakePlaceholder(ft, f.Name, owner.gameObject, depth);
                    else if (!ft.IsAbstract && !ft.IsInterface && ft.IsDefined(typeof(SerializableAttribute), false) && ft.GetConstructor(Type.EmptyTypes) != null)
                        t_v = Activator.CreateInstance(ft);
                    if (t_v != null) f.SetValue(owner, t_v);
                }
            }
        }

        static Object MakePlaceholder(Type type, string name, GameObject owner, int depth)
        {
            if (type == typeof(Sprite)) return Resources.BlankSprite(name);
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(100, 100) { name = name };
            if (type == typeof(AudioClip)) return AudioClip.Create(name, 44100, 1, 44100, false);
            if (type != typeof(GameObject) && (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract)) return null;
            if (depth >= c_maxDepth) return null;
            Transform t_child = null;
            foreach (Transform t in owner.m_transform.m_children) if (t.gameObject.m_name == name) { t_child = t; break; }
            if (t_child == null)
            {
                GameObject t_go = new GameObject(name, owner.m_asset) { m_lenient = true };
                t_go.m_transform.SetParent(owner.m_transform, false);
                t_child = t_go.m_transform;
            }
            if (type == typeof(GameObject)) return t_child.gameObject;
            Component c = t_child.gameObject.FindComponent(type);
            if (c == null && (IsStandIn(type) || s_fillChain.Contains(type))) c = AddComponent(t_child.gameObject, type);
            else if (c == null) c = AddComponent(t_child.gameObject, type, x => FillFields(x, depth + 1));
            return c;
        }

        /// <summary>A placeholder object's GetComponent of a missing type adds it, filled like a scene's.</summary>
        internal static Component AddPlaceholderComponent(GameObject go, Type type)
        {
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || typeof(Transform).IsAssignableFrom(type)) return null;
            return IsStandIn(type) ? AddComponent(go, type) : AddComponent(go, type, x => FillFields(x, 1));
        }
    }
}
