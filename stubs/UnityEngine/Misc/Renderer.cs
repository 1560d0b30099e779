// Stands in for the Unity engine: renderers (UnityEngine.Renderer, SpriteRenderer, LineRenderer).
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, a plain Renderer reports its bounds here as a zero-size box at its transform
    /// position, whatever it draws.
    /// </summary>
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;

        public bool enabled { get => m_Enabled; set => m_Enabled = value; }

        /// <summary>The world-space box the renderer covers.</summary>
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size { get => m_Size; set => m_Size = value; }

        /// <summary>The sprite's rectangle, scaled and rotated with the transform, as an axis-aligned box.</summary>
        public override Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Quaternion rotation = transform.rotation;
                Vector3 right = rotation * new Vector3(size.x * scale.x * 0.5f, 0f, 0f);
                Vector3 up = rotation * new Vector3(0f, size.y * scale.y * 0.5f, 0f);
                var extents = new Vector3(Mathf.Abs(right.x) + Mathf.Abs(up.x), Mathf.Abs(right.y) + Mathf.Abs(up.y), Mathf.Abs(right.z) + Mathf.Abs(up.z));
                // The box is centred on the transform position, so no sprite pivot shifts it,
                // unlike Unity.
                return new Bounds(transform.position, extents * 2f);
            }
        }
    }

    public class LineRenderer : Renderer
    {
        [SerializeField] private Vector3[] m_Positions = { Vector3.zero, Vector3.forward };

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= m_Positions.Length)
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
            else
                m_Positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            if (index >= 0 && index < m_Positions.Length)
                return m_Positions[index];
            Debug.LogError("LineRenderer.GetPosition index out of bounds!");
            return Vector3.zero;
        }
    }
}
