// The engine stand-in's own host API, not a Unity API: the host (example/) registers a builder for
// each scene, starts at scene 0 and steps frames of 1/60 s. A frame runs Start, Update, coroutines,
// Invoke, animation events, LateUpdate, box triggers and then a pending Application.LoadLevel.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const double FrameTime = 1.0 / 60;

        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static readonly List<(Animator animator, string method, double due)> events = new List<(Animator, string, double)>();
        static HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static bool loading;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(MonoBehaviour target, string method, double due)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static int frame, pendingLevel = -1;

        public static void RegisterScene(int index, Action build) => scenes[index] = build;

        /// <summary>
        /// Clears every object, the clock and the input, then loads scene 0.
        /// </summary>
        public static void Start()
        {
            foreach (var o in objects.ToList())
                Destroy(o);
            invokes.Clear();
            events.Clear();
            touching.Clear();
            Time.now = Time.unscaledNow = 0;
            Time.timeScale = 1;
            Input.held.Clear();
            Input.touches = new Touch[0];
            Input.acceleration = Vector3.zero;
            Random.InitState(0);
            Load(0, false);
        }

        public static void Step()
        {
            frame++;
            Time.deltaTime = (float)FrameTime * Time.timeScale;
            Time.now += FrameTime * Time.timeScale;
            Time.unscaledNow += FrameTime;

            var live = Object.FindObjectsOfType<MonoBehaviour>();
            foreach (var b in live.Where(b => !b.started && Active(b)))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in live.Where(b => b.started && Active(b)))
                Send(b, "Update");
            foreach (var b in live.Where(Active))
                b.StepRoutines();
            foreach (var i in invokes.Where(i => Time.now >= i.due).ToList())
            {
                invokes.Remove(i);
                if (i.target)
                    Send(i.target, i.method);
            }
            foreach (var e in events.Where(e => e.due <= Clock(e.animator)).ToList())
            {
                events.Remove(e);
                if (e.animator)
                    SendToObject(e.animator.gameObject, e.method, null);
            }
            foreach (var b in live.Where(b => b.started && Active(b)))
                Send(b, "LateUpdate");
            Triggers();
            if (pendingLevel >= 0)
                Load(pendingLevel, true);
        }

        static bool Active(Component c) => c && c.gameObject.activeInHierarchy;

        static double Clock(Animator a) => a.updateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledNow : Time.now;

        /// <summary>
        /// Destroys what is not kept, builds the scene, wakes it, then tells every live component.
        /// </summary>
        static void Load(int level, bool announce)
        {
            pendingLevel = -1;
            foreach (var o in objects.Where(o => !Root(o).kept).ToList())
                Destroy(o);
            loading = true;
            scenes[level]();
            loading = false;
            Application.loadedLevel = level;
            foreach (var o in objects.ToList())
                if (o.activeInHierarchy && !o.awoken)
                    Enable(o);
            if (announce)
                foreach (var b in Object.FindObjectsOfType<MonoBehaviour>())
                    Send(b, "OnLevelWasLoaded", level);
        }

        static GameObject Root(GameObject o)
        {
            var t = o.transform;
            while (t.parent != null)
                t = t.parent;
            return t.gameObject;
        }

        static void Destroy(GameObject o)
        {
            o.destroyed = true;
            foreach (var c in o.components)
                c.destroyed = true;
            objects.Remove(o);
        }

        internal static List<GameObject> Tree(GameObject root) => objects.Where(o => Under(o.transform, root.transform)).ToList();

        static bool Under(Transform t, Transform root)
        {
            for (; t != null; t = t.parent)
                if (ReferenceEquals(t, root))
                    return true;
            return false;
        }

        /// <summary>
        /// Applies a change of active state or parent; what it wakes gets Awake (once) and OnEnable,
        /// what it puts to sleep loses its pending animation events.
        /// </summary>
        internal static void Change(GameObject root, Action change)
        {
            var tree = Tree(root);
            var before = tree.Where(o => o.activeInHierarchy).ToList();
            change();
            if (loading)
                return;
            foreach (var o in tree)
                if (o.activeInHierarchy && !before.Contains(o))
                    Enable(o);
                else if (!o.activeInHierarchy && before.Contains(o))
                    events.RemoveAll(e => e.animator.gameObject == o);
        }

        internal static void Enable(GameObject o)
        {
            var behaviours = o.components.OfType<MonoBehaviour>().ToList();
            if (!o.awoken)
            {
                o.awoken = true;
                foreach (var b in behaviours)
                    Send(b, "Awake");
            }
            foreach (var b in behaviours)
                Send(b, "OnEnable");
        }

        /// <summary>
        /// Schedules the animation events declared for this parameter, unless one is pending.
        /// </summary>
        internal static void Fire(Animator a, string parameter)
        {
            foreach (var (p, seconds, method) in a.events)
                if (p == parameter && !events.Any(e => e.animator == a && e.method == method))
                    events.Add((a, method, Clock(a) + seconds));
        }

        /// <summary>
        /// Every pair of active boxes that overlap gets Enter once, on both sides, then Stay each frame.
        /// </summary>
        static void Triggers()
        {
            var boxes = Object.FindObjectsOfType<BoxCollider2D>();
            var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
            for (int i = 0; i < boxes.Length; i++)
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (!Active(a) || !Active(b) || !Overlap(a.bounds, b.bounds))
                        continue;
                    var message = touching.Contains((a, b)) ? "OnTriggerStay2D" : "OnTriggerEnter2D";
                    SendToObject(a.gameObject, message, b);
                    SendToObject(b.gameObject, message, a);
                    // A box that a message put to sleep leaves the pair; it enters anew when it wakes.
                    if (Active(a) && Active(b))
                    {
                        now.Add((a, b));
                        now.Add((b, a));
                    }
                }
            touching = now;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            Math.Abs(a.center.x - b.center.x) < a.extents.x + b.extents.x && Math.Abs(a.center.y - b.center.y) < a.extents.y + b.extents.y;

        static void SendToObject(GameObject go, string method, object arg)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToList())
                if (go.activeInHierarchy)
                    Send(b, method, arg);
        }

        /// <summary>
        /// Calls a message by name, found on the class or its bases, private too. An exception is
        /// printed and the frame goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour b, string method, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), method), out var m))
                methods[(b.GetType(), method)] = m = Find(b.GetType(), method);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(e.InnerException);
            }
        }

        static MethodInfo Find(Type t, string method)
        {
            for (; t != typeof(MonoBehaviour); t = t.BaseType)
            {
                var m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(x => x.Name == method);
                if (m != null)
                    return m;
            }
            return null;
        }
    }
}
