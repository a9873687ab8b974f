// Stand-in for the Unity engine: the frame loop a host drives by hand (EngineLoop) and its simulated clock (Time); renders nothing.
using System;
using System.Collections.Generic;
using System.Threading;

namespace UnityEngine
{
    public static class Time
    {
        public static float time => (float)EngineLoop.now;
        public static float deltaTime { get; internal set; }
    }

    public static class EngineLoop
    {
        internal static double now;
        internal static int frame;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static event Action frameEnd;
        static readonly List<(Object o, double at)> doomed = new List<(Object, double)>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // One frame: Start, Update, coroutines, LateUpdate, widget refresh, then the frame's destroys.
        public static void Step(float dt = 1f / 60f)
        {
            if (WWW.busy > 0) Thread.Sleep(TimeSpan.FromSeconds(dt));
            now += dt;
            frame++;
            Time.deltaTime = dt;
            MonoBehaviour[] all = behaviours.ToArray();
            foreach (MonoBehaviour m in all)
                if (!m.started && Live(m)) { m.started = true; m.Call("Start"); }
            foreach (MonoBehaviour m in all) if (m.started && Live(m)) m.Call("Update");
            // Runs coroutines whatever the owner's state, so deactivating its GameObject does not
            // stop them as it does in Unity.
            foreach (Coroutine c in routines.ToArray()) if (!c.done && c.Ready) c.Next();
            routines.RemoveAll(c => c.done);
            foreach (MonoBehaviour m in all) if (m.started && Live(m)) m.Call("LateUpdate");
            frameEnd?.Invoke();
            for (int pass = 0; pass < 8; pass++)
            {
                List<(Object o, double at)> due = doomed.FindAll(d => d.at <= now + 1e-6);
                if (due.Count == 0) break;
                doomed.RemoveAll(d => d.at <= now + 1e-6);
                foreach (var d in due) Kill(d.o);
            }
        }

        static bool Live(MonoBehaviour m) => !m.dying && m.awoken && m.enabled && m.gameObject.activeInHierarchy;

        public static void Run(float seconds, float dt = 1f / 60f)
        {
            double end = now + seconds - 1e-6;
            while (now < end) Step(dt);
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds = 30f, float dt = 1f / 60f)
        {
            double end = now + maxSeconds - 1e-6;
            while (!condition())
            {
                if (now >= end) return false;
                Step(dt);
            }
            return true;
        }

        // A restart: every object goes (DontDestroyOnLoad ones too), the clock returns to 0, PlayerPrefs are read again.
        public static void Reset()
        {
            for (int pass = 0; pass < 4 && objects.Count > 0; pass++)
                foreach (GameObject g in objects.ToArray())
                    if (g.transform.parentTransform is null) Kill(g);
            objects.Clear();
            behaviours.Clear();
            routines.Clear();
            doomed.Clear();
            now = 0;
            frame = 0;
            Time.deltaTime = 0f;
            Application.loadedLevelName = string.Empty;
            PlayerPrefs.Drop();
        }

        public static GameObject[] Roots() => objects.FindAll(g => g.transform.parentTransform is null).ToArray();

        public static void RegisterScene(string name, Action builder) => scenes[name] = builder;

        internal static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' is not registered");
                return;
            }
            foreach (GameObject g in objects.ToArray())
                if (g.transform.parentTransform is null && !g.keep) Kill(g);
            Application.loadedLevelName = name;
            build();
        }

        internal static void Schedule(Object o, float delay) => doomed.Add((o, now + delay));

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine c in routines) if (which(c)) c.done = true;
        }

        internal static void StopAll(MonoBehaviour m) => Stop(c => ReferenceEquals(c.owner, m));

        internal static void Kill(Object o)
        {
            // Unity logs an error when asked to destroy a Transform; here the request is silently
            // skipped.
            if (o is null || o.dying || o is Transform) return;
            o.dying = true;
            if (o is GameObject g)
            {
                foreach (Component c in g.comps.ToArray()) End(c);
                foreach (Transform k in g.transform.kids.ToArray()) Kill(k.gameObject);
                g.transform.Detach();
                foreach (Component c in g.comps) c.destroyed = true;
                objects.Remove(g);
            }
            else if (o is Component c)
            {
                End(c);
                c.gameObject.comps.Remove(c);
            }
            o.destroyed = true;
        }

        static void End(Component c)
        {
            c.dying = true;
            if (!(c is MonoBehaviour m)) return;
            StopAll(m);
            behaviours.Remove(m);
            // Only OnDestroy is sent; Unity sends OnDisable first to an enabled, active behaviour.
            if (m.awoken) m.Call("OnDestroy");
        }
    }
}
