// Stand-in for the Unity engine: the host's side (frame loop, lifecycle calls, scenes, prefabs,
// clicks, log), Resources and SceneManager. Own code; Unity itself is not rebuilt. Host is not a
// Unity type: it is the handful of calls a program makes to play Unity's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Plays the engine's side for the program's code: a scene is a registered build action, and
    /// Frame advances one fixed time step. Each frame calls Start on newly awoken behaviours, then
    /// Update, then due Invoke calls, then coroutines, the FrameWork event, posted tasks and queued
    /// destroys, and last any requested scene load. Lifecycle calls go through Call, which finds a
    /// parameterless instance method by name on the type or its bases. Call runs it under Guard, so
    /// an exception is written to Logs and Errors and the frame goes on. Reset clears all of this
    /// static state.
    /// </summary>
    public static class Host
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        static List<Action> posted = new List<Action>();
        static int loading;
        static int pendingScene = -1;
        internal static int activeScene = -1;
        internal static int frame;
        internal static float time, deltaTime;
        internal static bool mouseDown, clickedThisFrame;

        /// <summary>Everything Debug wrote, errors and logged exceptions included.</summary>
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> Errors = new List<string>();
        /// <summary>What was played, shown or opened: sounds, animator states, URLs, Java calls.</summary>
        public static readonly List<string> Record = new List<string>();
        /// <summary>When set, log lines are also written to the console.</summary>
        public static bool Echo;

        /// <summary>Per-frame work of the other stand-ins (tweens, timers), after coroutines.</summary>
        internal static event Action FrameWork;
        /// <summary>Called with the behaviours about to wake, before their Awake (injection).</summary>
        internal static Action<List<Behaviour>> Awakening;
        /// <summary>Called by Reset so the other stand-ins drop their state.</summary>
        public static event Action Resetting;

        public static void RegisterScene(int buildIndex, Action build)
        {
            scenes[buildIndex] = build;
        }

        /// <summary>
        /// Builds a prefab and keeps it as a Resources asset: no part of any scene, no lifecycle.
        /// </summary>
        public static GameObject RegisterPrefab(string path, Func<GameObject> build)
        {
            loading++;
            GameObject go;
            try
            {
                go = build();
            }
            finally
            {
                loading--;
            }
            go.transform.SetParentQuiet(null, false);
            roots.Remove(go);
            go.isAsset = true;
            assets[path] = go;
            return go;
        }

        /// <summary>Loads a scene at once, as the player starts the game.</summary>
        public static void Boot(int buildIndex)
        {
            LoadNow(buildIndex);
        }

        /// <summary>Posts a task to the main thread: it runs in the next frame's per-frame work.</summary>
        public static void Post(Action task)
        {
            posted.Add(task);
        }

        public static void Frame(float dt = 0.02f)
        {
            frame++;
            deltaTime = dt;
            time += dt;
            mouseDown = clickedThisFrame;
            clickedThisFrame = false;
            foreach (Behaviour b in behaviours.ToList())
            {
                if (!b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            }
            foreach (Behaviour b in behaviours.ToList())
            {
                if (b.started && b.isActiveAndEnabled)
                {
                    Call(b, "Update");
                }
            }
            foreach (Invocation i in invokes.Where(i => i.time <= time).OrderBy(i => i.time).ToList())
            {
                if (!invokes.Contains(i))
                {
                    continue;
                }
                if (i.repeat >= 0)
                {
                    i.time += Math.Max(i.repeat, 0.0001f);
                }
                else
                {
                    invokes.Remove(i);
                }
                Call(i.owner, i.method, true);
            }
            foreach (Coroutine co in coroutines.ToList())
            {
                if (coroutines.Contains(co) && co.frame < frame && co.time <= time)
                {
                    Step(co);
                }
            }
            FrameWork?.Invoke();
            List<Action> tasks = posted;
            posted = new List<Action>();
            foreach (Action task in tasks)
            {
                Guard(task);
            }
            FlushDestroys();
            if (pendingScene >= 0)
            {
                int index = pendingScene;
                pendingScene = -1;
                LoadNow(index);
            }
            mouseDown = false;
        }

        /// <summary>Runs frames for the given game time.</summary>
        public static void Run(float seconds, float dt = 0.02f)
        {
            for (float t = 0; t < seconds; t += dt)
            {
                Frame(dt);
            }
        }

        /// <summary>
        /// Clicks an object as the EventSystem does: only when it is active in the hierarchy and its
        /// Graphic takes raycasts; the nearest object with click handlers gets the click.
        /// </summary>
        public static bool Click(GameObject go)
        {
            Graphic g = go == null ? null : go.GetComponent<Graphic>();
            if (g == null || !go.activeInHierarchy || !g.raycastTarget || !g.enabled)
            {
                return false;
            }
            clickedThisFrame = true;
            for (Transform t = go.transform; t != null; t = t.parentField)
            {
                var handlers = t.gameObject.components.OfType<IPointerClickHandler>()
                    .Where(h => ((Behaviour)h).isActiveAndEnabled).ToList();
                if (handlers.Count > 0)
                {
                    foreach (IPointerClickHandler h in handlers)
                    {
                        Guard(() => h.OnPointerClick(new PointerEventData()));
                    }
                    return true;
                }
            }
            return true;
        }

        /// <summary>Drops every scene, prefab, setting, timer and log, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject root in roots.ToList())
            {
                MarkDestroyed(root);
            }
            roots.Clear();
            behaviours.Clear();
            invokes.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            scenes.Clear();
            assets.Clear();
            posted.Clear();
            PlayerPrefs.DeleteAll();
            Logs.Clear();
            Errors.Clear();
            Record.Clear();
            loading = 0;
            pendingScene = activeScene = -1;
            frame = 0;
            time = deltaTime = 0;
            mouseDown = clickedThisFrame = false;
            Screen.SetResolution(1920, 1080, true);
            Resetting?.Invoke();
        }

        internal static void Log(string line, bool error)
        {
            Logs.Add(line);
            if (error)
            {
                Errors.Add(line);
            }
            if (Echo)
            {
                Console.WriteLine(line);
            }
        }

        /// <summary>Runs a script callback; an exception is logged, as Unity logs it, and play goes on.</summary>
        internal static void Guard(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                if (e is TargetInvocationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                Log(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace, true);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        static MethodInfo FindMethod(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo m))
            {
                for (Type t = type; t != null && m == null; t = t.BaseType)
                {
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                }
                methods[(type, name)] = m;
            }
            return m;
        }

        internal static void Call(Behaviour b, string name, bool invoked = false)
        {
            MethodInfo m = FindMethod(b.GetType(), name);
            if (m == null && invoked)
            {
                Log("Error: Trying to Invoke method: " + b.GetType().Name + "." + name + " couldn't be called.", true);
            }
            if (m != null)
            {
                Guard(() =>
                {
                    object result = m.Invoke(b, null);
                    if (result is IEnumerator routine && b is MonoBehaviour mb)
                    {
                        mb.StartCoroutine(routine);
                    }
                });
            }
        }

        /// <summary>
        /// Brings the lifecycle of one object's subtree (or one new component) up to date: Awake on
        /// first activation, OnEnable and OnDisable as it turns on and off.
        /// </summary>
        internal static void Refresh(GameObject go, Component added = null)
        {
            // A scene or prefab being built wakes as a whole once it is done.
            if (loading > 0)
            {
                return;
            }
            var list = new List<Behaviour>();
            if (added == null)
            {
                Collect(go.transform, list);
            }
            else if (added is Behaviour b)
            {
                list.Add(b);
            }
            Wake(list);
        }

        static void Collect(Transform t, List<Behaviour> list)
        {
            list.AddRange(t.gameObject.components.OfType<Behaviour>());
            foreach (Transform child in t.children)
            {
                Collect(child, list);
            }
        }

        static void Wake(List<Behaviour> list)
        {
            List<Behaviour> waking = list.Where(b => !b.awoken && !b.destroyed && b.gameObject.activeInHierarchy).ToList();
            if (waking.Count > 0)
            {
                Awakening?.Invoke(waking);
            }
            foreach (Behaviour b in list)
            {
                if (b.destroyed)
                {
                    continue;
                }
                if (!b.awoken && b.gameObject.activeInHierarchy)
                {
                    b.awoken = true;
                    Call(b, "Awake");
                }
                bool on = b.isActiveAndEnabled && b.awoken;
                if (on && !b.enableCalled)
                {
                    b.enableCalled = true;
                    Call(b, "OnEnable");
                }
                else if (!on && b.enableCalled)
                {
                    b.enableCalled = false;
                    if (!b.gameObject.activeInHierarchy)
                    {
                        coroutines.RemoveAll(c => c.owner == b);
                    }
                    Call(b, "OnDisable");
                }
            }
        }

        static void LoadNow(int index)
        {
            foreach (GameObject root in roots.ToList())
            {
                DestroyNow(root);
            }
            roots.Clear();
            activeScene = index;
            loading++;
            try
            {
                scenes[index]();
            }
            finally
            {
                loading--;
            }
            var list = new List<Behaviour>();
            foreach (GameObject root in roots.ToList())
            {
                Collect(root.transform, list);
            }
            Wake(list);
        }

        internal static void RequestScene(int index)
        {
            pendingScene = index;
        }

        internal static void QueueDestroy(Object obj)
        {
            if (obj != null && !destroyQueue.Contains(obj))
            {
                destroyQueue.Add(obj);
            }
        }

        static void FlushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                Object obj = destroyQueue[0];
                destroyQueue.RemoveAt(0);
                if (obj is GameObject go)
                {
                    DestroyNow(go);
                }
                else if (obj is Behaviour b && !b.destroyed)
                {
                    if (b.enableCalled)
                    {
                        b.enableCalled = false;
                        Call(b, "OnDisable");
                    }
                    if (b.awoken)
                    {
                        Call(b, "OnDestroy");
                    }
                    b.gameObject.components.Remove(b);
                    Forget(b);
                }
                else if (obj is Component c && !(c is Transform))
                {
                    c.gameObject.components.Remove(c);
                    c.destroyed = true;
                }
                else if (!(obj is Component))
                {
                    obj.destroyed = true;
                }
            }
        }

        static void DestroyNow(GameObject go)
        {
            if (go.destroyed)
            {
                return;
            }
            var list = new List<Behaviour>();
            Collect(go.transform, list);
            foreach (Behaviour b in list.Where(b => b.enableCalled))
            {
                b.enableCalled = false;
                Call(b, "OnDisable");
            }
            foreach (Behaviour b in list.Where(b => b.awoken))
            {
                Call(b, "OnDestroy");
            }
            if (go.transform.parentField != null)
            {
                go.transform.parentField.children.Remove(go.transform);
            }
            roots.Remove(go);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            foreach (Transform child in go.transform.children.ToList())
            {
                MarkDestroyed(child.gameObject);
            }
            foreach (Component c in go.components)
            {
                if (c is Behaviour b)
                {
                    Forget(b);
                }
                c.destroyed = true;
            }
            go.destroyed = true;
            go.OnDestroyed();
        }

        static void Forget(Behaviour b)
        {
            b.destroyed = true;
            behaviours.Remove(b);
            invokes.RemoveAll(i => i.owner == b);
            coroutines.RemoveAll(c => c.owner == b);
        }

        internal static void AddInvoke(MonoBehaviour owner, string method, float delay, float repeat)
        {
            invokes.Add(new Invocation { owner = owner, method = method, time = time + delay, repeat = repeat });
        }

        /// <summary>Runs a coroutine to its next yield; it waits for the next frame or its seconds.</summary>
        internal static void Step(Coroutine co)
        {
            coroutines.Remove(co);
            bool more = false;
            Guard(() => more = co.routine.MoveNext());
            if (!more || co.owner.destroyed)
            {
                return;
            }
            co.frame = frame;
            // Only WaitForSeconds delays by time; any other yielded value, a nested Coroutine or
            // IEnumerator included, resumes the next frame. Unity instead waits until a yielded
            // coroutine finishes.
            co.time = co.routine.Current is WaitForSeconds w ? time + w.seconds : 0;
            coroutines.Add(co);
        }

        internal sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public float time, repeat;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal int frame;
        internal float time;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Host.assets.TryGetValue(path, out Object o) ? o : null;
        }

        /// <summary>
        /// A registered asset; missing art (Sprite, Font, AudioClip) loads as a blank placeholder,
        /// a missing prefab as null.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (Host.assets.TryGetValue(path, out Object o) && o is T t)
            {
                return t;
            }
            // Unity's Resources.Load returns null for any missing path; this stub returns null
            // only for types other than these three.
            if (typeof(T) == typeof(Sprite) || typeof(T) == typeof(Font) || typeof(T) == typeof(AudioClip))
            {
                string key = typeof(T).Name + ":" + path;
                if (!placeholders.TryGetValue(key, out Object p))
                {
                    p = (Object)Activator.CreateInstance(typeof(T));
                    p.name = path;
                    placeholders[key] = p;
                }
                return (T)p;
            }
            return null;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        /// <summary>The scene loads at the end of the frame.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestScene(sceneBuildIndex);
        }

        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Host.activeScene };
        }
    }
}
