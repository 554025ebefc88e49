// Stand-in for the Unity engine: box colliders, rigid bodies, trigger and collision messages, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    /// <summary>A box: center and size in local space, scaled by the object's scale.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The Rigidbody on this object or its nearest parent.</summary>
        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t; t = t.parent)
                {
                    if (t.rigidbody) return t.rigidbody;
                }
                return null;
            }
        }

        internal Vector3 half { get { return Vector3.Scale(size, transform.localScale) / 2; } }
        internal Vector3 worldCenter { get { return transform.position + transform.rotation * Vector3.Scale(center, transform.localScale); } }

        /// <summary>The world box around the turned box.</summary>
        internal void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 extents = Vector3.zero;
            for (int j = 0; j < 3; j++)
            {
                Vector3 axis = Vector3.zero;
                axis[j] = half[j];
                axis = transform.rotation * axis;
                extents += new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
            }
            min = worldCenter - extents;
            max = worldCenter + extents;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        float Scale(ForceMode mode) { return (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime) / mass; }

        /// <summary>
        /// Velocity changes at once here, with Force mode scaled by one fixed step over mass; Unity
        /// adds forces to the body during its next physics step.
        /// </summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += force * Scale(mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(rotation * force, mode); }
        /// <summary>
        /// Torque here is divided by mass alone; Unity divides it by the body's inertia tensor, so
        /// spin rates differ.
        /// </summary>
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { angularVelocity += rotation * torque * Scale(mode); }

        public void AddForceAtPosition(Vector3 force, Vector3 at, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            angularVelocity += Vector3.Cross(at - position, force) * Scale(mode);
        }

        /// <summary>Pushes away from the explosion, less with distance, nothing beyond the radius; the
        /// push comes from upwardsModifier below the explosion, so it lifts.</summary>
        public void AddExplosionForce(float force, Vector3 at, float radius, float upwardsModifier, ForceMode mode = ForceMode.Force)
        {
            float distance = Vector3.Distance(position, at);
            if (distance > radius) return;
            AddForce((position - (at - Vector3.up * upwardsModifier)).normalized * force * (1 - distance / radius), mode);
        }
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        public Rigidbody rigidbody { get { return collider ? collider.attachedRigidbody : null; } }
        public Transform transform { get { return rigidbody ? rigidbody.transform : collider ? collider.transform : null; } }
    }

    public static class Physics
    {
        static readonly Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();
        static HashSet<(Collider, Collider)> triggers = new HashSet<(Collider, Collider)>();

        internal static void Clear()
        {
            contacts.Clear();
            triggers.Clear();
        }

        static List<Collider> Colliders()
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Collider>()).Where(c => c.enabled).ToList();
        }

        /// <summary>The nearest solid box on a layer of the mask; a box that holds the origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hit = default(RaycastHit);
            // The default mask here takes every layer and triggers are always skipped; Unity's
            // default mask leaves out the Ignore Raycast layer, and its queries hit triggers by
            // default.
            foreach (Collider box in Colliders().Where(c => !c.isTrigger && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                Quaternion inverse = Quaternion.Inverse(box.transform.rotation);
                Vector3 origin = inverse * (ray.origin - box.worldCenter);
                Vector3 direction = inverse * ray.direction;
                Vector3 half = box.half;
                float near = float.NegativeInfinity, far = float.PositiveInfinity;
                int axis = 0;
                bool inside = true;
                for (int i = 0; i < 3; i++)
                {
                    bool outside = Math.Abs(origin[i]) > half[i];
                    inside &= !outside;
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        if (outside) near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (-half[i] - origin[i]) / direction[i], t2 = (half[i] - origin[i]) / direction[i];
                    if (Math.Min(t1, t2) > near)
                    {
                        near = Math.Min(t1, t2);
                        axis = i;
                    }
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (inside || near > far || near < 0 || near > maxDistance || (hit.collider && near >= hit.distance)) continue;
                Vector3 normal = Vector3.zero;
                normal[axis] = direction[axis] > 0 ? -1 : 1;
                hit = new RaycastHit { point = ray.GetPoint(near), normal = box.transform.rotation * normal, distance = near, collider = box };
            }
            return hit.collider;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().Where(c =>
            {
                Vector3 min, max;
                c.Bounds(out min, out max);
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        /// <summary>How far a and b overlap on each axis, or null when they don't.</summary>
        static Vector3? Overlap(Collider a, Collider b, out Vector3 side)
        {
            // Boxes are compared by their world-aligned bounds, so turned boxes touch sooner here
            // than their true shapes do in Unity.
            Vector3 aMin, aMax, bMin, bMax, depth = Vector3.zero;
            a.Bounds(out aMin, out aMax);
            b.Bounds(out bMin, out bMax);
            side = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float below = aMax[i] - bMin[i], above = bMax[i] - aMin[i];
                if (below <= 0 || above <= 0) return null;
                depth[i] = Math.Min(below, above);
                side[i] = below < above ? -1 : 1;
            }
            return depth;
        }

        /// <summary>One physics step: bodies move, then collide, then triggers are told.</summary>
        internal static void Step()
        {
            float dt = Time.fixedDeltaTime;
            List<Collider> all = Colliders();
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            foreach (Rigidbody body in Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.GetComponents<Rigidbody>()).ToList())
            {
                if (body.isKinematic) continue;
                if (body.useGravity) body.velocity += gravity * dt;
                body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
                body.angularVelocity *= Mathf.Clamp01(1 - body.angularDrag * dt);
                body.position += body.velocity * dt;
                float angle = body.angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                if (angle > 0) body.rotation = Quaternion.AngleAxis(angle, body.angularVelocity) * body.rotation;

                foreach (Collider own in all.Where(c => !c.isTrigger && c.attachedRigidbody == body))
                {
                    foreach (Collider other in all.Where(c => !c.isTrigger && c.attachedRigidbody != body))
                    {
                        Vector3 side;
                        Vector3? depth = Overlap(own, other, out side);
                        if (depth == null) continue;
                        if (!contacts.Contains((own, other)))
                        {
                            Vector3 relative = body.velocity - (other.attachedRigidbody ? other.attachedRigidbody.velocity : Vector3.zero);
                            // Only OnCollisionEnter is sent here; Unity also sends OnCollisionStay
                            // and OnCollisionExit, and it resolves contacts with bounce and
                            // friction instead of this push along one axis.
                            own.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = relative, collider = other }, SendMessageOptions.DontRequireReceiver);
                            other.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = -relative, collider = own }, SendMessageOptions.DontRequireReceiver);
                        }
                        touching.Add((own, other));
                        // Out along the axis of least overlap, losing the velocity along it.
                        Vector3 d = depth.Value;
                        int axis = d.x <= d.y && d.x <= d.z ? 0 : d.y <= d.z ? 1 : 2;
                        Vector3 push = Vector3.zero, v = body.velocity;
                        push[axis] = d[axis] * side[axis];
                        v[axis] = 0;
                        body.position += push;
                        body.velocity = v;
                    }
                }
            }
            contacts = touching;

            HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider a = all[i], b = all[j];
                    Vector3 side;
                    // Trigger messages pass between any trigger and any other collider here; Unity
                    // sends them only when at least one of the two has a Rigidbody.
                    if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || Overlap(a, b, out side) == null) continue;
                    inside.Add((a, b));
                    Tell(a, b, triggers.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
                }
            }
            foreach ((Collider, Collider) pair in triggers.Where(p => !inside.Contains(p) && p.Item1 && p.Item2))
            {
                Tell(pair.Item1, pair.Item2, "OnTriggerExit");
            }
            triggers = inside;
        }

        static void Tell(Collider a, Collider b, string message)
        {
            a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
