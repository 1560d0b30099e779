using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// <c>Input</c> is an abstract base class for components providing an input value.
    /// </summary>
    public abstract class Input<T> : MonoBehaviour
    {
        /// <summary>
        /// Current value of the input.
        /// </summary>
        public abstract T Value { get; }

        /// <summary>
        /// Whether the input currently provides a value.
        /// </summary>
        public abstract bool HasValue { get; }
    }
}
