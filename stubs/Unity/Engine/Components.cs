// Stand-in for Unity's built-in components: Camera, Canvas, CanvasGroup, CanvasRenderer, renderers, ParticleSystem, Animator and StateMachineBehaviour, Collider2D and Physics2D (headless).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// One world unit is one screen pixel; the camera's position is at the screen centre. Camera.main
    /// is the first running camera on an object named "Main Camera", made on demand when there is none.
    /// </summary>
    public class Camera : Behaviour
    {
        public float nearClipPlane { get; set; } = 0.3f;
        public float orthographicSize { get; set; } = 5f;

        public static Camera main
        {
            get
            {
                foreach (Camera c in allCameras) if (c.gameObject.name == "Main Camera") return c;
                GameObject go = new GameObject("Main Camera");
                go.transform.position = new Vector3(0f, 0f, -10f);
                return go.AddComponent<Camera>();
            }
        }

        public static Camera[] allCameras
        {
            get
            {
                List<Camera> t_cams = new List<Camera>();
                foreach (GameObject go in UnityStandIn.Engine.s_objects.ToArray())
                {
                    if (!go.activeInHierarchy) continue;
                    foreach (Component c in go.m_components) if (c is Camera t_cam && t_cam.enabled && !c.m_destroyed) t_cams.Add(t_cam);
                }
                return t_cams.ToArray();
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(position.x - p.x + Screen.width / 2f, position.y - p.y + Screen.height / 2f, position.z - p.z);
        }

        /// <summary>z of the screen point is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 p = transform.position;
            return new Vector3(position.x - Screen.width / 2f + p.x, position.y - Screen.height / 2f + p.y, position.z + p.z);
        }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public class Canvas : Behaviour
    {
        public Camera worldCamera { get; set; }
        public RenderMode renderMode { get; set; }
        public float planeDistance { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public bool pixelPerfect { get; set; }
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public class CanvasRenderer : Component
    {
        Color m_color = new Color(1f, 1f, 1f, 1f);
        public Color GetColor() { return m_color; }
        public void SetColor(Color color) { m_color = color; }
    }

    public class Renderer : Component
    {
        public int sortingOrder { get; set; }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public int positionCount
        {
            get { return m_positions.Length; }
            set { Array.Resize(ref m_positions, Math.Max(0, value)); }
        }

        public void SetPosition(int index, Vector3 position) { m_positions[index] = position; }
    }

    /// <summary>Plays on creation and for one second of game time after Play, so isPlaying goes false.</summary>
    public class ParticleSystem : Component
    {
        const float c_duration = 1f;
        [NonSerialized] double m_start = Time.s_time;
        [NonSerialized] bool m_playing = true;

        public bool isPlaying { get { return m_playing && Time.s_time - m_start < c_duration; } }
        public void Play() { m_playing = true; m_start = Time.s_time; }
        public void Stop() { m_playing = false; }
    }

    /// <summary>
    /// Records SetBool/SetInteger. A parameter that changes value counts as a state change: in the
    /// next frame its state machine behaviours get OnStateExit for the old state and OnStateEnter for
    /// the new one, if the animator is then enabled and active. GetBehaviour adds the asked behaviour
    /// when the animator has none (there is no controller asset here).
    /// </summary>
    public class Animator : Behaviour
    {
        static readonly List<Animator> s_changed = new List<Animator>();
        readonly Dictionary<string, object> m_params = new Dictionary<string, object>();
        readonly List<StateMachineBehaviour> m_behaviours = new List<StateMachineBehaviour>();
        AnimatorStateInfo m_state;
        bool m_inState;
        string m_lastChange;

        public float speed { get; set; } = 1f;

        public void SetBool(string name, bool value) { Set(name, value); }
        public void SetInteger(string name, int value) { Set(name, value); }

        void Set(string name, object value)
        {
            if (m_params.TryGetValue(name, out object t_old) && t_old.Equals(value)) return;
            m_params[name] = value;
            m_lastChange = name + "=" + value;
            if (!s_changed.Contains(this)) s_changed.Add(this);
        }

        public T GetBehaviour<T>() where T : StateMachineBehaviour
        {
            foreach (StateMachineBehaviour b in m_behaviours) if (b is T t) return t;
            T t_new = (T)Activator.CreateInstance(typeof(T), true);
            m_behaviours.Add(t_new);
            return t_new;
        }

        internal static void RunTransitions()
        {
            Animator[] t_changed = s_changed.ToArray();
            s_changed.Clear();
            foreach (Animator a in t_changed)
            {
                if (a.m_destroyed || !a.isActiveAndEnabled) continue;
                AnimatorStateInfo t_next = new AnimatorStateInfo { m_hash = StableHash(a.m_lastChange) };
                foreach (StateMachineBehaviour b in a.m_behaviours.ToArray())
                {
                    try
                    {
                        if (a.m_inState) b.OnStateExit(a, a.m_state, 0);
                        b.OnStateEnter(a, t_next, 0);
                    }
                    catch (Exception e) { Debug.LogException(e); }
                }
                a.m_state = t_next;
                a.m_inState = true;
            }
        }

        static int StableHash(string s)
        {
            int h = 17;
            foreach (char c in s) h = h * 31 + c;
            return h;
        }
    }

    public struct AnimatorStateInfo
    {
        internal int m_hash;
        public int shortNameHash { get { return m_hash; } }
    }

    public abstract class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateIK(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Collider2D : Behaviour { }

    public struct RaycastHit2D
    {
        internal Collider2D m_collider;
        public Collider2D collider { get { return m_collider; } }
    }

    public static class Physics2D
    {
        /// <summary>The last-made running Collider2D whose object's world rect holds the origin (the direction is not used).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction)
        {
            RaycastHit2D t_hit = new RaycastHit2D();
            Vector3[] t_c = new Vector3[4];
            foreach (GameObject go in UnityStandIn.Engine.s_objects.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                Collider2D t_col = go.FindComponent(typeof(Collider2D)) as Collider2D;
                if (t_col == null || !t_col.enabled) continue;
                ((RectTransform)go.transform).GetWorldCorners(t_c);
                if (origin.x >= t_c[0].x && origin.x <= t_c[2].x && origin.y >= t_c[0].y && origin.y <= t_c[2].y) t_hit.m_collider = t_col;
            }
            return t_hit;
        }
    }
}
