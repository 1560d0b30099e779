// Stands in for the Unity engine: cameras (UnityEngine.Camera).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private float m_FieldOfView = 60f;

        public bool orthographic { get => m_Orthographic; set => m_Orthographic = value; }
        public float orthographicSize { get => m_OrthographicSize; set => m_OrthographicSize = value; }
        public float fieldOfView { get => m_FieldOfView; set => m_FieldOfView = value; }

        /// <summary>The first enabled camera on an active object tagged "MainCamera".</summary>
        public static Camera main => Simulation.All<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));
    }
}
