// Stands in for the Unity engine: a UI raycast hit (UnityEngine.EventSystems.RaycastResult).
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
    }
}
