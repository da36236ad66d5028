// Stand-in for the Unity engine's player loop and scene management (UnityEngine,
// UnityEngine.SceneManagement), written for this project; not the engine's code. Engine.Step and
// SceneManager.Register are the stand-in's own: the player and the tests drive frames with them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator body;
            public long due;
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> doomed = new List<GameObject>();
        static readonly List<Routine> routines = new List<Routine>();
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
        static long frame;

        /// <summary>
        /// One frame at 60 a second: Start where due, input (a button pressed in this frame),
        /// Update, coroutines, collisions, then destroys and the scene load. An exception is logged
        /// and the frame goes on, as in the engine.
        /// </summary>
        public static void Step(Action input = null)
        {
            frame++;
            foreach (var b in Behaviours())
                if (!b.started)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            if (input != null) Guard(input);
            foreach (var b in Behaviours())
                if (b.started) Call(b, "Update");
            foreach (var r in routines.ToArray())
                if (r.owner.gameObject.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (r.due <= frame) Resume(r);
            Collide();
            foreach (var gone in doomed)
                foreach (var o in objects)
                    for (var t = o.transform; t != null; t = t.parent)
                        if (t.gameObject == gone) o.destroyed = true;
            doomed.Clear();
            objects.RemoveAll(o => o.destroyed);
            SceneManager.Load();
        }

        /// <summary>Steps the frames of the given number of seconds.</summary>
        public static void Run(float seconds)
        {
            for (var n = Math.Round(seconds * 60); n > 0; n--) Step();
        }

        internal static void Clear()
        {
            objects.ForEach(o => o.destroyed = true);
            objects.Clear();
            routines.Clear();
            touching.Clear();
        }

        internal static IEnumerable<Collider> Colliders() =>
            objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<Collider>());

        internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Resume(r);
        }

        static void Resume(Routine r)
        {
            bool more = false;
            Guard(() => more = r.body.MoveNext());
            if (!more) routines.Remove(r);
            else r.due = frame + (r.body.Current is WaitForSeconds w ? Math.Max(1, (long)Math.Ceiling(w.seconds * 60 - 1e-4)) : 1);
        }

        /// <summary>Every pair of colliders that begin to touch this frame gets OnCollisionEnter on both.</summary>
        static void Collide()
        {
            var all = Colliders().ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Length; i++)
                for (int j = i + 1; j < all.Length; j++)
                    if (all[i].gameObject != all[j].gameObject && all[i].Touches(all[j].transform.position, all[j].radius))
                        now.Add((all[i], all[j]));
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToArray())
            {
                Hit(a.gameObject, b.gameObject);
                Hit(b.gameObject, a.gameObject);
            }
            touching = now;
        }

        static void Hit(GameObject self, GameObject other)
        {
            if (!self.activeInHierarchy) return;
            foreach (var b in self.components.OfType<MonoBehaviour>().ToArray())
                Call(b, "OnCollisionEnter", new Collision { gameObject = other });
        }

        /// <summary>The scene's behaviours, each object's activity read as it is reached.</summary>
        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToArray().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<MonoBehaviour>().ToArray());

        static void Call(MonoBehaviour b, string name, params object[] args)
        {
            var m = b.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (m != null) Guard(() => m.Invoke(b, args));
        }

        static void Guard(Action action)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e is TargetInvocationException t ? t.InnerException : e); }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builds = new Dictionary<string, Action>();
        static string active, next;

        /// <summary>The stand-in's own: the player registers the code that builds a scene.</summary>
        public static void Register(string name, Action build) => builds[name] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        /// <summary>At the end of the frame the scene's objects are destroyed and the scene is built anew.</summary>
        public static void LoadScene(string name) => next = name;

        internal static void Load()
        {
            if (next == null) return;
            Engine.Clear();
            active = next;
            next = null;
            builds[active]();
        }
    }
}
