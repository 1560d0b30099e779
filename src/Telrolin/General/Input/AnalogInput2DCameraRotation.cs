using UnityEngine;

using System;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Rotates the input vector by angles from the camera normal.
    /// </summary>
    /// <see cref="AnalogInput1D"/>
    /// <see cref="BooleanInput2D"/>
    internal class AnalogInput2DCameraRotation : AnalogInput2D
    {
        #region Nested: RelevantAngle

        /// <summary>
        /// Which of the Euler angles should be takes into account?
        /// </summary>
        [Serializable]
        private enum RelevantAngle
        {
            /// <summary>
            /// Camera's Euler X angle
            /// </summary>
            X,
            
            /// <summary>
            /// Camera's Euler Y angle
            /// </summary>
            Y,
            
            /// <summary>
            /// Camera's Euler Z angle
            /// </summary>
            Z,
            
            /// <summary>
            /// No angle, cosines are constant
            /// </summary>
            NONE
        }

        #endregion

        #region Member Fields

        /// <summary>
        /// Rotation source camera (will default to Camera.main, if left blank)
        /// </summary>
        [Tooltip("Rotation source camera (will default to Camera.main, if left blank)")]
        [SerializeField]
        private Camera rotationCamera = null;

        /// <summary>
        /// Input to rotate
        /// </summary>
        [Tooltip("Input to rotate")]
        [SerializeField]
        private AnalogInput2D baseInput = null;

        /// <summary>
        /// Settings for picking rotation angle
        /// </summary>
        [Tooltip("Settings for picking rotation angle")]
        [SerializeField]
        private RelevantAngle relevantAngle = RelevantAngle.Y;

        /// <summary>
        /// Relevant angle will be multiplied by this before calculations
        /// </summary>
        [Tooltip("Relevant angle will be multiplied by this before calculations")]
        [SerializeField]
        private float relevantAngleMultiplier = 1f;

        /// <summary>
        /// Multiplier for base input
        /// </summary>
        [Tooltip("Multiplier for base input")]
        [SerializeField]
        private float baseInputMultiplier = 1f;

        #endregion

        #region Properties and Events
        
        /// <inheritdoc/>
        public override Vector2 Value
        {
            get
            {
                // Camera.main is looked up on every read when no camera is set.
                Vector3 euler = (rotationCamera == null ? Camera.main : rotationCamera).transform.eulerAngles;
                // Degrees are negated and converted to radians. Example: a Y angle of 90 gives
                // -pi/2.
                float angle = 
                    -((relevantAngle == RelevantAngle.X ? euler.x 
                    : relevantAngle == RelevantAngle.Y ? euler.y 
                    : relevantAngle == RelevantAngle.Z ? euler.z 
                    : 0) * relevantAngleMultiplier) * Mathf.PI / 180f;
                // left is the unit vector for the negated angle, and up is left rotated 90 degrees
                // counterclockwise, so the pair forms a rotation basis.
                Vector2 left = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
                Vector2 up = new Vector2(-left.y, left.x);

                Vector2 actualBase = (baseInput == null ? Vector2.zero : baseInput.Value) * baseInputMultiplier;

                // The result is the base input rotated by the angle. Example: an angle of -pi/2
                // maps (1,0) to (0,-1).
                return left * actualBase.x + up * actualBase.y;
            }
        }

        #endregion
    }
}
