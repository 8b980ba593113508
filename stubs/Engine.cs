// Stands in for Unity: the player loop, scenes, time and input, with the calls the host makes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: it registers scenes, keeps prefabs out of them, presses keys
    /// and plays frames.
    /// </summary>
    public static class Engine
    {
        internal class Invoke
        {
            public MonoBehaviour owner;
            public string method;
            public float next, rate;
        }

        internal static List<GameObject> Objects = new List<GameObject>();
        internal static List<MonoBehaviour> Behaviours = new List<MonoBehaviour>();
        internal static List<Coroutine> Coroutines = new List<Coroutine>();
        internal static List<Invoke> Invokes = new List<Invoke>();
        static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building, playing;
        static int frameCount, sceneToLoad = -1;

        public static void Scene(int buildIndex, Action build) => scenes[buildIndex] = build;

        /// <summary>
        /// Keeps the object and its children out of the scene: it gets no calls and is not found,
        /// only copied.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            foreach (Transform child in go.transform.children)
                Prefab(child.gameObject);
            return go;
        }

        /// <summary>
        /// The key is down from now until the end of the next frame.
        /// </summary>
        public static void Press(KeyCode key) => Input.down = key;

        /// <summary>
        /// Starts, Updates, due invokes and coroutines, FixedUpdate and the physics step; then the
        /// key is let go and a requested scene is loaded.
        /// </summary>
        public static void Frame()
        {
            playing = true;
            frameCount++;
            Time.time = frameCount * Time.deltaTime;
            foreach (MonoBehaviour b in Behaviours.ToList())
            {
                if (!b.started && b.awoken && Live(b.gameObject))
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            Send("Update");
            foreach (Invoke i in Invokes.ToList())
            {
                if (i.owner.destroyed) Invokes.Remove(i);
                else if (Live(i.owner.gameObject) && Time.time >= i.next - 1e-4f)
                {
                    i.next += i.rate;
                    Send(i.owner, i.method);
                }
            }
            foreach (Coroutine c in Coroutines.ToList())
            {
                if (!Live(c.owner.gameObject)) c.done = true;
                else if (c.frame <= frameCount && Time.time >= c.until - 1e-4f && (c.waitFor == null || c.waitFor.done)) Resume(c);
                if (c.done) Coroutines.Remove(c);
            }
            Send("FixedUpdate");
            Physics.Step();
            Input.down = null;
            playing = false;
            if (sceneToLoad >= 0) Load();
        }

        internal static void LoadScene(int buildIndex)
        {
            sceneToLoad = buildIndex;
            if (!playing) Load();
        }

        static void Load()
        {
            foreach (GameObject go in Objects.ToList()) Remove(go);
            Coroutines.Clear();
            Invokes.Clear();
            Physics.Contacts.Clear();
            building = true;
            scenes[sceneToLoad]();
            building = false;
            sceneToLoad = -1;
            foreach (GameObject go in Objects.ToList())
                if (go.transform.parent == null) Wake(go);
        }

        internal static bool Live(GameObject go) => !go.destroyed && !go.prefab && go.activeInHierarchy;

        /// <summary>
        /// Awake for each behaviour of the tree that is in the scene, active and not yet awake.
        /// </summary>
        internal static void Wake(GameObject go)
        {
            if (building || !Live(go)) return;
            foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (b.awoken) continue;
                b.awoken = true;
                Send(b, "Awake");
            }
            foreach (Transform child in go.transform.children.ToList())
                Wake(child.gameObject);
        }

        internal static void Remove(GameObject go)
        {
            go.destroyed = true;
            Objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
                if (c is MonoBehaviour b) Behaviours.Remove(b);
            }
            foreach (Transform child in go.transform.children.ToList())
                Remove(child.gameObject);
        }

        internal static void Resume(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext())
                {
                    // Those that wait for it go on in the same frame.
                    c.done = true;
                    foreach (Coroutine waiting in Coroutines.Where(w => w.waitFor == c).ToList()) Resume(waiting);
                    return;
                }
            }
            catch (Exception e)
            {
                c.done = true;
                Console.Error.WriteLine(e);
                return;
            }
            object wait = c.routine.Current;
            c.frame = frameCount + 1;
            c.until = wait is WaitForSeconds w ? Time.time + w.seconds : 0;
            c.waitFor = wait as Coroutine;
        }

        static void Send(string method)
        {
            foreach (MonoBehaviour b in Behaviours.ToList())
                if (b.started && Live(b.gameObject)) Send(b, method);
        }

        /// <summary>
        /// Calls the method if the behaviour has one, public or not; an exception is logged and
        /// play goes on, as in Unity.
        /// </summary>
        internal static void Send(MonoBehaviour b, string method, params object[] args)
        {
            if (!methods.TryGetValue((b.GetType(), method), out MethodInfo m))
                methods[(b.GetType(), method)] = m = b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                m?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime => 0.02f;
        public static float time { get; internal set; }
    }

    public enum KeyCode { Space }

    public static class Input
    {
        internal static KeyCode? down;

        public static bool GetKeyDown(KeyCode key) => down == key;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Once the current frame is done, the scene's objects are destroyed and the scene that the
        /// host registered under buildIndex is built and woken.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => Engine.LoadScene(sceneBuildIndex);
    }
}
