// Stand-in for UnityEngine (Unity engine): colliders, wheel colliders and collision data; the host delivers hits itself.
namespace UnityEngine
{
    public class Collider : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;

        [field: SerializeField] public bool isTrigger { get; set; }

        // The Rigidbody on this object or the nearest parent, as in Unity.
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField] public Vector3 center { get; set; }

        [field: SerializeField] public Vector3 size { get; set; } = Vector3.one;

        // World-space box; rotation is left out.
        public Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(center), Vector3.Scale(size, transform.lossyScale)); }
        }
    }

    public class SphereCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class MeshCollider : Collider
    {
    }

    public class TerrainCollider : Collider
    {
    }

    public class WheelCollider : Collider
    {
        [field: SerializeField] public float motorTorque { get; set; }

        [field: SerializeField] public float brakeTorque { get; set; }

        [field: SerializeField] public float steerAngle { get; set; }

        // No ground is simulated: a wheel never touches anything.
        public bool GetGroundHit(out WheelHit hit)
        {
            hit = new WheelHit();
            return false;
        }
    }

    public struct WheelHit
    {
        public Collider collider { get; set; }
    }

    public struct ContactPoint
    {
        internal ContactPoint(Vector3 point, Vector3 normal)
        {
            this.point = point;
            this.normal = normal;
        }

        public Vector3 point { get; }

        public Vector3 normal { get; }
    }

    // Built by the host when it delivers OnCollisionEnter: one contact at the other collider's position.
    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
            contacts = new ContactPoint[] { new ContactPoint(collider.transform.position, Vector3.up) };
        }

        public Collider collider { get; }

        public ContactPoint[] contacts { get; }
    }
}
