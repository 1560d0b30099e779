using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A script, that returns a constant 3D (UnityEngine.Vector3) value with a fixed HasValue flag
    /// </summary>
    /// <see cref="AnalogInput3D"/>
    /// <see cref="AnalogInput2DConstant"/>
    public class AnalogInput3DConstant : AnalogInput3D
    {
        #region Member Fields

        /// <summary>
        /// Result of Value
        /// </summary>
        [Tooltip("Result of Value")]
        [SerializeField]
        private Vector3 value = Vector3.zero;

        /// <summary>
        /// Result of HasValue
        /// </summary>
        [Tooltip("Result of HasValue")]
        [SerializeField]
        private bool hasValue = true;

        #endregion

        #region Properties and Events

        /// <inheritdoc/>
        public override Vector3 Value
        {
            get
            {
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
        public void SetValue(Vector3 newValue)
        {
            value = newValue;
        }

        /// <summary>
        /// Call this to switch input's active status
        /// </summary>
        /// <param name="has">Has value?</param>
        public void SetHasValue(bool has)
        {
            hasValue = has;
        }

        #endregion
    }
}
