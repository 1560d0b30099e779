// Stands in for the Unity engine: game time (UnityEngine.Time), advanced by Simulation.
namespace UnityEngine
{
    public static class Time
    {
        internal static bool inFixedStep;
        internal static float frameDeltaTime;

        /// <summary>Scaled seconds since the start; inside a fixed step, the time of that step.</summary>
        public static float time { get; internal set; }

        /// <summary>The last frame's scaled duration; the fixed step inside FixedUpdate and physics messages.</summary>
        public static float deltaTime => inFixedStep ? fixedDeltaTime : frameDeltaTime;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float timeScale { get; set; } = 1f;
    }
}
