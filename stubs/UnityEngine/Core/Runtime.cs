// Stand-in for Unity's player: scenes and their root objects, the lifecycle messages, the frame loop, Invoke and delayed Destroy.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        public readonly string name;
        public readonly List<GameObject> roots = new List<GameObject>();
        public bool isAsset;

        public SceneData(string name) { this.name = name; }
    }

    internal static class Runtime
    {
        sealed class PendingInvoke
        {
            public MonoBehaviour owner;
            public string method;
            public float at;
            public float repeat;
        }

        sealed class PendingDestroy
        {
            public Object target;
            public float at;
        }

        internal static SceneData activeScene = new SceneData("");
        internal static readonly SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");
        internal static readonly SceneData assetScene = new SceneData("Assets") { isAsset = true };
        internal static SceneData creationScene;
        internal static readonly Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();

        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Component> pendingAwake = new List<Component>();
        static int deferAwake;
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<PendingDestroy> destroys = new List<PendingDestroy>();
        static readonly List<AsyncOperation> sceneLoads = new List<AsyncOperation>();
        static readonly ConcurrentQueue<Action> mainThreadQueue = new ConcurrentQueue<Action>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
        static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static event Action FrameUpdaters;
        internal static int frameCount;
        internal static float time, deltaTime;
        internal static readonly object outputLock = new object();

        // ---- objects and scenes ----

        internal static void RegisterNewObject(GameObject go)
        {
            go.ownerScene = creationScene ?? activeScene;
            go.ownerScene.roots.Add(go);
        }

        internal static GameObject CreateChild(string name, Transform parent)
        {
            SceneData keep = creationScene;
            creationScene = parent.gameObject.ownerScene ?? activeScene;
            GameObject go = new GameObject(name);
            creationScene = keep;
            go.transform.SetParent(parent, false);
            return go;
        }

        internal static void Reparent(Transform t, Transform oldParent, Transform newParent)
        {
            GameObject go = t.gameObject;
            if (oldParent == null) go.ownerScene?.roots.Remove(go);
            if (newParent != null)
            {
                SetScene(go, newParent.gameObject.ownerScene);
            }
            else
            {
                if (go.ownerScene == null || go.ownerScene.isAsset && !ReferenceEquals(creationScene, assetScene)) SetScene(go, activeScene);
                go.ownerScene.roots.Add(go);
            }
        }

        static void SetScene(GameObject go, SceneData scene)
        {
            go.ownerScene = scene;
            foreach (Transform c in go.transform.children) SetScene(c.gameObject, scene);
        }

        internal static void MoveToDontDestroy(GameObject root)
        {
            if (ReferenceEquals(root.ownerScene, dontDestroyScene) || root.ownerScene == null || root.ownerScene.isAsset) return;
            root.ownerScene.roots.Remove(root);
            SetScene(root, dontDestroyScene);
            dontDestroyScene.roots.Add(root);
        }

        internal static IEnumerable<GameObject> RootObjects()
        {
            foreach (GameObject go in activeScene.roots.ToArray()) yield return go;
            foreach (GameObject go in dontDestroyScene.roots.ToArray()) yield return go;
        }

        internal static IEnumerable<GameObject> AllSceneObjects()
        {
            foreach (GameObject root in RootObjects())
            {
                foreach (GameObject go in Walk(root)) yield return go;
            }
        }

        internal static IEnumerable<GameObject> Walk(GameObject go)
        {
            yield return go;
            foreach (Transform c in go.transform.children.ToArray())
            {
                foreach (GameObject d in Walk(c.gameObject)) yield return d;
            }
        }

        // ---- lifecycle ----

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (deferAwake > 0 && !c.gameObject.ownerScene.isAsset)
            {
                pendingAwake.Add(c);
                return;
            }
            if (c is MonoBehaviour m && c.gameObject.activeInHierarchy) Awake(m);
        }

        static void Awake(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Call(mb, "Awake");
            if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool now)
        {
            if (deferAwake > 0) return;
            foreach (GameObject g in Walk(go))
            {
                if (g != go && !g.activeSelf) continue;
                if (!now) Coroutines.StopAll(g);
                foreach (Component c in g.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awoken) Awake(mb);
                        else if (mb.enabled) Call(mb, "OnEnable");
                    }
                    else if (mb.awoken && mb.enabled)
                    {
                        Call(mb, "OnDisable");
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (b is MonoBehaviour mb && mb.awoken && mb.gameObject.activeInHierarchy) Call(mb, value ? "OnEnable" : "OnDisable");
        }

        /// <summary>Builds a scene from its registered builder; Awake runs once every object of the scene is there, as Unity does.</summary>
        internal static void ActivateScene(string name)
        {
            if (!sceneBuilders.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject root in activeScene.roots.ToArray()) DestroyNow(root);
            activeScene = new SceneData(name);
            Engine.Print("[scene] " + name);
            SceneData keep = creationScene;
            creationScene = activeScene;
            deferAwake++;
            try
            {
                build();
            }
            catch (Exception e)
            {
                LogException(e);
            }
            deferAwake--;
            creationScene = keep;
            foreach (Component c in pendingAwake.ToArray())
            {
                if (c is MonoBehaviour mb && !mb.destroyed && mb.gameObject.activeInHierarchy) Awake(mb);
            }
            pendingAwake.Clear();
        }

        internal static void RequestSceneLoad(AsyncOperation op) => sceneLoads.Add(op);

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add(new PendingDestroy { target = obj, at = time + t });

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                bool wasActive = go.activeInHierarchy;
                foreach (GameObject g in Walk(go))
                {
                    Coroutines.StopAll(g);
                    foreach (Component c in g.components.ToArray())
                    {
                        if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed)
                        {
                            if (wasActive && g.activeInHierarchy && mb.enabled) Call(mb, "OnDisable");
                            Call(mb, "OnDestroy");
                        }
                    }
                }
                foreach (GameObject g in Walk(go))
                {
                    foreach (Component c in g.components)
                    {
                        c.destroyed = true;
                        if (c is MonoBehaviour mb) behaviours.Remove(mb);
                    }
                    g.destroyed = true;
                }
                if (go.transform.parent == null) go.ownerScene?.roots.Remove(go);
                go.transform.DetachForDestroy();
            }
            else if (obj is Component c)
            {
                // Unlike Unity, which logs an error when a Transform is destroyed, this stub
                // ignores the call without a message.
                if (c is Transform) return;
                if (c is MonoBehaviour mb && mb.awoken)
                {
                    Coroutines.StopAll(mb);
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "OnDisable");
                    Call(mb, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                if (c is MonoBehaviour m) behaviours.Remove(m);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        // ---- messages by name ----

        static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
            MethodInfo found = null;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
                    {
                        found = m;
                        break;
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        internal static bool HasMethod(MonoBehaviour mb, string name) => FindMethod(mb.GetType(), name, 0) != null;

        internal static object Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return null;
            object result = Invoke(mb, m, null);
            if (name == "Start" && result is System.Collections.IEnumerator routine) Coroutines.Start(mb, routine, name);
            return result;
        }

        static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException ?? e);
            }
            catch (ArgumentException e)
            {
                LogException(e);
            }
            return null;
        }

        internal static object InvokeByName(MonoBehaviour mb, string name, object value, bool hasValue)
        {
            MethodInfo m = hasValue ? FindMethod(mb.GetType(), name, 1) : null;
            if (m != null) return Invoke(mb, m, new[] { value });
            m = FindMethod(mb.GetType(), name, 0);
            if (m != null) return Invoke(mb, m, null);
            return null;
        }

        internal static void SendMessage(GameObject go, string name, object value, bool hasValue, bool requireReceiver)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = hasValue ? FindMethod(mb.GetType(), name, 1) : null;
                if (m != null)
                {
                    received = true;
                    Invoke(mb, m, new[] { value });
                    continue;
                }
                m = FindMethod(mb.GetType(), name, 0);
                if (m != null)
                {
                    received = true;
                    Invoke(mb, m, null);
                }
            }
            if (!received && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        internal static void AddInvoke(MonoBehaviour mb, string name, float t, float repeat) => invokes.Add(new PendingInvoke { owner = mb, method = name, at = time + t, repeat = repeat });

        internal static void CancelInvoke(MonoBehaviour mb, string name) => invokes.RemoveAll(i => i.owner == mb && (name == null || i.method == name));

        internal static bool IsInvoking(MonoBehaviour mb, string name) => invokes.Exists(i => i.owner == mb && i.method == name);

        internal static void LogException(Exception e)
        {
            // Only the type, the message and the first three stack lines are printed, where
            // Unity's console keeps the whole trace.
            string text = "[exception] " + e.GetType().Name + ": " + e.Message;
            if (e.StackTrace != null)
            {
                int shown = 0;
                foreach (string line in e.StackTrace.Split('\n'))
                {
                    if (shown == 3) break;
                    text += "\n    " + line.Trim();
                    shown++;
                }
            }
            Engine.Print(text);
        }

        // ---- the frame ----

        internal static void Post(Action a) => mainThreadQueue.Enqueue(a);

        internal static void Frame()
        {
            Input.BeginFrame();
            float now = (float)clock.Elapsed.TotalSeconds;
            // Unlike Unity, deltaTime is the raw wall-clock gap, with no cap from maximumDeltaTime
            // and no timeScale, and the first frame takes a fixed 0.016.
            deltaTime = frameCount == 0 ? 0.016f : now - time;
            time = now;
            frameCount++;

            foreach (AsyncOperation op in sceneLoads.ToArray())
            {
                // No scene data is read: progress climbs by 0.3 a frame up to 0.9, then the
                // scene's builder runs on a later frame once allowSceneActivation is true,
                // whatever the scene's size.
                if (op.progressValue < 0.9f)
                {
                    op.progressValue = Mathf.Min(0.9f, op.progressValue + 0.3f);
                }
                else if (op.allowSceneActivation)
                {
                    sceneLoads.Remove(op);
                    ActivateScene(op.sceneName);
                    op.progressValue = 1f;
                    op.done = true;
                }
            }

            // A behaviour added by another's Start starts in the same frame.
            for (bool any = true; any;)
            {
                any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.awoken && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy)
                    {
                        mb.started = any = true;
                        Call(mb, "Start");
                    }
                }
            }
            // Network and native callbacks are dispatched after the frame's Starts, as BestHTTP does from its Update.
            while (mainThreadQueue.TryDequeue(out Action a))
            {
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    LogException(e);
                }
            }

            Contacts.Check();
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "Update");
            }

            foreach (PendingInvoke i in invokes.ToArray())
            {
                if (time < i.at) continue;
                if (i.owner.destroyed)
                {
                    invokes.Remove(i);
                    continue;
                }
                if (i.repeat > 0) i.at = time + i.repeat;
                else invokes.Remove(i);
                InvokeByName(i.owner, i.method, null, false);
            }

            Coroutines.Resume(false);
            FrameUpdaters?.Invoke();

            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.started && !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy) Call(mb, "LateUpdate");
            }
            Input.EndFrame();
            Coroutines.Resume(true);

            foreach (PendingDestroy d in destroys.ToArray())
            {
                if (time < d.at) continue;
                destroys.Remove(d);
                DestroyNow(d.target);
            }
        }
    }
}
