using System.Collections.Generic;
using UnityEngine;

namespace Telrolin.General.LevelFlow
{
    /// <summary>
    /// Base class for level flow controllers. Allows to subscribe for the events a LevelFlowController posts on 
    /// LevelFlow events (start, stage transition, etc.).
    /// </summary>
    public abstract class LevelFlowController : ResettableItem
    {
        #region Member Fields

        /// <summary>
        /// Listers, that should be unlinked from the tracked EventMessages on level change
        /// </summary>
        [System.NonSerialized]
        private Queue<IListener> _clearQueue = new Queue<IListener>();

        /// <summary>
        /// Listeners to pass EventMessages to
        /// </summary>
        [System.NonSerialized]
        private HashSet<IListener> _listeners = new HashSet<IListener>();

        #endregion

        #region Public Methods

        /// <summary>
        /// Call this to subscribe a listener to events
        /// </summary>
        /// <param name="listener">Listener to subscribe</param>
        public void Subscribe(IListener listener)
        {
            // The null check keeps nulls out of the set, and the Contains check means a second
            // Subscribe of the same listener neither adds it again nor fires Subscribed twice.
            if (listener != null && !_listeners.Contains(listener))
            {
                _listeners.Add(listener);
                // The Subscribed hook runs only after the listener is in the set, so an override
                // can rely on the set already holding it.
                Subscribed(listener);
            }
        }

