// Stands in for Unity's physics: colliders as boxes along the world's axes, rays against them, and bodies that fall and stop.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    /// <summary>
    /// Only Impulse here, of the four force modes Unity has.
    /// </summary>
    public enum ForceMode { Impulse }

    public abstract class Collider : Component {
        public bool enabled = true;
        public bool isTrigger;

        internal abstract Vector3 LocalCenter { get; }
        internal abstract Vector3 LocalSize { get; }

        // The world box: it follows its object's position, scale and quarter turns.
        internal void Bounds(out Vector3 min, out Vector3 max) {
            Vector3 scale = transform.localScale, center = LocalCenter, size = LocalSize;
            Quaternion rotation = transform.rotation;
            Vector3 middle = transform.position + rotation * new Vector3(center.x * scale.x, center.y * scale.y, center.z * scale.z);
            Vector3 half = Abs(rotation * new Vector3(size.x * scale.x / 2, 0, 0))
                + Abs(rotation * new Vector3(0, size.y * scale.y / 2, 0))
                + Abs(rotation * new Vector3(0, 0, size.z * scale.z / 2));
            min = middle - half;
            max = middle + half;
        }

        static Vector3 Abs(Vector3 v) {
            return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z));
        }
    }

    public class BoxCollider : Collider {
        public Vector3 center;
        public Vector3 size = new Vector3(1, 1, 1);
        internal override Vector3 LocalCenter { get { return center; } }
        internal override Vector3 LocalSize { get { return size; } }
    }

    // Taken as its bounding box.
    public class CapsuleCollider : Collider {
        public float radius = 0.5f;
        public float height = 2f;
        internal override Vector3 LocalCenter { get { return Vector3.zero; } }
        internal override Vector3 LocalSize { get { return new Vector3(radius * 2, height, radius * 2); } }
    }

    public struct RaycastHit {
        public Collider collider;
        public Transform transform { get { return collider.transform; } }
    }

    public class Rigidbody : Component {
        public bool isKinematic;
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        internal readonly HashSet<Collider> triggers = new HashSet<Collider>();

        /// <summary>
        /// Position and mode are ignored: the force always goes straight into velocity as an
        /// impulse, and it gives no spin. In Unity a force at an off-centre point also turns the
        /// body.
        /// </summary>
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode) {
            velocity += force / mass;
        }
    }

    public static class Physics {
        const float Gravity = -9.81f;
        const float Skin = 0.0001f;

        public static bool Raycast(Ray ray, float maxDistance) {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance);
        }

        // The nearest enabled collider, triggers too, that the ray enters within maxDistance; a ray that starts inside a box does not hit it.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) {
            hitInfo = new RaycastHit();
            float nearest = float.PositiveInfinity;
            foreach (Collider collider in Colliders()) {
                Vector3 min, max;
                collider.Bounds(out min, out max);
                float enter = 0f, exit = float.PositiveInfinity;
                if (!Slab(ray.origin.x, ray.direction.x, min.x, max.x, ref enter, ref exit)
                    || !Slab(ray.origin.y, ray.direction.y, min.y, max.y, ref enter, ref exit)
                    || !Slab(ray.origin.z, ray.direction.z, min.z, max.z, ref enter, ref exit)) {
                    continue;
                }
                bool inside = Inside(ray.origin, min, max);
                if (!inside && enter <= exit && enter <= maxDistance && enter < nearest) {
                    nearest = enter;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float origin, float direction, float min, float max, ref float enter, ref float exit) {
            if (direction == 0) return origin >= min && origin <= max;
            float a = (min - origin) / direction, b = (max - origin) / direction;
            enter = Math.Max(enter, Math.Min(a, b));
            exit = Math.Min(exit, Math.Max(a, b));
            return true;
        }

        static bool Inside(Vector3 point, Vector3 min, Vector3 max) {
            return point.x > min.x && point.x < max.x && point.y > min.y && point.y < max.y && point.z > min.z && point.z < max.z;
        }

        static bool Overlap(Collider a, Collider b) {
            Vector3 minA, maxA, minB, maxB;
            a.Bounds(out minA, out maxA);
            b.Bounds(out minB, out maxB);
            return minA.x < maxB.x - Skin && minB.x < maxA.x - Skin
                && minA.y < maxB.y - Skin && minB.y < maxA.y - Skin
                && minA.z < maxB.z - Skin && minB.z < maxA.z - Skin;
        }

        static IEnumerable<Collider> Colliders() {
            foreach (GameObject o in PlayerLoop.objects.ToArray()) {
                foreach (Component c in o.components) {
                    if (c is Collider collider && collider.enabled) yield return collider;
                }
            }
        }

        // A body that is not kinematic and whose collider is enabled falls at its velocity; where it comes to overlap
        // a solid collider it goes back and stops, and a trigger it newly overlaps gets OnTriggerEnter on its components.
        internal static void Step(float deltaTime) {
            foreach (GameObject o in PlayerLoop.objects.ToArray()) {
                Rigidbody body = o.GetComponent<Rigidbody>();
                Collider own = o.GetComponent<Collider>();
                // A kinematic body is skipped entirely here, so it never meets a trigger, while in
                // Unity a kinematic Rigidbody still gets trigger events.
                if (body == null || body.isKinematic || own == null || !own.enabled) continue;

                Vector3 from = o.transform.position;
                body.velocity += Vector3.up * (Gravity * deltaTime);
                o.transform.position = from + body.velocity * deltaTime;
                foreach (Collider other in Colliders()) {
                    if (other != own && !other.isTrigger && Overlap(own, other)) {
                        o.transform.position = from;
                        body.velocity = Vector3.zero;
                        // angularVelocity is only stored and cleared in this stub and never turns
                        // a body, as Unity's does.
                        body.angularVelocity = Vector3.zero;
                        break;
                    }
                }
                foreach (Collider other in Colliders()) {
                    if (other == own || !other.isTrigger) continue;
                    if (!Overlap(own, other)) {
                        // Leaving a trigger only forgets it here; no OnTriggerExit is sent, which
                        // Unity would send.
                        body.triggers.Remove(other);
                    } else if (body.triggers.Add(other)) {
                        // Only the moving body's object is told here, while Unity also sends
                        // OnTriggerEnter to the trigger's object.
                        PlayerLoop.Send(o, "OnTriggerEnter", other);
                    }
                }
            }
        }
    }
}
