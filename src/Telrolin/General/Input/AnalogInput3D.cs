using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Interface for analog 3-dimensional input
    /// </summary>
    /// <see cref="AnalogInput2D"/>
    /// <see cref="Input"/>
    public abstract class AnalogInput3D : Input<Vector3>
    {
        #region Properties and Events

        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // Only an exact zero vector counts as no input.
                return Value.sqrMagnitude != 0f;
            }
        }

        #endregion
    }
}
