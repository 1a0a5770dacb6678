// Stand-in for UnityEngine's physics: box, sphere and capsule colliders, the CharacterController as a
// capsule, ray and overlap queries with layer masks, and trigger messages. No rigid bodies or solver.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }
    [Flags] public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    /// <summary>A collider's world shape: a capsule (segment a-b, radius r; a sphere when a == b) or an oriented box.</summary>
    internal struct Shape
    {
        public bool box;
        public Vector3 a, b; public float r;
        public Vector3 center, half; public Quaternion rot;

        public static Shape Capsule(Vector3 a, Vector3 b, float r) => new Shape { a = a, b = b, r = r };
        public static Shape Box(Vector3 c, Vector3 h, Quaternion q) => new Shape { box = true, center = c, half = h, rot = q };

        public bool Contains(Vector3 p) => box ? BoxDistance(p) <= 0 : (p - ClosestOnSegment(a, b, p)).magnitude < r;

        public float BoxDistance(Vector3 p)
        {
            var l = Quaternion.Inverse(rot) * (p - center);
            var d = new Vector3(MathF.Max(MathF.Abs(l.x) - half.x, 0), MathF.Max(MathF.Abs(l.y) - half.y, 0), MathF.Max(MathF.Abs(l.z) - half.z, 0));
            return d.magnitude;
        }

        public static Vector3 ClosestOnSegment(Vector3 a, Vector3 b, Vector3 p)
        {
            var ab = b - a;
            float len = ab.sqrMagnitude;
            if (len < 1e-12f) return a;
            return a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / len);
        }

        private static float SegmentSegment(Vector3 p1, Vector3 q1, Vector3 p2, Vector3 q2)
        {
            Vector3 d1 = q1 - p1, d2 = q2 - p2, r0 = p1 - p2;
            float a = d1.sqrMagnitude, e = d2.sqrMagnitude, f = Vector3.Dot(d2, r0), s, t;
            if (a < 1e-12f && e < 1e-12f) return r0.magnitude;
            if (a < 1e-12f) { s = 0; t = Mathf.Clamp01(f / e); }
            else
            {
                float c = Vector3.Dot(d1, r0);
                if (e < 1e-12f) { t = 0; s = Mathf.Clamp01(-c / a); }
                else
                {
                    float b = Vector3.Dot(d1, d2), den = a * e - b * b;
                    s = den > 1e-12f ? Mathf.Clamp01((b * f - c * e) / den) : 0;
                    t = (b * s + f) / e;
                    if (t < 0) { t = 0; s = Mathf.Clamp01(-c / a); }
                    else if (t > 1) { t = 1; s = Mathf.Clamp01((b - c) / a); }
                }
            }
            return ((p1 + d1 * s) - (p2 + d2 * t)).magnitude;
        }

        private static float SegmentBox(Vector3 a, Vector3 b, Shape box)
        {
            float best = float.MaxValue;
            for (int i = 0; i <= 32; i++) best = MathF.Min(best, box.BoxDistance(Vector3.Lerp(a, b, i / 32f)));
            return best;
        }

        private static bool BoxBox(Shape x, Shape y)
        {
            var ax = new[] { x.rot * Vector3.right, x.rot * Vector3.up, x.rot * Vector3.forward };
            var ay = new[] { y.rot * Vector3.right, y.rot * Vector3.up, y.rot * Vector3.forward };
            var axes = new List<Vector3>(ax.Concat(ay));
            foreach (var u in ax) foreach (var v in ay) { var c = Vector3.Cross(u, v); if (c.sqrMagnitude > 1e-8f) axes.Add(c.normalized); }
            var d = y.center - x.center;
            foreach (var n in axes)
            {
                float rx = x.half.x * MathF.Abs(Vector3.Dot(ax[0], n)) + x.half.y * MathF.Abs(Vector3.Dot(ax[1], n)) + x.half.z * MathF.Abs(Vector3.Dot(ax[2], n));
                float ry = y.half.x * MathF.Abs(Vector3.Dot(ay[0], n)) + y.half.y * MathF.Abs(Vector3.Dot(ay[1], n)) + y.half.z * MathF.Abs(Vector3.Dot(ay[2], n));
                if (MathF.Abs(Vector3.Dot(d, n)) > rx + ry) return false;
            }
            return true;
        }

        /// <summary>The gap between a capsule and another shape; zero or less where they overlap.</summary>
        public static float Gap(Shape cap, Shape other) =>
            other.box ? SegmentBox(cap.a, cap.b, other) - cap.r : SegmentSegment(cap.a, cap.b, other.a, other.b) - cap.r - other.r;

        public static bool Overlap(Shape p, Shape q)
        {
            if (p.box && q.box) return BoxBox(p, q);
            return p.box ? Gap(q, p) <= 0 : Gap(p, q) <= 0;
        }

        /// <summary>Distance along the ray to the surface, or -1; a ray that starts inside finds nothing.</summary>
        public float Raycast(Vector3 o, Vector3 d, out Vector3 normal)
        {
            normal = Vector3.zero;
            if (Contains(o)) return -1;
            if (box)
            {
                var inv = Quaternion.Inverse(rot);
                var lo = inv * (o - center); var ld = inv * d;
                float tmin = float.MinValue, tmax = float.MaxValue; int axis = -1; float sign = 0;
                for (int i = 0; i < 3; i++)
                {
                    float oi = i == 0 ? lo.x : i == 1 ? lo.y : lo.z, di = i == 0 ? ld.x : i == 1 ? ld.y : ld.z, hi = i == 0 ? half.x : i == 1 ? half.y : half.z;
                    if (MathF.Abs(di) < 1e-9f) { if (MathF.Abs(oi) > hi) return -1; continue; }
                    float t1 = (-hi - oi) / di, t2 = (hi - oi) / di;
                    float s = -MathF.Sign(di);
                    if (t1 > t2) (t1, t2) = (t2, t1);
                    if (t1 > tmin) { tmin = t1; axis = i; sign = s; }
                    tmax = MathF.Min(tmax, t2);
                    if (tmin > tmax) return -1;
                }
                if (tmin < 0 || axis < 0) return -1;
                normal = rot * (axis == 0 ? new Vector3(sign, 0, 0) : axis == 1 ? new Vector3(0, sign, 0) : new Vector3(0, 0, sign));
                return tmin;
            }
            float best = -1, rr = r;
            void Sphere(Vector3 c)
            {
                float r = rr;
                var m = o - c; float bb = Vector3.Dot(m, d), cc = m.sqrMagnitude - r * r, disc = bb * bb - cc;
                if (disc < 0) return;
                float t = -bb - MathF.Sqrt(disc);
                if (t >= 0 && (best < 0 || t < best)) best = t;
            }
            Sphere(a); Sphere(b);
            var axisV = b - a; float len = axisV.magnitude;
            if (len > 1e-6f)
            {
                var n = axisV / len; var m = o - a;
                var dp = d - n * Vector3.Dot(d, n); var mp = m - n * Vector3.Dot(m, n);
                float qa = dp.sqrMagnitude, qb = Vector3.Dot(mp, dp), qc = mp.sqrMagnitude - r * r, disc = qb * qb - qa * qc;
                if (qa > 1e-12f && disc >= 0)
                {
                    float t = (-qb - MathF.Sqrt(disc)) / qa;
                    float h = Vector3.Dot(m + d * t, n);
                    if (t >= 0 && h >= 0 && h <= len && (best < 0 || t < best)) best = t;
                }
            }
            if (best >= 0)
            {
                var p = o + d * best;
                normal = (p - ClosestOnSegment(a, b, p)).normalized;
            }
            return best;
        }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;
        public bool enabled = true;
        internal abstract Shape WorldShape();
        internal bool Active => !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy;

        internal static Shape CapsuleShape(Transform t, Vector3 center, float radius, float height)
        {
            var s = t.lossyScale;
            float r = radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.z));
            float h = MathF.Max(height * MathF.Abs(s.y), 2 * r);
            var c = t.TransformPoint(center);
            var up = t.up * (h / 2 - r);
            return Shape.Capsule(c - up, c + up, r);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal override Shape WorldShape()
        {
            var s = transform.lossyScale;
            return Shape.Box(transform.TransformPoint(center),
                new Vector3(MathF.Abs(size.x * s.x), MathF.Abs(size.y * s.y), MathF.Abs(size.z * s.z)) / 2, transform.rotation);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Shape WorldShape()
        {
            var s = transform.lossyScale;
            var c = transform.TransformPoint(center);
            return Shape.Capsule(c, c, radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z))));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        /// <summary>
        /// Always along the local Y axis here; Unity's CapsuleCollider can also lie along X or Z
        /// through its direction setting.
        /// </summary>
        internal override Shape WorldShape() => CapsuleShape(transform, center, radius, height);
    }

    /// <summary>A capsule that moves: solid colliders in its way stop it (it slides along them), it stands on a
    /// collider below, also one its lower half has sunk into (pushed out on top, as Unity does), and reports isGrounded.</summary>
    public class CharacterController : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        public float height = 2f;
        public float stepOffset = 0.3f;
        public float skinWidth = 0.08f;
        public bool isGrounded { get; private set; }
        public Vector3 velocity { get; private set; }
        /// <summary>
        /// The capsule tilts with the transform here, while Unity keeps a CharacterController's
        /// capsule upright whatever the rotation.
        /// </summary>
        internal override Shape WorldShape() => CapsuleShape(transform, center, radius, height);

        /// <summary>
        /// Sends no OnControllerColliderHit here; Unity calls it on the controller's scripts for
        /// each collider hit during a move.
        /// </summary>
        public CollisionFlags Move(Vector3 motion)
        {
            var start = transform.position;
            var shape = WorldShape();
            // What a flat move must keep clear: the capsule with its lower end raised by the step offset and a
            // little skin, against the solid colliders as they stand now.
            var body = shape;
            body.r += 0.01f;
            var up = Vector3.up * MathF.Min(stepOffset, MathF.Abs(shape.b.y - shape.a.y));
            if (body.a.y < body.b.y) body.a += up; else body.b += up;
            var solids = Physics.Colliders(Physics.AllLayers, QueryTriggerInteraction.Ignore).Where(c => c != this).Select(c => c.WorldShape()).ToList();
            var flat = new Vector3(motion.x, 0, motion.z);
            var step = Free(body, solids, Vector3.zero, flat);
            var flags = step == flat ? CollisionFlags.None : CollisionFlags.Sides;
            if (flags != CollisionFlags.None)
            {
                var rest = flat - step;
                step += Free(body, solids, step, new Vector3(rest.x, 0, 0));
                step += Free(body, solids, step, new Vector3(0, 0, rest.z));
            }
            var target = start + step;
            float bottom = MathF.Min(shape.a.y, shape.b.y) - shape.r, middle = (shape.a.y + shape.b.y) / 2;
            isGrounded = false;
            float dy = motion.y;
            // Upward motion is applied unchecked here, so ceilings never stop it and Above is
            // never set; Unity blocks it and reports Above.
            if (motion.y <= 0)
            {
                var origin = new Vector3(target.x, middle, target.z);
                float length = middle - bottom - motion.y + 0.001f;
                if (Physics.Cast(new Ray(origin, Vector3.down), length, Physics.AllLayers, QueryTriggerInteraction.Ignore, this, out var hit))
                {
                    dy = hit.point.y - bottom;
                    isGrounded = true;
                }
            }
            transform.position = target + new Vector3(0, dy, 0);
            velocity = Time.deltaTime > 0 ? (transform.position - start) / Time.deltaTime : Vector3.zero;
            return flags | (isGrounded ? CollisionFlags.Below : CollisionFlags.None);
        }

        /// <summary>The part of a flat move, from <paramref name="from"/> past the start, that runs into no solid.</summary>
        private static Vector3 Free(Shape body, List<Shape> solids, Vector3 from, Vector3 delta)
        {
            if (delta == Vector3.zero || !Blocked(body, solids, from, delta)) return delta;
            float lo = 0, hi = 1;
            for (int i = 0; i < 8; i++)
            {
                float mid = (lo + hi) / 2;
                if (Blocked(body, solids, from, delta * mid)) hi = mid; else lo = mid;
            }
            return delta * lo;
        }

        /// <summary>Whether the moved body would run into a solid, or further into one it already touches.</summary>
        private static bool Blocked(Shape body, List<Shape> solids, Vector3 from, Vector3 delta)
        {
            var now = Shape.Capsule(body.a + from, body.b + from, body.r);
            var then = Shape.Capsule(now.a + delta, now.b + delta, body.r);
            foreach (var solid in solids)
            {
                float gap = Shape.Gap(then, solid);
                if (gap < 0 && gap < Shape.Gap(now, solid) - 1e-5f) return true;
            }
            return false;
        }
    }

    public static class Physics
    {
        public const int AllLayers = -1;
        public const int DefaultRaycastLayers = ~4;
        public const int IgnoreRaycastLayer = 4;
        public static bool queriesHitTriggers = true;
        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        internal static void Reset() => _touching = new HashSet<(Collider, Collider)>();

        /// <summary>Transforms are read live here, so there is nothing to push.</summary>
        public static void SyncTransforms() { }

        internal static IEnumerable<Collider> Colliders(int mask, QueryTriggerInteraction q)
        {
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Object.FindObjectsByType<Collider>(FindObjectsSortMode.None))
                if (c.Active && (mask & (1 << c.gameObject.layer)) != 0 && (triggers || !c.isTrigger))
                    yield return c;
        }

        internal static bool Cast(Ray ray, float maxDistance, int mask, QueryTriggerInteraction q, Collider ignore, out RaycastHit hit)
        {
            hit = default;
            float best = float.MaxValue;
            foreach (var c in Colliders(mask, q))
            {
                if (c == ignore) continue;
                float t = c.WorldShape().Raycast(ray.origin, ray.direction, out var n);
                if (t >= 0 && t <= maxDistance && t < best)
                {
                    best = t;
                    hit = new RaycastHit { collider = c, point = ray.GetPoint(t), normal = n, distance = t };
                }
            }
            return hit.collider != null;
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Cast(ray, maxDistance, layerMask, queryTriggerInteraction, null, out hitInfo);

        private static Collider[] Overlap(Shape s, int mask, QueryTriggerInteraction q) =>
            Colliders(mask, q).Where(c => Shape.Overlap(s, c.WorldShape())).ToArray();

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Capsule(position, position, radius), layerMask, queryTriggerInteraction);

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            var found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction);

        public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) =>
            Overlap(Shape.Capsule(point0, point1, radius), layerMask, queryTriggerInteraction);

        /// <summary>Each frame: OnTriggerEnter on the first frame a trigger overlaps a collider, then OnTriggerStay, to both objects.</summary>
        internal static void SendTriggers()
        {
            // Any pair of active colliders qualifies here; Unity sends trigger messages only when
            // one of the two has a Rigidbody or is a CharacterController.
            var all = Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).Where(c => c.Active).ToList();
            var now = new HashSet<(Collider, Collider)>();
            foreach (var t in all.Where(c => c.isTrigger))
                foreach (var o in all)
                    if (o.gameObject != t.gameObject && !now.Contains((o, t)) && Shape.Overlap(t.WorldShape(), o.WorldShape()))
                        now.Add((t, o));
            foreach (var (t, o) in now)
            {
                string message = _touching.Contains((t, o)) ? "OnTriggerStay" : "OnTriggerEnter";
                if (t) t.gameObject.SendMessage(message, o);
                if (o) o.gameObject.SendMessage(message, t);
            }
            foreach (var (t, o) in _touching)
                if (!now.Contains((t, o)))
                {
                    if (t) t.gameObject.SendMessage("OnTriggerExit", o);
                    if (o) o.gameObject.SendMessage("OnTriggerExit", t);
                }
            _touching = now;
        }
    }
}
