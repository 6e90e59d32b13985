/*
 * Shows error and disconnect messages and routes their buttons either to a scene reload or to
 * BackToOneS on the scene's GameImpl. Awake makes the exit button reload the scene, and ShowExit
 * replaces that listener so the same button calls CloseToLobby instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace MinoDex.Fish9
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
			// The disconnect button reloads the scene, and the close button calls BackToOneS
			// through CloseToLobby.
			disconnectButton.GetComponent<Button>().onClick.AddListener(Close);
			closeButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
		}

		/// <summary>
		/// A null message leaves the label's existing text in place.
		/// </summary>
		public void Show(string message = null)
        {
			gameObject.SetActive(true);
			if (message != null) {
				errorMessage.GetComponent<Text>().text = message;
			}
		}

		public void ShowExit(string message = null)
        {
			gameObject.SetActive(true);
			if (message != null) {
				errorMessage.GetComponent<Text>().text = message;
			}
			exitButton.GetComponent<Button>().onClick.RemoveAllListeners();
			exitButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
		}

		public void Close()
        {
			// GameImpl is found by a scene search on each call rather than held in a field.
			GameImpl gameImpl = FindObjectOfType<GameImpl>();
			gameImpl.RequestReloadScene();
		}

		public void CloseToLobby()
        {
			GameImpl gameImpl = FindObjectOfType<GameImpl>();
			gameImpl.BackToOneS();
		}
	}
}
