using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// An input, that always returns the given value (unless changed).
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput1DAxis"/>
    /// <see cref="AnalogInput2DConstant"/>
    public class AnalogInput1DConstant : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Result of Value
        /// </summary>
        [Tooltip("Result of Value")]
        [SerializeField]
        private float value = 0f;

        /// <summary>
        /// Result of HasValue
        /// </summary>
        [Tooltip("Result of HasValue")]
        [SerializeField]
        private bool hasValue = true;

        #endregion

        #region Properties and Events
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // The stored value is returned as is, so it can be nonzero while HasValue is
                // false.
                return value;
            }
        }

        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // This flag is independent of the value, unlike the base rule of a nonzero value.
                return hasValue;
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Call this to update input value without affecting hasValue flag
        /// </summary>
        /// <param name="newValue">The update input value</param>
        public void SetValue(float newValue)
        {
            // hasValue is left unchanged, so callers must toggle it separately.
            value = newValue;
        }

        /// <summary>
        /// Call this to switch input's active status
        /// </summary>
        /// <param name="has">Has value?</param>
        public void SetHasValue(bool has)
        {
            // The stored value is left unchanged.
            hasValue = has;
        }

        #endregion
    }
}
