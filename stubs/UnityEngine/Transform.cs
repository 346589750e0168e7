// Stand-in for Unity's Transform and RectTransform (UnityEngine): a real hierarchy (parent, ordered children,
// lookups by index and name path), local and world position/scale. Rotation is kept but not applied to positions.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        readonly List<Transform> children = new List<Transform>();
        Transform _parent;
        Vector3 _localPosition;
        Quaternion _localRotation = Quaternion.identity;
        Vector3 _localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, _localPosition); }
            set { _localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale); }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        internal Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return _localRotation.ToEuler(); }
            set { _localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            _localRotation = Quaternion.Multiply(_localRotation, Quaternion.Euler(xAngle, yAngle, zAngle));
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal Transform[] Children()
        {
            return children.ToArray();
        }

        // Path of child names separated by '/'; inactive children are found too.
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children)
                {
                    if (c.name == part)
                    {
                        next = c;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                t = next;
            }
            return t;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (ReferenceEquals(parent, _parent))
            {
                return;
            }
            Vector3 world = position;
            Vector3 worldScale = lossyScale;
            bool was = gameObject.IsLiveActive;
            AttachSilently(parent);
            // Only position and scale are restored and the rotation keeps its local value, whereas
            // Unity with worldPositionStays also keeps the world rotation.
            if (worldPositionStays)
            {
                position = world;
                _localScale = _parent == null ? worldScale : Divide(worldScale, _parent.lossyScale);
            }
            gameObject.ActiveChanged(was);
        }

        internal void AttachSilently(Transform p)
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }
        }

        public int GetSiblingIndex()
        {
            // A root gives 0 here, whereas Unity gives its order among the scene's root objects.
            return _parent == null ? 0 : _parent.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            // A root stays where it is here, whereas Unity reorders the scene's root objects.
            if (_parent == null)
            {
                return;
            }
            List<Transform> list = _parent.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        internal virtual void CopyFrom(Transform t)
        {
            _localPosition = t._localPosition;
            _localRotation = t._localRotation;
            _localScale = t._localScale;
        }

        static Vector3 Divide(Vector3 a, Vector3 b)
        {
            return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
        }
    }

    // Every GameObject's transform is a RectTransform. anchoredPosition is the local position's x and y;
    // rect comes from sizeDelta and pivot.
    public sealed class RectTransform : Transform
    {
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta = new Vector2(100f, 100f);

        public Vector2 anchoredPosition
        {
            // Unlike Unity, anchors and pivot play no part here; in Unity anchoredPosition is the
            // pivot's offset from the anchor reference point, not localPosition.
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect
        {
            // anchorMin and anchorMax are ignored here, whereas in Unity stretched anchors add the
            // parent's size to sizeDelta.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }

        internal override void CopyFrom(Transform t)
        {
            base.CopyFrom(t);
            var r = (RectTransform)t;
            anchorMin = r.anchorMin;
            anchorMax = r.anchorMax;
            pivot = r.pivot;
            sizeDelta = r.sizeDelta;
        }
    }
}
