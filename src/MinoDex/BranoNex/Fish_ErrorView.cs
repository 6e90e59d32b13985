/*
 * Shows the error panel and routes its buttons either to reloading the scene or to leaving through
 * GameImpl.BackToOneS. Awake wires the exit button to reload. ShowExit replaces that with the
 * leave action, and ShowDisconnect opens a separate disconnect message whose two buttons reload or
 * leave.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MinoDex.BranoNex
{
    public class Fish_ErrorView : MonoBehaviour
    {
        [SerializeField]
        private GameObject exitButton;
        [SerializeField]
        private GameObject errorMessage;
        [SerializeField]
        private GameObject disconnectMessage;
        [SerializeField]
        private GameObject disconnectButton;
        [SerializeField]
        private GameObject closeButton;

        // Use this for initialization
        void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void CloseMessage()
        {
            disconnectMessage.SetActive(false);
        }

        public void ShowDisconnect()
        {
            disconnectMessage.SetActive(true);
            disconnectButton.GetComponent<Button>().onClick.AddListener(Close);
            closeButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
        }

        /// <summary>
        /// A null message keeps whatever text the panel already shows.
        /// </summary>
        public void Show(string message = null)
        {

            gameObject.SetActive(true);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void ShowExit(string message = null)
        {
            gameObject.SetActive(true);
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
            // Removing all listeners first drops the reload action added in Awake, so the exit
            // button only leaves.
            exitButton.GetComponent<Button>().onClick.RemoveAllListeners();
            exitButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
        }

        public void Close()
        {
            // Looks up a GameImpl in the scene on each call. FindObjectOfType returns null if none
            // exists, and the call then throws.
            GameImpl impl = GameObject.FindObjectOfType<GameImpl>();
            impl.RequestReloadScene();
        }

        public void CloseToLobby()
        {
            GameImpl impl = GameObject.FindObjectOfType<GameImpl>();
            impl.BackToOneS();
        }
    }
}
