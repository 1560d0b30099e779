using System;
using System.Collections;
using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// <c>BooleanInputOnTriggerEnter</c> is a class inheriting from <c>BooleanInput</c> that turns on
    /// for a while after an object enters the trigger.
    /// </summary>
    public class BooleanInputOnTriggerEnter : BooleanInput
    {
        /// <summary>Enables/disables the input</summary>
        [Tooltip("Enables/disables the input"), SerializeField]
        private bool active = true;

        /// <summary>If true, the duration will be lerped inversly to the speed value</summary>
        [Tooltip("If true, the duration will be lerped inversly to the speed value"), SerializeField]
        public bool inverseDuration = false;

        /// <summary>If true, delay will be lerped inversly to the speed value</summary>
        [Tooltip("If true, delay will be lerped inversly to the speed value"), SerializeField]
        public bool inverseDelay = false;

        /// <summary>Trigger interaction layer</summary>
        [Tooltip("Trigger interaction layer"), SerializeField] public LayerMask triggerLayer = ~0;

        /// <summary>Speed range for the entering object (any other value will be clamped into this range)</summary>
        [Tooltip("Speed range for the entering object (any other value will be clamped into this range)"), SerializeField]
        public FloatRange speedRange = new FloatRange(4f, 12f, FloatRange.ValueStrategy.RANDOM);

        /// <summary>Duration range corresponding to the speed range (input duration will be in this range lerped according to speed)</summary>
        [Tooltip(
             "Duration range corresponding to the speed range (input duration will be in this range lerped according to speed)"),
         SerializeField]
        public FloatRange durationRange = new FloatRange(0.2f, 0.5f, FloatRange.ValueStrategy.RANDOM);

        /// <summary>Amount of the time, the input will be delayed for, after the trigger enter event</summary>
        [Tooltip("Amount of the time, the input will be delayed for, after the trigger enter event"), SerializeField]
        public FloatRange delayRange = new FloatRange(0.1f, 0.2f, FloatRange.ValueStrategy.RANDOM);

        /// <summary>
        /// Game time until which the input reads true; starting at zero, it stays false until a
        /// trigger fires.
        /// </summary>
        [NonSerialized] private float _onTill;

        public bool Active { get => active; set => active = value; }

        /// <summary>
        /// Inclusive bound, so the input still reads true in the frame where time equals the end.
        /// </summary>
        public override bool Value => _onTill >= Time.time;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (!active) return;

            // Shifts the object's layer index into a bit and tests it against the mask; the
            // default of ~0 accepts every layer.
            if (((1 << collision.gameObject.layer) & triggerLayer) != 0)
                StartCoroutine(StartInputDelayed(collision.gameObject));
        }

        /// <summary>
        /// Several entries may run at once; each can only extend the on-time, never shorten it.
        /// </summary>
        private IEnumerator StartInputDelayed(GameObject triggerObject)
        {
            // Cache first frame's pos
            var pos = triggerObject.transform.position;

            var body = triggerObject.GetComponent<Rigidbody2D>();
            float estimatedSpeed;

            if (body == null)
            {
                // Without a Rigidbody2D, speed is estimated from the distance moved over one
                // frame, so this waits a frame.
                yield return null;

                // An object destroyed during that frame counts as speed zero, which maps to the
                // low end of the ranges.
                if (triggerObject == null) estimatedSpeed = 0;
                else
                    estimatedSpeed = (triggerObject.transform.position - pos).magnitude / Time.deltaTime;
            }
            else estimatedSpeed = body.velocity.magnitude;

            // Clamped speed mapped to 0..1 over the speed range, e.g. speed 8 in 4..12 gives 0.5.
            var factor = speedRange.Mass(estimatedSpeed, true);
            var delay = delayRange.Lerp(inverseDelay ? 1 - factor : factor);

            // The end time is fixed before waiting, so the delay eats into it; one frame is added
            // so a short window still covers a frame.
            float targetOnTill = Time.time + delay + durationRange.Lerp(inverseDuration ? 1 - factor : factor) + Time.deltaTime;

            yield return new WaitForSeconds(delay);

            // Max keeps a longer window already in progress from being cut short by a later,
            // shorter one.
            _onTill = Mathf.Max(_onTill, targetOnTill);
        }
    }
}
