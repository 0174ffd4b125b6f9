// Stand-in for Unity's 2D physics: box colliders, rigid bodies moved by velocity and gravity that stop against
// solid colliders, trigger enter/exit messages and raycasts against collider bounds. Stepped once per frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Collider2D : Behaviour
    {
        static Collider2D()
        {
            Physics2D.Hook();
        }

        public bool isTrigger;

        internal virtual Vector2 Size => Vector2.zero;

        internal Rigidbody2D Body => gameObject.GetComponentInParent<Rigidbody2D>();

        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                // Rotation is ignored and the box is always centred on the transform, whereas
                // Unity's bounds enclose the rotated and offset shape.
                return new Bounds(transform.position, new Vector3(Size.x * Mathf.Abs(scale.x), Size.y * Mathf.Abs(scale.y), 0f));
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        internal override Vector2 Size => size;
    }

    public class Rigidbody2D : Component
    {
        static Rigidbody2D()
        {
            Physics2D.Hook();
        }

        public RigidbodyType2D bodyType = RigidbodyType2D.Dynamic;
        public Vector2 velocity;
        public float gravityScale = 1f;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public float distance;

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider;
        }
    }

    public static class Physics2D
    {
        private static HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        static Physics2D()
        {
            Engine.PhysicsStep += Step;
        }

        internal static void Hook()
        {
        }

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            direction = direction.normalized;
            var best = new RaycastHit2D();
            foreach (Collider2D c in Colliders().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0))
            {
                Bounds b = c.bounds;
                float near = 0f, far = distance;
                if (!Slab(origin.x, direction.x, b.min.x, b.max.x, ref near, ref far)) continue;
                if (!Slab(origin.y, direction.y, b.min.y, b.max.y, ref near, ref far)) continue;
                if (best.collider && near >= best.distance) continue;
                best = new RaycastHit2D { collider = c, distance = near };
            }
            return best;
        }

        private static bool Slab(float start, float dir, float min, float max, ref float near, ref float far)
        {
            if (dir == 0f) return start >= min && start <= max;
            float t1 = (min - start) / dir, t2 = (max - start) / dir;
            near = Mathf.Max(near, Mathf.Min(t1, t2));
            far = Mathf.Min(far, Mathf.Max(t1, t2));
            return near <= far;
        }

        private static List<Collider2D> Colliders()
        {
            return Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
        }

        private static bool Overlap(Collider2D a, Collider2D b)
        {
            Bounds x = a.bounds, y = b.bounds;
            return x.min.x < y.max.x && y.min.x < x.max.x && x.min.y < y.max.y && y.min.y < x.max.y;
        }

        private static void Step()
        {
            float dt = Time.deltaTime;
            List<Collider2D> colliders = Colliders();
            foreach (Rigidbody2D body in Object.FindObjectsOfType<Rigidbody2D>().Where(r => r.bodyType != RigidbodyType2D.Static))
            {
                bool dynamic = body.bodyType == RigidbodyType2D.Dynamic;
                if (dynamic) body.velocity += gravity * body.gravityScale * dt;
                var own = colliders.Where(c => !c.isTrigger && c.Body == body).ToList();
                var walls = dynamic ? colliders.Where(c => !c.isTrigger && c.Body != body).ToList() : new List<Collider2D>();
                Vector2 v = body.velocity;
                if (Move(body, new Vector3(v.x * dt, 0f, 0f), own, walls)) v.x = 0f;
                if (Move(body, new Vector3(0f, v.y * dt, 0f), own, walls)) v.y = 0f;
                body.velocity = v;
            }
            var now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) (a, b) = (b, a);
                    // A pair counts even when neither collider has a Rigidbody2D; Unity sends
                    // trigger messages only when at least one of them has one.
                    if ((a.isTrigger || b.isTrigger) && a.gameObject != b.gameObject && (a.Body == null || a.Body != b.Body) && Overlap(a, b)) now.Add(Tuple.Create(a, b));
                }
            }
            // No OnTriggerStay2D or OnCollision messages are sent, unlike Unity, which sends
            // OnTriggerStay2D every step while the pair overlaps.
            foreach (var pair in now.Where(p => !touching.Contains(p))) Send("OnTriggerEnter2D", pair);
            foreach (var pair in touching.Where(p => !now.Contains(p))) Send("OnTriggerExit2D", pair);
            touching = now;
        }

        private static bool Move(Rigidbody2D body, Vector3 delta, List<Collider2D> own, List<Collider2D> walls)
        {
            body.transform.position += delta;
            if (!own.Any(c => walls.Any(w => Overlap(c, w)))) return false;
            body.transform.position -= delta;
            return true;
        }

        private static void Send(string message, Tuple<Collider2D, Collider2D> pair)
        {
            Engine.SendToObject(pair.Item1.gameObject, message, pair.Item2);
            Engine.SendToObject(pair.Item2.gameObject, message, pair.Item1);
        }
    }
}
