/*
 * Error panel: Show makes it visible with an optional message, and its exit button either loads
 * the lobby scene or asks the GameImpl to reload the scene, depending on gameLobby.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace MinoDex.Dino
{
    public class Dino_ErrorView : MonoBehaviour
    {
        [SerializeField]
        private GameObject exitButton;
        [SerializeField]
        private GameObject errorMessage;
        [SerializeField]
        private bool gameLobby;
        // Use this for initialization
        void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void Show(string message = null)
        {
            gameObject.SetActive(true);
            // A null message keeps the text already on the panel.
            if (message != null)
            {
                errorMessage.GetComponent<Text>().text = message;
            }
        }

        public void Close()
        {
            if (gameLobby)
            {
                SceneManager.LoadSceneAsync("SM_AC_Dino_Lobby");
            }
            else
            {
                // The exit path needs a GameImpl object in the scene to call.
                GameImpl gameImpl = FindObjectOfType<GameImpl>();
                gameImpl.RequestReloadScene();
            }
        }
    }
}
