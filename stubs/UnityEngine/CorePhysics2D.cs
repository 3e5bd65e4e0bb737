// Stand-in for Unity's 2D physics: Physics2D, Rigidbody2D, PhysicsMaterial2D and the 2D colliders.
// Bodies move under gravity and their velocities; there is no collision response. Triggers
// report OnTriggerEnter2D once per new overlap.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics2D
    {
        static readonly Vector2 defaultGravity = new Vector2(0f, -9.81f);
        static readonly HashSet<long> touching = new HashSet<long>();
        static readonly Dictionary<Collider2D, long> ids = new Dictionary<Collider2D, long>(ReferenceEqualityComparer.Instance);
        static long nextId;

        public static Vector2 gravity = defaultGravity;

        internal static void Clear()
        {
            gravity = defaultGravity;
            touching.Clear();
            ids.Clear();
            nextId = 0;
        }

        static long Id(Collider2D c)
        {
            long id;
            if (!ids.TryGetValue(c, out id))
            {
                id = ++nextId;
                ids[c] = id;
            }
            return id;
        }

        internal static void Step(float dt)
        {
            List<Collider2D> colliders = new List<Collider2D>();
            foreach (GameObject go in Core.AllObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Rigidbody2D body = c as Rigidbody2D;
                    if (body != null) body.Integrate(dt);
                    Collider2D col = c as Collider2D;
                    if (col != null && col.enabledFlag) colliders.Add(col);
                }
            }

            HashSet<long> now = new HashSet<long>();
            List<Collider2D[]> entered = new List<Collider2D[]>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i];
                    Collider2D b = colliders[j];
                    // Pairs with no trigger are dropped, so this stub sends no OnCollisionEnter2D
                    // and applies no contact response. Unity sends collision messages and pushes
                    // solid bodies apart.
                    if (a.owner == b.owner || (!a.isTrigger && !b.isTrigger)) continue;
                    Rigidbody2D ra = a.attachedRigidbody;
                    Rigidbody2D rb = b.attachedRigidbody;
                    if (ra == null && rb == null) continue;
                    if (ra != null && ra == rb) continue;
                    if (!Overlap(a, b)) continue;
                    long ia = Id(a);
                    long ib = Id(b);
                    long key = Math.Min(ia, ib) * 1000003L + Math.Max(ia, ib);
                    now.Add(key);
                    // Only new overlaps are reported. This stub never sends OnTriggerStay2D or
                    // OnTriggerExit2D, which Unity sends while a pair keeps overlapping and when
                    // it separates.
                    if (!touching.Contains(key)) entered.Add(new Collider2D[] { a, b });
                }
            }
            touching.Clear();
            touching.UnionWith(now);

            foreach (Collider2D[] pair in entered)
            {
                Notify(pair[0], pair[1]);
                Notify(pair[1], pair[0]);
            }
        }

        // Sent to every script on the collider's object (and on its body's object), enabled or not.
        static void Notify(Collider2D self, Collider2D other)
        {
            if (self.destroyed || other.destroyed) return;
            List<GameObject> targets = new List<GameObject> { self.owner };
            Rigidbody2D body = self.attachedRigidbody;
            if (body != null && body.owner != self.owner) targets.Add(body.owner);
            foreach (GameObject go in targets)
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed) Core.Send(c, "OnTriggerEnter2D", other);
                }
            }
        }

        static bool Overlap(Collider2D a, Collider2D b)
        {
            CircleCollider2D ca = a as CircleCollider2D;
            CircleCollider2D cb = b as CircleCollider2D;
            if (ca != null && cb != null)
            {
                float r = ca.WorldRadius() + cb.WorldRadius();
                return (ca.WorldCenter() - cb.WorldCenter()).sqrMagnitude <= r * r;
            }
            if (ca != null) return CircleBox(ca, b);
            if (cb != null) return CircleBox(cb, a);
            // Boxes are tested as axis-aligned and centred on the transform position, so rotation
            // is ignored and there is no collider offset. Unity's box colliders turn with the
            // transform and sit at their offset.
            Vector2 ha = a.HalfExtents();
            Vector2 hb = b.HalfExtents();
            Vector2 d = a.WorldCenter() - b.WorldCenter();
            return Math.Abs(d.x) <= ha.x + hb.x && Math.Abs(d.y) <= ha.y + hb.y;
        }

        static bool CircleBox(CircleCollider2D c, Collider2D box)
        {
            Vector2 h = box.HalfExtents();
            Vector2 bc = box.WorldCenter();
            Vector2 cc = c.WorldCenter();
            float nx = Mathf.Clamp(cc.x, bc.x - h.x, bc.x + h.x);
            float ny = Mathf.Clamp(cc.y, bc.y - h.y, bc.y + h.y);
            float r = c.WorldRadius();
            float dx = cc.x - nx;
            float dy = cc.y - ny;
            return dx * dx + dy * dy <= r * r;
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float bounciness;
    }

    public class Rigidbody2D : Component
    {
        public float gravityScale = 1f;
        public Vector2 velocity;
        public float angularVelocity;
        public float mass = 1f;
        public PhysicsMaterial2D sharedMaterial;

        public void AddForce(Vector2 force)
        {
            velocity += force * (Time.FixedStep / mass);
        }

        internal void Integrate(float dt)
        {
            velocity += Physics2D.gravity * (gravityScale * dt);
            Transform t = transform;
            t.position = t.position + (Vector3)(velocity * dt);
            if (angularVelocity != 0f) t.rotation = Quaternion.Euler(0f, 0f, angularVelocity * dt) * t.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;

        // The body on this object or the nearest one above it.
        internal Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D b = t.gameObject.GetComponent<Rigidbody2D>();
                    if (b != null) return b;
                }
                return null;
            }
        }

        internal virtual Vector2 WorldCenter() { return transform.position; }
        internal virtual Vector2 HalfExtents() { return Vector2.zero; }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal float WorldRadius()
        {
            Vector3 s = transform.lossyScale;
            return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
        }

        internal override Vector2 HalfExtents()
        {
            float r = WorldRadius();
            return new Vector2(r, r);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override Vector2 HalfExtents()
        {
            Vector3 s = transform.lossyScale;
            return new Vector2(Math.Abs(size.x * s.x) / 2f, Math.Abs(size.y * s.y) / 2f);
        }
    }
}
