// Stand-in for Unity's engine (UnityEngine): layers, colliders and raycasts. There is no physics
// simulation: a ray hits only the colliders that exist (box, sphere, and the character
// controller's capsule), with real ray geometry, nearest first. A character controller that comes
// into or leaves a trigger collider (box or sphere) sends OnTriggerEnter/OnTriggerExit to both
// objects, once a frame after FixedUpdate, as the physics step does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Unity's built-in layers and the project's own layers from its project settings
    /// (ProjectSettings/TagManager.asset); a name that is neither has no layer (-1) and adds nothing
    /// to a mask.</summary>
    public struct LayerMask
    {
        internal static string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static string LayerToName(int layer) => layer >= 0 && layer < s_Names.Length ? s_Names[layer] : "";
        public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(s_Names, layerName);
        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform => m_Collider != null ? m_Collider.transform : null;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }

        /// <summary>Whether a sphere (world centre and radius) touches this collider's volume.</summary>
        internal virtual bool Touches(Vector3 point, float radius) => false;

        /// <summary>The distance along a ray in world space to this collider and the normal there.</summary>
        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal) { distance = 0f; normal = Vector3.zero; return false; }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            // A ray that starts inside this collider still hits it here, at distance 0. Unity's
            // raycasts do not detect a collider that contains the ray's origin.
            if (!enabled || !Intersect(ray, out float d, out Vector3 n) || d > maxDistance) return false;
            hitInfo = new RaycastHit { m_Collider = this, point = ray.GetPoint(d), normal = n, distance = d };
            return true;
        }

        /// <summary>The ray in the transform's local space (scale included), as a ray whose
        /// parameter still measures world distance.</summary>
        internal void ToLocal(Ray ray, out Vector3 origin, out Vector3 dir)
        {
            origin = transform.InverseTransformPoint(ray.origin);
            dir = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
        }
        internal Vector3 NormalToWorld(Vector3 localNormal)
        {
            Vector3 s = transform.lossyScale;
            var n = new Vector3(s.x != 0f ? localNormal.x / s.x : 0f, s.y != 0f ? localNormal.y / s.y : 0f, s.z != 0f ? localNormal.z / s.z : 0f);
            return (transform.rotation * n).normalized;
        }

        internal static bool RaySphere(Vector3 o, Vector3 d, Vector3 c, float r, out float t)
        {
            Vector3 m = o - c;
            float a = Vector3.Dot(d, d), b = Vector3.Dot(m, d), k = Vector3.Dot(m, m) - r * r;
            t = 0f;
            if (a == 0f || k > 0f && b > 0f) return false;
            float disc = b * b - a * k;
            if (disc < 0f) return false;
            t = Mathf.Max(0f, (-b - Mathf.Sqrt(disc)) / a);
            return true;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Touches(Vector3 point, float radius)
        {
            Vector3 p = transform.InverseTransformPoint(point) - center, s = transform.lossyScale;
            for (int i = 0; i < 3; i++)
                if (Mathf.Abs(p[i]) > size[i] * 0.5f + (s[i] != 0f ? radius / Mathf.Abs(s[i]) : 0f)) return false;
            return true;
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            ToLocal(ray, out Vector3 o, out Vector3 d);
            Vector3 lo = center - size * 0.5f, hi = center + size * 0.5f;
            float tMin = 0f, tMax = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i]) return false;
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                float s = -1f;
                if (t1 > t2) { float x = t1; t1 = t2; t2 = x; s = 1f; }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                tMax = Mathf.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            var ln = Vector3.zero;
            if (axis >= 0) ln[axis] = sign;
            distance = tMin;
            // When the origin is inside the box, no slab raises tMin, so axis stays -1 and the
            // normal is the reversed ray direction.
            normal = axis >= 0 ? NormalToWorld(ln) : -ray.direction;
            return true;
        }
    }

    public sealed class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool Touches(Vector3 point, float r)
        {
            Vector3 s = transform.lossyScale;
            return Vector3.Distance(transform.TransformPoint(center), point) <= radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z))) + r;
        }

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            Vector3 c = transform.TransformPoint(center);
            if (!RaySphere(ray.origin, ray.direction, c, r, out distance)) return false;
            normal = (ray.GetPoint(distance) - c).normalized;
            return true;
        }
    }

    [Flags]
    public enum CollisionFlags { None = 0, Sides = 1, Above = 2, Below = 4 }

    /// <summary>A capsule standing along the object's up axis.</summary>
    public sealed class CharacterController : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            normal = Vector3.zero;
            Vector3 s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
            float half = Mathf.Max(0f, height * Mathf.Abs(s.y) * 0.5f - r);
            Vector3 c = transform.TransformPoint(center), up = transform.up;
            Vector3 a = c - up * half, b = c + up * half;
            distance = float.PositiveInfinity;
            // the side: a ray against an infinite cylinder, kept between the caps
            Vector3 ab = b - a, ao = ray.origin - a;
            float abab = Vector3.Dot(ab, ab);
            if (abab > 0f)
            {
                Vector3 dPerp = ray.direction - ab * (Vector3.Dot(ray.direction, ab) / abab);
                Vector3 oPerp = ao - ab * (Vector3.Dot(ao, ab) / abab);
                float qa = Vector3.Dot(dPerp, dPerp), qb = Vector3.Dot(oPerp, dPerp), qc = Vector3.Dot(oPerp, oPerp) - r * r;
                float disc = qb * qb - qa * qc;
                if (qa > 0f && disc >= 0f)
                {
                    float t = Mathf.Max(0f, (-qb - Mathf.Sqrt(disc)) / qa);
                    float along = Vector3.Dot(ray.GetPoint(t) - a, ab) / abab;
                    if (along >= 0f && along <= 1f) { distance = t; normal = (ray.GetPoint(t) - (a + ab * along)).normalized; }
                }
            }
            foreach (var cap in new[] { a, b })
                if (RaySphere(ray.origin, ray.direction, cap, r, out float t) && t < distance)
                {
                    distance = t;
                    normal = (ray.GetPoint(t) - cap).normalized;
                }
            return !float.IsPositiveInfinity(distance);
        }
    }

    public static class Physics
    {
        const int DefaultRaycastLayers = ~(1 << 2);
        static HashSet<(Collider trigger, CharacterController mover)> s_Touching = new HashSet<(Collider, CharacterController)>();

        /// <summary>The trigger step: each enabled character controller against each enabled trigger
        /// collider on an active object; a new touch sends OnTriggerEnter, an ended one OnTriggerExit.</summary>
        internal static void StepTriggers()
        {
            var live = StandIn.FindLive(typeof(Collider)).Cast<Collider>().Where(c => c.enabled).ToList();
            var touching = new HashSet<(Collider, CharacterController)>();
            foreach (var mover in live.OfType<CharacterController>())
            {
                Vector3 c = mover.transform.TransformPoint(mover.center), s = mover.transform.lossyScale;
                float r = mover.radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.z));
                foreach (var trigger in live.Where(t => t.isTrigger && !(t is CharacterController)))
                    if (trigger.Touches(c, r)) touching.Add((trigger, mover));
            }
            foreach (var (trigger, mover) in touching.Where(t => !s_Touching.Contains(t)).ToList())
            {
                mover.gameObject.SendMessage("OnTriggerEnter", trigger, SendMessageOptions.DontRequireReceiver);
                trigger.gameObject.SendMessage("OnTriggerEnter", mover, SendMessageOptions.DontRequireReceiver);
            }
            foreach (var (trigger, mover) in s_Touching.Where(t => !touching.Contains(t) && t.trigger && t.mover && t.trigger.enabled && t.mover.enabled).ToList())
            {
                mover.gameObject.SendMessage("OnTriggerExit", trigger, SendMessageOptions.DontRequireReceiver);
                trigger.gameObject.SendMessage("OnTriggerExit", mover, SendMessageOptions.DontRequireReceiver);
            }
            s_Touching = touching;
        }

        /// <summary>The nearest enabled collider on an active object in the layer mask along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in StandIn.FindLive(typeof(Collider)).ToList())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Raycast(ray, out RaycastHit h, maxDistance) && (!found || h.distance < hitInfo.distance))
                {
                    hitInfo = h;
                    found = true;
                }
            }
            return found;
        }
    }
}
