using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// An input that returns the projection of a 3D input onto an axis
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput2D"/>
    public class AnalogInput1DFrom3DProjection : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Axis, the input vector will be projected on (Value is Vector3.Dot(vectorInput.Value, projectionAxis), 
        /// so feel free to use this guy as a scaler as well)
        /// </summary>
        [Tooltip("Axis, the input vector will be projected on (Value is Vector3.Dot(vectorInput.Value, projectionAxis), " +
            "so feel free to use this guy as a scaler as well)")]
        [SerializeField]
        public Vector3 projectionAxis = Vector3.right;

        /// <summary>
        /// Vector input, that should be converted into a floating point one
        /// </summary>
        [Tooltip("Vector input, that should be converted into a floating point one")]
        [SerializeField]
        public AnalogInput3D vectorInput;

        #endregion

        #region Properties and Events
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // Example: input (1,2,3) on axis (0,0,2) gives 6, because the axis length scales
                // the result.
                return vectorInput == null ? 0f : Vector3.Dot(vectorInput.Value, projectionAxis);
            }
        }

        /// <inheritdoc/>
        public override bool HasValue
        {
            get 
            {
                // Without a source this reports false. A source's HasValue is passed through even
                // when the dot product is 0.
                return vectorInput == null ? base.HasValue : vectorInput.HasValue;
            }
        }

        #endregion
    }
}
