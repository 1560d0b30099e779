using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Telrolin.General.Input
{
    /// <summary>
    /// <c>BooleanInputMouseClick</c> is a class inheriting from <c>BooleanInput</c> allowing the input
    /// to be controled by mouse action.
    /// </summary>
    public class BooleanInputMouseClick : BooleanInput
    {
        /// <summary>Positive input phase</summary>
        [Tooltip("Positive input phase"), SerializeField, EnumFlags]
        public Utils.Phase kind = Utils.Phase.ON_PRESSED;

        /// <summary>Mouse button tied to the input</summary>
        [Tooltip("Mouse button tied to the input"), SerializeField]
        public Utils.MouseButton button;

        /// <summary>
        /// When set, a press whose cursor is over anything the event system's raycasters hit reads
        /// as false.
        /// </summary>
        [Tooltip("If true, UI component clicks will be ignored"), SerializeField]
        private bool blockOnUI;

        [Tooltip("Enables/disables the input"), SerializeField]
        public bool active = true;

        public override bool Value
        {
            get
            {
                // The button check runs before the UI raycast, so the raycast only happens while
                // the chosen button phase is true.
                return active && Utils.GetMouseButton(this.button, this.kind) &&
                       CursorNotBlocked(UnityEngine.Input.mousePosition);
            }
        }

        private bool CursorNotBlocked(Vector2 position)
        {
            if (!this.blockOnUI) return true;

            return !CursorOverlapsUI(position);
        }

        /// <summary>
        /// Checks if the cursor overlaps with UI.
        /// </summary>
        /// <param name="position">The cursor position.</param>
        private bool CursorOverlapsUI(Vector2 position)
        {
            // Assumes an event system exists in the scene; with none, EventSystem.current is null
            // and the raycast call fails.
            var eventData = new PointerEventData(EventSystem.current);

            eventData.position = position;
            var raycastResults = new List<RaycastResult>();
            EventSystem.current.RaycastAll(eventData, raycastResults);

            // Any hit counts, including non-interactive graphics that still receive raycasts.
            return raycastResults.Count > 0;
        }
    }
}
