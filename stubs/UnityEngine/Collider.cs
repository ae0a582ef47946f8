// Stand-in for the Unity engine (UnityEngine): colliders (3D and 2D) and Collision. Contacts come from the host, nothing here detects them. Not the real engine.

namespace UnityEngine
{
    // Only its kinds can be added (a placeholder asked for one gets a BoxCollider).
    public abstract class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

    }

    public class SphereCollider : Collider
    {
    }

    public class BoxCollider : Collider
    {
    }

    public abstract class Collider2D : Behaviour
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    // What OnCollisionEnter/Stay/Exit receive: the other object and the impulse of the contact.
    public class Collision
    {
        readonly GameObject other;
        readonly Vector3 contactImpulse;

        // Stand-in only: the host makes one for each collision it reports.
        public Collision(GameObject other, Vector3 impulse)
        {
            this.other = other;
            contactImpulse = impulse;
        }

        public Vector3 impulse
        {
            get { return contactImpulse; }
        }

        public GameObject gameObject
        {
            get { return other; }
        }

        public Transform transform
        {
            get { return other.transform; }
        }

    }
}
