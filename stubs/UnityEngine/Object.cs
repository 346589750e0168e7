// Stand-in for Unity's Object (UnityEngine): name, `== null` once destroyed, Destroy at the end of the frame,
// Instantiate as a deep copy of the hierarchy with references inside it pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string _name;
        internal bool destroyed;

        public virtual string name
        {
            get { return _name; }
            set { _name = value; }
        }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn)
            {
                return an && bn;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        /// <summary>
        /// Unlike Unity, where Equals follows the same rule as == and a destroyed object equals
        /// null, this compares references only, so a destroyed object's Equals(null) is false.
        /// </summary>
        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().Name + ")";
        }

        internal static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o.destroyed;
        }

        public static void Destroy(Object obj)
        {
            EngineLoop.DestroyLater(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            DestroyNow(obj);
        }

        /// <summary>
        /// allowDestroyingAssets is ignored and assets are destroyed either way, whereas Unity
        /// refuses to destroy an asset unless it is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            DestroyNow(obj);
        }

        internal static void DestroyNow(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            if (obj is GameObject go)
            {
                go.DestroyTree();
            }
            else if (obj is Transform t)
            {
                Debug.LogError("Destroying the transform component is not permitted: " + t.name);
            }
            else if (obj is Component c)
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                obj.destroyed = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original, null, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Cloner.Clone(original, position, rotation);
        }
    }

    // Copies a hierarchy the way Unity's instantiation does: serialized fields are copied, references to
    // objects inside the copied hierarchy are remapped to their copies, others are kept.
    static class Cloner
    {
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                Object copy = (Object)CopyPlain(original, new Dictionary<Object, Object>(), 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CopyTree(source, null, map);
            root.name = source.name + "(Clone)";
            root.transform.localPosition = position ?? source.transform.position;
            root.transform.localRotation = rotation ?? source.transform.localRotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, pair.Value, map, 0);
                }
            }
            root.FinishBuild();
            return map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, false);
            go.layer = src.layer;
            go.SetActiveSilently(src.activeSelf);
            map[src] = go;
            go.transform.CopyFrom(src.transform);
            if (parent != null)
            {
                go.transform.AttachSilently(parent);
            }
            map[src.transform] = go.transform;
            foreach (Component c in src.components)
            {
                if (c is Transform)
                {
                    continue;
                }
                Component nc = go.AddComponentSilently(c.GetType());
                if (c is Behaviour b)
                {
                    ((Behaviour)nc).SetEnabledSilently(b.enabled);
                }
                map[c] = nc;
            }
            for (int i = 0; i < src.transform.childCount; i++)
            {
                CopyTree(src.transform.GetChild(i).gameObject, go.transform, map);
            }
            return go;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerialFields.CopiedFields(from.GetType()))
            {
                f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
            }
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a plain serializable class stays null in the copy, whereas Unity's
            // serializer gives such a field a new default instance.
            if (v == null)
            {
                return null;
            }
            if (v is Object o)
            {
                return map.TryGetValue(o, out Object m) ? m : o;
            }
            Type t = v.GetType();
            if (t.IsValueType || v is string)
            {
                return v;
            }
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                }
                return na;
            }
            if (v is IList list)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object e in list)
                {
                    nl.Add(CopyValue(e, map, depth));
                }
                return nl;
            }
            return depth > 8 ? null : CopyPlain(v, map, depth + 1);
        }

        static object CopyPlain(object v, Dictionary<Object, Object> map, int depth)
        {
            object n = SerialFields.Create(v.GetType());
            CopyFields(v, n, map, depth);
            return n;
        }
    }
}
