using System;
using UnityEngine;

namespace Telrolin.General.Input
{
    /// <summary>
    /// Device helpers for inputs: key and mouse button checks in chosen phases
    /// </summary>
    public static class Utils
    {
        #region Nested Types

        /// <summary>
        /// Button phases; a check is true when any of the chosen phases holds
        /// </summary>
        [Flags]
        public enum Phase
        {
            /// <summary>Went down this frame</summary>
            ON_PRESSED = 1,
            /// <summary>Held down</summary>
            ON_HOLD = 2,
            /// <summary>Went up this frame</summary>
            ON_RELEASED = 4
        }

        /// <summary>
        /// Mouse buttons, numbered as Unity's mouse button indices
        /// </summary>
        public enum MouseButton
        {
            LEFT = 0,
            RIGHT = 1,
            MIDDLE = 2
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// True when the key is in any of the given phases
        /// </summary>
        public static bool GetKey(KeyCode key, Phase phase)
        {
            return ((phase & Phase.ON_PRESSED) != 0 && UnityEngine.Input.GetKeyDown(key)) ||
                   ((phase & Phase.ON_HOLD) != 0 && UnityEngine.Input.GetKey(key)) ||
                   ((phase & Phase.ON_RELEASED) != 0 && UnityEngine.Input.GetKeyUp(key));
        }

        /// <summary>
        /// True when the mouse button is in any of the given phases
        /// </summary>
        public static bool GetMouseButton(MouseButton button, Phase phase)
        {
            int index = (int)button;
            return ((phase & Phase.ON_PRESSED) != 0 && UnityEngine.Input.GetMouseButtonDown(index)) ||
                   ((phase & Phase.ON_HOLD) != 0 && UnityEngine.Input.GetMouseButton(index)) ||
                   ((phase & Phase.ON_RELEASED) != 0 && UnityEngine.Input.GetMouseButtonUp(index));
        }

        #endregion
    }
}
