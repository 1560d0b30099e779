// Stands in for the Unity engine: pointer event data (UnityEngine.EventSystems.PointerEventData).
namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }

        /// <summary>The pointer's screen position in pixels.</summary>
        public Vector2 position { get; set; }
    }
}
