// Stands in for the Unity engine: the UI event system (UnityEngine.EventSystems.EventSystem), raycasting
// the screen-space overlay's graphics.
using System.Collections.Generic;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        /// <summary>The first enabled event system, as in Unity.</summary>
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        private void OnEnable() => systems.Add(this);

        private void OnDisable() => systems.Remove(this);

        /// <summary>Replaces the results with every active, enabled raycast-target graphic under eventData.position.</summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (Graphic graphic in Simulation.All<Graphic>())
                if (graphic.isActiveAndEnabled && graphic.raycastTarget && graphic.rectTransform != null
                    && graphic.rectTransform.ScreenRect.Contains(eventData.position))
                    raycastResults.Add(new RaycastResult { gameObject = graphic.gameObject });
        }
    }
}
