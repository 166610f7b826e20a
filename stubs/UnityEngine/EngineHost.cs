// Stand-in for the part of the Unity engine that runs a scene: loading (Awake, Start), the frame loop
// (Update, physics, Invoke, coroutines, tweens), end-of-frame destruction, and unloading.
// The host program (example/, tests/) builds the scene, then calls Load, Frame/Run and Unload.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineHost
    {
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<PendingInvoke> _invokes = new List<PendingInvoke>();
        private static readonly List<KeyValuePair<int, Action>> _scheduled = new List<KeyValuePair<int, Action>>();
        private static readonly List<Object> _destroyQueue = new List<Object>();
        private static readonly Dictionary<string, MethodInfo> _methods = new Dictionary<string, MethodInfo>();

        // While true, new GameObjects are prefabs: outside the scene, never awoken.
        public static bool BuildingPrefab { get; set; }
        public static bool Loaded { get; private set; }
        public static bool QuitRequested { get; internal set; }
        internal static bool Cloning { get; set; }

        // Each frame, after scripts and coroutines (tweens run here).
        internal static event Action Ticked;
        // When the scene is unloaded (stand-ins drop their state).
        internal static event Action Unloaded;

        internal static void Register(GameObject gameObject)
        {
            _objects.Add(gameObject);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return _objects.Where(g => !g._isPrefab && !g._destroyed);
        }

        public static void Load()
        {
            Loaded = true;
            foreach (GameObject gameObject in SceneObjects().Where(g => g.transform.parent == null).ToList())
            {
                AwakeHierarchy(gameObject);
            }
            StartPending();
        }

        public static void Frame()
        {
            // Each frame advances time by exactly 1/60 s, whatever real time has passed, where
            // Unity measures the real time between frames.
            Time.Advance(FrameTime);
            Input.BeginFrame();
            StartPending();
            // Physics moves once per frame by the frame's time, where Unity steps it in fixed
            // intervals of Time.fixedDeltaTime, zero or more times a frame.
            Physics2D.Step(Time.deltaTime);
            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (behaviour._started && !behaviour._destroyed && behaviour.isActiveAndEnabled)
                {
                    Send(behaviour, "Update");
                }
            }
            RunInvokes();
            foreach (Coroutine coroutine in _coroutines.ToList())
            {
                if (!coroutine.Done && coroutine.Ready)
                {
                    coroutine.Advance();
                }
            }
            _coroutines.RemoveAll(c => c.Done || c.Owner._destroyed);
            if (Ticked != null)
            {
                Ticked();
            }
            foreach (var pending in _scheduled.Where(s => s.Key <= Time.frameCount).ToList())
            {
                _scheduled.Remove(pending);
                Guard(pending.Value);
            }
            Input.EndFrame();
            DestroyQueued();
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        public static void Unload()
        {
            foreach (GameObject gameObject in _objects)
            {
                MarkDestroyed(gameObject);
            }
            _objects.Clear();
            _behaviours.Clear();
            _coroutines.Clear();
            _invokes.Clear();
            _scheduled.Clear();
            _destroyQueue.Clear();
            if (Unloaded != null)
            {
                Unloaded();
            }
            Loaded = false;
            QuitRequested = false;
            BuildingPrefab = false;
            Time.Reset();
            Input.Reset();
            Physics2D.Reset();
        }

        // Runs an action a number of frames later, whatever the time scale (device callbacks).
        internal static void Schedule(Action action, int frames)
        {
            _scheduled.Add(new KeyValuePair<int, Action>(Time.frameCount + Math.Max(1, frames), action));
        }

        internal static void ComponentAdded(Component component)
        {
            var behaviour = component as MonoBehaviour;
            if (behaviour != null && CanAwake(component.gameObject) && component.gameObject.activeInHierarchy)
            {
                AwakeBehaviour(behaviour);
            }
        }

        internal static void AwakeHierarchy(GameObject gameObject)
        {
            if (!CanAwake(gameObject) || !gameObject.activeInHierarchy)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.GetComponentsInChildren<MonoBehaviour>(false))
            {
                if (!behaviour._awoken && !behaviour._destroyed && behaviour.gameObject.activeInHierarchy)
                {
                    AwakeBehaviour(behaviour);
                }
            }
        }

        private static bool CanAwake(GameObject gameObject)
        {
            return Loaded && !Cloning && !gameObject._isPrefab && !gameObject._destroyed;
        }

        private static void AwakeBehaviour(MonoBehaviour behaviour)
        {
            behaviour._awoken = true;
            _behaviours.Add(behaviour);
            Send(behaviour, "Awake");
        }

        private static void StartPending()
        {
            foreach (MonoBehaviour behaviour in _behaviours.ToList())
            {
                if (!behaviour._started && !behaviour._destroyed && behaviour.isActiveAndEnabled)
                {
                    behaviour._started = true;
                    Send(behaviour, "Start");
                }
            }
        }

        // Calls a message on one script, as Unity does: private methods too; an exception is logged.
        internal static void Send(MonoBehaviour behaviour, string message, params object[] arguments)
        {
            MethodInfo method = FindMethod(behaviour.GetType(), message);
            if (method == null || method.GetParameters().Length != arguments.Length)
            {
                return;
            }
            Guard(() => method.Invoke(behaviour, arguments));
        }

        // Sends a message to every script on a GameObject.
        internal static void SendToAll(GameObject gameObject, string message, object argument)
        {
            if (gameObject._destroyed)
            {
                return;
            }
            foreach (MonoBehaviour behaviour in gameObject.GetComponents<MonoBehaviour>())
            {
                Send(behaviour, message, argument);
            }
        }

        private static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException exception)
            {
                Debug.LogException(exception.InnerException);
            }
            catch (Exception exception)
            {
                Debug.LogException(exception);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            string key = type.FullName + "." + name;
            MethodInfo method;
            if (!_methods.TryGetValue(key, out method))
            {
                for (Type t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name);
                }
                _methods[key] = method;
            }
            return method;
        }

        internal static void StartCoroutine(Coroutine coroutine)
        {
            coroutine.Advance();
            if (!coroutine.Done)
            {
                _coroutines.Add(coroutine);
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _coroutines.Where(c => c.Owner == owner))
            {
                coroutine.Stop();
            }
        }

        private sealed class PendingInvoke
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Time;
            public int Frame;
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            if (FindMethod(owner.GetType(), method) == null)
            {
                Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                return;
            }
            _invokes.Add(new PendingInvoke { Owner = owner, Method = method, Time = Time.time + delay, Frame = Time.frameCount });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            _invokes.RemoveAll(i => i.Owner == owner && i.Method == method);
        }

        private static void RunInvokes()
        {
            foreach (PendingInvoke invoke in _invokes.ToList())
            {
                if (!_invokes.Contains(invoke))
                {
                    continue;
                }
                if (invoke.Owner._destroyed)
                {
                    _invokes.Remove(invoke);
                }
                else if (Time.frameCount > invoke.Frame && Time.time >= invoke.Time - 1e-4f)
                {
                    _invokes.Remove(invoke);
                    Send(invoke.Owner, invoke.Method);
                }
            }
        }

        internal static void QueueDestroy(Object target)
        {
            _destroyQueue.Add(target);
        }

        private static void DestroyQueued()
        {
            foreach (Object target in _destroyQueue.ToList())
            {
                var component = target as Component;
                if ((object)component != null && !(component is Transform))
                {
                    component.gameObject._components.Remove(component);
                    MarkDestroyed(component);
                }
                else if (target is Texture)
                {
                    MarkDestroyed(target);
                }
                else
                {
                    // A queued Transform lands here, so destroying a Transform destroys its whole
                    // GameObject; Unity refuses to destroy a Transform and logs an error instead.
                    GameObject gameObject = (object)component != null ? component.gameObject : (GameObject)target;
                    gameObject.transform.Detach();
                    MarkDestroyed(gameObject);
                }
            }
            _destroyQueue.Clear();
            _objects.RemoveAll(g => g._destroyed);
            _behaviours.RemoveAll(b => b._destroyed);
            _invokes.RemoveAll(i => i.Owner._destroyed);
            _coroutines.RemoveAll(c => c.Owner._destroyed);
        }

        private static void MarkDestroyed(Object target)
        {
            target._destroyed = true;
            var gameObject = target as GameObject;
            if ((object)gameObject == null)
            {
                return;
            }
            foreach (Component component in gameObject._components)
            {
                component._destroyed = true;
            }
            foreach (Transform child in gameObject.transform)
            {
                MarkDestroyed(child.gameObject);
            }
        }
    }
}
