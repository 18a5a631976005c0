// Stand-in for Unity's UnityEngine.Resources: assets from files under Host.ResourcesRoot: <path>.prefab as a prefab
// (PrefabLoader), <path>.txt/.csv/.json/.bytes as a TextAsset, missing art (Texture, Texture2D, AudioClip) as a blank
// placeholder named after the path. Each asset is loaded once and then handed out again.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] TextExtensions = { ".txt", ".csv", ".json", ".bytes" };
        static readonly Dictionary<string, Object> s_loaded = new Dictionary<string, Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type type)
        {
            string file = Path.GetFullPath(Path.Combine(Host.ResourcesRoot, path)), name = Path.GetFileName(path);
            if (type.IsAssignableFrom(typeof(GameObject)) && File.Exists(file + ".prefab"))
                return Cached(file + ".prefab", () => PrefabLoader.Load(file + ".prefab"));
            if (type.IsAssignableFrom(typeof(TextAsset)))
                foreach (string ext in TextExtensions)
                    if (File.Exists(file + ext)) return Cached(file + ext, () => new TextAsset(File.ReadAllText(file + ext)) { name = name });
            if (type == typeof(Texture) || type == typeof(Texture2D)) return Cached(file + ":Texture", () => Texture2D.Placeholder(name));
            if (type == typeof(AudioClip)) return Cached(file + ":AudioClip", () => new AudioClip { name = name });
            return null;
        }

        static Object Cached(string key, Func<Object> load)
        {
            lock (s_loaded)
            {
                if (!s_loaded.TryGetValue(key, out Object asset)) s_loaded[key] = asset = load();
                return asset;
            }
        }

        /// <summary>Nothing is held that could be freed: a finished operation.</summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }
}
