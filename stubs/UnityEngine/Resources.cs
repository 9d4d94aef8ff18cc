// Stand-in for UnityEngine's Resources and TextAsset (Unity engine, not available here): prefab assets the host registers by
// path, and text assets read from the Resources folder beside the program (path without extension).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly string[] s_textExtensions = { ".txt", ".json", ".xml", ".csv", ".bytes" };
        static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        // Host: the asset Load gives for this path (a prefab built with Engine.BuildPrefab, a Sprite...).
        public static void Register(string path, Object asset)
        {
            s_assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        // For a component type, the component on the prefab at that path.
        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset = Find(path);
            if (asset == null)
                return null;
            if (systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return go.GetComponent(systemTypeInstance);
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return Engine.LoadAsync(Load<T>(path));
        }

        static Object Find(string path)
        {
            Object asset;
            if (s_assets.TryGetValue(path, out asset))
                return asset;
            foreach (string ext in s_textExtensions)
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (!File.Exists(file))
                    continue;
                TextAsset text = new TextAsset(File.ReadAllText(file));
                text.name = Path.GetFileName(path);
                s_assets[path] = text;
                return text;
            }
            return null;
        }

        internal static void Clear()
        {
            s_assets.Clear();
        }
    }

    public class TextAsset : Object
    {
        readonly string m_text;

        public TextAsset(string text)
        {
            m_text = text;
        }

        public string text { get { return m_text; } }
    }
}
