/*
 * On each physics step, copies the 3D input into the target's local position when UseRelativeValue
 * is set, and into its world position otherwise.
 */
using UnityEngine;

namespace Telrolin.General.SettingsFromInput {
    public class TransformPositionFromInput : TransformSettingsFromInput {
        public void FixedUpdate() {
            if (Input != null) {
                if (UseRelativeValue)
                    Target.localPosition = Input.Value;
                else Target.position = Input.Value;
            }
        }
    }
}
