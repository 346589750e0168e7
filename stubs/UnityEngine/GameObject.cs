// Stand-in for Unity's GameObject (UnityEngine): components, active state with Awake/OnEnable/OnDisable
// in Unity's order, lookups by type (interfaces too) and Find by name or path.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        static readonly List<GameObject> live = new List<GameObject>();

        internal readonly List<Component> components = new List<Component>();
        // An asset (a loaded prefab) is outside the scene: it gets no messages, only copies of it do.
        internal readonly bool isAsset;
        bool _active = true;
        readonly Transform _transform;

        public GameObject() : this("New Game Object", false)
        {
        }

        public GameObject(string name) : this(name, false)
        {
        }

        internal GameObject(string name, bool asset)
        {
            this.name = name;
            isAsset = asset;
            // Every object gets a RectTransform here, where Unity gives a plain Transform unless
            // the object is a UI element, so a cast or test for RectTransform succeeds on any
            // object in this stub.
            _transform = new RectTransform();
            _transform.gameObject = this;
            components.Add(_transform);
            if (!asset)
            {
                live.Add(this);
            }
        }

        internal static IEnumerable<GameObject> AllLive
        {
            get { return live.ToArray(); }
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public int layer { get; set; }

        public bool activeSelf
        {
            get { return _active; }
        }

        public bool activeInHierarchy
        {
            get { return _active && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool IsLiveActive
        {
            get { return !isAsset && !destroyed && activeInHierarchy; }
        }

        public void SetActive(bool value)
        {
            if (_active == value)
            {
                return;
            }
            bool was = IsLiveActive;
            _active = value;
            ActiveChanged(was);
        }

        internal void SetActiveSilently(bool value)
        {
            _active = value;
        }

        // Sends OnEnable/OnDisable (and a first Awake) to the subtree when its activity in the hierarchy changed.
        internal void ActiveChanged(bool was)
        {
            bool now = IsLiveActive;
            if (!was && now)
            {
                ActivateTree();
            }
            else if (was && !now)
            {
                DeactivateTree();
            }
        }

        void ActivateTree()
        {
            foreach (Component c in components.ToArray())
            {
                if (!IsLiveActive)
                {
                    return;
                }
                c.Activate();
            }
            for (int i = 0; i < _transform.childCount; i++)
            {
                GameObject child = _transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    child.ActivateTree();
                }
            }
        }

        void DeactivateTree()
        {
            foreach (Component c in components.ToArray())
            {
                c.Deactivate(true);
            }
            for (int i = 0; i < _transform.childCount; i++)
            {
                GameObject child = _transform.GetChild(i).gameObject;
                if (child.activeSelf)
                {
                    child.DeactivateTree();
                }
            }
        }

        // Awake/OnEnable for a freshly built hierarchy (instantiation, prefab), after all its fields are set.
        internal void FinishBuild()
        {
            if (IsLiveActive)
            {
                ActivateTree();
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            Component c = AddComponentSilently(type);
            if (IsLiveActive)
            {
                c.Activate();
            }
            return c;
        }

        internal Component AddComponentSilently(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type r in new[] { req.m_Type0, req.m_Type1 })
                {
                    if (r != null && GetComponent(r) == null)
                    {
                        AddComponentSilently(r);
                    }
                }
            }
            var c = (Component)SerialFields.Create(type);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset)
            {
                EngineLoop.Register(c);
            }
            return c;
        }

        internal void RemoveComponent(Component c)
        {
            c.Deactivate(true);
            if (c.awoken)
            {
                c.Send("OnDestroy");
            }
            c.destroyed = true;
            components.Remove(c);
        }

        internal void DestroyTree()
        {
            if (destroyed)
            {
                return;
            }
            if (IsLiveActive)
            {
                foreach (Component c in components.ToArray())
                {
                    c.Deactivate(true);
                }
            }
            foreach (Transform child in _transform.Children())
            {
                child.gameObject.DestroyTree();
            }
            foreach (Component c in components.ToArray())
            {
                if (c.awoken)
                {
                    c.Send("OnDestroy");
                }
                c.destroyed = true;
            }
            destroyed = true;
            live.Remove(this);
            _transform.AttachSilently(null);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    return t;
                }
            }
            return default(T);
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c) && !c.destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        // Like Unity, inactive children are skipped; the object it is called on is searched whatever its state.
        public T GetComponentInChildren<T>()
        {
            var list = new List<T>();
            Collect(list, true, true);
            return list.Count > 0 ? list[0] : default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            var list = new List<T>();
            Collect(list, false, true);
            return list.ToArray();
        }

        void Collect<T>(List<T> list, bool first, bool root)
        {
            if (!root && !activeSelf)
            {
                return;
            }
            foreach (Component c in components)
            {
                if (c is T t && !c.destroyed)
                {
                    list.Add(t);
                    if (first)
                    {
                        return;
                    }
                }
            }
            for (int i = 0; i < _transform.childCount && !(first && list.Count > 0); i++)
            {
                _transform.GetChild(i).gameObject.Collect(list, first, false);
            }
        }

        // A name, or a path "A/B/C" (a leading '/' ties it to a root object); active objects only.
        public static GameObject Find(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in live)
            {
                if (!go.destroyed && go.activeInHierarchy && Matches(go.transform, parts, name.StartsWith("/")))
                {
                    return go;
                }
            }
            return null;
        }

        static bool Matches(Transform t, string[] parts, bool rooted)
        {
            for (int i = parts.Length - 1; i >= 0; i--)
            {
                if (t == null || t.name != parts[i])
                {
                    return false;
                }
                t = t.parent;
            }
            return !rooted || t == null;
        }
    }
}
