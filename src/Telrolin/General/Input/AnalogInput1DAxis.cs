using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// A wrapper for Unity mouse/joystic axis input.
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="UnityEngine.Input.GetAxis"/>
    public class AnalogInput1DAxis : AnalogInput1D
    {
        #region Nested: Scaling

        /// <summary>
        /// Enumeration of support multipliers, available for input
        /// </summary>
        [System.Serializable]
        public enum Scaling
        {
            /// <summary>
            /// No multiplication will happen with input value
            /// </summary>
            NONE = 0,

            /// <summary>
            /// Value of the input will be multiplied by Delta Time (time between frames)
            /// </summary>
            DELTA_TIME = 1,

            /// <summary>
            /// Value of the input will be multiplied by the inverse of Delta Time (time between frames)
            /// </summary>
            INV_DELTA_TIME = 2
        }

        #endregion

        #region Member Fields

        /// <summary>
        /// Optional field to specify an external enabler input module
        /// </summary>
        [Tooltip("Optional field to specify an external enabler input module")]
        [SerializeField]
        public BooleanInput enabler = null;

        /// <summary>
        /// Enables/disables the input
        /// </summary>
        [Tooltip("Enables/disables the input")]
        [SerializeField]
        public bool active = true;

        /// <summary>
        /// Input axis
        /// </summary>
        [Tooltip("Input axis")]
        [SerializeField]
        public string axis = "Mouse X";

        /// <summary>
        /// Scale from raw input
        /// </summary>
        [Tooltip("Scale from raw input")]
        [SerializeField]
        public float scale = 1f;

        /// <summary>
        /// Minimum value the input can return
        /// </summary>
        [Tooltip("Minimum value the input can return")]
        [SerializeField]
        public float minValue = -1f;

        /// <summary>
        /// Maximum value the input can return
        /// </summary>
        [Tooltip("Maximum value the input can return")]
        [SerializeField]
        public float maxValue = 1f;

        /// <summary>
        /// Frame Time scaling mode
        /// </summary>
        [Tooltip("Frame Time scaling mode")]
        [SerializeField]
        public Scaling scaling = Scaling.INV_DELTA_TIME;

        /// <summary>
        /// If set to true, the input will be scaled inversly with vertical resolution of the screen
        /// </summary>
        [Tooltip("If set to true, the input will be scaled inversly with vertical resolution of the screen")]
        [SerializeField]
        public bool scaleWithScreen = true;

        #endregion

        #region Properties and Events
        
        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // A disabled input, or one whose enabler is false, reads as zero. HasValue then
                // also reports false.
                if (!active || (enabler != null && !enabler.Value))
                    return 0;

                // The order is raw axis, then screen height, then frame time, then scale, and the
                // clamp comes last. Example: an axis of 2, a height of 1000, deltaTime of 0.02 in
                // INV mode and a scale of 1 give 2/1000*50 = 0.1. With INV_DELTA_TIME, a deltaTime
                // of 0 gives infinity, which is then clamped to maxValue or minValue.
                return 
                    Mathf.Max(minValue, Mathf.Min(maxValue, scale *
                        (scaling == Scaling.INV_DELTA_TIME ? 1 / Time.deltaTime :
                         scaling == Scaling.DELTA_TIME ? Time.deltaTime : 1) * 
                            (scaleWithScreen ? (1 / (float) Screen.height) : 1) * 
                                UnityEngine.Input.GetAxis(axis)));
            }
        }
        #endregion
    }
}
