// Host-facing part of the engine stand-in: what Unity's player does inside, i.e. the frame
// loop, the lifecycle messages by name, coroutine scheduling, Invoke, end-of-frame Destroy and
// scene loading. The host program (example/) and the tests drive it through Frame().
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal interface IEngineUpdate
    {
        void EngineUpdate();
    }

    public static class Host
    {
        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
        private static readonly List<Object> destroyQueue = new List<Object>();
        private static readonly List<Tuple<float, Action>> later = new List<Tuple<float, Action>>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        private static int building;

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            return objects.Where(go => !go.destroyed && !go.isAsset).ToList();
        }

        /// <summary>Every component of a type in the loaded scenes, inactive ones too (host-facing).</summary>
        public static T[] FindAll<T>()
        {
            return SceneObjects().SelectMany(go => go.components).Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        /// <summary>Marks a tree as an asset (a prefab): it gets no messages and is only cloned.</summary>
        public static T MakeAsset<T>(T prefab) where T : Object
        {
            var go = prefab as GameObject ?? (prefab as Component).gameObject;
            go.isAsset = true;
            return prefab;
        }

        /// <summary>Builds objects as a scene file would: Awake and OnEnable run once all are set up.</summary>
        public static void Build(Action build)
        {
            var before = objects.Count;
            building++;
            try
            {
                build();
            }
            finally
            {
                building--;
            }
            foreach (var go in objects.Skip(before).Where(o => o.transform.parent == null).ToList())
            {
                Awaken(go);
            }
        }

        internal static void Awaken(GameObject root)
        {
            if (building > 0 || !root.activeInHierarchy) return;
            ActivationChanged(root, true);
        }

        internal static void Awaken(Component c)
        {
            if (building > 0 || !(c is Behaviour b)) return;
            if (!b.awoken)
            {
                b.awoken = true;
                Send(b, "Awake");
            }
            if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) SetEnableState(b, true);
        }

        /// <summary>Sends OnEnable or OnDisable once for each change of the enabled state.</summary>
        internal static void SetEnableState(Behaviour b, bool enabled)
        {
            if (b.enableSent == enabled) return;
            b.enableSent = enabled;
            Send(b, enabled ? "OnEnable" : "OnDisable");
        }

        /// <summary>Sends a message to every active behaviour, as Unity does for OnApplicationPause.</summary>
        public static void SendToAll(string name, params object[] args)
        {
            foreach (var b in Behaviours()) Send(b, name, args);
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            if (building > 0) return;
            foreach (var b in go.components.OfType<Behaviour>().ToList())
            {
                if (active != go.activeInHierarchy) return;
                if (active)
                {
                    Awaken(b);
                }
                else if (b.awoken)
                {
                    SetEnableState(b, false);
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
            foreach (var child in go.transform.children.ToList())
            {
                if (active != go.activeInHierarchy) return;
                if (child.gameObject.activeSelf) ActivationChanged(child.gameObject, active);
            }
        }

        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            var key = type.FullName + ":" + name + ":" + args;
            if (methods.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
                if (found != null) break;
            }
            methods[key] = found;
            return found;
        }

        /// <summary>Calls a message such as Update on one behaviour, as Unity does by name.</summary>
        internal static void Send(Component target, string name, params object[] args)
        {
            if (!(target is MonoBehaviour)) return;
            var method = FindMethod(target.GetType(), name, args.Length);
            if (method == null) return;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines.Where(c => c.owner == (object)owner)) c.done = true;
        }

        private static void Step(Coroutine c)
        {
            c.waitFor = null;
            c.waitUntil = -1;
            c.waitEndOfFrame = false;
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    c.done = true;
                    return;
                }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0) c.done = true;
                    continue;
                }
                switch (top.Current)
                {
                    case IEnumerator nested:
                        c.stack.Push(nested);
                        continue;
                    case Coroutine other:
                        if (other.done) continue;
                        c.waitFor = other;
                        return;
                    case WaitForSeconds wait:
                        c.waitUntil = Time.time + wait.seconds;
                        return;
                    case WaitForEndOfFrame _:
                        c.waitEndOfFrame = true;
                        return;
                    // Any other yielded value resumes on the next frame here, so
                    // WaitForFixedUpdate or an AsyncOperation waits only one frame. Unity resumes
                    // those after the next fixed step or once the operation is done.
                    default:
                        c.waitFrame = Time.frameCount + 1;
                        return;
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            invokes.Add(Tuple.Create(owner, name, Time.time + delay));
        }

        internal static void CancelInvoke(MonoBehaviour owner, string name)
        {
            invokes.RemoveAll(i => i.Item1 == owner && i.Item2 == name);
        }

        /// <summary>Runs an action of a service stand-in after some unscaled seconds.</summary>
        internal static void Later(float seconds, Action action)
        {
            later.Add(Tuple.Create(Time.unscaledTime + seconds, action));
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj)) destroyQueue.Add(obj);
        }

        private static IEnumerable<Behaviour> Behaviours()
        {
            return SceneObjects().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.components.OfType<Behaviour>().ToList())
                .Where(b => b.enabled && b.awoken && !b.destroyed).ToList();
        }

        private static bool Alive(Behaviour b)
        {
            return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy;
        }

        /// <summary>Runs one frame: scene load, physics, Start, Update, coroutines, end of frame.</summary>
        public static void Frame()
        {
            SceneManager.LoadPending();
            Time.Advance();
            if (Time.timeScale > 0)
            {
                // FixedUpdate and the physics step run exactly once per frame here whenever
                // timeScale is above zero, while Unity runs them on a fixed timestep, so one of
                // its frames can hold none or several of them.
                foreach (var b in Behaviours()) if (Alive(b)) Send(b, "FixedUpdate");
                Physics2D.Step();
            }
            foreach (var b in Behaviours())
            {
                if (!b.started && Alive(b))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (var b in Behaviours())
            {
                if (!Alive(b)) continue;
                Send(b, "Update");
                if (b is IEngineUpdate u) u.EngineUpdate();
            }
            foreach (var c in coroutines.ToList())
            {
                if (c.done || c.waitEndOfFrame) continue;
                if (c.waitFor != null ? c.waitFor.done : c.waitUntil >= 0 ? Time.time >= c.waitUntil : Time.frameCount >= c.waitFrame)
                {
                    Step(c);
                }
            }
            foreach (var call in invokes.Where(i => Time.time >= i.Item3).ToList())
            {
                invokes.Remove(call);
                if (call.Item1) Send(call.Item1, call.Item2);
            }
            foreach (var call in later.Where(l => Time.unscaledTime >= l.Item1).ToList())
            {
                later.Remove(call);
                call.Item2();
            }
            foreach (var c in coroutines.Where(c => c.waitEndOfFrame && !c.done).ToList()) Step(c);
            coroutines.RemoveAll(c => c.done);
            FlushDestroyed();
            Time.frameCount++;
        }

        /// <summary>Runs frames for the given game seconds (unscaled).</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.CeilToInt(seconds / Time.step - 0.001f);
            for (int i = 0; i < frames; i++) Frame();
        }

        internal static void FlushDestroyed()
        {
            while (destroyQueue.Count > 0)
            {
                var obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj.destroyed) continue;
                if (obj is GameObject go) DestroyTree(go, true);
                else if (obj is Component c) DestroyComponent(c);
                else obj.destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c is Behaviour b && b.awoken)
            {
                SetEnableState(b, false);
                if (b is MonoBehaviour mb) StopCoroutines(mb);
                Send(b, "OnDestroy");
            }
            c.destroyed = true;
            c.gameObject.components.Remove(c);
        }

        private static void DestroyTree(GameObject go, bool detach)
        {
            foreach (var child in go.transform.children.ToList()) DestroyTree(child.gameObject, false);
            foreach (var c in go.components.ToList())
            {
                if (c is Behaviour b && b.awoken)
                {
                    SetEnableState(b, false);
                    if (b is MonoBehaviour mb) StopCoroutines(mb);
                }
            }
            foreach (var c in go.components.ToList())
            {
                if (c is Behaviour b && b.awoken) Send(b, "OnDestroy");
                c.destroyed = true;
            }
            go.destroyed = true;
            if (detach && go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
            objects.Remove(go);
        }

        internal static void DestroySceneObjects()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null && !o.dontDestroyOnLoad && !o.isAsset).ToList())
            {
                DestroyTree(go, true);
            }
            coroutines.RemoveAll(c => c.done || c.owner.destroyed);
            invokes.RemoveAll(i => !i.Item1);
        }

        /// <summary>Forgets every object, as a new start of the player does (used between tests).</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToList()) DestroyTree(go, true);
            objects.Clear();
            coroutines.Clear();
            invokes.Clear();
            destroyQueue.Clear();
            later.Clear();
            Time.Reset();
            Input.touches = new Touch[0];
            Physics2D.Reset();
            SceneManager.Reset();
        }
    }
}
