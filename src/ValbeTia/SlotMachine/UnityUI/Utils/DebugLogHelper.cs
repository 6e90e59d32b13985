/*
 * Writes a serialized text to the Unity console when Execute is called, with the chosen LogType
 * deciding the output.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils {
    public class DebugLogHelper : MonoBehaviour {
        public enum LogType {

            Normal,
            Warning,
            Error

        }

        #region Serialize fields

        [SerializeField]
        private LogType logType;
        [SerializeField]
        private string content;

        #endregion

        #region Public methods

        public void Execute() {
            // Only Error produces output; Normal and Warning match no case and log nothing.
            switch (logType) {
                case LogType.Error:
                    Debug.LogError(content);
                    break;
            }
        }

        #endregion

    }

}
