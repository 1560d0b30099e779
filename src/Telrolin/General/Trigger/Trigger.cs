/*
 * Turns Unity's 2D, 3D and particle physics callbacks on this GameObject into calls to an abstract
 * Act, after passing each event through configurable filters. Every callback builds a TriggerInfo
 * describing the event. EventPassesFilters then checks the per-event enable flag, the layer mask,
 * the rigidbody velocity limits and any custom ContactFilter components. Enter and Stay events
 * that pass record each contacting GameObject in a shared dictionary of accumulated stay time, and
 * Stay events call Act only while that time lies between minStayTime and maxStayTime. Exit events
 * drop the timer before filtering, and particle collisions call Act at most once per callback.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.General.Trigger {
    /// <summary>
    /// Subclasses implement Act. Unity calls the private message methods below by name, so they
    /// must keep their exact names and parameter types.
    /// </summary>
    public abstract class Trigger : MonoBehaviour {

        /// <summary>
        /// A component listed in customFilters rejects an event by returning false from Filter. It
        /// is consulted only after the layer and rigidbody checks pass, and the first false stops
        /// the remaining filters from running.
        /// </summary>
        public abstract class ContactFilter : MonoBehaviour {
            public abstract bool Filter(TriggerInfo info);
        }

        [System.Flags]
        [System.Serializable]
        public enum EventFilter {
            ACT_ON_TRIGGER_ENTER_2D = 1 << 0,
            ACT_ON_TRIGGER_STAY_2D = 1 << 1,
            ACT_ON_TRIGGER_EXIT_2D = 1 << 2,
            ACT_ON_COLLISION_ENTER_2D = 1 << 3,
            ACT_ON_COLLISION_STAY_2D = 1 << 4,
            ACT_ON_COLLISION_EXIT_2D = 1 << 5,
            ACT_ON_TRIGGER_ENTER_3D = 1 << 6,
            ACT_ON_TRIGGER_STAY_3D = 1 << 7,
            ACT_ON_TRIGGER_EXIT_3D = 1 << 8,
            ACT_ON_COLLISION_ENTER_3D = 1 << 9,
            ACT_ON_COLLISION_STAY_3D = 1 << 10,
            ACT_ON_COLLISION_EXIT_3D = 1 << 11,
            ACT_ON_PARTICLE_COLLISION = 1 << 12,
        }

        [System.Serializable]
        public class TriggerSettings {

            [System.Serializable]
            public class RigidbodyFilter {
                [Tooltip("If true, only contacts with rigidbodies will pass the filter")]
                [SerializeField]
                public bool requireRigidbody = false;

                [Tooltip("Minimal velocity magnitude, that can pass the filter")]
                [SerializeField]
                public float minVelocityMagnitude = 0;

                [Tooltip("Maximal velocity magnitude, that can pass the filter")]
                [SerializeField]
                public float maxVelocityMagnitude = float.PositiveInfinity;

                /// <summary>
                /// For 2D contacts the velocity arrives with z = 0, so the z range must include
                /// zero or every 2D contact that has a rigidbody is rejected.
                /// </summary>
                [Tooltip("Minimal per-axis velocity values that can pass the filter")]
                [SerializeField]
                public Vector3 velocityComponentRangeStart
                    = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);

                [Tooltip("Maximal per-axis velocity values that can pass the filter")]
                [SerializeField]
                public Vector3 velocityComponentRangeEnd
                    = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            }

            /// <summary>
            /// The default ~0 sets every bit, so all thirteen events are enabled until the
            /// inspector narrows them.
            /// </summary>
            [Tooltip("Events to react on")]
            [SerializeField]
            [EnumFlags]
            public EventFilter events = ~(EventFilter) 0;

            /// <summary>
            /// Each property is true when its bit is set in events, and each callback passes its
            /// matching property to EventPassesFilters as typeEnabled. Example: events = 64 (bit 6)
            /// enables only ACT_ON_TRIGGER_ENTER_3D.
            /// </summary>
            public bool OnTriggerEnter2D => (events & EventFilter.ACT_ON_TRIGGER_ENTER_2D) != 0;
            public bool OnTriggerStay2D => (events & EventFilter.ACT_ON_TRIGGER_STAY_2D) != 0;
            public bool OnTriggerExit2D => (events & EventFilter.ACT_ON_TRIGGER_EXIT_2D) != 0;

            public bool OnCollisionEnter2D => (events & EventFilter.ACT_ON_COLLISION_ENTER_2D) != 0;
            public bool OnCollisionStay2D => (events & EventFilter.ACT_ON_COLLISION_STAY_2D) != 0;
            public bool OnCollisionExit2D => (events & EventFilter.ACT_ON_COLLISION_EXIT_2D) != 0;

            public bool OnTriggerEnter3D => (events & EventFilter.ACT_ON_TRIGGER_ENTER_3D) != 0;
            public bool OnTriggerStay3D => (events & EventFilter.ACT_ON_TRIGGER_STAY_3D) != 0;
            public bool OnTriggerExit3D => (events & EventFilter.ACT_ON_TRIGGER_EXIT_3D) != 0;

            public bool OnCollisionEnter3D => (events & EventFilter.ACT_ON_COLLISION_ENTER_3D) != 0;
            public bool OnCollisionStay3D => (events & EventFilter.ACT_ON_COLLISION_STAY_3D) != 0;
            public bool OnCollisionExit3D => (events & EventFilter.ACT_ON_COLLISION_EXIT_3D) != 0;

            public bool OnParticleCollision => (events & EventFilter.ACT_ON_PARTICLE_COLLISION) != 0;

            /// <summary>
            /// Both bounds are compared with a contact's accumulated Stay time in seconds and do
            /// not affect Enter or Exit events. Example: minStayTime 0.5 with maxStayTime 2 lets
            /// Stay events act from about half a second until two seconds after the contact's timer
            /// started.
            /// </summary>
            [Tooltip("Required Stay event duration for each contact to call Act()")]
            [SerializeField]
            public float minStayTime = 0f;

            [Tooltip("Maximal Stay event duration, that matters (after this contact time the Act() will no longer be called)")]
            [SerializeField]
            public float maxStayTime = float.PositiveInfinity;

            /// <summary>
            /// ~0 lets every layer pass by default. The check shifts 1 left by the contact's layer
            /// index, so layer 8 tests bit 256.
            /// </summary>
            [Tooltip("Layers to interact with")]
            [SerializeField]
            public LayerMask layerMask = ~0;

            [Tooltip("Rigidbody velocity filtering settings")]
            [SerializeField]
            public RigidbodyFilter rigidbodyFilter;

            [Tooltip("Custom trigger filters for additional filtering of the events")]
            [SerializeField]
            public ContactFilter[] customFilters;
        }

        [System.Serializable]
        public struct TriggerInfo {
            [System.Serializable]
            public enum State { ENTER = 0, STAY = 1, EXIT = 2, PARTICLE = 4 }
            [System.Serializable]
            public enum Dimm { DIMM_2D = 2, DIMM_3D = 3 }

            [Tooltip("State of the event")]
            [SerializeField]
            public State state;

            [Tooltip("Physics interruction dimensions")]
            [SerializeField]
            public Dimm dimm;

            [Tooltip("Interructing 2d trigger")]
            [SerializeField]
            public Collider2D trigger2D;

            [Tooltip("2d colision event")]
            [SerializeField]
            public Collision2D collision2D;

            [Tooltip("Interructing 3d trigger")]
            [SerializeField]
            public Collider trigger3D;

            [Tooltip("3d colision event")]
            [SerializeField]
            public Collision collision3D;
        }

        [Tooltip("Settings of the Trigger")]
        [SerializeField]
        public TriggerSettings triggerSettings;

        protected abstract void Act(TriggerInfo info);

        [System.NonSerialized]
        Dictionary<GameObject, float> _contacts = new Dictionary<GameObject, float>();

        /// <summary>
        /// Returns true only if every check passes, in this order: the event kind is enabled, the
        /// object's layer is in layerMask, the rigidbody checks pass, then each custom filter
        /// passes. Putting the cheap checks first means custom filters only see events that already
        /// passed them.
        /// </summary>
        private bool EventPassesFilters(bool typeEnabled, TriggerInfo info, GameObject gameObject, bool rigidbodyAttached, Vector3 velocity) {
            if (typeEnabled && ((1 << gameObject.layer) & (int)triggerSettings.layerMask) != 0) {
                if (rigidbodyAttached) {
                    // The per-axis range checks are inclusive: a component equal to a bound
                    // passes.
                    if (velocity.x < triggerSettings.rigidbodyFilter.velocityComponentRangeStart.x
                        || velocity.y < triggerSettings.rigidbodyFilter.velocityComponentRangeStart.y
                        || velocity.z < triggerSettings.rigidbodyFilter.velocityComponentRangeStart.z)
                        return false;
                    if (velocity.x > triggerSettings.rigidbodyFilter.velocityComponentRangeEnd.x
                        || velocity.y > triggerSettings.rigidbodyFilter.velocityComponentRangeEnd.y
                        || velocity.z > triggerSettings.rigidbodyFilter.velocityComponentRangeEnd.z)
                        return false;
                    float mag = velocity.magnitude;
                    // Written as a negated range test, so a NaN magnitude fails both comparisons
                    // and is rejected.
                    if (!(mag >= triggerSettings.rigidbodyFilter.minVelocityMagnitude
                        && mag <= triggerSettings.rigidbodyFilter.maxVelocityMagnitude)) 
                        return false;
                } else if (triggerSettings.rigidbodyFilter.requireRigidbody) 
                    return false;
                // Null entries are skipped, and an empty array passes every event.
                for (int i = 0; i < triggerSettings.customFilters.Length; i++) {
                    if (triggerSettings.customFilters[i] != null && !triggerSettings.customFilters[i].Filter(info)) return false;
                }
                return true;
            }
            return false;
        }

        private void OnTriggerEnter2D(Collider2D collision) {
            // A Rigidbody2D's velocity is a Vector2, which becomes a Vector3 with z = 0 when
            // passed to the filter.
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.ENTER, dimm = TriggerInfo.Dimm.DIMM_2D, trigger2D = collision };
            if (!EventPassesFilters(triggerSettings.OnTriggerEnter2D, info, collision.gameObject,
                collision.attachedRigidbody != null, collision.attachedRigidbody != null ? collision.attachedRigidbody.velocity : Vector2.zero))
                return;
            // An Enter that passes the filters restarts the contact's timer at zero, so
            // re-entering the same object begins a fresh Stay period. An Enter that fails the
            // filters leaves any older timer as it was.
            if (_contacts.ContainsKey(collision.gameObject))
                _contacts.Remove(collision.gameObject);
            _contacts.Add(collision.gameObject, 0f);
            Act(info);
        }

        private void OnTriggerStay2D(Collider2D collision) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.STAY, dimm = TriggerInfo.Dimm.DIMM_2D, trigger2D = collision };
            if (!EventPassesFilters(triggerSettings.OnTriggerStay2D, info, collision.gameObject, 
                collision.attachedRigidbody != null, collision.attachedRigidbody != null ? collision.attachedRigidbody.velocity : Vector2.zero)) 
                return;
            // Stay can arrive with no timer when the Enter was disabled or filtered out. Counting
            // then starts from this event.
            if (!_contacts.ContainsKey(collision.gameObject))
                _contacts.Add(collision.gameObject, 0f);
            // Inside physics callbacks Time.deltaTime is the fixed timestep, so the total grows by
            // one step per passing Stay event. Example: with a 0.02 s step and minStayTime 0.1,
            // Act begins at about the fifth Stay event.
            _contacts[collision.gameObject] += Time.deltaTime;
            float total = _contacts[collision.gameObject];
            if (total >= triggerSettings.minStayTime && total <= triggerSettings.maxStayTime)
                Act(info);
        }

        private void OnTriggerExit2D(Collider2D collision) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.EXIT, dimm = TriggerInfo.Dimm.DIMM_2D, trigger2D = collision };
            // The timer entry goes before the filters, so a rejected or disabled Exit still ends
            // the contact's Stay time.
            if (_contacts.ContainsKey(collision.gameObject))
                _contacts.Remove(collision.gameObject);
            if (!EventPassesFilters(triggerSettings.OnTriggerExit2D, info, collision.gameObject, 
                collision.attachedRigidbody != null, collision.attachedRigidbody != null ? collision.attachedRigidbody.velocity : Vector2.zero)) 
                return;
            Act(info);
        }

        private void OnCollisionEnter2D(Collision2D collision) {
            // Collision events read the other body's rigidbody through Collision2D.rigidbody, and
            // the layer test uses the other GameObject.
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.ENTER, dimm = TriggerInfo.Dimm.DIMM_2D, collision2D = collision };
            if (!EventPassesFilters(triggerSettings.OnCollisionEnter2D, info, collision.gameObject,
                collision.rigidbody != null, collision.rigidbody != null ? collision.rigidbody.velocity : Vector2.zero))
                return;
            if (_contacts.ContainsKey(collision.gameObject))
                _contacts.Remove(collision.gameObject);
            _contacts.Add(collision.gameObject, 0f);
            Act(info);
        }

        private void OnCollisionStay2D(Collision2D collision) {
            // Uses the same timer as the trigger Stay events, so trigger and collision Stay events
            // with one object add to a single total.
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.STAY, dimm = TriggerInfo.Dimm.DIMM_2D, collision2D = collision };
            if (!EventPassesFilters(triggerSettings.OnCollisionStay2D, info, collision.gameObject, 
                collision.rigidbody != null, collision.rigidbody != null ? collision.rigidbody.velocity : Vector2.zero)) 
                return;
            if (!_contacts.ContainsKey(collision.gameObject))
                _contacts.Add(collision.gameObject, 0f);
            _contacts[collision.gameObject] += Time.deltaTime;
            float total = _contacts[collision.gameObject];
            if (total >= triggerSettings.minStayTime && total <= triggerSettings.maxStayTime)
                Act(info);
        }

        private void OnCollisionExit2D(Collision2D collision) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.EXIT, dimm = TriggerInfo.Dimm.DIMM_2D, collision2D = collision };
            // Timers are keyed only by GameObject, so this removal also resets any Stay time that
            // a trigger contact with the same object had built up.
            if (_contacts.ContainsKey(collision.gameObject))
                _contacts.Remove(collision.gameObject);
            if (!EventPassesFilters(triggerSettings.OnCollisionExit2D, info, collision.gameObject,
                collision.rigidbody != null, collision.rigidbody != null ? collision.rigidbody.velocity : Vector2.zero)) 
                return;
            Act(info);
        }

        /// <summary>
        /// The 3D handlers mirror the 2D ones but pass Rigidbody.velocity straight through as a
        /// Vector3, so the z range applies in full.
        /// </summary>
        private void OnTriggerEnter(Collider other) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.ENTER, dimm = TriggerInfo.Dimm.DIMM_3D, trigger3D = other };
            if (!EventPassesFilters(triggerSettings.OnTriggerEnter3D, info, other.gameObject,
                other.attachedRigidbody != null, other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero))
                return;
            if (_contacts.ContainsKey(other.gameObject))
                _contacts.Remove(other.gameObject);
            _contacts.Add(other.gameObject, 0f);
            Act(info);
        }

        private void OnTriggerStay(Collider other) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.STAY, dimm = TriggerInfo.Dimm.DIMM_3D, trigger3D = other };
            if (!EventPassesFilters(triggerSettings.OnTriggerStay3D, info, other.gameObject,
                other.attachedRigidbody != null, other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero))
                return;
            if (!_contacts.ContainsKey(other.gameObject))
                _contacts.Add(other.gameObject, 0f);
            _contacts[other.gameObject] += Time.deltaTime;
            float total = _contacts[other.gameObject];
            if (total >= triggerSettings.minStayTime && total <= triggerSettings.maxStayTime)
                Act(info);
        }

        private void OnTriggerExit(Collider other) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.EXIT, dimm = TriggerInfo.Dimm.DIMM_3D, trigger3D = other };
            // The timer is cleared whether or not this Exit passes, so the next Enter or Stay
            // starts counting from zero.
            if (_contacts.ContainsKey(other.gameObject))
                _contacts.Remove(other.gameObject);
            if (!EventPassesFilters(triggerSettings.OnTriggerExit3D, info, other.gameObject,
                other.attachedRigidbody != null, other.attachedRigidbody != null ? other.attachedRigidbody.velocity : Vector3.zero))
                return;
            Act(info);
        }

        private void OnCollisionEnter(Collision collision) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.ENTER, dimm = TriggerInfo.Dimm.DIMM_3D, collision3D = collision };
            if (!EventPassesFilters(triggerSettings.OnCollisionEnter3D, info, collision.gameObject,
                collision.rigidbody != null, collision.rigidbody != null ? collision.rigidbody.velocity : Vector3.zero))
                return;
            if (_contacts.ContainsKey(collision.gameObject))
                _contacts.Remove(collision.gameObject);
            _contacts.Add(collision.gameObject, 0f);
            Act(info);
        }

        private void OnCollisionStay(Collision collision) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.STAY, dimm = TriggerInfo.Dimm.DIMM_3D, collision3D = collision };
            if (!EventPassesFilters(triggerSettings.OnCollisionStay3D, info, collision.gameObject, 
                collision.rigidbody != null, collision.rigidbody != null ? collision.rigidbody.velocity : Vector3.zero)) 
                return;
            if (!_contacts.ContainsKey(collision.gameObject))
                _contacts.Add(collision.gameObject, 0f);
            // This total is shared with OnTriggerStay for the same object.
            _contacts[collision.gameObject] += Time.deltaTime;
            float total = _contacts[collision.gameObject];
            if (total >= triggerSettings.minStayTime && total <= triggerSettings.maxStayTime)
                Act(info);
        }

        private void OnCollisionExit(Collision collision) {
            TriggerInfo info = new TriggerInfo { state = TriggerInfo.State.EXIT, dimm = TriggerInfo.Dimm.DIMM_3D, collision3D = collision };
            if (_contacts.ContainsKey(collision.gameObject))
                _contacts.Remove(collision.gameObject);
            if (!EventPassesFilters(triggerSettings.OnCollisionExit3D, info, collision.gameObject,
                collision.rigidbody != null, collision.rigidbody != null ? collision.rigidbody.velocity : Vector3.zero)) 
                return;
            Act(info);
        }

        /// <summary>
        /// A reused buffer for GetCollisionEvents, cleared at the start of every particle callback.
        /// </summary>
        [System.NonSerialized]
        List<ParticleCollisionEvent> particleCollision = new List<ParticleCollisionEvent>();
        [System.NonSerialized]
        private ParticleSystem particle;
        /// <summary>
        /// Looked up lazily on this GameObject and then cached. OnParticleCollision relies on a
        /// ParticleSystem being attached here.
        /// </summary>
        private ParticleSystem Particle {
            get {
                if (particle == null) particle = GetComponent<ParticleSystem>();
                return particle;
            }
        }

        /// <summary>
        /// Unity calls this with the GameObject that this system's particles hit. Each collision
        /// event is tested in turn, and the first one that passes calls Act and ends the callback.
        /// Several hits on one object in a step therefore produce at most one Act, and particle
        /// events never touch the stay timers.
        /// </summary>
        private void OnParticleCollision(GameObject other) {
            particleCollision.Clear();
            // count is the number of events written into the list and bounds the loop below.
            int count = Particle.GetCollisionEvents(other, particleCollision);
            // One TriggerInfo is reused for every event in this call, and its dimm and collider
            // field are overwritten on each pass.
            TriggerInfo active = new TriggerInfo { state = TriggerInfo.State.PARTICLE };
            print(count);
            for (int i = 0; i < count; i++) {
                ParticleCollisionEvent evt = particleCollision[i];
                Rigidbody rb3d = null;
                Rigidbody2D rb2d = null;
                // The hit collider decides the dimension: a Collider2D means a 2D hit, and
                // anything else is cast to a 3D Collider.
                if (evt.colliderComponent is Collider2D) {
                    active.dimm = TriggerInfo.Dimm.DIMM_2D;
                    active.trigger2D = (Collider2D)evt.colliderComponent;
                    rb2d = active.trigger2D.attachedRigidbody;
                } else {
                    active.dimm = TriggerInfo.Dimm.DIMM_3D;
                    active.trigger3D = (Collider)evt.colliderComponent;
                    rb3d = active.trigger3D.attachedRigidbody;
                }

                // The layer test uses other, the hit GameObject passed by Unity, while the
                // velocity comes from the rigidbody of this event's collider. A 2D velocity is
                // widened with z = 0.
                if (EventPassesFilters(triggerSettings.OnParticleCollision, active, other,
                    rb2d != null || rb3d != null, rb2d != null ? (Vector3)rb2d.velocity : rb3d != null ? rb3d.velocity : Vector3.zero)) {
                    Act(active);
                    return;
                }

            }

        }


    }
}
