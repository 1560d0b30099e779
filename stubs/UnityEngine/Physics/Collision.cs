// Stands in for the Unity engine: collision messages' data (UnityEngine.Collision2D, ContactPoint2D, Collision).
namespace UnityEngine
{
    /// <summary>Seen from the receiver: collider and rigidbody are the other side's.</summary>
    public class Collision2D
    {
        public Collider2D collider { get; internal set; }
        public Rigidbody2D rigidbody { get; internal set; }

        /// <summary>One contact per touching pair.</summary>
        internal ContactPoint2D contact;

        public int contactCount => 1;
        public ContactPoint2D GetContact(int index) => contact;

        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }

    public struct ContactPoint2D
    {
        /// <summary>Points from the other collider towards the receiver: up for ground under it.</summary>
        public Vector2 normal { get; internal set; }
    }

    /// <summary>Seen from the receiver: collider and rigidbody are the other side's.</summary>
    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }

        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider.transform;
    }
}
