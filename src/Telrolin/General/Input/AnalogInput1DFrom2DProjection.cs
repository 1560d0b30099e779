using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// An input that returns the projection of a 2D input onto an axis
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput2D"/>
    public class AnalogInput1DFrom2DProjection : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Axis, the input vector will be projected on (Value is Vector2.Dot(vectorInput.Value, projectionAxis), 
        /// so feel free to use this guy as a scaler as well)
        /// </summary>
        [Tooltip("Axis, the input vector will be projected on (Value is Vector2.Dot(vectorInput.Value, projectionAxis), " +
            "so feel free to use this guy as a scaler as well)")]
        [SerializeField]
        public Vector2 projectionAxis = Vector2.right;

        /// <summary>
        /// Vector input, that should be converted into a floating point one
        /// </summary>
        [Tooltip("Vector input, that should be converted into a floating point one")]
        [SerializeField]
        public AnalogInput2D vectorInput;

        #endregion

        #region Properties and Events
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // Example: input (3,4) on axis (0,2) gives 8, because the axis length scales the
                // result.
                return vectorInput == null ? 0f : Vector2.Dot(vectorInput.Value, projectionAxis);
            }
        }

        /// <inheritdoc/>
        public override bool HasValue
        {
            get 
            {
                // Without a source the base check applies to the 0 above, so it reports false. A
                // source's HasValue is passed through even when the projection is 0.
                return vectorInput == null ? base.HasValue : vectorInput.HasValue;
            }
        }

        #endregion
    }
}
