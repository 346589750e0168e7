// Stand-in for Unity's physics (UnityEngine): Ray, RaycastHit, Physics.Raycast, Collider, BoxCollider,
// Collider2D, Rigidbody2D. A raycast tests the active, enabled colliders' world boxes (rotation ignored)
// and reports the nearest along the ray. Each frame (EngineLoop.Tick) a Rigidbody2D moves by its velocity
// and slows by its drag; two bodies that meet exchange their velocity along the line between them (equal
// masses, elastic); colliders whose world boxes begin to overlap, one of them a trigger, get
// OnTriggerEnter2D / OnTriggerEnter with the other. A Collider2D's box is its object's rect.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        internal Vector3 origin;
        internal Vector3 direction;

        internal Ray(Vector3 origin, Vector3 direction)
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
        internal bool isTrigger;

        internal Collider()
        {
            Physics.Hook();
        }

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
        internal bool isTrigger;

        internal Collider2D()
        {
            Physics.Hook();
        }

        internal void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Rect r = ((RectTransform)transform).rect;
            Vector3 s = transform.lossyScale;
            Vector3 p = transform.position;
            Vector3 a = new Vector3(p.x + r.x * s.x, p.y + r.y * s.y, 0f);
            Vector3 b = new Vector3(p.x + (r.x + r.width) * s.x, p.y + (r.y + r.height) * s.y, 0f);
            min = new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), 0f);
            max = new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), 0f);
        }
    }

    public class Rigidbody2D : Component
    {
        internal Vector2 velocity;
        internal float drag;

        internal Rigidbody2D()
        {
            Physics.Hook();
        }

        // A force over one physics step on a body of mass 1.
        public void AddForce(Vector2 force)
        {
            velocity = velocity + force * Time.fixedDeltaTime;
        }
    }

    public static class Physics
    {
        private static HashSet<(Component, Component)> _overlapping = new HashSet<(Component, Component)>();

        // Subscribed again by each new collider or body, so an EngineLoop.Reset that clears the event does no harm.
        internal static void Hook()
        {
            EngineLoop.Tick -= Step;
            EngineLoop.Tick += Step;
        }

        private static void Step(float dt)
        {
            var boxes = new List<(Component c, bool trigger, Rigidbody2D body, Vector3 min, Vector3 max)>();
            foreach (GameObject go in GameObject.AllLive)
            {
                if (!go.IsLiveActive)
                {
                    continue;
                }
                Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                // No gravity acts on the body, unlike Unity's Rigidbody2D, which by default falls
                // under Physics2D.gravity.
                if (body != null && body.velocity != Vector2.zero)
                {
                    go.transform.position = go.transform.position + (Vector3)(body.velocity * dt);
                    body.velocity = body.velocity * (1f / (1f + dt * body.drag));
                }
                foreach (Component component in go.components)
                {
                    Vector3 min, max;
                    if (component is Collider2D c2 && c2.enabled)
                    {
                        c2.GetWorldBox(out min, out max);
                        boxes.Add((c2, c2.isTrigger, body, min, max));
                    }
                    else if (component is Collider c3 && c3.enabled && c3.GetWorldBox(out min, out max))
                    {
                        boxes.Add((c3, c3.isTrigger, null, min, max));
                    }
                }
            }
            var now = new HashSet<(Component, Component)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    // Unlike Unity, which sends trigger messages only when one of the pair has a
                    // Rigidbody, a trigger overlap counts here with no body at all; only Enter is
                    // sent, never Stay or Exit, and solid pairs bounce without any
                    // OnCollisionEnter2D or OnCollisionEnter message.
                    if ((a.c is Collider2D) != (b.c is Collider2D) || (!a.trigger && !b.trigger && (a.body == null || b.body == null))
                        || a.c.gameObject == b.c.gameObject || a.max.x < b.min.x || b.max.x < a.min.x || a.max.y < b.min.y
                        || b.max.y < a.min.y || a.max.z < b.min.z || b.max.z < a.min.z)
                    {
                        continue;
                    }
                    if (!a.trigger && !b.trigger)
                    {
                        Bounce(a.body, b.body, (b.min + b.max - a.min - a.max) * 0.5f);
                        continue;
                    }
                    now.Add((a.c, b.c));
                    if (!_overlapping.Contains((a.c, b.c)))
                    {
                        string message = a.c is Collider2D ? "OnTriggerEnter2D" : "OnTriggerEnter";
                        Send(a.c, message, b.c);
                        Send(b.c, message, a.c);
                    }
                }
            }
            _overlapping = now;
        }

        // Two bodies of equal mass meeting head on along n (from a to b) exchange their velocities along n.
        private static void Bounce(Rigidbody2D a, Rigidbody2D b, Vector2 n)
        {
            if (n.magnitude == 0f)
            {
                return;
            }
            n = n / n.magnitude;
            float va = Vector2.Dot(a.velocity, n);
            float vb = Vector2.Dot(b.velocity, n);
            if (va > vb)
            {
                a.velocity = a.velocity + n * (vb - va);
                b.velocity = b.velocity + n * (va - vb);
            }
        }

        private static void Send(Component to, string message, Component other)
        {
            if (!to.destroyed && to.gameObject.IsLiveActive)
            {
                foreach (Component c in to.gameObject.components.ToArray())
                {
                    c.Send(message, other);
                }
            }
        }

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
                    // The object's layer is not checked, so objects on Unity's Ignore Raycast
                    // layer are hit here, while Unity's default layer mask skips them.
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
            // Starting enter at 0 means a ray whose origin is inside a box hits it at distance 0,
            // whereas Unity's Raycast does not detect a collider the ray starts inside.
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
