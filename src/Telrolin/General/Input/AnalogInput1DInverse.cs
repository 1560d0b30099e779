using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A script for returning the reversed value of the source input with a custom value on 0.
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput2D"/>
    /// <see cref="BooleanInput2D"/>
    class AnalogInput1DInverse : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Value to return, when the input is 0
        /// </summary>
        [Tooltip("Value to return, when the input is 0")]
        [SerializeField]
        private float valueOnZero = float.NaN;

        /// <summary>
        /// AnalogInput1D to inverse the value of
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
                float input = inputToInverse == null ? 0f : inputToInverse.Value;
                // An input of exactly 0 returns valueOnZero, which defaults to NaN. Example: an
                // input of 4 gives 0.25.
                if (input != 0f)
                    return 1 / input;
                return valueOnZero;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // HasValue mirrors the source, so it can be true while Value is NaN.
                return inputToInverse == null ? false : inputToInverse.HasValue;
            }
        }

        #endregion
    }
}
