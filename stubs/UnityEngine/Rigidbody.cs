// Stand-in for the Unity engine (UnityEngine): Rigidbody, ForceMode and RigidbodyConstraints. No physics simulation: the body only holds its velocity and flags. Not the real engine.
using System;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1
    }

    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionZ = 8
    }

    public class Rigidbody : Component
    {
        // Motion is not serialized: a copy made by Instantiate starts at rest.
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] public Vector3 angularVelocity;
        public bool useGravity = true;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        public float mass = 1f;

        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            velocity += Change(force, mode);
        }

        public void AddTorque(Vector3 torque)
        {
            AddTorque(torque, ForceMode.Force);
        }

        public void AddTorque(float x, float y, float z, ForceMode mode)
        {
            AddTorque(new Vector3(x, y, z), mode);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            if (isKinematic)
            {
                return;
            }
            angularVelocity += Change(torque, mode);
        }

        // How much a push of this mode changes a velocity.
        Vector3 Change(Vector3 f, ForceMode mode)
        {
            switch (mode)
            {
                case ForceMode.Impulse:
                    return f / mass;
                case ForceMode.Acceleration:
                    return f * Time.fixedDeltaTime;
                default:
                    return f / mass * Time.fixedDeltaTime;
            }
        }
    }
}
