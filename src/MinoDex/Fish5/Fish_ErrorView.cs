/*
 * Shows error and disconnect messages and sends the player either to a scene reload or back out
 * through GameImpl.BackToOneS. Awake makes the exit button reload the scene, and ShowExit swaps
 * that for the lobby route. ShowDisconnect wires its own two buttons at the moment it is shown.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish5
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
        private GameObject disconnectButton, closeButton;

        private void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(Close));
        }

        public void CloseMessage()
        {
            // Hides only the disconnect message; the view itself stays active.
            disconnectMessage.SetActive(false);
        }

        public void ShowDisconnect()
        {
            disconnectMessage.SetActive(true);

            disconnectButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(Close));
            closeButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(CloseToLobby));
        }

        public void Show(string message = null)
        {
            gameObject.SetActive(true);
            // A null message keeps whatever text was shown before.
            if(message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void ShowExit(string message = null)
        {
            gameObject.SetActive(true);
            if(message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }

            // Removing all listeners first drops the reload set up in Awake, so the exit button
            // then only returns to the lobby.
            exitButton.GetComponent<Button>().onClick.RemoveAllListeners();
            exitButton.GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(CloseToLobby));
        }

        public void Close()
        {
            GameImpl gameImpl = GameObject.FindObjectOfType<GameImpl>();
            gameImpl.RequestReloadScene();
        }

        public void CloseToLobby()
        {
            GameImpl gameImpl = GameObject.FindObjectOfType<GameImpl>();
            gameImpl.BackToOneS();
        }
    }
}
