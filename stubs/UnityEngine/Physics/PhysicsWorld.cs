// Stands in for the Unity engine: the physics step (bodies moved, pushed out, contact messages, particles).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Runs one physics step in a fixed order: Integrate moves bodies by gravity, force and
    /// velocity; Shapes collects the enabled colliders; Resolve pushes dynamic bodies out of solid
    /// colliders; each shape's box is refreshed; UpdateContacts compares the overlapping pairs with
    /// those kept in _contacts to send Enter, Stay and Exit messages; and StepParticles moves
    /// particles. Unlike Unity, every collider here is an unrotated axis-aligned box. Clear empties
    /// the kept contacts and restores both gravity settings.
    /// </summary>
    internal static class PhysicsWorld
    {
        /// <summary>Solid boxes closer than this touch, so a resting body keeps its contact.</summary>
        private const float Skin = 0.01f;
        private const int MaxPushes = 8;

        internal readonly struct Box
        {
            internal readonly Vector3 min, max;

            /// <summary>A 2D box: its z is ignored.</summary>
            internal readonly bool flat;

            internal Box(Vector3 min, Vector3 max, bool flat)
            {
                this.min = min;
                this.max = max;
                this.flat = flat;
            }

            internal int Dims => flat ? 2 : 3;
            internal Vector3 Center => (min + max) * 0.5f;
        }

        /// <summary>An enabled collider on an active object, 2D or 3D, as one step sees it.</summary>
        private sealed class Shape
        {
            internal Component collider;
            internal Component body;
            internal bool trigger, flat;
            internal Box box;

            internal Box WorldBox() => collider is Collider2D c ? c.WorldBox() : ((Collider)collider).WorldBox();
        }

        private sealed class Contact
        {
            internal Shape a, b;
            internal bool trigger;
        }

        private readonly struct Pair : IEquatable<Pair>
        {
            private readonly Component a, b;

            internal Pair(Component a, Component b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair o) =>
                ReferenceEquals(a, o.a) && ReferenceEquals(b, o.b) || ReferenceEquals(a, o.b) && ReferenceEquals(b, o.a);

            public override bool Equals(object o) => o is Pair p && Equals(p);
            public override int GetHashCode() => RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
        }

        private static Dictionary<Pair, Contact> _contacts = new Dictionary<Pair, Contact>();

        internal static void Step()
        {
            float dt = Time.deltaTime;
            Integrate(dt);
            List<Shape> shapes = Shapes();
            Resolve(shapes);
            foreach (Shape s in shapes)
                s.box = s.WorldBox();
            UpdateContacts(shapes);
            StepParticles(shapes, dt);
        }

        internal static void Clear()
        {
            _contacts.Clear();
            Physics2D.gravity = new Vector2(0f, -9.81f);
            Physics.gravity = new Vector3(0f, -9.81f, 0f);
        }

        internal static bool Simulated(Rigidbody2D body) => body == null || body.simulated;

        private static bool Dynamic(Component body) =>
            body is Rigidbody2D b2 ? b2.simulated && !b2.isKinematic : body is Rigidbody b3 && !b3.isKinematic;

        private static Vector3 Velocity(Component body) =>
            body is Rigidbody2D b2 ? (Vector3)b2.velocity : body is Rigidbody b3 ? b3.velocity : Vector3.zero;

        private static void SetVelocity(Component body, Vector3 velocity)
        {
            if (body is Rigidbody2D b2)
                b2.velocity = velocity;
            else if (body is Rigidbody b3)
                b3.velocity = velocity;
        }

        private static void Integrate(float dt)
        {
            foreach (Rigidbody2D body in Simulation.All<Rigidbody2D>().ToList())
            {
                if (!body.simulated)
                    continue;
                if (!body.isKinematic)
                    body.velocity += Physics2D.gravity * (body.gravityScale * dt);
                body.transform.position += (Vector3)(body.velocity * dt);
            }
            foreach (Rigidbody body in Simulation.All<Rigidbody>().ToList())
            {
                if (!body.isKinematic)
                {
                    Vector3 acceleration = (body.useGravity ? Physics.gravity : Vector3.zero) + body.force / body.mass;
                    body.velocity = (body.velocity + acceleration * dt) * (1f / (1f + body.drag * dt));
                    body.transform.position += body.velocity * dt;
                }
                body.force = Vector3.zero;
            }
        }

        private static List<Shape> Shapes()
        {
            var shapes = new List<Shape>();
            foreach (Collider2D c in Simulation.All<Collider2D>())
            {
                Rigidbody2D body = c.attachedRigidbody;
                if (c.enabled && Simulated(body))
                    shapes.Add(new Shape { collider = c, body = body, trigger = c.isTrigger, flat = true });
            }
            foreach (Collider c in Simulation.All<Collider>())
            {
                Rigidbody body = c.attachedRigidbody;
                if (c.enabled)
                    shapes.Add(new Shape { collider = c, body = body, trigger = c.isTrigger });
            }
            return shapes;
        }

        private static float Axis(Vector3 v, int axis) => axis == 0 ? v.x : axis == 1 ? v.y : v.z;

        private static Vector3 WithAxis(Vector3 v, int axis, float value)
        {
            if (axis == 0)
                v.x = value;
            else if (axis == 1)
                v.y = value;
            else
                v.z = value;
            return v;
        }

        /// <summary>How deep the boxes overlap along an axis; negative when apart.</summary>
        private static float Penetration(Box a, Box b, int axis) =>
            Math.Min(Axis(a.max, axis), Axis(b.max, axis)) - Math.Max(Axis(a.min, axis), Axis(b.min, axis));

        /// <summary>The axis of least penetration, its depth, and the side of b that a lies on (+1 or -1).</summary>
        private static int LeastAxis(Box a, Box b, out float depth, out float sign)
        {
            int axis = 0;
            depth = float.MaxValue;
            for (int i = 0; i < a.Dims; i++)
            {
                float p = Penetration(a, b, i);
                if (p < depth)
                {
                    depth = p;
                    axis = i;
                }
            }
            sign = Axis(a.Center, axis) >= Axis(b.Center, axis) ? 1f : -1f;
            return axis;
        }

        private static float OverlapVolume(Box a, Box b)
        {
            float volume = 1f;
            for (int i = 0; i < a.Dims; i++)
                volume *= Math.Max(0f, Penetration(a, b, i));
            return volume;
        }

        /// <summary>
        /// Pushes each dynamic body's solid colliders out of the solid colliders with no dynamic body,
        /// deepest overlap first, along the axis of least penetration, and stops its velocity into them.
        /// </summary>
        private static void Resolve(List<Shape> shapes)
        {
            // Only non-dynamic shapes are obstacles, so two dynamic bodies pass through each other
            // here, whereas Unity makes them collide. UpdateContacts still reports such pairs. The
            // push is purely positional, and mass plays no part in it.
            List<Shape> solid = shapes.Where(s => !s.trigger && !Dynamic(s.body)).ToList();
            foreach (Component body in shapes.Select(s => s.body).Where(Dynamic).Distinct().ToList())
            {
                List<Shape> own = shapes.Where(s => ReferenceEquals(s.body, body) && !s.trigger).ToList();
                for (int push = 0; push < MaxPushes; push++)
                {
                    Box ownBox = default, solidBox = default;
                    float deepest = 0f;
                    foreach (Shape a in own)
                    {
                        Box boxA = a.WorldBox();
                        foreach (Shape b in solid.Where(b => b.flat == a.flat))
                        {
                            Box boxB = b.WorldBox();
                            float volume = OverlapVolume(boxA, boxB);
                            if (volume > deepest)
                            {
                                deepest = volume;
                                ownBox = boxA;
                                solidBox = boxB;
                            }
                        }
                    }
                    if (deepest <= 0f)
                        break;
                    int axis = LeastAxis(ownBox, solidBox, out float depth, out float sign);
                    body.transform.position += WithAxis(Vector3.zero, axis, sign * depth);
                    Vector3 velocity = Velocity(body);
                    if (Axis(velocity, axis) * sign < 0f)
                        SetVelocity(body, WithAxis(velocity, axis, 0f));
                }
            }
        }

        /// <summary>
        /// Pairs that overlap (or touch, if solid) with a body on one side; a solid pair needs a dynamic
        /// body, as Unity reports no collisions between kinematic and static colliders.
        /// </summary>
        private static void UpdateContacts(List<Shape> shapes)
        {
            var current = new Dictionary<Pair, Contact>();
            for (int i = 0; i < shapes.Count; i++)
                for (int j = i + 1; j < shapes.Count; j++)
                {
                    Shape a = shapes[i], b = shapes[j];
                    if (a.flat != b.flat || a.body == null && b.body == null || ReferenceEquals(a.body, b.body))
                        continue;
                    bool trigger = a.trigger || b.trigger;
                    if (!trigger && !Dynamic(a.body) && !Dynamic(b.body))
                        continue;
                    float least = float.MaxValue;
                    for (int axis = 0; axis < a.box.Dims; axis++)
                        least = Math.Min(least, Penetration(a.box, b.box, axis));
                    if (trigger ? least > 0f : least > -Skin)
                        current[new Pair(a.collider, b.collider)] = new Contact { a = a, b = b, trigger = trigger };
                }

            Dictionary<Pair, Contact> previous = _contacts;
            _contacts = current;
            foreach (KeyValuePair<Pair, Contact> gone in previous.Where(p => !current.ContainsKey(p.Key)).ToList())
                Send(gone.Value, "Exit");
            foreach (KeyValuePair<Pair, Contact> contact in current.ToList())
                Send(contact.Value, previous.ContainsKey(contact.Key) ? "Stay" : "Enter");
        }

        private static void Send(Contact contact, string phase)
        {
            Deliver(contact.a, contact.b, contact.trigger, phase);
            Deliver(contact.b, contact.a, contact.trigger, phase);
        }

        /// <summary>To the receiver's collider object and, if elsewhere, its body's object, while alive and active.</summary>
        private static void Deliver(Shape receiver, Shape other, bool trigger, string phase)
        {
            if (receiver.collider == null || !receiver.collider.gameObject.activeInHierarchy)
                return;
            string message = (trigger ? "OnTrigger" : "OnCollision") + phase + (receiver.flat ? "2D" : "");
            object argument;
            if (trigger)
                argument = other.collider;
            else if (receiver.flat)
                argument = new Collision2D
                {
                    collider = (Collider2D)other.collider,
                    rigidbody = other.body as Rigidbody2D,
                    contact = new ContactPoint2D { normal = Normal(receiver.box, other.box) },
                };
            else
                argument = new Collision
                {
                    collider = (Collider)other.collider,
                    rigidbody = other.body as Rigidbody,
                };
            GameObject target = receiver.collider.gameObject;
            target.SendToBehaviours(message, argument);
            if (receiver.body != null && receiver.body.gameObject != target && receiver.body.gameObject.activeInHierarchy)
                receiver.body.gameObject.SendToBehaviours(message, argument);
        }

        /// <summary>Along the axis of least penetration, towards the receiver's side.</summary>
        private static Vector2 Normal(Box receiver, Box other)
        {
            int axis = LeastAxis(receiver, other, out _, out float sign);
            return WithAxis(Vector3.zero, axis, sign);
        }

        /// <summary>
        /// Where the ray from origin along a unit direction enters the box within maxDistance; a ray
        /// starting inside hits at 0.
        /// </summary>
        internal static bool RayBox(Box box, Vector3 origin, Vector3 direction, float maxDistance, out float distance)
        {
            float near = 0f, far = maxDistance;
            distance = 0f;
            for (int i = 0; i < box.Dims; i++)
            {
                float o = Axis(origin, i), d = Axis(direction, i), lo = Axis(box.min, i), hi = Axis(box.max, i);
                if (d == 0f)
                {
                    if (o < lo || o > hi)
                        return false;
                    continue;
                }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2)
                    (t1, t2) = (t2, t1);
                near = Math.Max(near, t1);
                far = Math.Min(far, t2);
                if (near > far)
                    return false;
            }
            distance = near;
            return true;
        }

        /// <summary>
        /// Moves each particle; one that enters a solid collider of another object is removed and
        /// recorded, then each hit object is sent to the system's object in OnParticleCollision.
        /// </summary>
        private static void StepParticles(List<Shape> shapes, float dt)
        {
            foreach (ParticleSystem system in Simulation.All<ParticleSystem>().ToList())
            {
                system.collisions.Clear();
                var hits = new List<GameObject>();
                var alive = new List<ParticleSystem.Particle>();
                foreach (ParticleSystem.Particle particle in system.particles)
                {
                    ParticleSystem.Particle p = particle;
                    Vector3 step = p.velocity * dt, direction = step.normalized;
                    Shape nearest = null;
                    float nearestDistance = 0f;
                    foreach (Shape s in shapes)
                        if (!s.trigger && s.collider.gameObject != system.gameObject
                            && RayBox(s.box, p.position, direction, step.magnitude, out float d)
                            && (nearest == null || d < nearestDistance))
                        {
                            nearest = s;
                            nearestDistance = d;
                        }
                    if (nearest == null)
                    {
                        p.position += step;
                        alive.Add(p);
                        continue;
                    }
                    system.collisions.Add(new ParticleCollisionEvent(nearest.collider));
                    if (!hits.Contains(nearest.collider.gameObject))
                        hits.Add(nearest.collider.gameObject);
                }
                system.particles.Clear();
                system.particles.AddRange(alive);
                // OnParticleCollision goes only to the particle system's object, with each hit
                // object as the argument, once per object per step. Unity also sends it to the
                // object whose collider was hit.
                foreach (GameObject other in hits)
                    if (system != null && system.gameObject.activeInHierarchy)
                        system.gameObject.SendToBehaviours("OnParticleCollision", other);
            }
        }
    }
}
