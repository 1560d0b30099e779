/*
 * Shared base for components that drive a Transform from a 3D analog input. It holds the
 * inspector-set input and relative flag and exposes both read-only to subclasses, which apply
 * nothing while the input is unset.
 */
using Telrolin.General.Input;
using UnityEngine;

namespace Telrolin.General.SettingsFromInput {
    public abstract class TransformSettingsFromInput : BehaviourController<Transform> {

        protected AnalogInput3D Input {
            get {
                return input;
            }
        }

        [Tooltip("Value input")]
        [SerializeField]
        private AnalogInput3D input;

        [Tooltip("If true, relative value will be used")]
        [SerializeField]
        private bool useRelativeValue;

        protected bool UseRelativeValue {
            get {
                return useRelativeValue;
            }
        }
    }
}
