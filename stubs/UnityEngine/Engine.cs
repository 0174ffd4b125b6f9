// Stand-in for Unity's player loop. UnityEngine.StandIn.Engine is the stand-in's own driver (not a Unity API):
// it runs frames (Start, FixedUpdate, physics, Update, coroutines, Invoke timers, LateUpdate, end of frame,
// destruction), sends mouse messages and holds the input state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.StandIn
{
    public static class Engine
    {
        private class Timer
        {
            public MonoBehaviour Owner;
            public string Method;
            public float Due;
            public float Repeat;
        }

        private static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private static readonly List<Coroutine> coroutines = new List<Coroutine>();
        private static readonly List<Timer> timers = new List<Timer>();
        private static readonly List<Tuple<Object, float>> pendingDestroy = new List<Tuple<Object, float>>();
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();
        internal static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static event Action PhysicsStep;
        internal static bool quitRequested;
        internal static string sceneToLoad;
        internal static AsyncOperation sceneLoading;

        public static string PersistentDataPath { get; set; } = Path.Combine(Path.GetTempPath(), "SelbeRio");

        public static void Frame(float deltaTime = 1f / 60f)
        {
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            Time.frameCount++;
            RunStarts();
            foreach (MonoBehaviour mb in Running()) Send(mb, "FixedUpdate");
            PhysicsStep?.Invoke();
            foreach (MonoBehaviour mb in Running()) Send(mb, "Update");
            ResumeCoroutines(false);
            RunTimers();
            foreach (MonoBehaviour mb in Running()) Send(mb, "LateUpdate");
            ResumeCoroutines(true);
            foreach (var entry in pendingDestroy.Where(p => p.Item2 <= Time.time).ToList())
            {
                pendingDestroy.Remove(entry);
                DestroyNow(entry.Item1);
            }
            if (sceneToLoad != null) LoadScene();
        }

        public static void Run(float seconds, float deltaTime = 1f / 60f)
        {
            quitRequested = false;
            float end = Time.time + seconds - deltaTime / 2f;
            while (Time.time < end && !quitRequested) Frame(deltaTime);
        }

        public static void Click(GameObject target)
        {
            if (!target || !target.activeInHierarchy) return;
            SendToObject(target, "OnMouseDown");
            SendToObject(target, "OnMouseUp");
            SendToObject(target, "OnMouseUpAsButton");
            foreach (IPointerClickHandler handler in target.GetComponents<IPointerClickHandler>())
            {
                handler.OnPointerClick(new PointerEventData(EventSystem.current));
            }
        }

        public static void Drag(GameObject target, Vector3 pointer)
        {
            Input.mousePosition = pointer;
            if (target && target.activeInHierarchy) SendToObject(target, "OnMouseDrag");
        }

        public static void SetButton(string name, bool held)
        {
            buttons[name] = held;
        }

        public static void SetAxis(string name, float value)
        {
            axes[name] = value;
        }

        public static void Reset()
        {
            foreach (GameObject go in objects.Where(o => o.transform.parent == null).ToList()) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            timers.Clear();
            pendingDestroy.Clear();
            buttons.Clear();
            axes.Clear();
            Time.time = 0f;
            Time.frameCount = 0;
            quitRequested = false;
            sceneToLoad = null;
            Input.mousePosition = Vector3.zero;
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return objects.Where(o => !o.destroyed).ToList();
        }

        internal static void Register(GameObject go)
        {
            objects.Add(go);
        }

        private static List<MonoBehaviour> Running()
        {
            return behaviours.Where(mb => mb.started && mb.isActiveAndEnabled && !mb.destroyed).ToList();
        }

        private static void RunStarts()
        {
            List<MonoBehaviour> pending;
            while ((pending = behaviours.Where(mb => !mb.started && mb.awoken && mb.isActiveAndEnabled && !mb.destroyed).ToList()).Count > 0)
            {
                foreach (MonoBehaviour mb in pending)
                {
                    mb.started = true;
                    Send(mb, "Start");
                }
            }
        }

        internal static void ComponentAdded(Component component)
        {
            if (component is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                mb.registered = true;
                if (mb.gameObject.activeInHierarchy) Wake(mb);
            }
        }

        private static void Wake(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActivationChanged(GameObject go, bool active)
        {
            var all = new List<MonoBehaviour>();
            Gather(go, all);
            foreach (MonoBehaviour mb in all)
            {
                if (active) Wake(mb);
                else if (mb.enabled && mb.awoken) Send(mb, "OnDisable");
            }
            if (!active) StopCoroutines(c => all.Contains(c.Owner));
        }

        private static void Gather(GameObject go, List<MonoBehaviour> all)
        {
            all.AddRange(go.components.OfType<MonoBehaviour>().Where(mb => mb.registered));
            foreach (Transform child in go.transform.children.ToList())
            {
                if (child.gameObject.activeSelf) Gather(child.gameObject, all);
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool enabled)
        {
            if (enabled) Wake(mb);
            else Send(mb, "OnDisable");
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(Tuple.Create(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject);
                foreach (Component component in go.components.Where(c => !(c is Transform)).ToList()) DestroyNow(component);
                go.transform.parent?.children.Remove(go.transform);
                go.transform.destroyed = true;
                go.destroyed = true;
                objects.Remove(go);
            }
            else if (obj is Transform transform)
            {
                DestroyNow(transform.gameObject);
            }
            else if (obj is Component component)
            {
                if (component is MonoBehaviour mb)
                {
                    if (mb.isActiveAndEnabled) Send(mb, "OnDisable");
                    if (mb.awoken) Send(mb, "OnDestroy");
                    StopCoroutines(c => c.Owner == mb);
                    timers.RemoveAll(t => t.Owner == mb);
                    behaviours.Remove(mb);
                }
                component.destroyed = true;
                component.gameObject.components.Remove(component);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        internal static void SendToObject(GameObject go, string message, params object[] args)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.isActiveAndEnabled || message.StartsWith("OnTrigger") || message.StartsWith("OnCollision")) Send(mb, message, args);
            }
        }

        internal static void Send(MonoBehaviour mb, string message, params object[] args)
        {
            MethodInfo method = FindMethod(mb.GetType(), message);
            if (method == null || mb.destroyed) return;
            try
            {
                object result = method.Invoke(mb, method.GetParameters().Length == 0 ? null : args);
                if (result is IEnumerator routine) StartCoroutine(mb, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(mb.GetType().Name + "." + message + ": " + e.InnerException);
            }
        }

        private static MethodInfo FindMethod(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (!methods.TryGetValue(key, out MethodInfo found))
            {
                for (Type t = type; t != null && found == null; t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
                }
                methods[key] = found;
            }
            return found;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var coroutine = new Coroutine(owner, routine);
            coroutines.Add(coroutine);
            Step(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(Predicate<Coroutine> match)
        {
            foreach (Coroutine c in coroutines.Where(c => match(c)).ToList())
            {
                c.Done = true;
                coroutines.Remove(c);
            }
        }

        private static void ResumeCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.ToList())
            {
                if (!c.Done && c.Ready(endOfFrame)) Step(c);
            }
        }

        private static void Step(Coroutine c)
        {
            try
            {
                if (!c.Routine.MoveNext() || c.Owner.destroyed)
                {
                    c.Done = true;
                    coroutines.Remove(c);
                    return;
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Coroutine of " + c.Owner.GetType().Name + ": " + e);
                c.Done = true;
                coroutines.Remove(c);
                return;
            }
            object current = c.Routine.Current;
            if (current is IEnumerator nested) current = StartCoroutine(c.Owner, nested);
            if (current is WaitForSeconds wait) c.ResumeAt = Time.time + wait.seconds;
            c.Waiting = current;
            c.StartFrame = Time.frameCount;
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float repeat)
        {
            timers.Add(new Timer { Owner = owner, Method = method, Due = Time.time + time, Repeat = repeat });
        }

        internal static void CancelInvokes(MonoBehaviour owner, string method)
        {
            timers.RemoveAll(t => t.Owner == owner && (method == null || t.Method == method));
        }

        private static void RunTimers()
        {
            foreach (Timer timer in timers.Where(t => t.Due <= Time.time + 1e-5f).ToList())
            {
                if (!timers.Contains(timer)) continue;
                if (timer.Repeat > 0f) timer.Due += timer.Repeat;
                else timers.Remove(timer);
                Send(timer.Owner, timer.Method);
            }
        }

        private static void LoadScene()
        {
            sceneToLoad = null;
            foreach (GameObject go in objects.Where(o => o.transform.parent == null && !o.keepOnLoad).ToList()) DestroyNow(go);
            if (sceneLoading != null) sceneLoading.isDone = true;
            sceneLoading = null;
        }
    }
}

namespace UnityEngine
{
    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame
    {
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    public sealed class Coroutine
    {
        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Routine;
        internal object Waiting;
        internal float ResumeAt;
        internal int StartFrame;
        internal bool Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routine = routine;
        }

        internal bool Ready(bool endOfFrame)
        {
            if (Waiting is WaitForEndOfFrame) return endOfFrame;
            if (endOfFrame) return false;
            if (Waiting is WaitForSeconds) return Time.time >= ResumeAt - 1e-5f;
            if (Waiting is Coroutine inner) return inner.Done;
            if (Waiting is AsyncOperation operation) return operation.isDone;
            return Time.frameCount > StartFrame;
        }
    }
}
