namespace Telrolin.General.Input
{
    /// <summary>
    /// Interface for analog 1-dimensional input
    /// </summary>
    /// <see cref="PlayerInput"/>
    /// <see cref="AnalogInput2D"/>
    public abstract class AnalogInput1D : Input<float>
    {
        #region Properties and Events
        
        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // Any value other than exactly zero counts as input. A tiny float residue
                // therefore still reports HasValue.
                return Value != 0f;
            }
        }

        #endregion
    }
}
