// Part of the engine stand-in (UnityEngine), in place of Unity's prefab assets and editor wiring: builds a
// GameObject hierarchy from a JSON prefab, and fills the serialized references a prefab or scene leaves unset
// with blank placeholders, as Unity's serializer would hold them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// Parses a JSON prefab (trailing commas and comments allowed) into a GameObject tree, queues
    /// each component's "fields" and sets them only once the whole tree exists, so a {"ref": path}
    /// value can name any object under the root ("" is the root) and {"asset": path} goes through
    /// Resources.Load. FillSerializedReferences then gives every serialized field left null a
    /// value, recursing through components, nested serializable objects and the placeholders it
    /// makes.
    /// </summary>
    public static class PrefabLoader
    {
        const int MaxPlaceholderDepth = 3;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        // The loaded prefab is an asset: outside the scene, no messages. Instantiate makes live copies.
        internal static GameObject Load(string file)
        {
            var opts = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), opts))
            {
                var pending = new List<KeyValuePair<Component, JsonElement>>();
                GameObject root = Build(doc.RootElement, null, pending, file);
                foreach (KeyValuePair<Component, JsonElement> p in pending)
                {
                    foreach (JsonProperty field in p.Value.EnumerateObject())
                    {
                        SetMember(p.Key, field.Name, field.Value, root, file);
                    }
                }
                FillSerializedReferences(root);
                return root;
            }
        }

        static GameObject Build(JsonElement e, Transform parent, List<KeyValuePair<Component, JsonElement>> pending, string file)
        {
            var go = new GameObject(e.TryGetProperty("name", out JsonElement n) ? n.GetString() : "GameObject", true);
            go.transform.AttachSilently(parent);
            if (e.TryGetProperty("active", out JsonElement a))
            {
                go.SetActiveSilently(a.GetBoolean());
            }
            if (e.TryGetProperty("position", out JsonElement pos))
            {
                go.transform.localPosition = (Vector3)Convert(pos, typeof(Vector3), go, file);
            }
            if (e.TryGetProperty("components", out JsonElement comps))
            {
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = c.GetProperty("type").GetString();
                    Type t = FindType(typeName) ?? throw new InvalidDataException(file + ": no component type " + typeName);
                    Component comp = typeof(Transform).IsAssignableFrom(t) ? go.transform : go.AddComponentSilently(t);
                    if (c.TryGetProperty("fields", out JsonElement fields))
                    {
                        pending.Add(new KeyValuePair<Component, JsonElement>(comp, fields));
                    }
                }
            }
            if (e.TryGetProperty("children", out JsonElement children))
            {
                foreach (JsonElement c in children.EnumerateArray())
                {
                    Build(c, go.transform, pending, file);
                }
            }
            return go;
        }

        // A component type by full or simple name, from the loaded assemblies and those the program references.
        static Type FindType(string name)
        {
            if (types.TryGetValue(name, out Type found))
            {
                return found;
            }
            var assemblies = new List<Assembly>(AppDomain.CurrentDomain.GetAssemblies());
            foreach (Assembly asm in assemblies.ToArray())
            {
                foreach (AssemblyName an in asm.GetReferencedAssemblies())
                {
                    if (!an.Name.StartsWith("System") && !an.Name.StartsWith("Microsoft"))
                    {
                        assemblies.Add(Assembly.Load(an));
                    }
                }
            }
            foreach (Assembly asm in assemblies)
            {
                if (asm.GetName().Name.StartsWith("System"))
                {
                    continue;
                }
                Type[] all;
                try
                {
                    all = asm.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    all = ex.Types;
                }
                foreach (Type t in all)
                {
                    if (t != null && typeof(Component).IsAssignableFrom(t) && (t.FullName == name || (found == null && t.Name == name)))
                    {
                        found = t;
                        if (t.FullName == name)
                        {
                            break;
                        }
                    }
                }
            }
            types[name] = found;
            return found;
        }

        static void SetMember(object target, string name, JsonElement v, GameObject root, string file)
        {
            MemberInfo m = SerialFields.FindMember(target.GetType(), name)
                ?? throw new InvalidDataException(file + ": " + target.GetType().Name + " has no field " + name);
            if (m is FieldInfo f)
            {
                f.SetValue(target, Convert(v, f.FieldType, root, file));
            }
            else
            {
                var p = (PropertyInfo)m;
                p.SetValue(target, Convert(v, p.PropertyType, root, file));
            }
        }

        static object Convert(JsonElement v, Type t, GameObject root, string file)
        {
            if (v.ValueKind == JsonValueKind.Null)
            {
                return null;
            }
            if (v.ValueKind == JsonValueKind.Object && (typeof(Object).IsAssignableFrom(t) || t.IsInterface))
            {
                if (v.TryGetProperty("asset", out JsonElement asset))
                {
                    return Resources.Load(asset.GetString(), t, true);
                }
                string path = v.GetProperty("ref").GetString();
                Transform tr = path == "" ? root.transform : root.transform.Find(path);
                object r = tr == null ? null : t == typeof(GameObject) || t == typeof(Object) ? tr.gameObject : (object)tr.gameObject.GetComponent(t);
                return r ?? throw new InvalidDataException(file + ": no " + t.Name + " at " + path);
            }
            if (v.ValueKind == JsonValueKind.Array)
            {
                float[] f = null;
                if (t == typeof(Vector2) || t == typeof(Vector3) || t == typeof(Color) || t == typeof(Quaternion))
                {
                    f = new float[] { 0f, 0f, 0f, 1f };
                    int i = 0;
                    foreach (JsonElement x in v.EnumerateArray())
                    {
                        f[i++] = x.GetSingle();
                    }
                }
                if (t == typeof(Vector2))
                {
                    return new Vector2(f[0], f[1]);
                }
                if (t == typeof(Vector3))
                {
                    return new Vector3(f[0], f[1], f[2]);
                }
                if (t == typeof(Color))
                {
                    return new Color(f[0], f[1], f[2], f[3]);
                }
                if (t == typeof(Quaternion))
                {
                    return new Quaternion(f[0], f[1], f[2], f[3]);
                }
                Type elem = t.IsArray ? t.GetElementType() : t.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elem));
                foreach (JsonElement x in v.EnumerateArray())
                {
                    list.Add(Convert(x, elem, root, file));
                }
                if (!t.IsArray)
                {
                    return list;
                }
                Array arr = Array.CreateInstance(elem, list.Count);
                list.CopyTo(arr, 0);
                return arr;
            }
            if (v.ValueKind == JsonValueKind.Object)
            {
                object o = SerialFields.Create(t);
                foreach (JsonProperty p in v.EnumerateObject())
                {
                    SetMember(o, p.Name, p.Value, root, file);
                }
                return o;
            }
            object raw = v.ValueKind == JsonValueKind.String ? v.GetString()
                : v.ValueKind == JsonValueKind.Number ? v.GetDecimal()
                : (object)v.GetBoolean();
            if (t.IsEnum)
            {
                return raw is string s ? Enum.Parse(t, s, true) : Enum.ToObject(t, System.Convert.ToInt64(raw));
            }
            if (t == typeof(object))
            {
                return raw;
            }
            return System.Convert.ChangeType(raw, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
        }

        // Fills every serialized field (public or [SerializeField], not [HideInInspector]) of the project's
        // components under root that is still null: a blank placeholder for an engine object (a child named after
        // the field carrying the component, or blank art), "" for a string, an empty array or list, a new
        // [Serializable] object (filled in turn). Values already set stay as they are.
        public static void FillSerializedReferences(GameObject root)
        {
            Fill(root, 0);
        }

        static void Fill(GameObject go, int depth)
        {
            Transform[] children = go.transform.Children();
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is Transform))
                {
                    FillObject(c, go, depth, 0);
                }
            }
            foreach (Transform child in children)
            {
                Fill(child.gameObject, depth);
            }
        }

        static void FillObject(object target, GameObject owner, int depth, int nesting)
        {
            foreach (FieldInfo f in SerialFields.FilledFields(target.GetType()))
            {
                object v = f.GetValue(target);
                Type t = f.FieldType;
                if (v is Object || (v != null && (t.IsValueType || t == typeof(string) || t.IsArray || v is IList)))
                {
                    continue;
                }
                if (v != null)
                {
                    // Nested serializable objects are filled to four levels below a component
                    // here, where Unity's serializer stops at a depth of ten.
                    if (nesting < 4)
                    {
                        FillObject(v, owner, depth, nesting + 1);
                    }
                    continue;
                }
                if (t == typeof(string))
                {
                    v = "";
                }
                else if (t.IsArray)
                {
                    v = Array.CreateInstance(t.GetElementType(), 0);
                }
                else if (typeof(IList).IsAssignableFrom(t))
                {
                    v = Activator.CreateInstance(t);
                }
                else if (typeof(Object).IsAssignableFrom(t))
                {
                    v = Placeholder(owner, f.Name, t, depth);
                }
                else if (nesting < 4)
                {
                    v = SerialFields.Create(t);
                    FillObject(v, owner, depth, nesting + 1);
                }
                if (v != null)
                {
                    f.SetValue(target, v);
                }
            }
        }

        /// <summary>
        /// Unity leaves an unassigned GameObject or component reference null, but here it becomes a
        /// new child GameObject named after the field. That child carries the component and is
        /// filled in turn, down to MaxPlaceholderDepth levels; abstract types and Component itself
        /// stay null.
        /// </summary>
        static object Placeholder(GameObject owner, string name, Type t, int depth)
        {
            if (t != typeof(GameObject) && !typeof(Component).IsAssignableFrom(t))
            {
                // Unity leaves an unassigned art reference such as a Sprite or Material null, but
                // here it gets a blank instance named after the field.
                return Resources.IsArt(t) ? Resources.Blank(t, name) : null;
            }
            if (depth >= MaxPlaceholderDepth || t.IsAbstract || t == typeof(Component))
            {
                return null;
            }
            var child = new GameObject(name, owner.isAsset);
            child.SetActiveSilently(false);
            child.transform.AttachSilently(owner.transform);
            Component c = t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t) ? child.transform : child.AddComponentSilently(t);
            Fill(child, depth + 1);
            child.SetActive(true);
            return t == typeof(GameObject) ? child : (object)c;
        }
    }
}
