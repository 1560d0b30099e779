namespace Telrolin.General.Input
{
    /// <summary>
    /// Interface for boolean input
    /// </summary>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="Input"/>
    public abstract class BooleanInput : Input<bool>
    {
        #region Properties and Events

        /// <inheritdoc/>
        public override bool HasValue
        {
            get
            {
                // The input has a value exactly when it reads true.
                return Value;
            }
        }

        #endregion
    }
}
