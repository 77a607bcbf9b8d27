// Stand-in for the engine's player loop: awakening, Start, the frame (fixed steps, Update, Invoke,
// coroutines, LateUpdate, destroys), Instantiate and scene look-ups. The host (example/ or a test)
// drives it with Frame or Play; Reset clears the scene and game time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float _seconds) { seconds = _seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal bool done;
        internal int steppedFrame;
        internal float resumeAt;
        internal Coroutine waitFor;
    }

    public static class Engine
    {
        public const float FixedStep = 0.02f;
        internal class Invocation { public MonoBehaviour owner; public string method; public float due; }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Behaviour> awakeOrder = new List<Behaviour>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<(Object obj, float due)> destroys = new List<(Object, float)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static int frame;
        static float fixedTime;

        /// <summary>Destroys every object and sets game time, input and the quit flag back.</summary>
        public static void Reset()
        {
            foreach (var o in objects) { o.destroyed = true; o.components.ForEach(c => c.destroyed = true); }
            objects.Clear(); awakeOrder.Clear(); coroutines.Clear(); invokes.Clear(); destroys.Clear();
            frame = 0; fixedTime = 0; Time.time = 0; Time.deltaTime = 0;
            Input.Reset();
            AudioListener.volume = 1;
            Application.quitRequested = false;
            Physics2D.Reset();
        }

        /// <summary>Keeps a built hierarchy out of the scene, as a prefab asset.</summary>
        public static GameObject MakePrefab(GameObject root)
        {
            root.prefab = true;
            return root;
        }

        /// <summary>Plays the given game time in frames of dt.</summary>
        public static void Play(float seconds, float dt = 1f / 60f)
        {
            for (float t = 0; t < seconds - 1e-4f && !Application.quitRequested; t += dt) Frame(dt);
        }

        public static void Frame(float dt)
        {
            frame++;
            Input.NewFrame();
            RunStarts();
            float end = Time.time + dt;
            // There is no step limit, so a long dt runs every fixed step it covers, where Unity
            // caps how much game time one frame may advance. For example, a dt of 1 runs 50 steps
            // here.
            while (fixedTime + FixedStep <= end + 1e-5f)
            {
                fixedTime += FixedStep;
                Time.time = fixedTime;
                Time.deltaTime = FixedStep;
                Broadcast("FixedUpdate");
                Physics2D.Step(FixedStep);
            }
            Time.time = end;
            Time.deltaTime = dt;
            RunStarts();
            Broadcast("Update");
            foreach (var i in invokes.Where(i => i.due <= Time.time).ToList())
            {
                invokes.Remove(i);
                if (i.owner && Method(i.owner.GetType(), i.method) == null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
                else if (i.owner) Send(i.owner, i.method);
            }
            foreach (var c in coroutines.ToList()) if (!c.done && c.steppedFrame != frame && Ready(c)) Advance(c);
            coroutines.RemoveAll(c => c.done);
            Broadcast("LateUpdate");
            foreach (var d in destroys.Where(d => d.due <= Time.time).ToList())
            {
                destroys.Remove(d);
                DestroyNow(d.obj);
            }
        }

        static void RunStarts()
        {
            foreach (var b in awakeOrder.ToList())
                if (!b.started && !b.destroyed && b.enabled && b.gameObject.Live)
                {
                    b.started = true;
                    Send(b, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (var b in awakeOrder.ToList())
                if (b.started && !b.destroyed && b.enabled && b.gameObject.Live) Send(b, message);
        }

        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(x => x.Name == name);
            return methods[(type, name)] = m;
        }

        /// <summary>Calls a message by name, private methods too, with its argument if it takes one.</summary>
        internal static void Send(Behaviour b, string name, object arg = null)
        {
            var m = Method(b.GetType(), name);
            if (m == null) return;
            try { m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }

        internal static void Awaken(Component c)
        {
            if (c is Behaviour b && !b.awakened)
            {
                // No OnEnable or OnDisable message is ever sent here; Unity sends OnEnable right
                // after Awake and OnDisable before OnDestroy or when an object or behaviour turns
                // off.
                b.awakened = true;
                awakeOrder.Add(b);
                Send(b, "Awake");
            }
        }

        static void Awaken(GameObject go)
        {
            foreach (var c in go.components.ToList()) if (go.Live) Awaken(c);
            foreach (var child in go.transform.children.ToList()) if (child.gameObject.Live) Awaken(child.gameObject);
        }

        internal static void LiveChanged(GameObject go, bool was)
        {
            bool now = go.Live;
            if (!was && now) Awaken(go);
            if (was && !now) ForTree(go, g => g.components.OfType<MonoBehaviour>().ToList().ForEach(StopCoroutines));
        }

        static void ForTree(GameObject go, Action<GameObject> act)
        {
            act(go);
            foreach (var child in go.transform.children.ToList()) ForTree(child.gameObject, act);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            var c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in coroutines) if (c.owner == (object)owner) c.done = true;
        }

        static bool Ready(Coroutine c)
        {
            if (!c.owner || !c.owner.gameObject.Live) { c.done = true; return false; }
            return Time.time >= c.resumeAt && (c.waitFor == null || c.waitFor.done);
        }

        static void Advance(Coroutine c)
        {
            c.steppedFrame = frame;
            c.waitFor = null;
            if (!c.routine.MoveNext()) { c.done = true; return; }
            // Any other yielded value, null included, resumes the coroutine in the next frame
            // after Update. Unity's instructions that wait for the next fixed step or for the end
            // of the frame are not told apart here.
            switch (c.routine.Current)
            {
                case WaitForSeconds w: c.resumeAt = Time.time + w.seconds; break;
                case Coroutine other: c.waitFor = other; break;
                case IEnumerator nested: c.waitFor = StartCoroutine(c.owner, nested); break;
            }
        }

        internal static void Destroy(Object obj, float t)
        {
            if (obj) destroys.Add((obj, Time.time + t));
        }

        static void DestroyNow(Object obj)
        {
            if (!obj) return;
            if (obj is Component c)
            {
                c.gameObject.components.Remove(c);
                Dispose(c);
                return;
            }
            var go = (GameObject)obj;
            go.transform.parent?.children.Remove(go.transform);
            ForTree(go, g =>
            {
                foreach (var comp in g.components) Dispose(comp);
                g.destroyed = true;
                objects.Remove(g);
            });
        }

        static void Dispose(Component c)
        {
            if (c is MonoBehaviour m)
            {
                StopCoroutines(m);
                if (m.awakened) Send(m, "OnDestroy");
                m.CancelInvoke();
            }
            if (c is Behaviour b) awakeOrder.Remove(b);
            c.destroyed = true;
        }

        internal static Object[] FindAll(Type type)
        {
            return objects.Where(go => go.Live).SelectMany(go => go.components)
                .Where(c => type.IsInstanceOfType(c) && !c.destroyed && (!(c is Behaviour b) || b.enabled)).ToArray<Object>();
        }

        /// <summary>Copies a hierarchy, maps references into it to the copy, places and awakens it.</summary>
        internal static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            var source = original is Component oc ? oc.gameObject : (GameObject)(Object)original;
            var map = new Dictionary<Object, Object>();
            var copy = Clone(source, map);
            copy.prefab = true;
            copy.name = source.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            copy.prefab = false;
            if (copy.Live) Awaken(copy);
            return (T)map[original];
        }

        static GameObject Clone(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active, prefab = true };
            map[source] = go;
            map[source.transform] = go.transform;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (var c in source.components.Where(c => !(c is Transform)))
            {
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (var child in source.transform.children) Clone(child.gameObject, map).transform.SetParent(go.transform, false);
            go.prefab = false;
            return go;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            if (from is Behaviour b) ((Behaviour)to).enabled = b.enabled;
            bool engineType = from.GetType().Assembly == typeof(Object).Assembly;
            // The field's type is not checked, so a public Dictionary field is carried over here;
            // Unity does not serialize a Dictionary field and leaves the copy with its own value.
            for (var t = from.GetType(); t != typeof(Behaviour) && t != typeof(Component) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (engineType || (!f.IsInitOnly && !f.Attributes.HasFlag(FieldAttributes.NotSerialized) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))))
                        f.SetValue(to, MapValue(f.GetValue(from), map));
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(MapValue(copy.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var item in list) copy.Add(MapValue(item, map));
                return copy;
            }
            // Any other value is shared by reference, so one instance of a plain serializable
            // class ends up in both the original and the copy, where Unity gives the copy its own
            // instance.
            return value;
        }
    }
}
