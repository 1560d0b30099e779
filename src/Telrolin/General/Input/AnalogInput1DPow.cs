using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A script for raising a source input to an arbitrary power.
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput2D"/>
    /// <see cref="BooleanInput2D"/>
    public class AnalogInput1DPow : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Power to raise the input to
        /// </summary>
        [Tooltip("Power to raise the input to")]
        [SerializeField]
        private float power = 1f;

        /// <summary>
        /// AnalogInput1D to raise to the power
        /// </summary>
        [Tooltip("AnalogInput1D to inverse the value of")]
        [SerializeField]
        private AnalogInput1D inputToInverse = null;

        #endregion

        #region Overrides
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // Mathf.Pow follows float rules, so a negative input with a fractional power gives
                // NaN, and 0 with a negative power gives infinity.
                return Mathf.Pow(inputToInverse == null ? 0f : inputToInverse.Value, power);
            }
        }
        
        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // With no source Value is Pow(0, power) and HasValue is false.
                return inputToInverse == null ? false : inputToInverse.HasValue;
            }
        }

        #endregion
    }
}
