// Stands in for the Unity engine: 3D rigid bodies (UnityEngine.Rigidbody), moved by PhysicsWorld.
namespace UnityEngine
{
    public sealed class Rigidbody : Component
    {
        [SerializeField] private float m_Mass = 1f;
        [SerializeField] private float m_Drag;
        [SerializeField] private float m_AngularDrag = 0.05f;
        [SerializeField] private bool m_UseGravity = true;
        [SerializeField] private bool m_IsKinematic;

        /// <summary>Force added since the last physics step.</summary>
        internal Vector3 force;

        public Vector3 velocity { get; set; }

        public float mass
        {
            get => m_Mass;
            set => m_Mass = value;
        }

        public float drag
        {
            get => m_Drag;
            set => m_Drag = value;
        }

        public float angularDrag
        {
            get => m_AngularDrag;
            set => m_AngularDrag = value;
        }

        public bool useGravity
        {
            get => m_UseGravity;
            set => m_UseGravity = value;
        }

        public bool isKinematic
        {
            get => m_IsKinematic;
            set => m_IsKinematic = value;
        }

        /// <summary>ForceMode.Force: accelerates the body by force / mass during the next step.</summary>
        public void AddForce(Vector3 force) => this.force += force;
    }
}
