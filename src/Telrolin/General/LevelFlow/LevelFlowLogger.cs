using UnityEngine;

namespace Telrolin.General.LevelFlow
{
    /// <summary>
    /// Simple listener for LevelFlowController → prints every event to the console
    /// </summary>
    public class LevelFlowLogger : LevelFlowController.ListenerBehaviour
    {
        #region Member Fields

        /// <summary>
        /// Toggle this to toggle the script on/off
        /// </summary>
        [Tooltip("Toggle this to toggle the script on/off")]
        [SerializeField]
        private bool log = false;

        #endregion

        #region Utils

        /// <summary>
        /// Shortcut for prtining messages
        /// </summary>
        /// <param name="text">Text to print</param>
        private void Log(string text)
        {
            // Even with log off, the callers still build their message strings.
            if (log)
                print(text);
        }

        #endregion

        #region Overrides

        /// <inheritdoc/>
        public override void Level(LevelFlowController flowController, int index, int size)
        {
            // The flowController object is formatted with its ToString, which for a Unity object
            // includes its name and type.
            Log("Level: <" + flowController + "> <id: " + index + "; total: " + size + ">");
        }

        /// <inheritdoc/>
        public override void Stage(LevelFlowController flowController, int index, int levelSize)
        {
            Log("Stage: <" + flowController + "> <id: " + index + "; total: " + levelSize + ">");
        }

        /// <inheritdoc/>
        public override void Started(LevelFlowController flowController)
        {
            Log("Started: <" + flowController + ">");
        }

        /// <inheritdoc/>
        public override void Stopped(LevelFlowController flowController)
        {
            Log("Stopped: <" + flowController + ">");
        }

        #endregion
    }
}
