// Stands in for the Unity engine: 2D physics settings and queries (UnityEngine.Physics2D, RaycastHit2D).
using System.Linq;

namespace UnityEngine
{
    public static class Physics2D
    {
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);

        /// <summary>
        /// The nearest enabled, non-trigger collider in the mask that the ray enters within distance;
        /// a ray starting inside a collider hits it at its origin.
        /// The default mask leaves out layer 2 (Ignore Raycast), as Unity's does.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance = Mathf.Infinity, int layerMask = ~(1 << 2))
        {
            Vector2 dir = direction.normalized;
            RaycastHit2D nearest = default;
            foreach (Collider2D collider in Simulation.All<Collider2D>().ToList())
            {
                if (!collider.enabled || collider.isTrigger || !PhysicsWorld.Simulated(collider.attachedRigidbody)
                    || (layerMask & (1 << collider.gameObject.layer)) == 0)
                    continue;
                if (!PhysicsWorld.RayBox(collider.WorldBox(), origin, dir, distance, out float hitDistance))
                    continue;
                if (nearest.collider != null && hitDistance >= nearest.distance)
                    continue;
                nearest = new RaycastHit2D
                {
                    collider = collider,
                    distance = hitDistance,
                    point = origin + dir * hitDistance,
                };
            }
            return nearest;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public float distance { get; set; }
        public Collider2D collider { get; set; }

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
    }
}
