// Stand-in for Unity's physics with spheres and boxes: raycasts, overlap tests, trigger and
// collision messages, and rigidbodies that move by their velocity and rest on solid spheres.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;
        public Vector3 center;

        internal Vector3 WorldCenter => transform.position + transform.rotation * center;

        /// <summary>Distance along the ray to where it enters, and the normal there.</summary>
        internal abstract bool Cast(Ray ray, out float distance, out Vector3 normal);

        /// <summary>The point of this collider nearest to p.</summary>
        internal abstract Vector3 Closest(Vector3 p);
    }

    public sealed class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - radius * radius);
            distance = -b - MathF.Sqrt(Math.Max(disc, 0f));
            normal = (ray.GetPoint(distance) - WorldCenter).normalized;
            // A ray that starts inside the sphere does not hit it.
            return disc >= 0f && distance >= 0f;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Vector3 d = p - WorldCenter;
            return d.magnitude <= radius ? p : WorldCenter + d.normalized * radius;
        }
    }

    public sealed class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Cast(Ray ray, out float distance, out Vector3 normal)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 o = inverse * (ray.origin - WorldCenter), d = inverse * ray.direction;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            for (int axis = 0; axis < 3; axis++)
            {
                float oa = Get(o, axis), da = Get(d, axis), h = Get(size, axis) / 2f;
                if (MathF.Abs(da) < 1e-8f)
                {
                    if (MathF.Abs(oa) > h) { distance = 0f; return false; }
                    continue;
                }
                float t1 = (-h - oa) / da, t2 = (h - oa) / da;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > near)
                {
                    near = t1;
                    normal = transform.rotation * Set(Vector3.zero, axis, da > 0 ? -1f : 1f);
                }
                far = Math.Min(far, t2);
            }
            distance = near;
            return near <= far && near >= 0f;
        }

        internal override Vector3 Closest(Vector3 p)
        {
            Quaternion inverse = Quaternion.Inverse(transform.rotation);
            Vector3 local = inverse * (p - WorldCenter);
            for (int axis = 0; axis < 3; axis++)
                local = Set(local, axis, Math.Clamp(Get(local, axis), -Get(size, axis) / 2f, Get(size, axis) / 2f));
            return WorldCenter + transform.rotation * local;
        }

        internal Vector3[] Axes => new[] { transform.right, transform.up, transform.forward };

        /// <summary>Half the box's extent along a world direction.</summary>
        internal float Extent(Vector3 axis) => Axes.Select((a, i) => MathF.Abs(Vector3.Dot(a, axis)) * Get(size, i) / 2f).Sum();

        internal static float Get(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        static Vector3 Set(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }
    }

    public enum RigidbodyConstraints { None = 0, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126 }

    public sealed class Rigidbody : Component
    {
        public float mass = 1f;
        /// <summary>
        /// In this stub, Step reads neither useGravity nor constraints. A body falls only by the
        /// velocity it is given, and a frozen body still moves. Unity applies gravity and honours
        /// the constraints.
        /// </summary>
        public bool useGravity = true;
        public RigidbodyConstraints constraints;
        public Vector3 velocity;

        public Vector3 position { get => transform.position; set => transform.position = value; }

        /// <summary>A continuous force over one physics step: it changes the velocity.</summary>
        public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;

        /// <summary>
        /// This moves the body at once, while Unity's MovePosition moves it during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
        /// <summary>
        /// On a miss the collider is null, so this throws, where Unity's hit gives a null
        /// transform. Unity also gives the Rigidbody's transform when the hit collider has one.
        /// </summary>
        public Transform transform => collider.transform;
    }

    public sealed class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct LayerMask
    {
        /// <summary>Layer names by number, filled by the host.</summary>
        public static readonly string[] names = new string[32];

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        public static int NameToLayer(string name) => Array.IndexOf(names, name);

        public static LayerMask GetMask(params string[] layerNames) =>
            layerNames.Select(NameToLayer).Where(i => i >= 0).Aggregate(0, (mask, i) => mask | 1 << i);
    }

    public static class Physics
    {
        /// <summary>Every layer but Ignore Raycast (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() =>
            Engine.Active().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.Alive).ToList();

        public static bool Raycast(Ray ray) => Raycast(ray, out _, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) =>
            Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        /// <summary>The nearest hit within maxDistance on the layers of the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = Mathf.Infinity };
            foreach (Collider c in Colliders())
            {
                if ((layerMask & 1 << c.gameObject.layer) == 0) continue;
                if (c.Cast(ray, out float d, out Vector3 n) && d <= maxDistance && d < hitInfo.distance)
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
            }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => (c.Closest(position) - position).magnitude <= radius).ToArray();

        static bool Overlap(Collider a, Collider b)
        {
            if (a is BoxCollider x && b is BoxCollider y)
            {
                // Separating axes: the faces of both boxes and the cross products of their edges.
                Vector3 between = y.WorldCenter - x.WorldCenter;
                var axes = x.Axes.Concat(y.Axes).Concat(x.Axes.SelectMany(p => y.Axes.Select(q => Vector3.Cross(p, q))));
                return axes.Where(axis => axis.sqrMagnitude > 1e-6f).Select(axis => axis.normalized)
                    .All(axis => MathF.Abs(Vector3.Dot(between, axis)) < x.Extent(axis) + y.Extent(axis));
            }
            if (b is SphereCollider) (a, b) = (b, a);
            if (a is SphereCollider s)
                return (b.Closest(s.WorldCenter) - s.WorldCenter).magnitude < s.radius;
            return false;
        }

        /// <summary>
        /// One physics step: bodies move by their velocity, a body's sphere that meets a solid
        /// sphere from outside rests on it, then enter and exit messages for the changed contacts.
        /// </summary>
        internal static void Step()
        {
            List<Collider> colliders = Colliders();
            foreach (Rigidbody body in Engine.Active().SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
            {
                body.position += body.velocity * Time.fixedDeltaTime;
                SphereCollider own = body.GetComponent<SphereCollider>();
                if (own == null || own.isTrigger) continue;
                foreach (SphereCollider ground in colliders.OfType<SphereCollider>().Where(c => !c.isTrigger && c.gameObject != body.gameObject))
                {
                    Vector3 away = own.WorldCenter - ground.WorldCenter;
                    float rest = ground.radius + own.radius;
                    // Here only a body's sphere resting on a solid sphere is pushed out, while
                    // Unity resolves contact between any two solid colliders.
                    if (away.magnitude > ground.radius && away.magnitude < rest)
                    {
                        body.position += away.normalized * (rest - away.magnitude);
                        body.velocity = Vector3.zero;
                    }
                }
            }

            // Pairs here overlap and get messages without any Rigidbody, whereas Unity sends
            // trigger and collision messages only when at least one of the two has a Rigidbody.
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                    if (colliders[i].gameObject != colliders[j].gameObject && Overlap(colliders[i], colliders[j]))
                        now.Add((colliders[i], colliders[j]));

            foreach (var (a, b) in now.Where(p => !contacts.Contains(p)).ToList())
            {
                if (a.isTrigger || b.isTrigger) { Message(a, "OnTriggerEnter", b); Message(b, "OnTriggerEnter", a); }
                else { Message(a, "OnCollisionEnter", new Collision { collider = b }); Message(b, "OnCollisionEnter", new Collision { collider = a }); }
            }
            // Here only trigger pairs get an exit. Unity also sends OnCollisionExit, and
            // OnTriggerStay and OnCollisionStay while contact lasts, none of which this stub
            // sends.
            foreach (var (a, b) in contacts.Where(p => !now.Contains(p) && (p.Item1.isTrigger || p.Item2.isTrigger)).ToList())
            {
                // As in Unity, a destroyed collider sends no exit.
                if (!a.Alive || !b.Alive) continue;
                Message(a, "OnTriggerExit", b);
                Message(b, "OnTriggerExit", a);
            }
            contacts = now;
        }

        static void Message(Collider to, string message, object argument)
        {
            if (!to.Alive) return;
            foreach (MonoBehaviour m in to.gameObject.components.OfType<MonoBehaviour>().ToList())
                Engine.Send(m, message, argument);
        }

        internal static void Reset() => contacts.Clear();
    }
}
