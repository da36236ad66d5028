// Stand-in for the Unity engine (UnityEngine): objects, components and instancing, with only the
// members that src/ calls, written for this project; not the engine's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Marks a private field that Instantiate copies, as it does public ones.</summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        /// <summary>
        /// A copy in the scene with the original's tag, name, children and components. Public and
        /// [SerializeField] fields are copied, a reference to the original or a part of it points at
        /// the copy's counterpart, and other fields keep their defaults.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<object, object>();
            var copy = Copy(original, map);
            foreach (var (from, to) in map)
                if (from is Component)
                    foreach (var f in from.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        if (f.IsPublic || f.IsDefined(typeof(SerializeField)))
                        {
                            var value = f.GetValue(from);
                            f.SetValue(to, value != null && map.TryGetValue(value, out var mapped) ? mapped : value);
                        }
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return copy;
        }

        static GameObject Copy(GameObject original, Dictionary<object, object> map)
        {
            var copy = new GameObject(original.name) { tag = original.tag };
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            foreach (var c in original.components)
                map[c] = c is Transform ? copy.transform : copy.Attach((Component)Activator.CreateInstance(c.GetType()));
            foreach (Transform child in original.transform)
                Copy(child.gameObject, map).transform.parent = copy.transform;
            return copy;
        }

        /// <summary>Removes the object and its children at the end of the frame.</summary>
        public static void Destroy(GameObject obj) => Engine.doomed.Add(obj);
    }

    public class GameObject : Object
    {
        public string name;
        public string tag = "Untagged";
        internal bool destroyed;
        internal readonly List<Component> components = new List<Component>();

        /// <summary>A new object in the scene; an asset (a prefab) is in no scene.</summary>
        public GameObject(string name = "GameObject", bool asset = false)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            if (!asset) Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value) => activeSelf = value;
        public bool CompareTag(string tag) => this.tag == tag;
        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());
        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal Component Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        /// <summary>Active objects of the scene only.</summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) =>
            Engine.objects.Where(o => o.activeInHierarchy && o.CompareTag(tag)).ToArray();
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        /// <summary>This object's component, else the nearest parent's.</summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponent<T>() is T found) return found;
            return default;
        }
    }

    /// <summary>Enumerates its children.</summary>
    public class Transform : Component, IEnumerable
    {
        [SerializeField] Vector3 local;
        public Quaternion rotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        Transform up;
        internal readonly List<Transform> children = new List<Transform>();

        public Transform parent
        {
            get => up;
            set { up?.children.Remove(this); up = value; up?.children.Add(this); }
        }

        public IEnumerator GetEnumerator() => children.GetEnumerator();

        /// <summary>A child keeps its offset from its parent; rotation and scale do not carry it.</summary>
        public Vector3 position
        {
            get => up == null ? local : up.position + local;
            set => local = up == null ? value : value - up.position;
        }

        public Vector3 lossyScale
        {
            get
            {
                if (up == null) return localScale;
                var s = up.lossyScale;
                return new Vector3(s.x * localScale.x, s.y * localScale.y, s.z * localScale.z);
            }
        }

        /// <summary>Turns forward (+z) toward the point, with y up.</summary>
        public void LookAt(Vector3 point)
        {
            var d = point - position;
            if (d.sqrMagnitude == 0) return;
            rotation.q = System.Numerics.Quaternion.CreateFromYawPitchRoll(
                MathF.Atan2(d.x, d.z), -MathF.Atan2(d.y, MathF.Sqrt(d.x * d.x + d.z * d.z)), 0);
        }

        /// <summary>Moves along the object's own axes.</summary>
        public void Translate(Vector3 v) => position += rotation * v;
    }

    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>Runs to the first yield at once; the engine resumes it each frame after Update.</summary>
        public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public class Material
    {
        public Color color;
    }

    public struct Bounds
    {
        public Vector3 size;
    }

    /// <summary>Draws a unit primitive; each renderer has its own material.</summary>
    public class Renderer : Component
    {
        Material own;
        public Material material => own ??= new Material();
        public Bounds bounds => new Bounds { size = transform.lossyScale };
    }

    /// <summary>A sphere as wide as the object's largest world axis.</summary>
    public class Collider : Component
    {
        internal float radius
        {
            get
            {
                var s = transform.lossyScale;
                return Math.Max(s.x, Math.Max(s.y, s.z)) / 2;
            }
        }

        internal bool Touches(Vector3 centre, float r) => (transform.position - centre).sqrMagnitude <= (radius + r) * (radius + r);
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public static class Physics
    {
        /// <summary>The colliders that touch the sphere.</summary>
        public static Collider[] OverlapSphere(Vector3 centre, float radius) =>
            Engine.Colliders().Where(c => c.Touches(centre, radius)).ToArray();
    }

    public static class Debug
    {
        /// <summary>Writes a line to standard error, the player log.</summary>
        public static void Log(object message) => Console.Error.WriteLine(message);

        public static void LogException(Exception e) => Console.Error.WriteLine(e);
    }

    public static class Application
    {
        public static event Action quitting;

        /// <summary>Ends the player, which listens on quitting.</summary>
        public static void Quit() => quitting?.Invoke();
    }
}
