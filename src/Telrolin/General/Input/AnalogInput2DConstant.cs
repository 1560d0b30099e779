using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A script, that returns a constant 2D (UnityEngine.Vector2) value with a fixed HasValue flag
    /// </summary>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput2D"/>
    /// <see cref="AnalogInput1DAxis"/>
    /// <see cref="AnalogInput1DConstant"/>
    public class AnalogInput2DConstant : AnalogInput2D
    {
        #region Member Fields

        /// <summary>
        /// Result of Value
        /// </summary>
        [Tooltip("Result of Value")]
        [SerializeField]
        private Vector2 value = Vector2.zero;

        /// <summary>
        /// Result of HasValue
        /// </summary>
        [Tooltip("Result of HasValue")]
        [SerializeField]
        private bool hasValue = true;

        #endregion

        #region Properties and Events

        /// <inheritdoc/>
        public override Vector2 Value
        {
            get
            {
                // The stored value is returned as is, independent of hasValue, which overrides the
                // base rule of a nonzero magnitude.
                return value;
            }
        }

        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                return hasValue;
            }
        }
        #endregion

        #region Public Methods
        
        /// <summary>
        /// Call this to update input value without affecting hasValue flag
        /// </summary>
        /// <param name="newValue">The update input value</param>
        public void SetValue(Vector2 newValue)
        {
            // hasValue is left unchanged, so callers must set it separately.
            value = newValue;
        }

        /// <summary>
        /// Call this to switch input's active status
        /// </summary>
        /// <param name="has">Has value?</param>
        public void SetHasValue(bool has)
        {
            // The stored vector is left unchanged.
            hasValue = has;
        }

        #endregion
    }
}
