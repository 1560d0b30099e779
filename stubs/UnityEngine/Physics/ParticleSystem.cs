// Stands in for the Unity engine: point particles that hit colliders (UnityEngine.ParticleSystem, ParticleCollisionEvent).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        internal struct Particle
        {
            internal Vector3 position;
            internal Vector3 velocity;
        }

        internal readonly List<Particle> particles = new List<Particle>();

        /// <summary>Collisions of the last physics step.</summary>
        internal readonly List<ParticleCollisionEvent> collisions = new List<ParticleCollisionEvent>();

        /// <summary>Host side: adds a particle at a world position.</summary>
        public void Emit(Vector3 position, Vector3 velocity) =>
            particles.Add(new Particle { position = position, velocity = velocity });

        /// <summary>Fills events with the last step's collisions with the colliders of other; returns their count.</summary>
        public int GetCollisionEvents(GameObject other, List<ParticleCollisionEvent> events)
        {
            events.Clear();
            foreach (ParticleCollisionEvent e in collisions)
                if (e.colliderComponent != null && e.colliderComponent.gameObject == other)
                    events.Add(e);
            return events.Count;
        }
    }

    public struct ParticleCollisionEvent
    {
        internal ParticleCollisionEvent(Component collider)
        {
            colliderComponent = collider;
        }

        public Component colliderComponent { get; }
    }
}
