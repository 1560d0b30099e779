// Stands in for the Unity engine: device input (UnityEngine.Input), read from the state that the host sets.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; private set; }

        /// <summary>The text typed during this frame.</summary>
        public static string inputString { get; private set; } = "";

        /// <summary>The axis value the host set; 0 for an axis it never set.</summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0f;

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !heldLastFrame.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && heldLastFrame.Contains(key);

        public static bool GetMouseButton(int button) => GetKey(MouseKey(button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown(MouseKey(button));
        public static bool GetMouseButtonUp(int button) => GetKeyUp(MouseKey(button));

        private static KeyCode MouseKey(int button) => KeyCode.Mouse0 + button;

        /// <summary>Host's side: presses or releases a key.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        /// <summary>Host's side: presses or releases a mouse button (0 left, 1 right, 2 middle).</summary>
        public static void SetMouseButton(int button, bool down) => SetKey(MouseKey(button), down);

        /// <summary>Host's side: sets an axis value, kept until set again.</summary>
        public static void SetAxis(string axisName, float value) => axes[axisName] = value;

        /// <summary>Host's side: moves the mouse cursor (screen pixels).</summary>
        public static void SetMousePosition(Vector3 position) => mousePosition = position;

        /// <summary>Host's side: text typed, read through inputString in the next frame.</summary>
        public static void Type(string text) => inputString += text;

        internal static void EndFrame()
        {
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(held);
            inputString = "";
        }

        internal static void Clear()
        {
            held.Clear();
            heldLastFrame.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
            inputString = "";
        }
    }
}
