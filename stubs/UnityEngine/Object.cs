// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// MonoBehaviour), written for this project from what its scripts call. Not Unity's code.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
#pragma warning disable CS0660, CS0661
    public class Object
    {
        public string name;
        internal bool destroyed;

        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;

        // A destroyed object equals null, as in Unity.
        public static bool operator ==(Object a, Object b) => Alive(a) ? ReferenceEquals(a, b) : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => Alive(o);

        public static void DontDestroyOnLoad(Object target) => ((target as Component)?.gameObject ?? (GameObject)target).kept = true;

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        /// <summary>
        /// Only components are searched in this stub, so asking for GameObject gives an empty
        /// array, whereas Unity also returns game objects.
        /// </summary>
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            Engine.objects.Where(o => includeInactive || o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().ToArray();

        /// <summary>
        /// Copies the object, its children and their components' fields; references that point
        /// inside the original point inside the copy.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var tree = Engine.Tree(original);
            var copies = new Dictionary<Object, Object>();
            foreach (var go in tree)
            {
                var copy = new GameObject(go.name, go.activeSelf);
                copies[go] = copy;
                foreach (var c in go.components)
                    copy.components.Add((Component)(copies[c] = c.Copy()));
            }
            foreach (var c in copies.Values.OfType<Component>())
                for (var t = c.GetType(); t != typeof(Object); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (f.GetValue(c) is Object o && copies.TryGetValue(o, out var inCopy))
                            f.SetValue(c, inCopy);
            var root = (GameObject)copies[original];
            root.transform.parent = null;
            // The rotation argument is ignored in this stub, whereas Unity gives the copy that
            // rotation.
            root.transform.position = position;
            foreach (GameObject go in tree.Select(go => copies[go]))
                if (go.activeInHierarchy)
                    Engine.Enable(go);
            return root;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool awoken, kept;
        bool self;

        public GameObject(string name) : this(name, true) => AddComponent<Transform>();

        internal GameObject(string name, bool active)
        {
            this.name = name;
            self = active;
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf => self;
        public bool activeInHierarchy => self && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool active => activeInHierarchy;

        public void SetActive(bool value) => Engine.Change(this, () => self = value);

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T GetComponentInChildren<T>() => Engine.Tree(this).SelectMany(o => o.components).OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T { gameObject = this };
            components.Add(c);
            if (awoken && activeInHierarchy && c is MonoBehaviour b)
            {
                Engine.Send(b, "Awake");
                Engine.Send(b, "OnEnable");
            }
            return c;
        }

        /// <summary>
        /// Names are compared whole in this stub; Unity's Find also accepts a slash-separated path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();

        /// <summary>
        /// MemberwiseClone leaves lists and other non-Object references shared between original and
        /// copy in this stub, whereas Unity's Instantiate gives the copy its own serialized lists.
        /// </summary>
        internal virtual Component Copy() => (Component)MemberwiseClone();
    }

    /// <summary>
    /// Position only: a child's position is its parent's position plus its local position.
    /// </summary>
    public class Transform : Component
    {
        Transform parentTransform;
        Vector3 local;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 localPosition { get => local; set => local = value; }

        public Vector3 position
        {
            get => parentTransform == null ? local : parentTransform.position + local;
            set => local = parentTransform == null ? value : value - parentTransform.position;
        }

        public Transform parent { get => parentTransform; set => SetParent(value); }

        public void SetParent(Transform newParent)
        {
            var world = position;
            Engine.Change(gameObject, () => parentTransform = newParent);
            position = world;
        }

        public void Translate(float x, float y, float z) => position += new Vector3(x, y, z);
        public void Translate(Vector3 translation) => position += translation;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
        internal List<Routine> routines = new List<Routine>();

        internal override Component Copy()
        {
            var copy = (MonoBehaviour)base.Copy();
            copy.started = false;
            copy.routines = new List<Routine>();
            return copy;
        }

        /// <summary>
        /// Runs the routine up to its first yield now, then on the frames its waits allow.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            var r = new Routine { body = routine };
            if (r.Next())
                routines.Add(r);
        }

        public void StopCoroutine(IEnumerator routine) => routines.RemoveAll(r => r.body == routine);
        public void StopAllCoroutines() => routines.Clear();

        public void Invoke(string methodName, float time) => Engine.invokes.Add((this, methodName, Time.now + time));

        internal void StepRoutines()
        {
            foreach (var r in routines.ToArray())
                if (routines.Contains(r) && r.frame < Engine.frame && Time.now >= r.wake && !r.Next())
                    routines.Remove(r);
        }
    }

    internal class Routine
    {
        public IEnumerator body;
        public double wake;
        public int frame;

        /// <summary>
        /// Runs the routine to its next yield. An exception is printed and ends it, as in Unity.
        /// </summary>
        public bool Next()
        {
            try
            {
                if (!body.MoveNext())
                    return false;
            }
            catch (System.Exception e)
            {
                System.Console.Error.WriteLine(e);
                return false;
            }
            // Only WaitForSeconds delays a routine in this stub; any other yielded value, a nested
            // IEnumerator included, resumes it on the next frame, whereas Unity first runs a
            // yielded IEnumerator to its end.
            wake = Time.now + ((body.Current as WaitForSeconds)?.seconds ?? 0);
            frame = Engine.frame;
            return true;
        }
    }
}
