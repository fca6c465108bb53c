// Stand-in for UnityEngine's physics (engine): raycasts meet colliders' bounds and the flat terrain, a character controller
// stops on the terrain; bodies hold their values, and nothing else is simulated.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        /// <summary>The nearest enabled collider on a live active object that the ray meets within maxDistance: a
        /// collider is its bounds, a TerrainCollider its terrain's flat surface; as in the engine, a collider whose
        /// bounds hold the ray's origin is not hit.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (Collider c in Engine.LiveComponents(typeof(Collider)))
            {
                float d;
                if (!c.enabled) continue;
                if (c is TerrainCollider) d = (c.transform.position.y - ray.origin.y) / ray.direction.y;
                else if (c.bounds.Contains(ray.origin) || !Enters(c.bounds, ray, out d)) continue;
                if (d >= 0f && d <= maxDistance && (hitInfo.collider == null || d < hitInfo.distance))
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, distance = d, collider = c };
            }
            return hitInfo.collider != null;
        }

        /// <summary>Where the ray enters the box, by the slab test.</summary>
        static bool Enters(Bounds b, Ray ray, out float near)
        {
            near = 0f;
            float far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float t1 = (b.min[i] - ray.origin[i]) / ray.direction[i], t2 = (b.max[i] - ray.origin[i]) / ray.direction[i];
                near = Mathf.Max(near, Mathf.Min(t1, t2));
                far = Mathf.Min(far, Mathf.Max(t1, t2));
            }
            return near <= far;
        }
    }

    public class PhysicMaterial : Object { }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>A unit cube at the transform, scaled by it.</summary>
        public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
    }

    public class BoxCollider : Collider { }

    public class TerrainCollider : Collider { }

    public class WheelCollider : Collider { }

    public class CharacterController : Collider
    {
        public bool isGrounded { get; private set; }

        /// <summary>Moves the transform by motion; a downward move stops on the active terrain's flat surface, and
        /// grounds the controller there (no other collisions).</summary>
        public void Move(Vector3 motion)
        {
            var p = transform.position + motion;
            var terrain = Terrain.activeTerrain;
            isGrounded = terrain != null && motion.y < 0f && p.y <= terrain.SampleHeight(p);
            transform.position = isGrounded ? new Vector3(p.x, terrain.SampleHeight(p), p.z) : p;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public float mass { get; set; } = 1f;

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
        /// <summary>Adds to the velocity, scaled by the mass where the mode says so (no simulation).</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Force: velocity += force * (Time.fixedDeltaTime / mass); break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; set; }
        public Transform transform => collider != null ? collider.transform : null;
        public GameObject gameObject => collider != null ? collider.gameObject : null;
    }
}
