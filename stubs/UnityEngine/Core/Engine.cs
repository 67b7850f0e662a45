// Stand-in for Unity's player loop: the scenes, the live objects, Awake/Start/Update/LateUpdate, coroutines,
// Invoke, Destroy and Instantiate. The start program registers the scenes, steps frames and feeds input here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static partial class Engine
    {
        public const int DontDestroyScene = -2;

        class Pending
        {
            public MonoBehaviour owner;
            public string method;
            public Object target;
            public float time;
        }

        static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Pending> invokes = new List<Pending>();
        static readonly List<Pending> destroys = new List<Pending>();
        static readonly List<AsyncOperation> asyncLoads = new List<AsyncOperation>();
        static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        static bool loading;
        static bool anyDestroyed;
        static int pendingScene = -1;

        public static int ActiveScene { get; private set; } = -1;

        public static void AddScene(string name, Action build)
        {
            scenes.Add(new KeyValuePair<string, Action>(name, build));
        }

        public static string SceneName(int index)
        {
            return index >= 0 && index < scenes.Count ? scenes[index].Key : "";
        }

        public static int SceneIndex(string name)
        {
            return scenes.FindIndex(s => s.Key == name);
        }

        public static GameObject NewPrefab(string name)
        {
            return new GameObject(name, true);
        }

        public static IEnumerable<GameObject> Live()
        {
            foreach (GameObject go in objects)
            {
                if (!go.destroyed)
                {
                    yield return go;
                }
            }
        }

        public static void Reset()
        {
            foreach (GameObject go in objects)
            {
                DestroyTree(go);
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroys.Clear();
            asyncLoads.Clear();
            scenes.Clear();
            ActiveScene = -1;
            pendingScene = -1;
            Time.timeScale = 1f;
            Time.time = 0f;
            Time.unscaledTime = 0f;
            Time.frameCount = 0;
            Input.down.Clear();
            Input.up.Clear();
        }

        public static void PressKey(KeyCode key)
        {
            Input.down.Add(key);
        }

        public static void ReleaseKey(KeyCode key)
        {
            Input.up.Add(key);
        }

        public static void SetPointer(Vector3 position)
        {
            Input.mousePosition = position;
        }

        internal static void LogException(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Console.Error.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        internal static void Register(GameObject go)
        {
            go.scene = ActiveScene;
            objects.Add(go);
        }

        internal static void Added(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (!loading && c.gameObject.activeInHierarchy)
                {
                    CallAwake(mb);
                }
            }
        }

        internal static void Awaken(GameObject go)
        {
            if (loading || go.isAsset || !go.activeSelf)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.awoken)
                {
                    CallAwake(mb);
                }
                else if (c is AudioSource s && s.playOnAwake && s.enabled)
                {
                    s.Play();
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                Awaken(child.gameObject);
            }
        }

        static void CallAwake(MonoBehaviour mb)
        {
            mb.awoken = true;
            // Only Awake is sent here. This stub never sends OnEnable, which Unity sends right
            // after Awake to an enabled behaviour.
            Send(mb, "Awake");
        }

        internal static void Deactivated(GameObject go)
        {
            foreach (Coroutine co in coroutines)
            {
                if (!co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
            }
        }

        internal static void Reparented(GameObject go)
        {
            GameObject root = go.transform.root.gameObject;
            if (root != go)
            {
                SetMembership(go, root.isAsset, root.scene);
            }
        }

        internal static void SetScene(GameObject go, int scene)
        {
            SetMembership(go, go.isAsset, scene);
        }

        static void SetMembership(GameObject go, bool asset, int scene)
        {
            if (go.isAsset != asset)
            {
                go.isAsset = asset;
                if (asset)
                {
                    objects.Remove(go);
                }
                else
                {
                    objects.Add(go);
                }
                foreach (Component c in go.components)
                {
                    if (c is MonoBehaviour mb)
                    {
                        if (asset)
                        {
                            behaviours.Remove(mb);
                        }
                        else
                        {
                            behaviours.Add(mb);
                        }
                    }
                }
            }
            go.scene = scene;
            foreach (Transform child in go.transform.children)
            {
                SetMembership(child.gameObject, asset, scene);
            }
        }

        public static MethodInfo Method(Type type, string name, int parameters = 0)
        {
            string key = type.FullName + "." + name + "/" + parameters;
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length == parameters)
                        {
                            found = m;
                            break;
                        }
                    }
                }
                methods[key] = found;
            }
            return found;
        }

        public static void Send(MonoBehaviour mb, string name, params object[] args)
        {
            MethodInfo m = Method(mb.GetType(), name, args.Length);
            if (m == null)
            {
                return;
            }
            try
            {
                // In this stub, any message whose method returns an IEnumerator becomes a
                // coroutine, Update and LateUpdate included. Unity rejects Update as a coroutine.
                if (m.Invoke(mb, args) is IEnumerator routine)
                {
                    StartCoroutine(mb, routine);
                }
            }
            catch (Exception e)
            {
                LogException(e);
            }
        }

        static bool Runs(MonoBehaviour mb)
        {
            return !mb.destroyed && mb.enabledValue && !mb.gameObjectValue.isAsset && mb.gameObjectValue.activeInHierarchy;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            if (!owner.gameObject.activeInHierarchy)
            {
                Console.Error.WriteLine("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try
            {
                more = co.routine.MoveNext();
            }
            catch (Exception e)
            {
                LogException(e);
                more = false;
            }
            if (!more)
            {
                co.done = true;
                return;
            }
            object y = co.routine.Current;
            if (y is IEnumerator nested && !(y is CustomYieldInstruction))
            {
                y = StartCoroutine(co.owner, nested);
            }
            if (y is WaitForSeconds w)
            {
                co.resumeTime = Time.time + w.seconds;
            }
            co.waitingOn = y;
            co.frame = Time.frameCount;
        }

        static bool Ready(Coroutine co, int phase)
        {
            object y = co.waitingOn;
            if (phase == 2)
            {
                return y is WaitForEndOfFrame;
            }
            if (y is WaitForEndOfFrame || co.frame == Time.frameCount)
            {
                return false;
            }
            if (phase == 0 || y is WaitForFixedUpdate)
            {
                return phase == 0 && y is WaitForFixedUpdate;
            }
            if (y is WaitForSeconds)
            {
                return Time.time >= co.resumeTime;
            }
            if (y is Coroutine other)
            {
                return other.done;
            }
            if (y is AsyncOperation op)
            {
                return op.isDone;
            }
            if (y is CustomYieldInstruction custom)
            {
                return !custom.keepWaiting;
            }
            return true;
        }

        static void ResumeCoroutines(int phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done)
                {
                    continue;
                }
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    co.done = true;
                }
                else if (Ready(co, phase))
                {
                    Advance(co);
                }
            }
            coroutines.RemoveAll(c => c.done);
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine routine, IEnumerator enumerator)
        {
            foreach (Coroutine co in coroutines)
            {
                if (co.owner == owner && (routine == null && enumerator == null || co == routine || co.routine == enumerator))
                {
                    co.done = true;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float time)
        {
            invokes.Add(new Pending { owner = owner, method = method, time = Time.time + time });
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj != null)
            {
                destroys.Add(new Pending { target = obj, time = t > 0f ? Time.time + t : -1f });
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            // No OnDestroy message is sent to the destroyed behaviours in this stub. Unity sends
            // one to each.
            anyDestroyed = true;
            if (obj is Transform t)
            {
                // Destroying a Transform here destroys its whole GameObject. Unity refuses to
                // destroy a Transform component and reports an error.
                obj = t.gameObject;
            }
            if (obj is GameObject go)
            {
                if (go.transform.parent != null)
                {
                    go.transform.parent.children.Remove(go.transform);
                }
                DestroyTree(go);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        static void DestroyTree(GameObject go)
        {
            go.destroyed = true;
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                DestroyTree(child.gameObject);
            }
        }

        static void Sweep()
        {
            if (anyDestroyed)
            {
                anyDestroyed = false;
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
                invokes.RemoveAll(p => p.owner.destroyed);
            }
        }

        internal static AsyncOperation LoadSceneAsync(int index)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = index };
            asyncLoads.Add(op);
            return op;
        }

        internal static void LoadScene(int index)
        {
            // The index is not checked here, unlike Unity, which reports an error for a scene that
            // is not in the build. A negative index is ignored by Step, and one past the list
            // throws from LoadNow.
            pendingScene = index;
        }

        public static void LoadNow(int index)
        {
            foreach (GameObject go in objects)
            {
                if (go.scene != DontDestroyScene)
                {
                    DestroyTree(go);
                }
            }
            anyDestroyed = true;
            Sweep();
            coroutines.RemoveAll(c => c.owner.destroyed);
            destroys.RemoveAll(p => p.target.destroyed);
            asyncLoads.Clear();
            pendingScene = -1;
            ActiveScene = index;
            loading = true;
            try
            {
                scenes[index].Value();
            }
            finally
            {
                loading = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                if (go.scene == index && go.transform.parent == null)
                {
                    Awaken(go);
                }
            }
        }

        static partial void StepPhysics();

        public static void Step(float dt)
        {
            Time.frameCount++;
            Time.unscaledTime += dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            bool startedAny = true;
            while (startedAny)
            {
                startedAny = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (mb.awoken && !mb.started && Runs(mb))
                    {
                        mb.started = true;
                        startedAny = true;
                        Send(mb, "Start");
                    }
                }
            }
            StepPhysics();
            ResumeCoroutines(0);
            Call("Update");
            foreach (Pending p in invokes.ToArray())
            {
                if (p.time <= Time.time && invokes.Remove(p) && !p.owner.destroyed)
                {
                    // Send skips an invoked method that does not exist without a word. Unity logs
                    // that the method couldn't be called.
                    Send(p.owner, p.method);
                }
            }
            ResumeCoroutines(1);
            foreach (Pending p in destroys.ToArray())
            {
                if (p.time <= Time.time && destroys.Remove(p))
                {
                    DestroyNow(p.target);
                }
            }
            Animator.Step();
            Call("LateUpdate");
            ResumeCoroutines(2);
            foreach (Pending p in destroys.ToArray())
            {
                if (p.time < 0f && destroys.Remove(p))
                {
                    DestroyNow(p.target);
                }
            }
            Sweep();
            // In this stub, an async load whose allowSceneActivation is true finishes at the end
            // of the same frame it was requested in. Unity spreads the load over later frames.
            AsyncOperation ready = asyncLoads.Find(op => op.allowSceneActivation);
            if (ready != null)
            {
                pendingScene = ready.sceneIndex;
            }
            if (pendingScene >= 0)
            {
                LoadNow(pendingScene);
                if (ready != null)
                {
                    ready.isDone = true;
                }
            }
            Input.down.Clear();
            Input.up.Clear();
        }

        static void Call(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && Runs(mb) && Method(mb.GetType(), message) != null)
                {
                    Send(mb, message);
                }
            }
        }
    }
}
