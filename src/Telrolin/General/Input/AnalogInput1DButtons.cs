using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Input object, that returns [1f] or [-1f] when the corresponding buttons are pressed
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput1DAxis"/>
    public class AnalogInput1DButtons : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Enables/disables the input
        /// </summary>
        [Tooltip("Enables/disables the input")]
        [SerializeField]
        public bool active = true;

        /// <summary>
        /// Scaling for input (Value = (high - low) * scale)
        /// </summary>
        [Tooltip("Scaling for input (Value = (high - low) * scale)")]
        [SerializeField]
        public float scale = 1;

        /// <summary>
        /// Low value Key
        /// </summary>
        [Tooltip("Low value Key")]
        [SerializeField]
        public KeyCode low;

        /// <summary>
        /// High value Key
        /// </summary>
        [Tooltip("High value Key")]
        [SerializeField]
        public KeyCode high;

        /// <summary>
        /// Input phase
        /// </summary>
        [Tooltip("Input phase")]
        [SerializeField]
        [EnumFlags]
        public Utils.Phase kind;

        #endregion

        #region Properties and Events
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // When inactive the value is 0, so the inherited HasValue is false.
                if (!active)
                    return 0;

                // Holding both keys cancels out to 0. Example: high alone with a scale of 2 gives
                // 2, and low alone gives -2.
                return scale * ((Utils.GetKey(high, kind) ? 1f : 0f) - (Utils.GetKey(low, kind) ? 1f : 0f));
            }
        }

        #endregion
    }
}
