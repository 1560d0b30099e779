using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Value of the input is chosen out of it's sub-input values using one of the specified startegies.
    /// </summary>
    public class AnalogInput1DGroup : AnalogInput1D
    {
        #region Nested: Strategy

        /// <summary>
        /// Enumeration of all the supported strategies
        /// </summary>
        [System.Serializable]
        public enum Strategy
        {
            /// <summary>
            /// The result is an input value of the first non-blank input, that returned HasValue=true
            /// </summary>
            USE_FIRST,

            /// <summary>
            /// The result in the sum of all the group's values
            /// </summary>
            USE_SUM,

            /// <summary>
            /// The result is a product of all the group's values
            /// </summary>
            USE_PRODUCT,

            /// <summary>
            /// Minimum value is used as an input
            /// </summary>
            USE_MIN,

            /// <summary>
            /// Maximum value is used as an input
            /// </summary>
            USE_MAX,

            /// <summary>
            /// Input value is the average of all the group's values
            /// </summary>
            USE_AVERAGE
        }

        #endregion

        #region Member Fields

        /// <summary>
        /// List of sub-inputs
        /// </summary>
        [Tooltip("List of sub-inputs")]
        [SerializeField]
        public AnalogInput1D[] group;

        /// <summary>
        /// The Strategy, by which the input value is chosen
        /// </summary>
        [Tooltip("The Strategy, by which the input value is chosen")]
        [SerializeField]
        public Strategy strategy = Strategy.USE_FIRST;

        /// <summary>
        /// Output will be multiplied by the value of this input, if it's not left blank
        /// </summary>
        [Tooltip("Output will be multiplied by the value of this input, if it's not left blank")]
        [SerializeField]
        public AnalogInput1D valueMultiplier;

        /// <summary>
        /// If true, input will be logged on each Value call
        /// </summary>
        [Tooltip("If true, input will be logged on each Value call")]
        [SerializeField]
        private bool log = false;

        /// <summary>
        /// If true, invalid inputs will allways be ignored during the calcualtion
        /// </summary>
        [Tooltip("If true, invalid inputs will allways be ignored during the calcualtion")]
        [SerializeField]
        public bool ignoreNoneValues = true;

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override float Value
        {
            get
            {
                // used counts the inputs that contributed. MIN, MAX and PRODUCT use it to seed
                // from the first value instead of 0.
                float used = 0;
                float result = 0;
                // Each group element must be non-null, because a null slot throws here.
                for (int i = 0; i < group.Length; i++)
                    if (!ignoreNoneValues || group[i].HasValue)
                    {
                        float value = group[i].Value;

                        // USE_FIRST takes the first input that has a value. Inputs before it
                        // without a value fall through untouched, and if none has a value the
                        // result stays 0.
                        if (group[i].HasValue && strategy == Strategy.USE_FIRST)
                        {
                            result = value;
                            break;
                        }

                        if (strategy == Strategy.USE_MIN)
                            result = Mathf.Min(value, used > 0 ? result : value);
                        else if (strategy == Strategy.USE_MAX)
                            result = Mathf.Max(value, used > 0 ? result : value);
                        else if (strategy == Strategy.USE_SUM || strategy == Strategy.USE_AVERAGE)
                            result += value;
                        else if (strategy == Strategy.USE_PRODUCT)
                            result = value * (used > 0 ? result : 1);

                        ++used;
                    }

                // If nothing contributed, used is 0 and the average stays 0.
                if (strategy == Strategy.USE_AVERAGE && used > 0)
                    result /= used;

                // When present, the multiplier input's value is applied even if its HasValue is
                // false.
                result *= (valueMultiplier == null ? 1 : valueMultiplier.Value);

                if (log)
                    print(result);

                return result;
            }
        }
        
        /// <inheritdoc/>
        public override bool HasValue
        {
            get 
            {
                // When inputs without a value are counted, the group always claims a value, even
                // if empty.
                if (!ignoreNoneValues)
                    return true;
                
                for (int i = 0; i < group.Length; i++)
                    if (group[i].HasValue)
                        return true;

                return false;
            }
        }

        #endregion
    }
}
