// Stand-in for Unity's Resources and TextAsset (UnityEngine): assets from the folder Resources beside the game.
// X.prefab is a JSON prefab (PrefabLoader), X.txt a TextAsset, X.asset a text asset of a stand-in type
// (created, named, then given its text through `internal void LoadAsset(string text)`); art with no file is
// a blank placeholder named after the path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Resolves a path under the Resources folder beside the program in a fixed order: a prefab,
    /// then a .asset file, then a .txt, .json or .bytes text file. Each result is cached per path,
    /// and per type for assets and placeholders. Unlike Unity, which returns null for a missing
    /// asset, Load and Load&lt;T&gt; return a blank named placeholder when the requested type is
    /// creatable art.
    /// </summary>
    public static class Resources
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes" };
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

        internal static string Root
        {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        internal static void ClearCache()
        {
            cache.Clear();
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object), true);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T), true);
        }

        // Every asset of type T in the folder and its subfolders (or in the file at that path), in name order.
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var found = new List<T>();
            string dir = Path.Combine(Root, path);
            var paths = new List<string> { path };
            if (Directory.Exists(dir))
            {
                string[] files = Directory.GetFiles(dir, "*", SearchOption.AllDirectories);
                Array.Sort(files, StringComparer.Ordinal);
                foreach (string f in files)
                {
                    string rel = Path.GetRelativePath(Root, f).Replace('\\', '/');
                    paths.Add(rel.Substring(0, rel.Length - Path.GetExtension(rel).Length));
                }
            }
            foreach (string p in paths)
            {
                if (Load(p, typeof(T), false) is T o && !found.Contains(o))
                {
                    found.Add(o);
                }
            }
            return found.ToArray();
        }

        internal static Object Load(string path, Type type, bool placeholder)
        {
            string file = Path.Combine(Root, path);
            bool any = type == typeof(Object);
            if ((any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type.IsInterface) && File.Exists(file + ".prefab"))
            {
                var go = (GameObject)Cached(path + ".prefab", () => PrefabLoader.Load(file + ".prefab"));
                return any || type == typeof(GameObject) ? go : go.GetComponent(type);
            }
            if (!any && !type.IsAssignableFrom(typeof(TextAsset)) && File.Exists(file + ".asset"))
            {
                return Cached(path + ".asset|" + type.FullName, () => LoadAsset(type, path, File.ReadAllText(file + ".asset")));
            }
            if (type.IsAssignableFrom(typeof(TextAsset)))
            {
                foreach (string ext in textExtensions)
                {
                    if (File.Exists(file + ext))
                    {
                        return Cached(path + ext, () => new TextAsset(File.ReadAllText(file + ext)) { name = Path.GetFileName(path) });
                    }
                }
            }
            if (placeholder && IsArt(type))
            {
                return Cached(path + "|" + type.FullName, () => Blank(type, Path.GetFileName(path)));
            }
            return null;
        }

        static Object Cached(string key, Func<Object> make)
        {
            if (!cache.TryGetValue(key, out Object o) || Object.IsNull(o))
            {
                o = make();
                cache[key] = o;
            }
            return o;
        }

        static Object LoadAsset(Type type, string path, string text)
        {
            Object o = Blank(type, Path.GetFileName(path));
            MethodInfo m = type.GetMethod("LoadAsset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(string) }, null);
            m?.Invoke(o, new object[] { text });
            return o;
        }

        // Art and other engine assets: no GameObject, component or text asset, and creatable.
        internal static bool IsArt(Type type)
        {
            return typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && type != typeof(GameObject) && type != typeof(TextAsset)
                && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                && type.GetMethod("LoadAsset", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) == null;
        }

        internal static Object Blank(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }
    }

    /// <summary>
    /// Unity's TextAsset is public and exposes its contents through a text property; here it is
    /// internal and the contents are reachable only through ToString.
    /// </summary>
    internal class TextAsset : Object
    {
        readonly string text;

        internal TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }
}
