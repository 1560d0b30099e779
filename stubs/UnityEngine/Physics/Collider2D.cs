// Stands in for the Unity engine: 2D colliders (UnityEngine.Collider2D, BoxCollider2D, CircleCollider2D) as axis-aligned boxes.
using System;

namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger
        {
            get => m_IsTrigger;
            set => m_IsTrigger = value;
        }

        public Vector2 offset
        {
            get => m_Offset;
            set => m_Offset = value;
        }

        /// <summary>The Rigidbody2D on this object or the nearest parent.</summary>
        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body != null)
                        return body;
                }
                return null;
            }
        }

        /// <summary>World size of the box for the given world scale.</summary>
        internal abstract Vector2 WorldSize(Vector3 scale);

        internal PhysicsWorld.Box WorldBox()
        {
            Vector3 position = transform.position, scale = transform.lossyScale;
            Vector2 size = WorldSize(scale);
            var center = new Vector3(position.x + offset.x * scale.x, position.y + offset.y * scale.y, 0f);
            var half = new Vector3(size.x * 0.5f, size.y * 0.5f, 0f);
            return new PhysicsWorld.Box(center - half, center + half, true);
        }
    }

    public sealed class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Vector2 WorldSize(Vector3 scale) => new Vector2(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y));
    }

    /// <summary>Treated as a box of side 2 * radius, scaled by the larger scale axis as Unity scales circles.</summary>
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override Vector2 WorldSize(Vector3 scale)
        {
            float side = Math.Abs(2f * radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y)));
            return new Vector2(side, side);
        }
    }
}
