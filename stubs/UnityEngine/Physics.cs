// Stand-in for the Unity engine: plain physics. Colliders are axis-aligned boxes (rotation is
// ignored); bodies fall under gravity, rest on what they fall onto or end a step a little inside,
// and friction stops them there; triggers send their messages; rays hit the nearest box.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity also defines FreezeRotationX, FreezeRotationY, FreezeRotationZ, FreezePosition and
    /// FreezeAll in this enum. This stub has only these members, and only its three position flags
    /// are ever read.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotation = 112
    }

    public enum QueryTriggerInteraction
    {
        UseGlobal, Ignore, Collide
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1;
        public RigidbodyConstraints constraints;

        /// <summary>A force for one fixed step, away from the point, falling off to 0 at the radius; none on a kinematic body.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            var away = transform.position - explosionPosition;
            if (!isKinematic && away.magnitude < explosionRadius)
            {
                velocity += away.normalized * explosionForce * (1 - away.magnitude / explosionRadius) / mass * Time.fixedDeltaTime;
            }
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        internal virtual Vector3 Size { get { return Vector3.zero; } }

        internal void Box(out Vector3 min, out Vector3 max)
        {
            var scale = transform.lossyScale;
            var middle = transform.position + Vector3.Scale(center, scale);
            var half = Vector3.Scale(Size, scale) / 2;
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            min = middle - half;
            max = middle + half;
        }

        internal bool Live { get { return !destroyed && enabled && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size { get { return size; } }
    }

    public class CapsuleCollider : Collider
    {
        public float radius = 0.5f;
        public float height = 2;
        public int direction = 1;

        internal override Vector3 Size
        {
            get
            {
                var size = Vector3.one * radius * 2;
                float length = Math.Max(height, radius * 2);
                if (direction == 0) size.x = length;
                else if (direction == 1) size.y = length;
                else size.z = length;
                return size;
            }
        }
    }

    public class CharacterJoint : Component
    {
    }

    public struct Ray
    {
        public Vector3 origin;
        Vector3 directionValue;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            directionValue = direction.normalized;
        }

        public Vector3 direction
        {
            get { return directionValue; }
            set { directionValue = value.normalized; }
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Vector3 normal;
        public float distance;
        public Collider collider;
    }

    public struct LayerMask
    {
        internal static string[] names;
        int mask;

        static LayerMask()
        {
            Reset();
        }

        internal static void Reset()
        {
            names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
        }

        public static implicit operator int(LayerMask m) { return m.mask; }
        public static implicit operator LayerMask(int m) { return new LayerMask { mask = m }; }

        public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
    }

    public static class Physics
    {
        public static Vector3 gravity;
        static HashSet<Tuple<Collider, Collider>> touching;

        static Physics()
        {
            Reset();
        }

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching = new HashSet<Tuple<Collider, Collider>>();
        }

        static bool Overlap(Collider a, Collider b)
        {
            Vector3 minA, maxA, minB, maxB;
            a.Box(out minA, out maxA);
            b.Box(out minB, out maxB);
            return minA.x < maxB.x && minB.x < maxA.x && minA.y < maxB.y && minB.y < maxA.y && minA.z < maxB.z && minB.z < maxA.z;
        }

        internal static void Step(float dt)
        {
            var colliders = Engine.components.OfType<Collider>().Where(c => c.Live).ToArray();
            // Parents first: each body then moves by its own velocity in world space, whatever its parent body did.
            var bodies = Engine.components.OfType<Rigidbody>().Where(b => !b.destroyed && !b.isKinematic && b.gameObject.activeInHierarchy).OrderBy(b => Depth(b.transform)).ToArray();
            var starts = bodies.Select(b => b.transform.position).ToArray();
            for (int i = 0; i < bodies.Length; i++)
            {
                var rb = bodies[i];
                if (rb.useGravity)
                {
                    rb.velocity += gravity * dt;
                }
                var move = rb.velocity * dt;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionX) != 0) move.x = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionY) != 0) move.y = 0;
                if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) move.z = 0;
                rb.transform.position = starts[i] + move;
                Rest(rb, move.y, dt, colliders);
            }

            // Trigger pairs: a trigger and another collider, a body on at least one side, not the same body.
            var now = new HashSet<Tuple<Collider, Collider>>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = 0; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (i == j || !a.isTrigger || b.isTrigger && j < i)
                    {
                        continue;
                    }
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra != null || rb != null) && ra != rb && Overlap(a, b))
                    {
                        now.Add(Tuple.Create(a, b));
                    }
                }
            }
            // Only enter and exit messages are sent. Unity also sends OnTriggerStay on every step
            // while a pair keeps overlapping, and collision messages for solid contacts, and this
            // stub sends neither.
            foreach (var pair in now.Where(p => !touching.Contains(p)).ToArray())
            {
                Tell(pair, "OnTriggerEnter");
            }
            foreach (var pair in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToArray())
            {
                Tell(pair, "OnTriggerExit");
            }
            touching = now;
        }

        /// <summary>
        /// Messages reach only the scripts on the two colliders' own objects. Unity also sends them
        /// to the attached Rigidbody's object when that is a different object.
        /// </summary>
        static void Tell(Tuple<Collider, Collider> pair, string message)
        {
            foreach (var mb in pair.Item1.GetComponents<MonoBehaviour>())
            {
                Engine.Send(mb, message, pair.Item2);
            }
            foreach (var mb in pair.Item2.GetComponents<MonoBehaviour>())
            {
                Engine.Send(mb, message, pair.Item1);
            }
        }

        static int Depth(Transform t)
        {
            return t.parent == null ? 0 : Depth(t.parent) + 1;
        }

        /// <summary>
        /// A body that falls into a solid collider from above, or ends a step inside it by less below its
        /// top than across it, rests on its top; friction (the default material's 0.6) slows its sliding there.
        /// </summary>
        static void Rest(Rigidbody rb, float moveY, float dt, Collider[] colliders)
        {
            bool resting = false;
            foreach (var own in colliders.Where(c => !c.isTrigger && c.attachedRigidbody == rb))
            {
                foreach (var other in colliders.Where(c => !c.isTrigger && c.attachedRigidbody != rb))
                {
                    Vector3 ownMin, ownMax, otherMin, otherMax;
                    own.Box(out ownMin, out ownMax);
                    other.Box(out otherMin, out otherMax);
                    float up = otherMax.y - ownMin.y;
                    float across = Math.Min(Math.Min(ownMax.x, otherMax.x) - Math.Max(ownMin.x, otherMin.x), Math.Min(ownMax.z, otherMax.z) - Math.Max(ownMin.z, otherMin.z));
                    if (moveY <= 0 && (up + moveY <= 0.01f || up <= across) && Overlap(own, other))
                    {
                        rb.transform.position += Vector3.up * up;
                        rb.velocity.y = 0;
                        resting = true;
                    }
                }
            }
            if (resting)
            {
                var slide = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                rb.velocity -= slide.normalized * Math.Min(slide.magnitude, 0.6f * gravity.magnitude * dt);
            }
        }

        /// <summary>
        /// UseGlobal acts here exactly like Collide. Unity reads it from
        /// Physics.queriesHitTriggers, which this stub lacks, though that setting's default also
        /// hits triggers.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var c in Engine.components.OfType<Collider>().Where(c => c.Live && (layerMask & 1 << c.gameObject.layer) != 0))
            {
                if (c.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
                {
                    continue;
                }
                Vector3 min, max, normal;
                c.Box(out min, out max);
                float distance;
                if (Enter(ray, min, max, out distance, out normal) && distance <= maxDistance && distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, normal = normal, distance = distance, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        /// <summary>The same test along the capsule's middle.</summary>
        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            // The radius is ignored, so only what lies on the middle line is hit. Unity sweeps the
            // whole capsule and also hits what its width passes over.
            return Raycast(new Ray((point1 + point2) / 2, direction), out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        /// <summary>Where a ray from outside enters a box (slab test), and the face's normal.</summary>
        static bool Enter(Ray ray, Vector3 min, Vector3 max, out float distance, out Vector3 normal)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            normal = Vector3.zero;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < lo[axis] || o[axis] > hi[axis])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[axis] - o[axis]) / d[axis], t2 = (hi[axis] - o[axis]) / d[axis];
                if (Math.Min(t1, t2) > near)
                {
                    near = Math.Min(t1, t2);
                    var n = new float[3];
                    n[axis] = d[axis] > 0 ? -1 : 1;
                    normal = new Vector3(n[0], n[1], n[2]);
                }
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near >= 0 && near <= far;
        }
    }
}
