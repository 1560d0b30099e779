/*
 * Components that copy values from input objects into a Rigidbody on every physics step, built on
 * a generic base that finds the component they drive. BehaviourController's Target returns the
 * object assigned in the inspector; if none is assigned, it looks one up with GetComponent on the
 * same GameObject and caches it. Each subclass acts in FixedUpdate only when Target exists. The
 * force variant adds the 3D input as a force each step, or a zero force when no input is set. The
 * drag, mass and angular drag variants copy a 1D input's value and keep the current setting when
 * no input is set.
 */
using UnityEngine;
using Telrolin.General.Input;

namespace Telrolin.General.SettingsFromInput {
    public class BehaviourController<Type> : MonoBehaviour 
        where Type : Object {
        public Type Target {
            get {
                if (target == null) target = GetComponent<Type>();
                return target;
            }
        }

        [Tooltip("Target behaviour (will attempt to find attached, if left blank)")]
        [SerializeField]
        private Type target;
    }

    public class RigidbodyForceFromInput : BehaviourController<Rigidbody> {
        public void FixedUpdate() {
            if (Target != null) {
                Target.AddForce(input == null ? Vector3.zero : input.Value);
            }
        }

        [Tooltip("Force input")]
        [SerializeField]
        private AnalogInput3D input;
    }

    public class RigidbodyDragFromInput : BehaviourController<Rigidbody> {
        public void FixedUpdate() {
            if (Target != null) {
                Target.drag = input == null ? Target.drag : input.Value;
            }
        }

        [Tooltip("Drag value input")]
        [SerializeField]
        private AnalogInput1D input;
    }

    public class RigidbodyMassFromInput : BehaviourController<Rigidbody> {
        public void FixedUpdate() {
            if (Target != null) {
                Target.mass = input == null ? Target.mass : input.Value;
            }
        }

        [Tooltip("Mass value input")]
        [SerializeField]
        private AnalogInput1D input;
    }

    public class RigidbodyAngularDragFromInput : BehaviourController<Rigidbody> {
        public void FixedUpdate() {
            if (Target != null) {
                Target.angularDrag = input == null ? Target.angularDrag : input.Value;
            }
        }

        [Tooltip("Angular drag value input")]
        [SerializeField]
        private AnalogInput1D input;
    }
}
