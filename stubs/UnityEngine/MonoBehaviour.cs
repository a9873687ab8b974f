// Stand-in for the Unity engine: MonoBehaviour messages found by name, and coroutines stepped by EngineLoop on the simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        static readonly Dictionary<(Type, string), (MethodInfo, MethodInfo)> cache = new Dictionary<(Type, string), (MethodInfo, MethodInfo)>();

        internal void Wake()
        {
            if (awoken) return;
            awoken = true;
            Call("Awake");
        }

        internal void Call(string name)
        {
            MethodInfo m = Find(GetType(), name).m0;
            if (m != null) Run(m, null);
        }

        internal void Message(string name, object value)
        {
            var (m0, m1) = Find(GetType(), name);
            Type p = m1?.GetParameters()[0].ParameterType;
            if (m1 != null && (value != null ? p.IsInstanceOfType(value) : m0 == null))
                Run(m1, new[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) });
            else if (m0 != null)
                Run(m0, null);
        }

        void Run(MethodInfo m, object[] args)
        {
            try
            {
                // Any message method that returns IEnumerator, Awake and Update included, is
                // started as a coroutine here; Unity does this only for the messages it allows as
                // coroutines, such as Start, and reports an error for Update.
                if (m.Invoke(this, args) is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException x)
            {
                Debug.LogException(x.InnerException);
            }
        }

        // First method of that name with no parameter and with one, from the most derived class down.
        static (MethodInfo m0, MethodInfo m1) Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out var r)) return r;
            MethodInfo m0 = null, m1 = null;
            for (Type t = type; t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.ContainsGenericParameters) continue;
                    int n = m.GetParameters().Length;
                    if (n == 0 && m0 == null) m0 = m;
                    else if (n == 1 && m1 == null) m1 = m;
                }
            return cache[(type, name)] = (m0, m1);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => Begin(routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Find(GetType(), methodName).m0;
            return m == null ? null : Begin(m.Invoke(this, null) as IEnumerator, methodName);
        }

        // Runs at once up to the first yield.
        Coroutine Begin(IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this, routine = routine, method = method };
            EngineLoop.routines.Add(c);
            c.Next();
            return c;
        }

        public void StopCoroutine(string methodName) => EngineLoop.Stop(c => ReferenceEquals(c.owner, this) && c.method == methodName);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.Stop(c => ReferenceEquals(c.owner, this) && c.routine == routine);
        public void StopCoroutine(Coroutine routine) => EngineLoop.Stop(c => c == routine);
        public void StopAllCoroutines() => EngineLoop.StopAll(this);
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // Waits on null or any other value for one frame, on WaitForSeconds, a WWW, or another coroutine.
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        object wait;
        double until;
        int frame = -1;

        internal bool Ready
        {
            get
            {
                if (frame >= EngineLoop.frame) return false;
                switch (wait)
                {
                    case WaitForSeconds _: return EngineLoop.now >= until - 1e-6;
                    case WWW w: return w.isDone;
                    case Coroutine c: return c.done;
                    default: return true;
                }
            }
        }

        internal void Next()
        {
            frame = EngineLoop.frame;
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            wait = routine.Current;
            if (wait is WaitForSeconds s) until = EngineLoop.now + s.seconds;
            else if (wait is IEnumerator e) wait = owner.StartCoroutine(e);
        }
    }
}
