using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A simple script for taking rigidbody mass as an input for 1D axis input devices
    /// </summary>
    /// <see cref="AnalogInput1DFromRigidbody"/>
    class AnalogInput1DFromRigidbodyMass : AnalogInput1DFromRigidbody
    {
        #region Member Fields

        /// <summary>
        /// Value will be multiplied by valueMultiplier
        /// </summary>
        [Tooltip("Value will be multiplied by valueMultiplier")]
        [SerializeField]
        private float valueMultiplier = 1f;

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // With no rigidbody the value is 0, and the inherited HasValue is false.
                if (Body == null)
                    return 0f;
                // A mass of 0 or a multiplier of 0 makes HasValue false.
                return Body.mass * valueMultiplier;
            }
        }

        #endregion
    }
}
