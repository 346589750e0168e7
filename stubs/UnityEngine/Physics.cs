// Stand-in for Unity's physics (UnityEngine): Ray, RaycastHit, Physics.Raycast, Collider, BoxCollider,
// Collider2D, Rigidbody2D. A raycast tests the active, enabled colliders' world boxes (rotation ignored)
// and reports the nearest along the ray. No simulation runs: a Rigidbody2D only keeps its velocity.
using System;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled = true;

        // The world axis-aligned box, or false when the collider has no box.
        internal virtual bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = default(Vector3);
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = new Vector3(1f, 1f, 1f);

        internal override bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 scale = new Vector3(1f, 1f, 1f);
            for (Transform t = transform; t != null; t = t.parent)
            {
                Vector3 s = t.localScale;
                scale = new Vector3(scale.x * s.x, scale.y * s.y, scale.z * s.z);
            }
            Vector3 p = transform.position;
            Vector3 c = new Vector3(p.x + center.x * scale.x, p.y + center.y * scale.y, p.z + center.z * scale.z);
            Vector3 h = new Vector3(Math.Abs(size.x * scale.x) / 2f, Math.Abs(size.y * scale.y) / 2f, Math.Abs(size.z * scale.z) / 2f);
            min = c - h;
            max = c + h;
            return true;
        }
    }

    public class Collider2D : Behaviour
    {
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 velocity;

        // A force over one physics step on a body of mass 1.
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = default(RaycastHit);
            float nearest = float.PositiveInfinity;
            foreach (GameObject go in GameObject.AllLive)
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component component in go.components.ToArray())
                {
                    Collider collider = component as Collider;
                    if (collider == null || !collider.enabled || !collider.GetWorldBox(out Vector3 min, out Vector3 max))
                    {
                        continue;
                    }
                    float t = Enter(ray, min, max);
                    if (t < nearest)
                    {
                        nearest = t;
                        hitInfo.collider = collider;
                    }
                }
            }
            return hitInfo.collider != null;
        }

        // Distance along the ray to where it enters the box (slab test), or +infinity on a miss.
        private static float Enter(Ray ray, Vector3 min, Vector3 max)
        {
            float enter = 0f;
            float exit = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z };
            float[] hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        return float.PositiveInfinity;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i];
                float t2 = (hi[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            return enter <= exit ? enter : float.PositiveInfinity;
        }
    }
}
