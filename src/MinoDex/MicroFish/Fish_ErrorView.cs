/*
 * Error panel that shows an optional message, with or without an exit button. Pressing the button
 * asks the scene's GameImpl to reload the scene rather than just hiding the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MinoDex.MicroFish
{
    public class Fish_ErrorView : MonoBehaviour
    {
        [SerializeField] GameObject exitButton;
        [SerializeField] GameObject errorMessage;

        void Awake()
        {
            // Needs a Button component on exitButton.
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        /// <summary>
        /// A null message leaves the text from any earlier call in place.
        /// </summary>
        public void Show(string message = null)
        {
            gameObject.SetActive(true);
            exitButton.SetActive(true);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void ShowWithNoButton(string message = null)
        {
            gameObject.SetActive(true);
            exitButton.SetActive(false);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void Close()
        {
            GameImpl gameImpl = GameObject.FindObjectOfType<GameImpl>();
            gameImpl.RequestReloadScene();
        }
    }
}
