// Stands in for the Unity engine: 2D rigid bodies (UnityEngine.Rigidbody2D), moved by PhysicsWorld.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private float m_GravityScale = 1f;
        [SerializeField] private bool m_Simulated = true;
        [SerializeField] private bool m_IsKinematic;

        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }

        public float gravityScale
        {
            get => m_GravityScale;
            set => m_GravityScale = value;
        }

        /// <summary>A body that is not simulated neither moves nor touches anything, nor do its colliders.</summary>
        public bool simulated
        {
            get => m_Simulated;
            set => m_Simulated = value;
        }

        /// <summary>A kinematic body moves by its velocity, ignores gravity and is not pushed.</summary>
        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }
    }
}
