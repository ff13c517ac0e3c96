// A plain stand-in for the game engine's frame loop: scenes, Start/Update/OnGUI, coroutines,
// deferred destroys, game time. The host builds the scenes and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => Engine.FrameCount / 60f;
        /// <summary>
        /// Every frame is exactly 1/60 s here, so Time.time is the frame count divided by 60 and
        /// never follows the clock. In Unity, deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 1 / 60f;
    }

    public static class Application
    {
        public static void LoadLevel(int index) { Engine.PendingScene = index; }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public static class Engine
    {
        class Routine { public MonoBehaviour owner; public IEnumerator body; public float resumeAt; }

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour>();
        static readonly List<Animation> animations = new List<Animation>();
        internal static readonly List<BoxCollider> Colliders = new List<BoxCollider>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> doomed = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Builds scene n; set by the host.</summary>
        public static Action<int> BuildScene;
        /// <summary>Where the loop prints (scene changes, exceptions).</summary>
        public static Action<string> Print = Console.WriteLine;
        public static int Scene { get; private set; } = -1;
        public static int PendingScene = -1;
        public static long FrameCount { get; private set; }
        /// <summary>Exceptions thrown by scripts since the last Reset.</summary>
        public static int Exceptions { get; private set; }
        /// <summary>Sounds and animations started, oldest first; the host empties it.</summary>
        public static readonly List<string> Started = new List<string>();

        public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed);

        internal static void Register(GameObject obj) => objects.Add(obj);
        internal static void Register(Component c)
        {
            if (c is MonoBehaviour m) scripts.Add(m);
            else if (c is Animation a) animations.Add(a);
            else if (c is BoxCollider b) Colliders.Add(b);
        }

        /// <summary>Drops the current scene and builds scene n afresh.</summary>
        public static void Load(int n)
        {
            objects.Clear();
            scripts.Clear();
            animations.Clear();
            Colliders.Clear();
            routines.Clear();
            doomed.Clear();
            PendingScene = -1;
            Scene = n;
            Print("scene " + n);
            BuildScene(n);
        }

        /// <summary>Starts from nothing: time 0, no scene, no exceptions counted.</summary>
        public static void Reset()
        {
            FrameCount = 0;
            Exceptions = 0;
            Started.Clear();
            Input.SetTouches();
        }

        public static void Frame()
        {
            var live = Scripts().ToList();
            foreach (var s in live.Where(s => !s.started))
            {
                s.started = true;
                Call(s, "Start");
            }
            foreach (var s in live.Where(Live)) Call(s, "Update");
            foreach (var r in routines.ToList())
            {
                if (!routines.Contains(r)) continue;
                if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                else if (Time.time >= r.resumeAt) Step(r);
            }
            foreach (var a in animations.Where(a => a.gameObject.activeInHierarchy).ToList()) a.Advance(Time.deltaTime);
            // OnGUI runs once per frame here, after the animations. Unity calls it once for each
            // GUI event, so it runs at least twice a frame.
            foreach (var s in Scripts().Where(s => s.started).ToList()) Call(s, "OnGUI");
            Input.EndFrame();
            foreach (var o in doomed) Remove(o);
            if (doomed.Count > 0)
            {
                objects.RemoveAll(o => o.destroyed);
                scripts.RemoveAll(c => c.destroyed);
                animations.RemoveAll(c => c.destroyed);
                Colliders.RemoveAll(c => c.destroyed);
                doomed.Clear();
            }
            FrameCount++;
            if (PendingScene >= 0) Load(PendingScene);
        }

        static bool Live(MonoBehaviour s) => !s.destroyed && s.enabled && s.gameObject.activeInHierarchy;

        static IEnumerable<MonoBehaviour> Scripts() => scripts.Where(Live);

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Step(r);
            return new Coroutine();
        }

        static void Step(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e) { Report(r.owner, "coroutine", e); more = false; }
            if (!more) { routines.Remove(r); return; }
            r.resumeAt = r.body.Current is WaitForSeconds w ? Time.time + w.seconds - 1e-4f : Time.time + Time.deltaTime / 2;
        }

        internal static void Destroy(Object obj)
        {
            if (obj != null) doomed.Add(obj);
        }

        static void Remove(Object obj)
        {
            // A Transform passed to Destroy removes its whole object here. Unity refuses to
            // destroy a Transform and logs an error instead.
            if (obj is Component c && !(obj is Transform))
            {
                c.gameObject.components.Remove(c);
                c.destroyed = true;
                return;
            }
            GameObject g = obj is Transform t ? t.gameObject : (GameObject)obj;
            g.transform.parent?.children.Remove(g.transform);
            g.transform.parentTransform = null;
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.components) c.destroyed = true;
            foreach (var child in g.transform.children) MarkDestroyed(child.gameObject);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (Type t = type; m == null && t != null; t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                methods[(type, name)] = m;
            }
            return m;
        }

        static void Call(MonoBehaviour s, string name)
        {
            MethodInfo m = FindMethod(s.GetType(), name);
            if (m != null) Call(s, m);
        }

        internal static void Call(MonoBehaviour s, MethodInfo m)
        {
            try
            {
                if (m.Invoke(s, null) is IEnumerator e) StartCoroutine(s, e);
            }
            catch (TargetInvocationException e) { Report(s, m.Name, e.InnerException); }
        }

        /// <summary>Prints and counts an exception from a script; the frame goes on.</summary>
        public static void Report(object where, string what, Exception e)
        {
            Exceptions++;
            Print($"exception in {where?.GetType().Name}.{what}: {e}");
        }
    }
}
