// Internals of the Unity stand-in: object registry, scenes, lifecycle messages, Invoke, coroutines, deferred Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public string name;
        public bool isLoaded;
    }

    internal static class World
    {
        internal sealed class InvokeTimer
        {
            public MonoBehaviour owner;
            public string name;
            public MethodInfo method;
            public double due;
            public float repeatRate;   // < 0: once
            public bool cancelled;
        }

        internal struct PendingDestroy
        {
            public Object target;
            public double due;
        }

        sealed class PendingLoad
        {
            public LoadSceneMode mode;
            public AsyncOperation operation;   // null for SceneManager.LoadScene
            public SceneData scene;
            public int frame;                  // Time.frameCount when asked
            public bool inFrame;
        }

        // Every GameObject not yet destroyed (prefab templates included), in creation order.
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> Colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> Bodies = new List<Rigidbody2D>();
        internal static readonly List<InvokeTimer> Invokes = new List<InvokeTimer>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<PendingDestroy> PendingDestroys = new List<PendingDestroy>();
        static readonly List<PendingLoad> s_pendingLoads = new List<PendingLoad>();

        internal static readonly Dictionary<string, Action> Builders = new Dictionary<string, Action>();

        internal static readonly SceneData Prefabs = new SceneData { name = "" };
        internal static SceneData DontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
        internal static SceneData Active = new SceneData { name = "", isLoaded = true };
        internal static readonly List<SceneData> Loaded = new List<SceneData> { Active };

        internal static bool Building;   // a scene builder is running: Awake/OnEnable wait for it to end
        internal static bool InFrame;

        static readonly Dictionary<(Type, string, bool), MethodInfo> s_methods = new Dictionary<(Type, string, bool), MethodInfo>();
        static readonly Dictionary<MethodInfo, int> s_argCounts = new Dictionary<MethodInfo, int>();

        internal static void Register(Component c)
        {
            if (c is MonoBehaviour mb) Behaviours.Add(mb);
            else if (c is Collider2D col) Colliders.Add(col);
            else if (c is Rigidbody2D rb) Bodies.Add(rb);
        }

        // ---- messages ----

        // First method of that name up the class chain, private ones included: parameterless, or (withArg) taking
        // one argument or none.
        internal static MethodInfo FindMethod(Type type, string name, bool withArg)
        {
            if (s_methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
            const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(flags))
                {
                    int n = m.GetParameters().Length;
                    if (m.Name == name && (n == 0 || (withArg && n == 1)) && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            s_methods[(type, name, withArg)] = found;
            if (found != null) s_argCounts[found] = found.GetParameters().Length;
            return found;
        }

        // Calls a message; an exception is logged with its stack trace and the frame goes on.
        // A message returning IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
        internal static void Send(MonoBehaviour mb, string name, object arg = null)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, arg != null);
            if (m == null) return;
            object result = Call(mb, m, s_argCounts[m] == 0 ? null : new[] { arg });
            if (result is IEnumerator routine && mb && mb.gameObject.activeInHierarchy) mb.StartCoroutine(routine);
        }

        static object Call(MonoBehaviour mb, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return null;
            }
        }

        // ---- activation ----

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive) Activate(go);
            else if (wasActive && !isActive) Deactivate(go);
        }

        // go became active in hierarchy: Awake (once) and OnEnable down its subtree.
        internal static void Activate(GameObject go)
        {
            if (Building || !go.activeInHierarchy) return;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb) mb.WakeUp();
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child.gameObject._activeSelf) Activate(child.gameObject);
            }
        }

        // go stopped being active in hierarchy: OnDisable down its subtree; coroutines stop.
        static void Deactivate(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    mb.GoToSleep();
                }
            }
            foreach (Transform child in go._transform._children.ToArray())
            {
                if (child.gameObject._activeSelf) Deactivate(child.gameObject);
            }
        }

        // ---- finding ----

        internal static List<Object> FindObjects(Type type, bool includeInactive, bool firstOnly)
        {
            var result = new List<Object>();
            foreach (GameObject go in Objects.ToArray())
            {
                if (go.destroyed || go.RootScene == Prefabs) continue;
                if (!includeInactive && !go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) result.Add(go);
                foreach (Component c in go.components)
                {
                    if (type.IsInstanceOfType(c)) result.Add(c);
                }
                if (firstOnly && result.Count > 0) break;
            }
            return result;
        }

        // ---- destroying ----

        internal static void DestroyNow(Object obj)
        {
            if (obj is null || obj.destroyed || obj.dying) return;
            if (obj is GameObject go)
            {
                var subtree = new List<GameObject>();
                Collect(go, subtree);
                foreach (GameObject g in subtree) g.dying = true;
                if (go.activeInHierarchy) Deactivate(go);
                foreach (GameObject g in subtree)
                {
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken) Send(mb, "OnDestroy");
                    }
                }
                Transform parent = go._transform._parent;
                if (parent != null) parent._children.Remove(go._transform);
                foreach (GameObject g in subtree)
                {
                    g.destroyed = true;
                    foreach (Component c in g.components) c.destroyed = true;
                }
            }
            else if (obj is Component comp)
            {
                // Unity also refuses to destroy a Transform, but it logs an error; here the
                // request is silently ignored.
                if (comp is Transform) return;
                comp.dying = true;
                if (comp is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    mb.GoToSleep();
                    if (mb.awoken) Send(mb, "OnDestroy");
                }
                comp.destroyed = true;
                comp.gameObject.components.Remove(comp);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void Collect(GameObject go, List<GameObject> list)
        {
            list.Add(go);
            foreach (Transform child in go._transform._children) Collect(child.gameObject, list);
        }

        static void ProcessDestroys()
        {
            while (true)
            {
                int i = PendingDestroys.FindIndex(p => p.due <= Time.s_time);
                if (i < 0) break;
                Object target = PendingDestroys[i].target;
                PendingDestroys.RemoveAt(i);
                DestroyNow(target);
            }
        }

        // ---- frame phases ----

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.started || !mb.enabledState || mb.destroyed) continue;
                mb.started = true;
                Send(mb, "Start");
            }
        }

        internal static void RunMessage(string message)
        {
            foreach (MonoBehaviour mb in Behaviours.ToArray())
            {
                if (mb.started && mb.enabledState && !mb.destroyed) Send(mb, message);
            }
        }

        // Due timers in scaled time; they go on through disable and deactivation and end with the owner.
        internal static void RunInvokes()
        {
            foreach (InvokeTimer t in Invokes.ToArray())
            {
                if (t.cancelled || t.due > Time.s_time) continue;
                if (t.owner.destroyed)
                {
                    t.cancelled = true;
                    continue;
                }
                if (t.repeatRate > 0f) t.due += t.repeatRate;
                else t.cancelled = true;
                Call(t.owner, t.method, null);
            }
            Invokes.RemoveAll(t => t.cancelled || t.owner.destroyed);
        }

        internal static void RunCoroutines()
        {
            foreach (Coroutine c in Coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.activeInHierarchy)
                {
                    c.done = true;
                    continue;
                }
                if (Ready(c)) Advance(c);
            }
            Coroutines.RemoveAll(c => c.done);
        }

        static bool Ready(Coroutine c)
        {
            if (Time.frameCount < c.resumeFrame) return false;
            switch (c.waitingFor)
            {
                case WaitForSeconds _: return Time.s_time >= c.resumeTime;
                case CustomYieldInstruction y: return !y.keepWaiting;
                case Coroutine inner: return inner.done;
                case AsyncOperation op: return op.isDone;
                // Any other yielded value resumes one frame later, as null does. In Unity,
                // WaitForEndOfFrame resumes at the end of the same frame and WaitForFixedUpdate
                // after the next fixed step.
                default: return true;
            }
        }

        // Runs the routine up to its next yield and records what it waits for.
        internal static void Advance(Coroutine c)
        {
            bool more;
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                c.done = true;
                return;
            }
            object y = c.routine.Current;
            c.waitingFor = y;
            c.resumeFrame = Time.frameCount + 1;
            if (y is WaitForSeconds w) c.resumeTime = Time.s_time + w.seconds;
            else if (y is IEnumerator nested && !(y is CustomYieldInstruction))
            {
                Coroutine inner = c.owner.StartCoroutine(nested);
                c.waitingFor = inner;
                if (inner == null) c.waitingFor = null;
            }
        }

        internal static void ProcessEndOfFrame()
        {
            ProcessDestroys();
            Objects.RemoveAll(o => o.destroyed);
            Behaviours.RemoveAll(b => b.destroyed);
            Colliders.RemoveAll(b => b.destroyed);
            Bodies.RemoveAll(b => b.destroyed);
        }

        // ---- scenes ----

        internal static SceneData QueueLoad(string name, LoadSceneMode mode, AsyncOperation operation)
        {
            if (!Builders.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
                return null;
            }
            var scene = new SceneData { name = name };
            s_pendingLoads.Add(new PendingLoad { mode = mode, operation = operation, scene = scene, frame = Time.frameCount, inFrame = InFrame });
            return scene;
        }

        internal static SceneData FindPending(string name)
        {
            foreach (PendingLoad p in s_pendingLoads)
            {
                if (p.scene.name == name) return p.scene;
            }
            return null;
        }

        // At the end of a frame: the LoadScene calls made in it. At the start of a frame: whatever is left from
        // before it (async loads, and loads asked for between frames).
        internal static void ProcessLoads(bool frameStart)
        {
            foreach (PendingLoad p in s_pendingLoads.ToArray())
            {
                bool due = frameStart
                    ? p.frame < Time.frameCount || !p.inFrame
                    : p.operation == null && p.frame == Time.frameCount;
                if (!due) continue;
                s_pendingLoads.Remove(p);
                Load(p.scene, p.mode);
                if (p.operation != null) p.operation.done = true;
            }
        }

        internal static void Load(SceneData scene, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in Objects.ToArray())
                {
                    if (go._transform._parent == null && go.sceneData != DontDestroy && go.sceneData != Prefabs) DestroyNow(go);
                }
                foreach (SceneData s in Loaded) s.isLoaded = false;
                Loaded.Clear();
                Objects.RemoveAll(o => o.destroyed);
            }
            scene.isLoaded = true;
            Loaded.Add(scene);
            SceneData previous = Active;
            Active = scene;   // the builder's objects go to the scene being built
            Building = true;
            try
            {
                Builders[scene.name]();
            }
            finally
            {
                Building = false;
                if (mode == LoadSceneMode.Additive) Active = previous;
            }
            foreach (GameObject go in Objects.ToArray())
            {
                if (!go.destroyed) Activate(go);
            }
            SceneManager.RaiseSceneLoaded(new Scene(scene), mode);
        }

        // ---- reset ----

        internal static void Reset()
        {
            foreach (GameObject go in Objects.ToArray())
            {
                if (go._transform._parent == null) DestroyNow(go);
            }
            // objects made by OnDisable/OnDestroy handlers meanwhile go too, without messages
            foreach (GameObject go in Objects)
            {
                go.destroyed = true;
                foreach (Component c in go.components) c.destroyed = true;
            }
            Objects.Clear();
            Behaviours.Clear();
            Colliders.Clear();
            Bodies.Clear();
            Invokes.Clear();
            Coroutines.Clear();
            PendingDestroys.Clear();
            s_pendingLoads.Clear();
            Building = false;
            InFrame = false;
            DontDestroy = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            Active = new SceneData { name = "", isLoaded = true };
            Loaded.Clear();
            Loaded.Add(Active);
            Physics2DSimulation.Reset();
        }
    }
}
