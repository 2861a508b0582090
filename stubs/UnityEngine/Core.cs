// Stand-in for the Unity engine (not the engine): objects, components, transforms and messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public Type type;
        public RequireComponent(Type type) { this.type = type; }
    }

    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static implicit operator bool(Object o) { return Alive(o); }
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            GameObject go = original is Component ? ((Component)original).gameObject : (GameObject)original;
            GameObject copy = ObjectCopier.Copy(go);
            Engine.Activate(copy);
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }

        public static void Destroy(Object obj) { Engine.Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { Engine.Destroy(obj, t); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            // Marks the root of the target's tree even when the target is a child. Unity applies
            // this only to root objects and warns otherwise.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            IEnumerable<GameObject> all = Engine.AllObjects().Where(g => g.activeInHierarchy);
            if (type == typeof(GameObject)) return all.ToArray();
            return all.SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c)).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal List<Component> components = new List<Component>();
        internal bool active = true, asset, keep;
        Transform t;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, false) { }
        internal GameObject(string name, bool asset)
        {
            this.name = name;
            this.asset = asset;
            t = new Transform();
            t.owner = this;
            components.Add(t);
            if (!asset) Engine.roots.Add(this);
        }

        public Transform transform { get { return t; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return !asset && !destroyed && active && (t.parent == null || t.parent.gameObject.activeInHierarchy); } }
        internal bool live { get { return !asset && !destroyed; } }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            if (before != activeInHierarchy) Engine.ActiveChanged(this, !before);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy) Engine.Awaken(c);
            return c;
        }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => type.IsInstanceOfType(c)); }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>()
        {
            return Tree(this, false).SelectMany(g => g.components).OfType<T>().ToArray();
        }

        internal static IEnumerable<GameObject> Tree(GameObject go, bool includeInactive)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.asset) yield break;
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                foreach (GameObject g in Tree(c.gameObject, includeInactive)) yield return g;
        }

                /// <summary>
                /// The options are ignored. With RequireReceiver, Unity logs an error when no
                /// component has the method, but here a missing receiver passes silently.
                /// </summary>
                public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToList())
                Engine.Call(c, methodName, value);
        }

        /// <summary>
        /// Options are ignored here too: each active object in the tree gets the message as
        /// DontRequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
        {
            foreach (GameObject g in Tree(this, false).ToList())
                g.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
            {
                string[] parts = name.Split(new[] { '/' }, 2);
                GameObject root = Engine.roots.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
                Transform found = root == null ? null : root.transform.Find(parts[1]);
                return found != null && found.gameObject.activeInHierarchy ? found.gameObject : null;
            }
            return Engine.AllObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner.transform; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public void SendMessage(string methodName, object value, SendMessageOptions options) { owner.SendMessage(methodName, value, options); }
    }

    public class Behaviour : Component
    {
        bool on = true;
        public bool enabled
        {
            get { return on; }
            set
            {
                if (on == value) return;
                on = value;
                if (owner != null && owner.activeInHierarchy && awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable", null);
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal object waiting;
        internal float resumeAt;
        internal bool done;
    }

    public class Transform : Component
    {
        internal Transform parentT;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform root { get { return parentT == null ? this : parentT.root; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int index) { return children[index]; }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                Vector3 p = position, s = lossyScale;
                Quaternion r = rotation;
                bool before = owner.activeInHierarchy;
                if (parentT != null) parentT.children.Remove(this); else Engine.roots.Remove(owner);
                parentT = value;
                if (value != null) value.children.Add(this); else if (owner.live) Engine.roots.Add(owner);
                position = p;
                rotation = r;
                Vector3 ps = value == null ? Vector3.one : value.lossyScale;
                localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
                if (before != owner.activeInHierarchy) Engine.ActiveChanged(owner, !before);
            }
        }

        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part && !c.destroyed);
                if (t == null) return null;
            }
            return t;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 local = localRotation * Vector3.Scale(localScale, p) + localPosition;
            return parentT == null ? local : parentT.TransformPoint(local);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(localRotation) * (ParentInverse(p) - localPosition);
            return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        Vector3 ParentInverse(Vector3 world) { return parentT == null ? world : parentT.InverseTransformPoint(world); }

        public Vector3 position
        {
            get { return parentT == null ? localPosition : parentT.TransformPoint(localPosition); }
            set { localPosition = ParentInverse(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
            set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        /// <summary>
        /// Multiplies scales axis by axis and ignores rotation, so under a rotated parent it can
        /// differ from Unity's lossy scale.
        /// </summary>
        public Vector3 lossyScale { get { return parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale); } }
    }
}
