// Part of the stand-in of Unity 4 (not Unity itself): bodies, box colliders, triggers and ray casts in the XY plane.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float drag, mass = 1, sleepVelocity = 0.14f;
        public bool isKinematic, useGravity = true;
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        /// <summary>
        /// This searches up the parents, while Unity's Component.rigidbody looks only on the
        /// collider's own GameObject.
        /// </summary>
        public new Rigidbody rigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody>() is Rigidbody r) return r;
                return null;
            }
        }
        public Rigidbody attachedRigidbody => rigidbody;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one, center;
        public override Bounds bounds
        {
            get
            {
                var s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(center, s), Vector3.Scale(size, Abs(s)));
            }
        }
        internal static Vector3 Abs(Vector3 v) => new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        public float distance;
        public Transform transform => collider ? collider.transform : null;
        public Rigidbody rigidbody => collider ? collider.rigidbody : null;
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hit) => Raycast(ray, out hit, float.PositiveInfinity);

        // The nearest collider, along the ray's z direction, whose XY bounds hold the ray's origin.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            hit = default;
            var o = ray.origin;
            bool forward = ray.direction.z >= 0;
            float best = float.PositiveInfinity;
            foreach (var c in Host.Live<Collider>())
            {
                if (!c.enabled) continue;
                var b = c.bounds;
                if (o.x < b.min.x || o.x > b.max.x || o.y < b.min.y || o.y > b.max.y) continue;
                float key = forward ? b.min.z : -b.max.z;
                // A collider around the origin, or behind it along z, still counts, at distance 0;
                // Unity's ray misses colliders it starts inside and anything behind its origin.
                float d = Math.Max(0, forward ? b.min.z - o.z : o.z - b.max.z);
                if (key >= best || d > distance) continue;
                best = key;
                hit = new RaycastHit { collider = c, distance = d, point = new Vector3(o.x, o.y, o.z + (forward ? d : -d)) };
            }
            return hit.collider != null;
        }

        internal static bool OverlapXY(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y;

        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset() => touching.Clear();

        // Overlap with some depth: bounds that only touch do not count.
        static bool Inside(Bounds a, Bounds b) =>
            a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y;

        // One physics step: bodies move, then pairs that start to overlap, one of them a trigger, get OnTriggerEnter.
        internal static void Step(float dt)
        {
            var colliders = Host.Live<Collider>().Where(c => c.enabled).ToList();
            var solid = colliders.Where(c => !c.isTrigger).ToList();
            foreach (var r in Host.Live<Rigidbody>())
            {
                // useGravity and mass go unread here; Unity pulls a non-kinematic body with
                // useGravity down every step.
                if (r.isKinematic) continue;
                var own = solid.Where(c => c.rigidbody == r).ToList();
                var move = r.velocity * dt;
                // Axis by axis: a step that would carry one of the body's solid colliders into another solid
                // collider is not taken, and the velocity along that axis becomes 0.
                for (var axis = 0; axis < 3; axis++)
                {
                    var step = Vector3.zero;
                    step[axis] = move[axis];
                    var blocked = own.Any(c => solid.Any(o => o.rigidbody != r && !Inside(c.bounds, o.bounds)
                        && Inside(new Bounds(c.bounds.center + step, c.bounds.size), o.bounds)));
                    if (!blocked)
                    {
                        r.transform.position += step;
                        continue;
                    }
                    var v = r.velocity;
                    v[axis] = 0;
                    r.velocity = v;
                }
                r.velocity *= Math.Max(0, 1 - r.drag * dt);
            }
            var now = new HashSet<(int, int)>();
            var enter = new List<(Collider, Collider)>();
            foreach (var a in colliders)
            {
                var body = a.rigidbody;
                if (body == null) continue;
                var ba = a.bounds;
                foreach (var b in colliders)
                {
                    // Overlap is tested in X and Y only, so triggers fire at any depth; Unity
                    // needs the volumes to meet on all three axes.
                    if (b == a || b.rigidbody == body || (!a.isTrigger && !b.isTrigger) || !OverlapXY(ba, b.bounds)) continue;
                    var key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
                    if (now.Add(key) && !touching.Contains(key)) enter.Add((a, b));
                }
            }
            touching = now;
            foreach (var (a, b) in enter)
            {
                if (!a || !b) continue;
                Host.Send(a.gameObject, "OnTriggerEnter", b);
                Host.Send(b.gameObject, "OnTriggerEnter", a);
            }
        }
    }
}
