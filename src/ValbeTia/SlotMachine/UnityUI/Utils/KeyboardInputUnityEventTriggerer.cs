/*
 * Polls the configured keys every frame and invokes the paired UnityEvent on the frame a key is
 * released.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    /// <summary>
    /// Monobehaviour that allows triggering UnityEvents correlated with inputs from keyboard.
    /// </summary>
    public class KeyboardInputUnityEventTriggerer : MonoBehaviour
    {
        public InputEventProperties[] propertieses;

        public void Update()
        {
            // GetKeyUp is true only on the release frame, so holding a key fires nothing. Several
            // entries may share a key, and each of them fires.
            for(int a = 0;a < propertieses.Length;a++)
            {
                if(Input.GetKeyUp(propertieses[a].keyCode))
                {
                    propertieses[a].unityEvent.Invoke();
                }
            }
        }

        [System.Serializable]
        public class InputEventProperties
        {
            public KeyCode keyCode;
            public UnityEvent unityEvent;
        }
    }
}
