// Stand-in for UnityEngine physics (Unity engine): Rigidbodies integrated simply each fixed step, Raycast against BoxColliders; contact messages come from the host.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    /// <summary>
    /// Unity also defines the combined members FreezePosition, FreezeRotation and FreezeAll; in
    /// this stub the single flags must be or-ed together.
    /// </summary>
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static Vector3 gravity = new Vector3(0f, -9.81f, 0f);

        static Physics()
        {
            StandIn.Host.WorldReset += () => { gravity = new Vector3(0f, -9.81f, 0f); };
        }

        // Called by the player loop after FixedUpdate, once per fixed step.
        public static void Simulate(float step)
        {
            // Only Rigidbodies are moved, so nothing collides and bodies pass through colliders,
            // whereas Unity's Physics.Simulate also resolves contacts and sends collision
            // messages.
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.Step(step);
            }
        }

        // The nearest BoxCollider (enabled, in layerMask) that the ray enters within maxDistance; a ray starting inside a box does not hit it, as in Unity.
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            Vector3 dir = direction.normalized;
            if (dir == Vector3.zero)
            {
                return false;
            }
            bool found = false;
            float best = maxDistance;
            foreach (BoxCollider box in Object.FindObjectsOfType<BoxCollider>())
            {
                if (!box.enabled || (layerMask & (1 << box.gameObject.layer)) == 0)
                {
                    continue;
                }
                Transform t = box.transform;
                Vector3 o = t.InverseTransformPoint(origin) - box.center;
                Vector3 d = t.InverseTransformPoint(origin + dir) - box.center - o;
                float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
                int axis = -1;
                bool miss = false;
                for (int i = 0; i < 3 && !miss; i++)
                {
                    float oi = Get(o, i), di = Get(d, i), half = Math.Abs(Get(box.size, i)) * 0.5f;
                    if (Math.Abs(di) < 1e-9f)
                    {
                        miss = oi < -half || oi > half;
                        continue;
                    }
                    float t1 = (-half - oi) / di, t2 = (half - oi) / di;
                    if (t1 > t2)
                    {
                        float swap = t1;
                        t1 = t2;
                        t2 = swap;
                    }
                    if (t1 > enter)
                    {
                        enter = t1;
                        axis = i;
                    }
                    exit = Math.Min(exit, t2);
                }
                if (miss || axis < 0 || enter > exit || enter < 0f || enter > best)
                {
                    continue;
                }
                float sign = -Math.Sign(Get(d, axis)) * Math.Sign(Get(t.lossyScale, axis));
                Vector3 localNormal = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
                best = enter;
                found = true;
                hitInfo.point = origin + dir * enter;
                hitInfo.normal = t.TransformDirection(localNormal);
                hitInfo.distance = enter;
                hitInfo.m_Collider = box;
            }
            return found;
        }

        static float Get(Vector3 v, int i)
        {
            return i == 0 ? v.x : i == 1 ? v.y : v.z;
        }
    }

    public class Rigidbody : Component
    {
        // PhysX's default limit on angular speed (rad/s)
        const float maxAngularVelocity = 7f;

        Vector3 m_Velocity, m_AngularVelocity;
        Vector3 m_Acceleration, m_DeltaVelocity, m_AngularAcceleration, m_DeltaAngularVelocity;

        public float mass = 1f;
        public float drag = 0f;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;

        public Vector3 velocity
        {
            get { return m_Velocity; }
            set { m_Velocity = value; }
        }

        public Vector3 angularVelocity
        {
            get { return m_AngularVelocity; }
            set { m_AngularVelocity = value; }
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            Accumulate(force, mode, ref m_Acceleration, ref m_DeltaVelocity);
        }

        // Without an inertia tensor, torque acts on angular velocity as force does on velocity (mass as the inertia).
        public void AddRelativeTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            Accumulate(transform.TransformDirection(torque), mode, ref m_AngularAcceleration, ref m_DeltaAngularVelocity);
        }

        public void AddRelativeTorque(float x, float y, float z, ForceMode mode = ForceMode.Force)
        {
            AddRelativeTorque(new Vector3(x, y, z), mode);
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            Accumulate(Vector3.Cross(position - transform.position, force), mode, ref m_AngularAcceleration, ref m_DeltaAngularVelocity);
        }

        // Linear falloff to zero at explosionRadius (0: no falloff); upwardsModifier lowers the explosion point, as in Unity.
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 toBody = transform.position - explosionPosition;
            float distance = toBody.magnitude;
            if (explosionRadius > 0f && distance > explosionRadius)
            {
                return;
            }
            float falloff = explosionRadius > 0f ? 1f - distance / explosionRadius : 1f;
            Vector3 dir = (toBody + new Vector3(0f, upwardsModifier, 0f)).normalized;
            AddForce(dir * (explosionForce * falloff), mode);
        }

        public void MoveRotation(Quaternion rot)
        {
            // The rotation is set at once in this stub, whereas Unity's MoveRotation applies it at
            // the next physics step.
            transform.rotation = rot;
        }

        void Accumulate(Vector3 value, ForceMode mode, ref Vector3 acceleration, ref Vector3 deltaVelocity)
        {
            switch (mode)
            {
                case ForceMode.Force: acceleration += value / mass; break;
                case ForceMode.Acceleration: acceleration += value; break;
                case ForceMode.Impulse: deltaVelocity += value / mass; break;
                case ForceMode.VelocityChange: deltaVelocity += value; break;
            }
        }

        internal void Step(float dt)
        {
            if (!isKinematic)
            {
                Vector3 v = m_Velocity + m_DeltaVelocity + (m_Acceleration + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
                Vector3 w = m_AngularVelocity + m_DeltaAngularVelocity + m_AngularAcceleration * dt;
                v = v * Mathf.Clamp01(1f - drag * dt);
                w = w * Mathf.Clamp01(1f - angularDrag * dt);
                // The cap is fixed at 7 rad/s here, whereas in Unity maxAngularVelocity is a
                // settable Rigidbody property with that default.
                if (w.magnitude > maxAngularVelocity)
                {
                    w = w.normalized * maxAngularVelocity;
                }
                m_Velocity = Freeze(v, RigidbodyConstraints.FreezePositionX);
                m_AngularVelocity = Freeze(w, RigidbodyConstraints.FreezeRotationX);
                transform.position += m_Velocity * dt;
                float speed = m_AngularVelocity.magnitude;
                if (speed > 0f)
                {
                    transform.rotation = Quaternion.AngleAxis(speed * dt * Mathf.Rad2Deg, m_AngularVelocity / speed) * transform.rotation;
                }
            }
            m_Acceleration = m_DeltaVelocity = m_AngularAcceleration = m_DeltaAngularVelocity = Vector3.zero;
        }

        // zeroes the world axes frozen by the X/Y/Z flags that start at firstFlag
        Vector3 Freeze(Vector3 v, RigidbodyConstraints firstFlag)
        {
            int f = (int)constraints / (int)firstFlag;
            return new Vector3((f & 1) != 0 ? 0f : v.x, (f & 2) != 0 ? 0f : v.y, (f & 4) != 0 ? 0f : v.z);
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>
    /// Raycast in this stub never hits a SphereCollider, which only keeps its center and radius,
    /// whereas Unity's raycasts hit every collider shape.
    /// </summary>
    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public struct RaycastHit
    {
        internal Collider m_Collider;

        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get { return m_Collider; } }
        public Transform transform { get { return m_Collider == null ? null : m_Collider.transform; } }
        public Rigidbody rigidbody { get { return m_Collider == null ? null : m_Collider.attachedRigidbody; } }
    }

    public struct ContactPoint
    {
        // for the host, which delivers collision messages
        public ContactPoint(Vector3 point, Vector3 normal, Collider thisCollider, Collider otherCollider)
        {
            this.point = point;
            this.normal = normal;
            this.thisCollider = thisCollider;
            this.otherCollider = otherCollider;
        }

        public Vector3 point { get; }
        public Vector3 normal { get; }
        public Collider thisCollider { get; }
        public Collider otherCollider { get; }
    }

    public class Collision
    {
        // for the host, which delivers collision messages: collider is the one hit (the other object's)
        public Collision(Collider collider, ContactPoint[] contacts = null, Vector3 impulse = default)
        {
            this.collider = collider;
            this.contacts = contacts ?? new ContactPoint[0];
            this.impulse = impulse;
        }

        public Collider collider { get; }
        public ContactPoint[] contacts { get; }
        public Vector3 impulse { get; }
        public Rigidbody rigidbody { get { return collider.attachedRigidbody; } }
        public Component other { get { return rigidbody != null ? rigidbody : collider; } }
        public Transform transform { get { return other.transform; } }
        public GameObject gameObject { get { return collider.gameObject; } }
    }
}
