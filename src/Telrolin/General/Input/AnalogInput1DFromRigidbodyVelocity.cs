using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A simple script for taking vehicle velocity as an input for 1D axis input devices
    /// </summary>
    /// <see cref="AnalogInput1DFromRigidbody"/>
    public class AnalogInput1DFromRigidbodyVelocity : AnalogInput1DFromRigidbody
    {
        #region Member Fields

        /// <summary>
        /// Value will be multiplied by valueMultiplier
        /// </summary>
        [Tooltip("Value will be multiplied by valueMultiplier")]
        [SerializeField]
        private float valueMultiplier = 1f;

        /// <summary>
        /// If true, HasValue will always return true
        /// </summary>
        [Tooltip("If true, HasValue will always return true")]
        [SerializeField]
        private bool alwaysHasValue = true;

        #endregion

        #region Overrides
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                if (Body == null)
                    return 0f;
                // Only speed is used, so direction is lost and the value is never negative when
                // the multiplier is positive.
                return Body.velocity.magnitude * valueMultiplier;
            }
        }

        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // When alwaysHasValue is set, a stationary body still reports a value of 0 as
                // present.
                return alwaysHasValue || base.HasValue;
            }
        }

        #endregion
    }
}
