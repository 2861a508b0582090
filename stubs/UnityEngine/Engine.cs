// Stand-in for the Unity engine (not the engine): the player loop that the host drives frame by
// frame, object lifetimes, coroutines, Invoke and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        internal static List<GameObject> roots = new List<GameObject>();
        static List<Coroutine> coroutines = new List<Coroutine>();
        static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        static List<Tuple<Object, float>> destroys = new List<Tuple<Object, float>>();
        static List<Action> posts = new List<Action>();
        static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static string activeScene = "", pendingScene;
        internal static List<AsyncOperation> loads = new List<AsyncOperation>();

        /// <summary>Scene builders that the host registers by scene name.</summary>
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static bool quit;

        /// <summary>The host: the objects at the top of the scene, in order.</summary>
        public static List<GameObject> Roots() { return roots.Where(r => !r.destroyed).ToList(); }

        internal static IEnumerable<GameObject> AllObjects()
        {
            return roots.ToList().SelectMany(r => GameObject.Tree(r, true));
        }

        static IEnumerable<GameObject> ActiveTree(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToList())
                if (c.gameObject.active && !c.destroyed)
                    foreach (GameObject g in ActiveTree(c.gameObject)) yield return g;
        }

        /// <summary>Puts objects built as assets into the scene and wakes the active ones.</summary>
        public static void Adopt(List<GameObject> built)
        {
            foreach (GameObject r in built)
            {
                foreach (GameObject g in GameObject.Tree(r, true)) g.asset = false;
                roots.Add(r);
            }
            foreach (GameObject r in built) Activate(r);
        }

        internal static void Activate(GameObject go)
        {
            if (go.activeInHierarchy) ActiveChanged(go, true);
        }

        internal static void Awaken(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, "Awake", null);
            }
            if (c is Behaviour && ((Behaviour)c).enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            foreach (GameObject g in ActiveTree(go).ToList())
                foreach (Component c in g.components.ToList())
                {
                    if (nowActive) Awaken(c);
                    else if (c.awoken && c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnDisable", null);
                }
            if (!nowActive) coroutines.RemoveAll(co => !co.owner.gameObject.activeInHierarchy);
        }

        /// <summary>Calls a method by name, public or private, with the argument when it takes one.</summary>
        internal static void Call(Component c, string name, object arg)
        {
            if (!(c is MonoBehaviour) || c.destroyed) return;
            Type t = c.GetType();
            string key = t.FullName + "." + name;
            MethodInfo m;
            if (!methods.TryGetValue(key, out m))
            {
                for (Type s = t; m == null && s != null; s = s.BaseType)
                    m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
                methods[key] = m;
            }
            if (m == null) return;
            try
            {
                // A message such as Start written as an IEnumerator method is only called here and
                // its enumerator dropped, so its body never runs; Unity runs such a Start as a
                // coroutine.
                m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine("Exception in " + t.Name + "." + name + ": " + e.InnerException);
            }
        }

        internal static void Destroy(Object obj, float delay)
        {
            if (obj != null) destroys.Add(Tuple.Create(obj, Time.time + delay));
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            GameObject go = obj as GameObject;
            Component comp = obj as Component;
            // Destroying a Transform here destroys its whole GameObject; Unity refuses to destroy
            // a Transform and logs an error.
            if (comp is Transform) go = comp.gameObject;
            if (go != null)
            {
                if (go.activeInHierarchy) ActiveChanged(go, false);
                if (go.transform.parentT != null) go.transform.parentT.children.Remove(go.transform);
                roots.Remove(go);
                // Objects are only flagged destroyed and no OnDestroy is called, unlike Unity,
                // which calls OnDestroy on each script of a destroyed object that had been active.
                foreach (GameObject g in GameObject.Tree(go, true).ToList())
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (comp != null)
            {
                if (comp.awoken && comp.gameObject.activeInHierarchy && comp is Behaviour && ((Behaviour)comp).enabled) Call(comp, "OnDisable", null);
                comp.gameObject.components.Remove(comp);
                comp.destroyed = true;
            }
            else obj.destroyed = true;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (Advance(co)) coroutines.Add(co);
            return co;
        }

        static bool Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in coroutine of " + co.owner.GetType().Name + ": " + e);
                more = false;
            }
            co.waiting = more ? co.routine.Current : null;
            if (co.waiting is WaitForSeconds) co.resumeAt = Time.time + ((WaitForSeconds)co.waiting).seconds;
            co.done = !more;
            return more;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waiting;
            if (w is WaitForSeconds) return Time.time >= co.resumeAt;
            // A pending WWW blocks the whole frame until the request ends, then the coroutine
            // resumes at once; in Unity, frames keep running while a yielded WWW is pending.
            if (w is WWW) ((WWW)w).task.Wait();
            if (w is AsyncOperation) return ((AsyncOperation)w).isDone;
            if (w is Coroutine) return ((Coroutine)w).done;
            return true;
        }

        internal static void Invoke(MonoBehaviour owner, string name, float time)
        {
            invokes.Add(Tuple.Create(owner, name, Time.time + time));
        }

        /// <summary>Runs an action at the start of the next frame, as a message from outside.</summary>
        public static void Post(Action action) { posts.Add(action); }

        /// <summary>Sends a message to every active object, as the engine does for application events.</summary>
        public static void SendToAll(string message, object arg)
        {
            foreach (GameObject g in AllObjects().Where(g => g.activeInHierarchy).ToList())
                g.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components)
                .OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
        }

        /// <summary>One frame of the player loop, step seconds long before the time scale.</summary>
        public static void Frame(float step)
        {
            Time.deltaTime = step * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Action> now = posts.ToList();
            posts.Clear();
            foreach (Action a in now) a();

            foreach (MonoBehaviour b in Running())
                if (!b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start", null);
                }
            foreach (MonoBehaviour b in Running())
                if (b.started && !b.destroyed) Call(b, "Update", null);

            foreach (var i in invokes.Where(i => Time.time >= i.Item3).ToList())
            {
                invokes.Remove(i);
                if (!i.Item1.destroyed) Call(i.Item1, i.Item2, null);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                    coroutines.Remove(co);
                else if (coroutines.Contains(co) && Ready(co) && !Advance(co))
                    coroutines.Remove(co);
            }
            foreach (MonoBehaviour b in Running())
                if (b.started && !b.destroyed) Call(b, "LateUpdate", null);

            foreach (var d in destroys.Where(d => Time.time >= d.Item2).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.Item1);
            }
            Input.keysDown.Clear();
            foreach (AsyncOperation op in loads.ToList())
            {
                op.progress = 0.9f;
                if (op.allowSceneActivation)
                {
                    loads.Remove(op);
                    pendingScene = op.scene;
                    op.done = true;
                }
            }
            if (pendingScene != null)
            {
                string scene = pendingScene;
                pendingScene = null;
                LoadNow(scene);
            }
        }

        static void LoadNow(string scene)
        {
            foreach (GameObject g in roots.Where(g => !g.keep).ToList()) DestroyNow(g);
            activeScene = scene;
            Console.WriteLine("scene: " + scene);
            Action build;
            if (scenes.TryGetValue(scene, out build)) build();
        }
    }
}
