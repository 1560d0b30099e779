// Stands in for the Unity engine: UI transforms (UnityEngine.RectTransform), in a screen-space overlay.
namespace UnityEngine
{
    public class RectTransform : Transform
    {
        [SerializeField] private Vector2 m_SizeDelta = new Vector2(100f, 100f);
        [SerializeField] private Vector2 m_Pivot = new Vector2(0.5f, 0.5f);

        public Vector2 sizeDelta { get => m_SizeDelta; set => m_SizeDelta = value; }
        public Vector2 pivot { get => m_Pivot; set => m_Pivot = value; }

        /// <summary>The screen rectangle in pixels: the position less the pivot's share of the scaled size.</summary>
        internal Rect ScreenRect
        {
            get
            {
                Vector2 size = Vector2.Scale(sizeDelta, lossyScale);
                return new Rect((Vector2)position - Vector2.Scale(size, pivot), size);
            }
        }
    }
}
