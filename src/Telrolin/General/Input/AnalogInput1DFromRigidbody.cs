using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A basic class for sampling inputs from rigidbodies
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    public abstract class AnalogInput1DFromRigidbody : AnalogInput1D
    {
        #region Member Fields

        /// <summary>
        /// Source Rigidbody (will auto-find attached, if left blank)
        /// </summary>
        [Tooltip("Source Rigidbody (will auto-find attached, if left blank)")]
        [SerializeField]
        private Rigidbody sourceBody = null;

        /// <summary>
        /// Reference to the source rigidbody, that might be autoamtically acquired, if left blank
        /// </summary>
        public Rigidbody Body
        {
            get
            {
                // An explicit reference takes precedence. A missing component makes this lookup
                // repeat on each access.
                if (sourceBody == null)
                    sourceBody = GetComponent<Rigidbody>();

                return sourceBody;
            }
        }

        #endregion
    }
}
