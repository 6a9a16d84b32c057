// Stand-in for UnityEngine (Unity engine): Rigidbody, ForceMode and PhysicMaterial; values are kept, nothing is simulated.
namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        [field: SerializeField] public Vector3 velocity { get; set; }

        [field: SerializeField] public bool isKinematic { get; set; }

        [field: SerializeField] public float drag { get; set; }

        [field: SerializeField] public Vector3 centerOfMass { get; set; }

        // Forces and torques are not simulated, so they change nothing.
        public void AddForce(Vector3 force)
        {
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
        }

        public void Sleep()
        {
        }

        public void ResetInertiaTensor()
        {
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rotation)
        {
            transform.rotation = rotation;
        }
    }

    // Blank placeholder (the host names it).
    public class PhysicMaterial : Object
    {
    }
}
