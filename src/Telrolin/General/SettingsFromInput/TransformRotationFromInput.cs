/*
 * On each physics step, applies the 3D input as Euler angles in degrees, local when
 * UseRelativeValue is set and world otherwise.
 */
using UnityEngine;

namespace Telrolin.General.SettingsFromInput {
    public class TransformRotationFromInput : TransformSettingsFromInput {
        public void FixedUpdate() {
            if (Input != null) {
                if (UseRelativeValue)
                    Target.localEulerAngles = Input.Value;
                else Target.eulerAngles = Input.Value;
            }
        }
    }
}
