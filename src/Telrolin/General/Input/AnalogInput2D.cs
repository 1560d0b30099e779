using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Interface for analog 2-dimensional input
    /// </summary>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="Input"/>
    public abstract class AnalogInput2D : Input<Vector2>
    {
        #region Properties and Events
        
        /// <inheritdoc/>
        public override bool HasValue
        {
            get 
            {
                // The squared magnitude avoids a square root, and only an exact zero vector counts
                // as no input.
                return Value.sqrMagnitude != 0f;
            }
        }

        #endregion
    }
}
