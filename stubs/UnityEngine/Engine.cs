// Stand-in for the Unity player loop, not Unity's code: the host (the example or a test) builds a
// scene and calls Frame with a time step; see ../../README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator it;
            public int frame;
            public double until;
            public AsyncOperation op;
        }

        /// <summary>Host side: the objects in the scene, prefabs the host keeps inactive among them.</summary>
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
        internal static readonly List<(int frame, Action action)> later = new List<(int, Action)>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static double time, realtime;
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> previous = new HashSet<KeyCode>();
        internal static string pendingScene;

        /// <summary>Host side: the keys and mouse buttons held from the next frame on.</summary>
        public static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        /// <summary>Host side: "Mouse X" and "Mouse Y" for the next frames.</summary>
        public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        /// <summary>Everything Debug printed, with "Warning: " and "Error: " before the others.</summary>
        public static readonly List<string> log = new List<string>();
        /// <summary>What GUI.Label drew in the last frame, and what Gizmos drew.</summary>
        public static readonly List<string> gui = new List<string>(), gizmos = new List<string>();
        /// <summary>The scene addresses that Addressables can load.</summary>
        public static readonly HashSet<string> addresses = new HashSet<string>();
        /// <summary>Set by Application.Quit: the host ends its loop.</summary>
        public static bool quit;

        /// <summary>Forgets the scene, timers, input and loaded PlayerPrefs, as a new run of the game.</summary>
        public static void Reset()
        {
            objects.Clear(); destroyQueue.Clear(); invokes.Clear(); later.Clear(); routines.Clear();
            held.Clear(); previous.Clear(); down.Clear(); axes.Clear();
            log.Clear(); gui.Clear(); gizmos.Clear(); addresses.Clear();
            time = realtime = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0;
            Time.timeScale = 1;
            quit = false;
            pendingScene = null;
            SceneManager.Reset();
            PlayerPrefs.prefs = null;
        }

        /// <summary>Runs frames of the given step for the given time.</summary>
        public static void Run(float seconds, float step = 1f / 60f)
        {
            for (float t = 0; t < seconds - step / 2; t += step)
                Frame(step);
        }

        public static void Frame(float step = 1f / 60f)
        {
            Time.frameCount++;
            Time.deltaTime = step * Time.timeScale;
            time += Time.deltaTime;
            realtime += step;
            down.Clear();
            down.UnionWith(held.Except(previous));
            previous.Clear();
            previous.UnionWith(held);

            StartNew();
            // Physics steps once per frame by the frame's own delta, and no FixedUpdate or
            // LateUpdate is sent, unlike Unity's fixed-step loop.
            Physics.Step(Time.deltaTime);
            foreach (var b in Running())
                Send(b, "Update");
            foreach (var r in routines.ToList())
            {
                if (!r.owner || !r.owner.gameObject.activeInHierarchy)
                    routines.Remove(r);
                else if (r.frame < Time.frameCount && time + 1e-6 >= r.until && (r.op == null || r.op.isDone) && !Advance(r))
                    routines.Remove(r);
            }
            foreach (var i in invokes.ToList().Where(i => time + 1e-6 >= i.at))
            {
                invokes.Remove(i);
                if (i.owner) Send(i.owner, i.method, null, true);
            }
            foreach (var l in later.ToList().Where(l => l.frame < Time.frameCount))
            {
                later.Remove(l);
                l.action();
            }
            gui.Clear();
            foreach (var b in Running())
                Send(b, "OnGUI");
            EndOfFrame();
        }

        static List<MonoBehaviour> Live() =>
            objects.Where(o => !o.destroyed && o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();

        static IEnumerable<MonoBehaviour> Running() => Live().Where(b => b.started && b.enabled && !b.destroyed);

        /// <summary>Awake for every behaviour new on an active object, then Start for the enabled ones.</summary>
        static void StartNew()
        {
            while (true)
            {
                var fresh = Live().Where(b => !b.awoken).ToList();
                foreach (var b in fresh)
                {
                    b.awoken = true;
                    // No OnEnable follows Awake here, though Unity sends it to enabled behaviours
                    // right after Awake.
                    Send(b, "Awake", null, true);
                }
                var starting = Live().Where(b => b.awoken && !b.started && b.enabled).ToList();
                foreach (var b in starting)
                {
                    b.started = true;
                    Send(b, "Start");
                }
                if (fresh.Count == 0 && starting.Count == 0) return;
            }
        }

        static void EndOfFrame()
        {
            while (destroyQueue.Count > 0)
            {
                var batch = destroyQueue.ToList();
                destroyQueue.Clear();
                batch.ForEach(DestroyNow);
            }
            if (pendingScene == null) return;
            var name = pendingScene;
            pendingScene = null;
            objects.Where(o => o.transform.parent == null).ToList().ForEach(DestroyNow);
            routines.Clear();
            invokes.Clear();
            SceneManager.Loaded(name);
        }

        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (var child in go.transform.children.ToList())
                    DestroyNow(child.gameObject);
                foreach (var c in go.components.ToList())
                    DestroyNow(c);
                go.destroyed = true;
                go.transform.parent?.children.Remove(go.transform);
                objects.Remove(go);
                return;
            }
            var component = (Component)obj;
            if (component is MonoBehaviour b && b.awoken)
                Send(b, "OnDestroy", null, true);
            component.destroyed = true;
            if (!(component is Transform))
                component.gameObject.components.Remove(component);
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            return methods[(type, name)] = found;
        }

        /// <summary>Calls a message by name; an exception is logged as the engine does, and the frame goes on.</summary>
        internal static void Send(MonoBehaviour b, string name, object value = null, bool evenDisabled = false)
        {
            if (b.destroyed || !b.gameObject.activeInHierarchy || !evenDisabled && !b.enabled) return;
            var m = FindMethod(b.GetType(), name);
            try
            {
                m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(e.InnerException);
            }
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator it)
        {
            var r = new Routine { owner = owner, it = it };
            if (Advance(r)) routines.Add(r);
            return new Coroutine();
        }

        static bool Advance(Routine r)
        {
            try
            {
                if (!r.it.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogError(e);
                return false;
            }
            r.frame = Time.frameCount;
            // Only WaitForSeconds and AsyncOperation hold a routine back. A yielded Coroutine lets
            // it resume next frame, where Unity waits for that inner coroutine to end.
            r.until = r.it.Current is WaitForSeconds w ? time + w.seconds : 0;
            r.op = r.it.Current as AsyncOperation;
            return true;
        }

        /// <summary>Copies an object, its children and its components' fields; references into the copied tree point into the copy.</summary>
        internal static GameObject Clone(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(src.name) { layer = src.layer, tag = src.tag };
            copy.SetActive(src.activeSelf);
            copy.transform.parent = parent;
            copy.transform.localPosition = src.transform.localPosition;
            copy.transform.localRotation = src.transform.localRotation;
            copy.transform.localScale = src.transform.localScale;
            map[src] = copy;
            map[src.transform] = copy.transform;
            foreach (var c in src.components.Skip(1))
                map[c] = copy.components.FirstOrDefault(x => x.GetType() == c.GetType() && !map.ContainsValue(x)) ?? copy.AddComponent(c.GetType());
            foreach (var child in src.transform.children)
                Clone(child.gameObject, copy.transform, map);
            if (parent != null) return copy;

            // Every field is copied, private and unserialized ones too, and plain class instances
            // are shared with the original. Unity's Instantiate copies only serialized fields and
            // duplicates serializable classes.
            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)).ToList())
                for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                        f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
            return copy;
        }

        static object Remap(object value, Dictionary<object, object> map)
        {
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (var e in list)
                    copy.Add(Remap(e, map));
                return copy;
            }
            return value != null && map.TryGetValue(value, out var mapped) ? mapped : value;
        }
    }
}
