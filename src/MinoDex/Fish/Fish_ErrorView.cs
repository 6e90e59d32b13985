/*
 * Shows an error panel with an optional message, and its exit button asks the game to reload the
 * scene.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class Fish_ErrorView : MonoBehaviour
{
    [SerializeField]
    private GameObject exitButton;
    [SerializeField]
    private GameObject errorMessage;

        private void Awake()
        {
            exitButton.GetComponent<Button>().onClick.AddListener(Close);
        }

        public void Show(string message = null)
    {
        gameObject.SetActive(true);
        // A null message keeps whatever text the panel already shows.
        if (message != null)
        {
            errorMessage.GetComponent<Text>().text = message;
            }
    }

    public void Close()
    {
            // Close does not deactivate the panel; it only requests a scene reload from the
            // GameImpl found in the scene.
            GameImpl impl = FindObjectOfType<GameImpl>();
            impl.RequestReloadScene();
        }
    }
}
