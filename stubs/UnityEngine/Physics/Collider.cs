// Stand-in for the Unity engine (not Unity's code): colliders, the shapes that raycasts and the physics step test: a box and a sphere in their object's space.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        bool _enabled = true;
        bool m_IsTrigger;

        public bool enabled { get { return _enabled; } set { _enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }

        /// <summary>The rigidbody that moves this collider: on its own object or on a parent.</summary>
        internal Rigidbody AttachedBody { get { return gameObject.GetComponentInParent<Rigidbody>(); } }

        /// <summary>The world-space box that holds the shape.</summary>
        public Bounds bounds
        {
            // This stub computes the box even when the collider is disabled or its object is
            // inactive. Unity gives an empty box in that case.
            get
            {
                Vector3[] c = Corners();
                Vector3 lo = c[0], hi = c[0];
                foreach (Vector3 p in c)
                {
                    lo = new Vector3(MathF.Min(lo.x, p.x), MathF.Min(lo.y, p.y), MathF.Min(lo.z, p.z));
                    hi = new Vector3(MathF.Max(hi.x, p.x), MathF.Max(hi.y, p.y), MathF.Max(hi.z, p.z));
                }
                return new Bounds((lo + hi) * 0.5f, hi - lo);
            }
        }

        internal bool Live { get { return !_destroyed && _enabled && gameObject != null && gameObject.activeInHierarchy; } }

        internal override void EngineTick() { Physics.StepOncePerFrame(); }

        // ---- the shape: a box (local center and size) in the object's space; the sphere overrides ----

        internal virtual Vector3 LocalCenter { get { return Vector3.zero; } }
        internal virtual Vector3 LocalSize { get { return Vector3.one; } }

        /// <summary>Maps the unit box (-0.5..0.5) to the world.</summary>
        internal Matrix4x4 BoxToWorld { get { return transform.localToWorldMatrix * Matrix4x4.TRS(LocalCenter, Quaternion.identity, LocalSize); } }

        internal virtual Vector3 WorldCenter { get { return transform.TransformPoint(LocalCenter); } }

        internal virtual Vector3[] Corners()
        {
            Matrix4x4 m = BoxToWorld;
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++)
                corners[i] = m.MultiplyPoint3x4(new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f));
            return corners;
        }

        internal virtual Vector3 ClosestPointTo(Vector3 point)
        {
            Matrix4x4 m = BoxToWorld;
            Vector3 p = m.inverse.MultiplyPoint3x4(point);
            p = new Vector3(Math.Clamp(p.x, -0.5f, 0.5f), Math.Clamp(p.y, -0.5f, 0.5f), Math.Clamp(p.z, -0.5f, 0.5f));
            return m.MultiplyPoint3x4(p);
        }

        /// <summary>A flat box (a zero scale or size on an axis, as a plane to raycast on) keeps a thin thickness for raycasts, as the physics engine does.</summary>
        Matrix4x4 FlatBoxToWorld()
        {
            Vector3 s = transform.lossyScale, size = LocalSize;
            Func<float, float> thick = v => MathF.Abs(v) < 1e-4f ? 1e-4f : v;
            return Matrix4x4.TRS(WorldCenter, transform.rotation, new Vector3(thick(s.x * size.x), thick(s.y * size.y), thick(s.z * size.z)));
        }

        /// <summary>The ray against the shape; a ray that starts inside the shape does not hit it, as in Unity.</summary>
        internal virtual bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Matrix4x4 inv = BoxToWorld.inverse;
            if (inv.Equals(default(Matrix4x4))) inv = FlatBoxToWorld().inverse;
            Vector3 o = inv.MultiplyPoint3x4(origin), d = inv.MultiplyVector(direction);
            float[] os = { o.x, o.y, o.z }, ds = { d.x, d.y, d.z };
            float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
            int axis = -1; float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                if (MathF.Abs(ds[i]) < 1e-12f)
                {
                    if (os[i] < -0.5f || os[i] > 0.5f) return false;
                    continue;
                }
                float t1 = (-0.5f - os[i]) / ds[i], t2 = (0.5f - os[i]) / ds[i];
                if (MathF.Min(t1, t2) > tNear) { tNear = MathF.Min(t1, t2); axis = i; sign = ds[i] > 0 ? -1f : 1f; }
                tFar = MathF.Min(tFar, MathF.Max(t1, t2));
            }
            if (axis < 0 || tNear > tFar || tNear < 0f) return false;
            distance = tNear;
            // a face normal goes to the world by the inverse transpose: the axis' row of the inverse
            normal = axis == 0 ? new Vector3(inv.m00, inv.m01, inv.m02) : axis == 1 ? new Vector3(inv.m10, inv.m11, inv.m12) : new Vector3(inv.m20, inv.m21, inv.m22);
            normal = (normal * sign).normalized;
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        Vector3 m_Size = Vector3.one;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public Vector3 size { get { return m_Size; } set { m_Size = value; } }

        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 LocalSize { get { return m_Size; } }
    }

    public class SphereCollider : Collider
    {
        Vector3 m_Center = Vector3.zero;
        float m_Radius = 0.5f;

        public Vector3 center { get { return m_Center; } set { m_Center = value; } }
        public float radius { get { return m_Radius; } set { m_Radius = value; } }

        internal override Vector3 LocalCenter { get { return m_Center; } }
        internal override Vector3 LocalSize { get { return Vector3.one * (2f * m_Radius); } }

        /// <summary>The radius in the world: scaled by the largest axis of the object's scale.</summary>
        internal float WorldRadius
        {
            get
            {
                Vector3 s = transform.lossyScale;
                return m_Radius * MathF.Max(MathF.Abs(s.x), MathF.Max(MathF.Abs(s.y), MathF.Abs(s.z)));
            }
        }

        internal override Vector3[] Corners()
        {
            Vector3 c = WorldCenter; float r = WorldRadius;
            var corners = new Vector3[8];
            for (int i = 0; i < 8; i++) corners[i] = c + new Vector3((i & 1) == 0 ? -r : r, (i & 2) == 0 ? -r : r, (i & 4) == 0 ? -r : r);
            return corners;
        }

        internal override Vector3 ClosestPointTo(Vector3 point)
        {
            Vector3 c = WorldCenter, d = point - c;
            float r = WorldRadius, len = d.magnitude;
            return len <= r ? point : c + d * (r / len);
        }

        internal override bool Intersect(Vector3 origin, Vector3 direction, out float distance, out Vector3 normal)
        {
            distance = 0f; normal = Vector3.zero;
            Vector3 c = WorldCenter, oc = origin - c;
            float r = WorldRadius;
            float b = Vector3.Dot(oc, direction), cc = Vector3.Dot(oc, oc) - r * r;
            if (cc < 0f) return false;
            float disc = b * b - cc;
            if (disc < 0f) return false;
            float t = -b - MathF.Sqrt(disc);
            if (t < 0f) return false;
            distance = t;
            normal = (origin + direction * t - c).normalized;
            return true;
        }
    }
}
