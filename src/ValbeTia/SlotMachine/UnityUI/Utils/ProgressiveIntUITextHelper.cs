/*
 * Keeps an integer in a UI Text and adds to it by parsing the current text, adding, and writing it
 * back. The text itself is the only store of the value.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class ProgressiveIntUITextHelper : MonoBehaviour
    {
        [SerializeField] private Text textComponent;

        private void Awake()
        {
            if (textComponent == null)
            {
                textComponent = gameObject.GetComponent<Text>();
            }
        }

        /// <summary>
        /// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
        /// reset.
        /// </summary>
        public void Reset()
        {
            textComponent.text = "0";
        }

        public void Increase(int amount)
        {
            int currentValue = 0;

            // Text that does not parse as a plain integer, such as one with thousands separators,
            // is logged and left unchanged.
            if (!int.TryParse(textComponent.text, out currentValue))
            {
                Debug.LogError("Detected unconvertable value!");
                return;
            }

            textComponent.text = (currentValue + amount).ToString();
        }
    }
}
