// Stand-in for the Unity engine (not Unity's code): raycasts against the scene's colliders, and a plain physics step once a frame: bodies fall and fly, stop at what they hit, and trigger and collision messages are sent.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        static readonly bool[,] IgnoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (layer1 < 0 || layer1 > 31 || layer2 < 0 || layer2 > 31) throw new ArgumentException("Layer numbers must be between 0 and 31");
            IgnoredLayers[layer1, layer2] = IgnoredLayers[layer2, layer1] = ignore;
        }

        // ---- raycasts ----

        /// <summary>The nearest hit of the ray on the enabled colliders of active objects whose layer is in the mask (triggers too, as Unity's default); a collider that holds the ray's origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            bool found = false;
            foreach (RaycastHit hit in Hits(ray.origin, ray.direction, maxDistance, layerMask))
                if (!found || hit.distance < hitInfo.distance) { hitInfo = hit; found = true; }
            return found;
        }

        static IEnumerable<Collider> LiveColliders()
        {
            foreach (GameObject go in Runtime.SceneObjects())
                if (go.activeInHierarchy)
                    foreach (Collider c in go.GetComponents<Collider>())
                        if (c.Live) yield return c;
        }

        static IEnumerable<RaycastHit> Hits(Vector3 origin, Vector3 direction, float maxDistance, int layerMask)
        {
            if (direction == Vector3.zero) yield break;
            direction = direction.normalized;
            foreach (Collider c in LiveColliders().ToList())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (c.Intersect(origin, direction, out float distance, out Vector3 normal) && distance <= maxDistance)
                    yield return new RaycastHit { m_Point = origin + direction * distance, m_Normal = normal, m_Distance = distance, m_Collider = c };
            }
        }

        // ---- the physics step ----

        static int _steppedFrame = -1;
        static HashSet<(Collider, Collider)> _triggerPairs = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> _contactPairs = new HashSet<(Collider, Collider)>();

        /// <summary>Runs the step once a frame, from the first collider or body that the frame ticks.</summary>
        internal static void StepOncePerFrame()
        {
            // Runs the step at most once a frame, by the frame's deltaTime, whereas Unity steps by
            // the fixed timestep, zero or more times a frame, around the FixedUpdate calls.
            if (_steppedFrame == Time.frameCount) return;
            _steppedFrame = Time.frameCount;
            Step(Time.deltaTime);
        }

        internal static void ResetState()
        {
            _steppedFrame = -1;
            _triggerPairs.Clear();
            _contactPairs.Clear();
            Array.Clear(IgnoredLayers, 0, IgnoredLayers.Length);
            gravity = new Vector3(0f, -9.81f, 0f);
        }

        static bool Solid(Collider c) { return !c.isTrigger; }

        /// <summary>Each collider's body, found once a step.</summary>
        static Dictionary<Collider, Rigidbody> _bodies = new Dictionary<Collider, Rigidbody>();

        static Rigidbody BodyOf(Collider c) { return _bodies.TryGetValue(c, out Rigidbody r) ? r : c.AttachedBody; }

        static bool Interact(Collider a, Collider b)
        {
            if (a == b || a.gameObject == b.gameObject) return false;
            if (IgnoredLayers[a.gameObject.layer, b.gameObject.layer]) return false;
            Rigidbody ra = BodyOf(a), rb = BodyOf(b);
            return ra == null || ra != rb;
        }

        static (Collider, Collider) Pair(Collider a, Collider b) { return a.GetInstanceID() < b.GetInstanceID() ? (a, b) : (b, a); }

        static bool Dynamic(Rigidbody r) { return r != null && !r.isKinematic; }

        static void Step(float dt)
        {
            List<Collider> colliders = LiveColliders().ToList();
            _bodies = colliders.ToDictionary(c => c, c => c.AttachedBody);
            var touching = new HashSet<(Collider, Collider)>();

            // bodies move by their velocity; a body that would go into a solid collider it was clear of stops at the contact
            var bodies = Runtime.SceneObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody>()).ToList();
            foreach (Rigidbody body in bodies)
            {
                Vector3 velocity = body.Accelerate(dt);
                // A body with a HingeJoint is held still here with its velocity zeroed, whereas
                // Unity lets it swing about the hinge.
                if (body.GetComponent<HingeJoint>() != null) { body.velocity = Vector3.zero; continue; }
                if (body.isKinematic || velocity == Vector3.zero) continue;
                List<Collider> own = colliders.Where(c => BodyOf(c) == body && Solid(c)).ToList();
                // Colliders the body already overlaps are left out of the check, so it passes
                // through them, whereas Unity's solver would push overlapping bodies apart.
                var clearOf = colliders.Where(b => Solid(b) && own.All(a => Interact(a, b) && !Overlap(a, b))).ToList();
                Vector3 move = velocity * dt;
                float smallest = own.Count == 0 ? 1f : own.Min(c => { Vector3 s = c.bounds.size; return MathF.Max(1e-3f, MathF.Min(s.x, MathF.Min(s.y, s.z))); });
                int steps = Math.Clamp((int)MathF.Ceiling(move.magnitude / (smallest * 0.5f)), 1, 64);
                Transform t = body.transform;
                for (int i = 0; i < steps; i++)
                {
                    Vector3 before = t.position;
                    t.position = before + move / steps;
                    var hits = (from a in own from b in clearOf where Overlap(a, b) select Pair(a, b)).ToList();
                    if (hits.Count == 0) continue;
                    // close in on the contact, so that a body at rest keeps touching from frame to frame
                    Vector3 clear = before, blocked = t.position;
                    for (int k = 0; k < 12; k++)
                    {
                        t.position = (clear + blocked) * 0.5f;
                        if (own.Any(a => clearOf.Any(b => Overlap(a, b)))) blocked = t.position; else clear = t.position;
                    }
                    t.position = clear;
                    // A hit stops the whole motion: there is no sliding, bounce, friction,
                    // rotation or push on the other body, all of which Unity's solver applies.
                    body.velocity = Vector3.zero;
                    touching.UnionWith(hits);
                    break;
                }
            }

            // what overlaps now
            var triggers = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody ra = BodyOf(a), rb = BodyOf(b);
                    bool trigger = a.isTrigger || b.isTrigger;
                    if (trigger ? ra == null && rb == null : !Dynamic(ra) && !Dynamic(rb)) continue;
                    if (!Interact(a, b) || !Overlap(a, b)) continue;
                    (trigger ? triggers : touching).Add(Pair(a, b));
                }

            // messages: a pair whose collider went away (destroyed, disabled, inactive) ends silently, as in Unity
            Func<(Collider, Collider), bool> gone = p => !p.Item1.Live || !p.Item2.Live;
            foreach (var p in triggers) SendBoth(p, _triggerPairs.Contains(p) ? "OnTriggerStay" : "OnTriggerEnter", null);
            foreach (var p in _triggerPairs.Where(p => !triggers.Contains(p) && !gone(p)).ToList()) SendBoth(p, "OnTriggerExit", null);
            foreach (var p in touching) SendBoth(p, _contactPairs.Contains(p) ? "OnCollisionStay" : "OnCollisionEnter", Collide);
            foreach (var p in _contactPairs.Where(p => !touching.Contains(p) && !gone(p)).ToList()) SendBoth(p, "OnCollisionExit", Collide);
            _triggerPairs = triggers;
            _contactPairs = touching;
        }

        static Collision Collide(Collider self, Collider other)
        {
            // Only the other collider and one contact point are filled in, whereas Unity also
            // reports the contact normals, the impulse and the relative velocity.
            return new Collision { m_Collider = other, m_Contacts = new[] { new ContactPoint { m_Point = other.ClosestPointTo(self.WorldCenter) } } };
        }

        /// <summary>Sends the message to the scripts of each collider's object and of its body's object (disabled scripts too, as Unity does).</summary>
        static void SendBoth((Collider, Collider) pair, string message, Func<Collider, Collider, Collision> collision)
        {
            Send(pair.Item1, pair.Item2, message, collision);
            Send(pair.Item2, pair.Item1, message, collision);
        }

        static void Send(Collider self, Collider other, string message, Func<Collider, Collider, Collision> collision)
        {
            if (self._destroyed || other._destroyed) return;
            object arg = collision == null ? other : collision(self, other);
            var targets = new List<GameObject> { self.gameObject };
            Rigidbody body = self.AttachedBody;
            if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
            foreach (GameObject go in targets)
                foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
                    if (!mb._destroyed) Runtime.CallMessage(mb, message, arg);
        }

        // ---- overlap of two shapes ----

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider sa) return SphereTouches(sa, b);
            if (b is SphereCollider sb) return SphereTouches(sb, a);
            return BoxesOverlap(a.Corners(), b.Corners());
        }

        static bool SphereTouches(SphereCollider s, Collider other)
        {
            Vector3 c = s.WorldCenter;
            if (other is SphereCollider o) return (o.WorldCenter - c).magnitude <= s.WorldRadius + o.WorldRadius;
            return (other.ClosestPointTo(c) - c).magnitude <= s.WorldRadius;
        }

        /// <summary>Separating axis test of two boxes given by their 8 corners (corner i has x, y, z bits 1, 2, 4).</summary>
        static bool BoxesOverlap(Vector3[] a, Vector3[] b)
        {
            Vector3[] ea = { a[1] - a[0], a[2] - a[0], a[4] - a[0] }, eb = { b[1] - b[0], b[2] - b[0], b[4] - b[0] };
            var axes = new List<Vector3>();
            axes.AddRange(ea);
            axes.AddRange(eb);
            foreach (Vector3 u in ea) foreach (Vector3 v in eb) axes.Add(Vector3.Cross(u, v));
            foreach (Vector3 axis in axes)
            {
                if (Vector3.Dot(axis, axis) < 1e-12f) continue;
                float minA = a.Min(p => Vector3.Dot(p, axis)), maxA = a.Max(p => Vector3.Dot(p, axis));
                float minB = b.Min(p => Vector3.Dot(p, axis)), maxB = b.Max(p => Vector3.Dot(p, axis));
                if (maxA < minB || maxB < minA) return false;
            }
            return true;
        }
    }
}
