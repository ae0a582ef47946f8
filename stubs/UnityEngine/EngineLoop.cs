// Stand-in for the Unity engine (UnityEngine): the frame loop, the scene's objects, activation, Destroy and scene loading. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    // Control of the stand-in engine for the host and the tests (not part of Unity).
    public static class EngineLoop
    {
        public const float FrameTime = 1f / 60f;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<PendingDestroy> pendingDestroys = new List<PendingDestroy>();
        static readonly Dictionary<int, Action> sceneBuilders = new Dictionary<int, Action>();
        static int pendingScene = -1;
        static bool quitRequested;

        internal static int frame;
        internal static double now;
        internal static double levelStart;
        internal static int fixedCount;
        internal static int endCount;

        // True while Resources builds a prefab template: new objects are then outside the scene.
        internal static bool BuildingTemplate;

        // Raised once a frame after Update and the coroutines, before LateUpdate (tweens run here).
        internal static event Action Ticking;

        class PendingDestroy
        {
            public Object target;
            public double due;
        }

        public static bool QuitRequested
        {
            get { return quitRequested; }
        }

        internal static void RequestQuit()
        {
            quitRequested = true;
        }

        public static void RegisterScene(int buildIndex, Action build)
        {
            sceneBuilders[buildIndex] = build;
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                RunFrame();
            }
        }

        public static void RunSeconds(float seconds)
        {
            Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        }

        public static void Wire()
        {
            Wiring.WireScene();
        }

        // Destroys the whole scene at once; time back to 0; PlayerPrefs and loaded prefabs dropped.
        public static void Reset()
        {
            ClearScene();
            pendingScene = -1;
            frame = 0;
            now = 0;
            levelStart = 0;
            fixedCount = 0;
            endCount = 0;
            quitRequested = false;
            PlayerPrefs.Drop();
        }

        static void ClearScene()
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (go.transform.parent == null)
                {
                    DestroyNow(go);
                }
            }
            sceneObjects.Clear();
            pendingDestroys.Clear();
            Coroutines.Clear();
            Resources.ClearCache();
        }

        static void RunFrame()
        {
            // While a web request is under way a frame takes its real time, as on a device, so a
            // game's own timeout for it counts against the network.
            if (WWW.inFlight > 0)
            {
                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(FrameTime));
            }
            frame++;
            // Game time moves on by exactly FrameTime each frame, however much real time passes;
            // in Unity, Time.time follows how long each frame really took.
            now = frame * (double)FrameTime;

            foreach (Component c in SceneComponents())
            {
                if (!c.started && c.awoken && IsLive(c))
                {
                    c.started = true;
                    object result = Messages.Send(c, "Start");
                    if (result is IEnumerator && c is MonoBehaviour)
                    {
                        ((MonoBehaviour)c).StartCoroutine((IEnumerator)result);
                    }
                }
            }

            // This stub runs exactly one FixedUpdate per frame; Unity runs it on its own fixed
            // timestep (0.02 s by default), so a frame there can get none or several.
            fixedCount++;
            SendToAll("FixedUpdate");
            Coroutines.Run(CoroutinePhase.Fixed);
            SendToAll("Update");
            Coroutines.Run(CoroutinePhase.Frame);
            Coroutines.RunInvokes();
            RaiseTicking();
            SendToAll("LateUpdate");
            endCount++;
            Coroutines.Run(CoroutinePhase.EndOfFrame);

            foreach (PendingDestroy pending in pendingDestroys.ToArray())
            {
                if (pending.due <= now + 1e-6)
                {
                    pendingDestroys.Remove(pending);
                    DestroyNow(pending.target);
                }
            }

            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                ClearScene();
                levelStart = now;
                Action build;
                if (sceneBuilders.TryGetValue(index, out build))
                {
                    build();
                }
                else
                {
                    Debug.LogError("Scene " + index + " couldn't be loaded: no builder registered.");
                }
            }
        }

        static void RaiseTicking()
        {
            Action handlers = Ticking;
            if (handlers == null)
            {
                return;
            }
            foreach (Action handler in handlers.GetInvocationList())
            {
                try
                {
                    handler();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        static List<Component> SceneComponents()
        {
            List<Component> list = new List<Component>();
            foreach (GameObject go in sceneObjects.ToArray())
            {
                list.AddRange(go.components);
            }
            return list;
        }

        static bool IsLive(Component c)
        {
            if (c.IsDestroyed || !c.go.activeInHierarchy)
            {
                return false;
            }
            return !(c is Behaviour) || ((Behaviour)c).enabledFlag;
        }

        static void SendToAll(string message)
        {
            foreach (Component c in SceneComponents())
            {
                if (c.started && IsLive(c))
                {
                    Messages.Send(c, message);
                }
            }
        }

        internal static void SendTo(Component c, string methodName, object value)
        {
            Messages.Send(c, methodName, value);
        }

        internal static void LoadScene(int buildIndex)
        {
            pendingScene = buildIndex;
        }

        internal static void AddSceneObject(GameObject go)
        {
            sceneObjects.Add(go);
        }

        internal static List<T> FindAll<T>(bool includeInactive)
        {
            List<T> found = new List<T>();
            foreach (GameObject go in sceneObjects)
            {
                if (go.destroyed || (!includeInactive && !go.activeInHierarchy))
                {
                    continue;
                }
                if (go is T)
                {
                    found.Add((T)(object)go);
                }
                foreach (Component c in go.components)
                {
                    if (c is T)
                    {
                        found.Add((T)(object)c);
                    }
                }
            }
            return found;
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.go.activeInHierarchy)
            {
                Wake(c);
            }
        }

        // Awake once, then OnEnable when enabled.
        static void Wake(Component c)
        {
            if (!c.awoken)
            {
                c.awoken = true;
                Messages.Send(c, "Awake");
            }
            if (IsLive(c))
            {
                Messages.Send(c, "OnEnable");
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.awoken && !b.IsDestroyed && b.go.activeInHierarchy)
            {
                Messages.Send(b, b.enabledFlag ? "OnEnable" : "OnDisable");
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
            {
                Activate(go);
            }
            else if (wasActive && !isActive)
            {
                Deactivate(go, true);
            }
        }

        static void Activate(GameObject go)
        {
            if (!go.activeSelfFlag)
            {
                return;
            }
            // The children it entered with wake too, even those an Awake detaches.
            Transform[] children = go.transform.children.ToArray();
            foreach (Component c in go.components.ToArray())
            {
                if (!c.IsDestroyed && go.activeInHierarchy)
                {
                    Wake(c);
                }
            }
            foreach (Transform child in children)
            {
                if (go.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        // OnDisable for what was on, and the coroutines of the objects end. Children that were off already are left alone.
        static void Deactivate(GameObject go, bool top)
        {
            if (!top && !go.activeSelfFlag)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.IsDestroyed && (!(c is Behaviour) || ((Behaviour)c).enabledFlag))
                {
                    Messages.Send(c, "OnDisable");
                }
            }
            Coroutines.StopAllOn(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                Deactivate(child.gameObject, false);
            }
        }

        internal static void QueueDestroy(Object target, float delay)
        {
            PendingDestroy pending = new PendingDestroy();
            pending.target = target;
            pending.due = now + delay;
            pendingDestroys.Add(pending);
        }

        internal static void DestroyNow(Object target)
        {
            if (target.IsDestroyed)
            {
                return;
            }
            if (target is GameObject)
            {
                GameObject go = (GameObject)target;
                if (go.activeInHierarchy)
                {
                    Deactivate(go, true);
                }
                SendOnDestroy(go);
                MarkDestroyed(go);
                Transform parent = go.transform.parent;
                if (parent != null)
                {
                    parent.children.Remove(go.transform);
                }
            }
            else if (target is Transform)
            {
                Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (target is Component)
            {
                Component c = (Component)target;
                if (c.awoken && IsLive(c))
                {
                    Messages.Send(c, "OnDisable");
                }
                if (c.awoken)
                {
                    Messages.Send(c, "OnDestroy");
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                if (c is MonoBehaviour)
                {
                    Coroutines.StopAll((MonoBehaviour)c);
                    Coroutines.CancelInvoke((MonoBehaviour)c, null);
                }
            }
            else
            {
                target.destroyed = true;
            }
        }

        static void SendOnDestroy(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c.awoken && !c.destroyed)
                {
                    Messages.Send(c, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendOnDestroy(child.gameObject);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            sceneObjects.Remove(go);
            Coroutines.StopAllOn(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour)
                {
                    Coroutines.CancelInvoke((MonoBehaviour)c, null);
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
