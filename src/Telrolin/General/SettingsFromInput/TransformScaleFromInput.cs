/*
 * On each physics step, sets the target's scale from the 3D input. Relative mode uses it directly
 * as local scale. Otherwise each axis is divided by the parent's lossy scale, so input (4,4,4)
 * under a parent scaled (2,2,2) becomes local (2,2,2).
 */
using UnityEngine;

namespace Telrolin.General.SettingsFromInput {
    public class TransformScaleFromInput : TransformSettingsFromInput {
        public void FixedUpdate() {
            if (Input != null) {
                if (UseRelativeValue)
                    Target.localScale = Input.Value;
                else Target.localScale = Vector3.Scale(Input.Value, Target.parent == null? Vector3.one
                        : new Vector3(1 / Target.parent.lossyScale.x, 1 / Target.parent.lossyScale.y, 1 / Target.parent.lossyScale.z));
            }
        }
    }
}
