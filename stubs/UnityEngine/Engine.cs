// Stand-in for Unity's player loop: the frame (Start, FixedUpdate with physics, Update, pointer
// clicks, invokes and coroutines, deferred Destroy and OnDestroy, scene loads), message dispatch
// by name and Instantiate's copy of a prefab. The host calls Frame once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        internal sealed class Invocation
        {
            public readonly MonoBehaviour target;
            public readonly string method;
            public double due;
            public readonly float repeat;
            public Invocation(MonoBehaviour target, string method, double due, float repeat)
            {
                this.target = target; this.method = method; this.due = due; this.repeat = repeat;
            }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<(Object obj, double due)> destroyQueue = new List<(Object, double)>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static double fixedTime;
        const double Epsilon = 1e-6;

        /// <summary>The active objects of the scene, prefabs and inactive ones left out.</summary>
        internal static IEnumerable<GameObject> Active() => objects.Where(g => g.InScene && g.activeInHierarchy);

        static IEnumerable<Behaviour> Running() =>
            Active().ToList().SelectMany(g => g.components.OfType<Behaviour>().ToList()).Where(b => b.Alive && b.enabled && b.gameObject.activeInHierarchy);

        /// <summary>Unloads the scene: its objects are destroyed, their invokes and coroutines end.</summary>
        internal static void Unload()
        {
            foreach (GameObject g in objects) g.destroyed = true;
            objects.Clear(); destroyQueue.Clear(); invokes.Clear(); coroutines.Clear();
            Physics.Reset();
            EventSystem.pointerOverUI = false;
        }

        /// <summary>Clears the scene, time and input: a fresh start for the host or a test.</summary>
        public static void Reset()
        {
            Unload();
            Time.timeAsDouble = 0; fixedTime = 0; Time.frameCount = 0; Time.timeScale = 1f;
            Input.Reset();
            Application.quitting = false;
            SceneManager.pending = null;
        }

        /// <summary>Sends a message by name, private methods included; what it throws is printed.</summary>
        internal static void Send(Component c, string message, params object[] args)
        {
            var key = (c.GetType(), message);
            if (!messages.TryGetValue(key, out MethodInfo m))
            {
                for (Type t = c.GetType(); m == null && t != null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= args.Length);
                messages[key] = m;
            }
            if (m == null) return;
            try { m.Invoke(c, args.Take(m.GetParameters().Length).ToArray()); }
            catch (TargetInvocationException e) { Report(e); }
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException t) e = t.InnerException;
            MethodBase at = new System.Diagnostics.StackTrace(e).GetFrames().Select(f => f.GetMethod())
                .FirstOrDefault(m => m?.DeclaringType?.Assembly != typeof(object).Assembly);
            Console.WriteLine($"{e.GetType().Name}: {e.Message}" + (at == null ? "" : $" at {at.DeclaringType?.Name}.{at.Name}"));
        }

        internal static void Awake(Component c)
        {
            if (c.awoken) return;
            c.awoken = true;
            Send(c, "Awake");
        }

        /// <summary>Awake for the components of an object that has just become active, children too.</summary>
        internal static void Awaken(GameObject g)
        {
            if (!g.InScene || !g.activeInHierarchy) return;
            foreach (Component c in g.components.ToList()) Awake(c);
            foreach (Transform child in g.transform) Awaken(child.gameObject);
        }

        /// <summary>
        /// Copies the hierarchy and its components' fields; references to objects inside it point
        /// at their copies. The copy joins the scene and is awoken at once.
        /// </summary>
        internal static GameObject Clone(GameObject original, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component from, Component to)>();
            GameObject copy = CopyTree(original, null, map, pairs);
            copy.name = original.name + "(Clone)";
            foreach (var (from, to) in pairs)
                for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly) f.SetValue(to, Remap(f.GetValue(from), map));
            copy.transform.localPosition = position ?? original.transform.position;
            copy.transform.localRotation = rotation ?? original.transform.rotation;
            copy.isPrefab = false;
            Awaken(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject from, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name, parent == null) { tag = from.tag, layer = from.layer, activeSelfValue = from.activeSelfValue };
            to.transform.parentValue = parent;
            parent?.children.Add(to.transform);
            to.transform.localPosition = from.transform.localPosition;
            to.transform.localRotation = from.transform.localRotation;
            map[from] = to;
            map[from.transform] = to.transform;
            foreach (Component c in from.components.Where(c => c is not Transform && c.Alive))
            {
                var n = (Component)Activator.CreateInstance(c.GetType());
                to.Attach(n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in from.transform) CopyTree(child.gameObject, to.transform, map, pairs);
            return to;
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object copy) ? copy : o;
                case Array a:
                    var array = (Array)a.Clone();
                    for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
                    return array;
                case UnityEvent e: return e.Copy(o => Remap(o, map));
                default: return value;
            }
        }

        /// <summary>Moves a coroutine on to its next yield.</summary>
        internal static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e) { Report(e); c.done = true; return; }
            // Any yield other than WaitForSeconds waits exactly one frame here, including a nested
            // coroutine or WaitForEndOfFrame, which in Unity wait for that coroutine to finish or
            // for the end of the frame.
            if (c.routine.Current is WaitForSeconds w) c.resumeAt = Time.timeAsDouble + w.seconds;
            else c.resumeFrame = Time.frameCount + 1;
        }

        /// <summary>One frame of 0.02 s times Time.timeScale; a UI event, if any, runs once the frame's Starts have.</summary>
        public static void Frame(Action uiEvent = null)
        {
            Time.frameCount++;
            // Every frame lasts exactly the fixed step times timeScale. At timeScale 1 that is one
            // FixedUpdate per frame, whereas Unity measures real frame time.
            Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
            Time.timeAsDouble += Time.deltaTime;

            foreach (Behaviour b in Running().Where(b => !b.started).ToList())
            {
                b.started = true;
                Send(b, "Start");
            }

            // A press of the host's is also its release: the press finds its object now, and the
            // click reaches it after Update, as a release does in a later frame in Unity.
            GameObject pressed = Input.GetMouseButtonDown(0) ? EventSystem.Pressed() : null;
            uiEvent?.Invoke();

            while (fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble + Epsilon)
            {
                fixedTime += Time.fixedDeltaTime;
                foreach (Behaviour b in Running().Where(b => b.started).ToList()) Send(b, "FixedUpdate");
                Physics.Step();
            }

            foreach (Behaviour b in Running().Where(b => b.started).ToList())
                if (b.Alive && b.enabled && b.gameObject.activeInHierarchy) Send(b, "Update");

            EventSystem.Click(pressed);

            foreach (Invocation i in invokes.Where(i => i.due <= Time.timeAsDouble + Epsilon).OrderBy(i => i.due).ToList())
            {
                if (i.target == null) continue;
                Send(i.target, i.method);
                if (i.repeat > 0) i.due += i.repeat;
                else invokes.Remove(i);
            }
            invokes.RemoveAll(i => i.target == null);

            foreach (Coroutine c in coroutines.ToList())
            {
                if (c.owner == null) c.done = true;
                else if (c.resumeAt <= Time.timeAsDouble + Epsilon && c.resumeFrame <= Time.frameCount) Step(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var d in destroyQueue.Where(d => d.due <= Time.timeAsDouble + Epsilon).ToList())
            {
                destroyQueue.Remove(d);
                if (d.obj is GameObject g) DestroyNow(g);
                else if (d.obj is Component c) { c.destroyed = true; c.gameObject.components.Remove(c); }
            }

            Input.EndFrame();
            SceneManager.LoadPending();
        }

        /// <summary>OnDestroy to the woken components of objects that leave the scene.</summary>
        internal static void SendOnDestroy(IEnumerable<GameObject> leaving)
        {
            foreach (GameObject g in leaving.ToList())
                foreach (Component c in g.components.Where(c => c.awoken).ToList()) Send(c, "OnDestroy");
        }

        static void DestroyNow(GameObject g)
        {
            g.transform.parentValue?.children.Remove(g.transform);
            MarkDestroyed(g);
        }

        static void MarkDestroyed(GameObject g)
        {
            SendOnDestroy(new[] { g });
            g.destroyed = true;
            objects.Remove(g);
            foreach (Transform child in g.transform.children) MarkDestroyed(child.gameObject);
        }
    }
}
