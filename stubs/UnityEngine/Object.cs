// Stand-in for the Unity engine: objects, game objects and components with Unity's null rules and Instantiate; draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal static int lastId;
        internal int id = ++lastId;
        internal bool dying, destroyed;
        string n;

        public virtual string name { get => n; set => n = value; }
        public int GetInstanceID() => id;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => id;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b)
        {
            bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        // Destruction happens at the end of the frame in which the delay has passed.
        public static void Destroy(Object obj, float t = 0f) { if (!(obj is null)) EngineLoop.Schedule(obj, t); }
        public static void DestroyImmediate(Object obj) => EngineLoop.Kill(obj);
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (!(g is null)) g.keep = true;
        }
        public static T Instantiate<T>(T original) where T : Object => Cloner.Clone(original);
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal bool self = true, keep;
        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            comps.Add(transform);
            EngineLoop.objects.Add(this);
            foreach (Type t in components) AddComponent(t);
        }

        // An active object by name, or by a path of names from a root ("A/B").
        public static GameObject Find(string name)
        {
            foreach (GameObject g in EngineLoop.objects.ToArray())
                if (g.activeInHierarchy && (g.name == name || g.Path() == name || g.Path().EndsWith("/" + name))) return g;
            return null;
        }
        string Path() => transform.parentTransform is null ? name : transform.parentTransform.gameObject.Path() + "/" + name;

        public bool activeSelf => self;
        public bool activeInHierarchy => self && !destroyed && (transform.parentTransform is null || transform.parentTransform.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (self == value) return;
            bool was = activeInHierarchy;
            self = value;
            Refresh(was);
        }

        internal void Refresh(bool was) { if (activeInHierarchy != was) Spread(!was); }

        // Awake on first activation; deactivation stops coroutines.
        void Spread(bool on)
        {
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour m && !m.dying) { if (on) m.Wake(); else EngineLoop.StopAll(m); }
            foreach (Transform k in transform.kids.ToArray())
                if (k.gameObject.self) k.gameObject.Spread(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type t in r.types)
                    if (t != null && GetComponent(t) is null) AddComponent(t);
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is MonoBehaviour m && activeInHierarchy) m.Wake();
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            comps.Add(c);
            if (c is MonoBehaviour m) EngineLoop.behaviours.Add(m);
        }

        public Component GetComponent(Type type) => comps.Find(type.IsInstanceOfType);
        public T GetComponent<T>()
        {
            foreach (Component c in comps) if (c is T t) return t;
            return default;
        }
        public T[] GetComponents<T>()
        {
            var l = new List<T>();
            foreach (Component c in comps) if (c is T t) l.Add(t);
            return l.ToArray();
        }
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            T[] a = GetComponentsInChildren<T>(includeInactive);
            return a.Length > 0 ? a[0] : default;
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(includeInactive, l);
            return l.ToArray();
        }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results)
        {
            results.Clear();
            Collect(includeInactive, results);
        }
        void Collect<T>(bool all, List<T> l)
        {
            if (!all && !activeInHierarchy) return;
            foreach (Component c in comps) if (c is T t) l.Add(t);
            foreach (Transform k in transform.kids) k.gameObject.Collect(all, l);
        }
        /// <summary>
        /// Unity's GetComponentInParent skips inactive objects unless told otherwise. This stub
        /// walks up through every parent, whatever its activity.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; !(t is null); t = t.parentTransform)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default;
        }

        // Calls the named method (any access, 0 or 1 parameter) on every script; a missing one is ignored.
        public void SendMessage(string methodName, object value = null)
        {
            // Unity's default SendMessage options log an error when no script has the method; this
            // stub stays silent.
            if (!activeInHierarchy) return;
            foreach (Component c in comps.ToArray())
                if (c is MonoBehaviour m && !m.dying) m.Message(methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field here, so changing it calls no OnEnable or OnDisable. In Unity, enabled is
        /// a property that does.
        /// </summary>
        public bool enabled = true;
    }

    // Instantiate: copies a tree, fields memberwise; references into the original tree point to the copies.
    static class Cloner
    {
        static readonly MethodInfo shallow = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

        public static T Clone<T>(T original) where T : Object
        {
            GameObject g = original as GameObject ?? (original as Component)?.gameObject;
            if (g is null)
            {
                var o = (T)shallow.Invoke(original, null);
                o.id = ++Object.lastId;
                return o;
            }
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var list = new List<Component>();
            GameObject copy = Copy(g, map, list);
            copy.name = g.name + "(Clone)";
            copy.transform.localPosition = g.transform.position;
            copy.transform.localRotation = g.transform.rotation;
            foreach (Component c in list) Fields(c, map[c], map);
            if (g.self) copy.SetActive(true);
            return (T)map[original];
        }

        // Built inactive, so that Awake runs only once every field is in place.
        static GameObject Copy(GameObject s, Dictionary<object, object> map, List<Component> list)
        {
            var d = new GameObject(s.name) { self = false };
            Transform st = s.transform, dt = d.transform;
            map[s] = d;
            map[st] = dt;
            dt.localPosition = st.localPosition;
            dt.localRotation = st.localRotation;
            dt.localScale = st.localScale;
            foreach (Component c in s.comps)
            {
                if (c is Transform) continue;
                var k = (Component)Activator.CreateInstance(c.GetType(), true);
                d.Attach(k);
                map[c] = k;
                list.Add(c);
            }
            foreach (Transform k in st.kids)
            {
                GameObject kc = Copy(k.gameObject, map, list);
                kc.transform.parentTransform = dt;
                dt.kids.Add(kc.transform);
                kc.self = k.gameObject.self;
            }
            return d;
        }

        /// <summary>
        /// Copies every instance field below Component that is neither NonSerialized nor a
        /// delegate, private ones included. Unity's Instantiate copies only the fields its
        /// serializer keeps, so private fields without SerializeField start from their defaults
        /// there.
        /// </summary>
        static void Fields(object s, object d, Dictionary<object, object> map)
        {
            for (Type t = s.GetType(); t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(d, Remap(f.GetValue(s), map));
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            switch (v)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out object m) ? m : o;
                case Array a when a.Rank == 1:
                    var c = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < a.Length; i++) c.SetValue(Remap(a.GetValue(i), map), i);
                    return c;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object e in l) n.Add(Remap(e, map));
                    return n;
            }
            Type t = v.GetType();
            // A Dictionary or other class from the base library comes back as the same instance,
            // so original and clone share it. Unity does not serialize such fields and leaves the
            // clone its own value.
            if (!t.IsClass || !t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(object).Assembly) return v;
            object copy = shallow.Invoke(v, null);
            Fields(v, copy, map);
            return copy;
        }
    }
}
