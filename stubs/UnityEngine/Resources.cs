// Stand-in for UnityEngine.Resources and TextAsset (engine): text assets read from a Resources folder on disk, and the
// prefabs built in code that a caller added with Resources.Add.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;

        public TextAsset(string text) { data = Encoding.UTF8.GetBytes(text); }
        internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }

        public string text => Encoding.UTF8.GetString(data);
        public byte[] bytes => data;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>Stand-in only: the engine's asset database, empty but for what the caller puts in (a prefab built in code,
        /// inactive so it takes no part in the frame loop; scene loads leave it; its copies start active, as a prefab's do).</summary>
        public static void Add(string path, Object asset) => assets[path] = asset;

        internal static bool IsPrefab(GameObject go) => assets.ContainsValue(go);

        internal static void Reset() => assets.Clear();

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path) => Load(path, typeof(Object));

        /// <summary>An asset added under the path, else Resources/&lt;path&gt;.json, .txt or .bytes read as a TextAsset.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            if (assets.TryGetValue(path, out var asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            if (!systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return null;
            foreach (var start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                    foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                    {
                        var file = Path.Combine(dir.FullName, "Resources", path + ext);
                        if (File.Exists(file)) return new TextAsset(Path.GetFileName(path), File.ReadAllBytes(file));
                    }
            return null;
        }
    }
}
