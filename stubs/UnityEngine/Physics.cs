// Stand-in for Unity's physics (colliders, character controller, rigidbody, joints, ray casts): keeps state; the character controller lands on a floor, nothing else is simulated.
namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5 }

    public struct LayerMask
    {
        public int value;
        public static implicit operator LayerMask(int mask) { LayerMask m; m.value = mask; return m; }
        public static implicit operator int(LayerMask mask) { return mask.value; }
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction) { }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 normal, point;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask = -5)
        {
            hitInfo = new RaycastHit();
            return false;
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius) { return new Collider[0]; }
    }

    public class Collider : Component
    {
        public bool enabled = true, isTrigger;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
    }

    public class CharacterController : Collider
    {
        public Vector3 center;
        public float height = 2f, radius = 0.5f;
        public bool isGrounded;
        public Vector3 velocity { get; private set; }

        // The plainest ground: a floor at y = 0, the height the racers start the race on. As Unity's, isGrounded
        // tells whether the last Move was stopped by the ground below.
        public void Move(Vector3 motion)
        {
            Vector3 to = transform.position + motion;
            isGrounded = motion.y < 0f && to.y <= 0f;
            if (isGrounded) to.y = 0f;
            velocity = Time.deltaTime > 0f ? (to - transform.position) / Time.deltaTime : Vector3.zero;
            transform.position = to;
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public bool useGravity = true;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { velocity += force * Time.deltaTime; }
        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) { angularVelocity += new Vector3(x, y, z) * Time.deltaTime; }
    }

    public class HingeJoint : Component
    {
        public Vector3 anchor, axis = Vector3.right, connectedAnchor;
        public Rigidbody connectedBody;
        public bool useLimits, autoConfigureConnectedAnchor = true;
    }
}
