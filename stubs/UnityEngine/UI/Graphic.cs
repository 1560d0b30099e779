// Stands in for the Unity engine: UI graphics (UnityEngine.UI.Graphic), on a screen-space overlay.
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : MonoBehaviour
    {
        [SerializeField] private bool m_RaycastTarget = true;

        /// <summary>Whether the event system's raycasts hit this graphic.</summary>
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        public RectTransform rectTransform => transform as RectTransform;
    }
}
