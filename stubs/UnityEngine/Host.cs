// Host calls (not Unity API): the host's side of the Unity stand-in: the world's objects, frames, input, scenes, reset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> s_objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> s_pendingStart = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
        static readonly Dictionary<string, Action> s_scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();
        const float FrameTime = 1f / 60f;

        /// <summary>Host call (not Unity API): the folder that Resources.Load reads.</summary>
        public static string ResourcesRoot = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>Host call (not Unity API): every address given to Application.OpenURL, in order.</summary>
        public static readonly List<string> OpenedUrls = new List<string>();

        /// <summary>Host call (not Unity API): raised by Application.OpenURL.</summary>
        public static event Action<string> UrlOpened;

        /// <summary>Host call (not Unity API): every exception thrown by a script's callback or coroutine (caught, as Unity does).</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Host call (not Unity API): every object in the scene, in the order they were made.</summary>
        public static IReadOnlyList<GameObject> Objects => s_objects;

        /// <summary>Host call (not Unity API): destroys every object without callbacks and starts a new world: time and
        /// frame 0, input released, PlayerPrefs read again from &lt;persistentDataPath&gt;/PlayerPrefs.txt, Random seeded,
        /// OpenedUrls and Errors cleared.</summary>
        public static void Reset(string persistentDataPath, int seed = 0)
        {
            foreach (GameObject go in s_objects.ToArray())
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components) c.m_destroyed = true;
            }
            s_objects.Clear();
            s_pendingStart.Clear();
            s_coroutines.Clear();
            Time.s_time = 0;
            Time.frameCount = 0;
            Time.deltaTime = 0;
            Input.Clear();
            Application.persistentDataPath = persistentDataPath;
            Directory.CreateDirectory(persistentDataPath);
            PlayerPrefs.Load();
            Random.InitState(seed);
            OpenedUrls.Clear();
            Errors.Clear();
        }

        /// <summary>Host call (not Unity API): names a scene; <paramref name="build"/> creates its root objects.</summary>
        public static void RegisterScene(string name, Action build) => s_scenes[name] = build;

        /// <summary>Host call (not Unity API): what Application.LoadLevelAsync does, at once: destroys every root object
        /// not kept by DontDestroyOnLoad, then builds the named scene.</summary>
        public static void LoadScene(string name)
        {
            if (!s_scenes.TryGetValue(name, out Action build))
                throw new ArgumentException($"Scene '{name}' is not registered with Host.RegisterScene");
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.parent == null && !go.m_keep) Object.Destroy(go);
            build();
        }

        /// <summary>Host call (not Unity API): one frame of 1/60 s: pending Start calls, Update, coroutines, LateUpdate;
        /// GetMouseButtonDown(0) is true for this one frame after the pointer went down.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            Time.deltaTime = FrameTime;
            Time.s_time += FrameTime;
            MonoBehaviour[] starting = s_pendingStart.ToArray();
            s_pendingStart.Clear();
            foreach (MonoBehaviour mb in starting) mb.RunStart();
            CallAll("Update", true);
            foreach (Coroutine co in s_coroutines.ToArray())
                if (!co.m_done && co.Ready) co.Step();
            CallAll("LateUpdate", true);
            Input.s_down = false;
        }

        /// <summary>Host call (not Unity API): frames until that much game time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = Time.s_time + seconds - 1e-6;
            while (Time.s_time < end) Frame();
        }

        /// <summary>Host call (not Unity API): moves the pointer (Input.mousePosition) and holds or releases button 0.</summary>
        public static void SetPointer(float x, float y, bool down)
        {
            Input.mousePosition = new Vector3(x, y, 0);
            if (down && !Input.s_held) Input.s_down = true;
            Input.s_held = down;
        }

        /// <summary>Host call (not Unity API): OnApplicationPause(paused) on every live script.</summary>
        public static void Pause(bool paused) => CallAll("OnApplicationPause", false, paused);

        /// <summary>Host call (not Unity API): OnApplicationQuit on every live script, then, as the player ends, every
        /// object is destroyed (OnDisable, OnDestroy), kept ones too.</summary>
        public static void Quit()
        {
            CallAll("OnApplicationQuit", false);
            foreach (GameObject go in s_objects.ToArray())
                if (go.transform.parent == null) Object.Destroy(go);
        }

        /// <summary>Host call (not Unity API): a component type by its simple name (or full name) in the loaded assemblies,
        /// loading "Assembly-CSharp" first if it is there; null if none.</summary>
        public static Type FindTypeByName(string name)
        {
            lock (s_types)
            {
                if (!s_types.ContainsKey(name))
                {
                    try { Assembly.Load("Assembly-CSharp"); } catch (IOException) { }
                    foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                    {
                        Type[] types;
                        try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                        foreach (Type t in types)
                            if (typeof(Component).IsAssignableFrom(t)) s_types[t.Name] = s_types[t.FullName] = t;
                    }
                }
                return s_types.TryGetValue(name, out Type found) ? found : null;
            }
        }

        internal static void Report(Exception e)
        {
            Console.Error.WriteLine(e);
            Errors.Add(e);
        }

        internal static void OpenUrl(string url)
        {
            OpenedUrls.Add(url);
            UrlOpened?.Invoke(url);
        }

        // The named method on every live script (only those past Start when asked), in the order the objects were made.
        static void CallAll(string method, bool startedOnly, params object[] args)
        {
            foreach (GameObject go in s_objects.ToArray())
                foreach (Component c in go.m_components.ToArray())
                    if (c is MonoBehaviour mb && mb.m_live && (mb.m_started || !startedOnly)) mb.Call(method, args);
        }
    }
}
