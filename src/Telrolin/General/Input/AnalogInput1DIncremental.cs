using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// An incremental input module: the returned beginning value changes with time [and input value]
    /// </summary>
    /// <see cref="BooleanInput1D"/>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="AnalogInput1DAxis"/>
    /// <see cref="AnalogInput1DConstant"/>
    /// <see cref="AnalogInput2DConstant"/>
    public class AnalogInput1DIncremental : AnalogInput1DConstant
    {
        #region Member Fields

        /// <summary>
        /// If true, increment input will be multiplied by delta time
        /// </summary>
        [Tooltip("If true, increment input will be multiplied by delta time")]
        [SerializeField]
        private bool multiplyByDeltaTime = true;

        /// <summary>
        /// Minimal posiible Value
        /// </summary>
        [Tooltip("Minimal posiible Value")]
        [SerializeField]
        private float minValue = float.NegativeInfinity;

        /// <summary>
        /// Maximal posiible Value
        /// </summary>
        [Tooltip("Maximal posiible Value")]
        [SerializeField]
        private float maxValue = float.PositiveInfinity;

        /// <summary>
        /// Increment input
        /// </summary>
        [Tooltip("Increment input")]
        [SerializeField]
        private AnalogInput1D increment = null;
        #endregion

        #region Predefined Message Implementations

        /// <inheritdoc/>
        protected void Update()
        {
            // The result is clamped against min first and then max. The step depends on frame
            // time, so an increment of 2 at 0.5 s per frame adds 1.
            if (increment != null)
                SetValue(Mathf.Min(Mathf.Max(Value + increment.Value
                    * (multiplyByDeltaTime ? Time.deltaTime : 1), minValue), maxValue));
        }

        #endregion
    }
}