        /// <summary>
        /// Call this to unsubscribe a listener from events
        /// </summary>
        /// <param name="listener">Listener to unsubscribe</param>
        public void Unsubscribe(IListener listener)
        {
            // A listener that was never subscribed is ignored, so Unsubscribe can be called any
            // number of times and Unsubscribed runs at most once per subscription.
            if (_listeners.Contains(listener))
            {
                _listeners.Remove(listener);

                // A null entry can be removed from the set but never reaches the hook, which
                // always gets a real listener.
                if (listener != null)
                    Unsubscribed(listener);
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Informs all the subscribed observers of a Level event
        /// </summary>
        /// <param name="index">Current level id</param>
        /// <param name="size">Total amount of levels in the set</param>
        protected void InformLevel(int index, int size)
        {
            // A destroyed Unity listener equals null (through Equals, as the interface-typed !=
            // only checks the reference) while staying in the set, so it is queued here and
            // removed after the loop, because changing a HashSet during foreach would throw.
            foreach (var listener in _listeners)
                if (listener != null && !listener.Equals(null))
                    listener.Level(this, index, size);
                else
                    _clearQueue.Enqueue(listener);

            // The queue is drained before returning, so it is always empty between calls.
            while (_clearQueue.Count > 0)
                _listeners.Remove(_clearQueue.Dequeue());
        }

        /// <summary>
        /// Informs all the subscribed observers of a Stage event
        /// </summary>
        /// <param name="index">Current stage id</param>
        /// <param name="levelSize">Total amount of stages in the level</param>
        protected void InformStage(int index, int levelSize)
        {
            // Entries that compare as null are queued and dropped after the loop, the same way as
            // in InformLevel.
            foreach (var listener in _listeners)
                if (listener != null && !listener.Equals(null))
                    listener.Stage(this, index, levelSize);
                else
                    _clearQueue.Enqueue(listener);

            while (_clearQueue.Count > 0)
                _listeners.Remove(_clearQueue.Dequeue());
        }

        /// <summary>
        /// Informs all the subscribed observers of a Stop event
        /// </summary>
        protected void InformStopped()
        {
            // Entries that compare as null are queued and dropped after the loop, the same way as
            // in InformLevel.
            foreach (var listener in _listeners)
                if (listener != null && !listener.Equals(null))
                    listener.Stopped(this);
                else
                    _clearQueue.Enqueue(listener);

            while (_clearQueue.Count > 0)
                _listeners.Remove(_clearQueue.Dequeue());
        }

        /// <summary>
        /// Informs all the subscribed observers of a Start event
        /// </summary>
        protected void InformStarted()
        {
            // Entries that compare as null are queued and dropped after the loop, the same way as
            // in InformLevel.
            foreach (var listener in _listeners)
                if (listener != null && !listener.Equals(null))
                    listener.Started(this);
                else
                    _clearQueue.Enqueue(listener);

            while (_clearQueue.Count > 0)
                _listeners.Remove(_clearQueue.Dequeue());
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Will be triggered on listener subscription
        /// </summary>
        /// <param name="listener">Listener being subscribed</param>
        protected virtual void Subscribed(IListener listener)
        { }

        /// <summary>
        /// Will be triggered on listener unsubscription
        /// </summary>
        /// <param name="listener">Listener being unsubscribed</param>
        protected virtual void Unsubscribed(IListener listener)
        { }

        #endregion

        #region Nested: IListener

        /// <summary>
        /// Interface for objects, that want to subscribe for LevelFlowController events
        /// </summary>
        public interface IListener
        {
            /// <summary>
            /// This event's called, when level is left
            /// </summary>
            /// <param name="flowController">Flow controller</param>
            void Stopped(LevelFlowController flowController);

            /// <summary>
            /// This event should be triggered, when level starts
            /// </summary>
            /// <param name="flowController">Flow controller</param>
            void Started(LevelFlowController flowController);

            /// <summary>
            /// This event should be invoked, when transition to a new level or level group takes place
            /// </summary>
            /// <param name="flowController">Flow controller</param>
            /// <param name="index">Current level id</param>
            /// <param name="size">Total amount of levels in the set</param>
            void Level(LevelFlowController flowController, int index, int size);

            /// <summary>
            /// This event should be triggered, when transition between two stage gropus happens
            /// </summary>
            /// <param name="flowController">Flow controller</param>
            /// <param name="index">Id of the new stage</param>
            /// <param name="levelSize">Total amount of stages in the level</param>
            void Stage(LevelFlowController flowController, int index, int levelSize);
        }

        #endregion

        #region Nested: ListenerBehaviour

        /// <summary>
        /// A behaviour, that listens to level flow controller's events
        /// </summary>
        public abstract class ListenerBehaviour : MonoBehaviour, IListener
        {
            #region Member Fields

            /// <summary>
            /// Target level flow controller. If experiencing problems with event receipt, it's recamended to set 
            /// this one manually. 
            /// </summary>
            [Tooltip(
                "Current target LevelFlowController (first fallback is any attached LevelFlowController, " +
                "the second one being anything returned by FindObjectOfType)")]
            [SerializeField]
            private LevelFlowController flowController;

            /// <summary>
            /// If true, the LevelFlowController will be fetched on Awake() if null
            /// </summary>
            [Tooltip("If true, the LevelFlowController will be fetched on Awake() if null")]
            [SerializeField]
            private bool findFlowControllerOnAwake = true;

            #endregion

            #region Properties and Events

            /// <summary>
            /// Target level flow controller. If experiencing problems with event receipt, it's recamended to set 
            /// this one manually. 
            /// </summary>
            public LevelFlowController FlowController
            {
                get
                {
                    // Lookup order is the controller on this object first, then any controller in
                    // the scene. The search repeats on every get while nothing is found.
                    if (flowController == null)
                    {
                        flowController = GetComponent<LevelFlowController>();
                        if (flowController == null)
                            flowController = FindObjectOfType<LevelFlowController>();
                        // Subscribing here is safe to repeat, because Subscribe ignores a listener
                        // it already holds.
                        if (flowController != null)
                            flowController.Subscribe(this);
                    }
                    return flowController;
                }
                set
                {
                    // Assigning the current controller again is a no-op, which avoids an
                    // unsubscribe followed by a resubscribe.
                    if (flowController == value)
                        return;

                    // The old controller drops this listener before the field changes, so it is
                    // never subscribed to two controllers at once.
                    if (flowController != null)
                        flowController.Unsubscribe(this);
                    
                    flowController = value;
                    if (flowController != null)
                        flowController.Subscribe(this);
                }
            }

            #endregion

            #region Abstract Implementations

            /// <inheritdoc/>
            public abstract void Level(LevelFlowController flowController, int index, int size);

            /// <inheritdoc/>
            public abstract void Stage(LevelFlowController flowController, int index, int levelSize);

            /// <inheritdoc/>
            public abstract void Started(LevelFlowController flowController);

            /// <inheritdoc/>
            public abstract void Stopped(LevelFlowController flowController);

            #endregion

            #region Protected Messages and Methods

            /// <summary>
            /// This method will be invoked during Awake() normal exection, but will avoid those hellish time 
            /// order related problems
            /// </summary>
            protected virtual void OnPostAwake()
            { }

            /// <summary>
            /// Called just before destroying the object
            /// </summary>
            protected virtual void OnPreDestroy()
            { }

            #endregion

            #region Unity Messages

            /// <summary>
            /// Fetches the flow controller (if requested) and subscribes to it
            /// </summary>
            private void Awake()
            {
                // With auto-find turned off, only a controller assigned in the inspector is used.
                if (findFlowControllerOnAwake)
                    flowController = FlowController;
                
                // This subscribes an inspector-assigned controller. If the getter already
                // subscribed, Subscribe ignores the duplicate.
                if (flowController != null)
                    flowController.Subscribe(this);

                // OnPostAwake runs after subscription, so an override can already read a valid
                // FlowController.
                OnPostAwake();
            }

            /// <summary>
            /// Called just before being destroyed
            /// </summary>
            private void OnDestroy()
            {
                // The hook runs while this listener is still subscribed.
                OnPreDestroy();

                if (flowController != null)
                    flowController.Unsubscribe(this);
            }

            #endregion
        }

        #endregion
    }
}
