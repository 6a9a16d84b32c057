// Stand-in for UnityEngine (Unity engine): Rigidbody, ForceMode and PhysicMaterial; in the fixed step a body's wheels drive it along its forward direction (no forces, collisions or gravity).
namespace UnityEngine
{
    public enum ForceMode
    {
        Impulse
    }

    public class Rigidbody : Component
    {
        // Every body weighs the same here: 250 of wheel torque gives 1 unit per second per second.
        private const float TorquePerAcceleration = 250f;

        [SerializeField] private bool kinematic;

        [field: SerializeField] public Vector3 velocity { get; set; }

        // A body made kinematic loses its velocity, as in Unity.
        public bool isKinematic
        {
            get { return kinematic; }
            set
            {
                kinematic = value;
                if (value)
                {
                    velocity = Vector3.zero;
                }
            }
        }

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

        // The physics step, after FixedUpdate: each active non-kinematic body moves.
        internal static void Simulate(float deltaTime)
        {
            foreach (Rigidbody body in World.FindAll(typeof(Rigidbody)))
            {
                if (!body.isKinematic)
                {
                    body.Step(deltaTime);
                }
            }
        }

        // The motor torque of the enabled wheels under this body speeds it up along its forward
        // direction, their brake torque slows that speed toward zero, drag slows the whole velocity,
        // and the position follows the velocity.
        private void Step(float deltaTime)
        {
            float motor = 0f;
            float brake = 0f;
            foreach (WheelCollider wheel in GetComponentsInChildren<WheelCollider>())
            {
                if (wheel.enabled && wheel.attachedRigidbody == this)
                {
                    motor += wheel.motorTorque;
                    brake += wheel.brakeTorque;
                }
            }
            Vector3 forward = transform.forward;
            float speed = Vector3.Dot(velocity, forward);
            float driven = speed + motor / TorquePerAcceleration * deltaTime;
            driven -= Mathf.Sign(driven) * Mathf.Min(Mathf.Abs(driven), brake / TorquePerAcceleration * deltaTime);
            velocity = (velocity + forward * (driven - speed)) * Mathf.Clamp01(1f - drag * deltaTime);
            transform.position += velocity * deltaTime;
        }
    }

    // Blank placeholder (the host names it).
    public class PhysicMaterial : Object
    {
    }
}
