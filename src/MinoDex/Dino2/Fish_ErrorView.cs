/*
 * Error popup: Show activates it and may replace its text, and the exit button (wired in Awake)
 * makes GameImpl reload the scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace MinoDex.Dino2
{
	public class Fish_ErrorView : MonoBehaviour {

		[SerializeField]
		private GameObject exitButton = null;

		[SerializeField]
		private GameObject errorMessage = null;

		private void Awake()
		{
			exitButton.GetComponent<Button>().onClick.AddListener(Close);
		}

		public void Show(string message = null)
		{
			gameObject.SetActive(true);
			// Passing null leaves the current message text as it is.
			if(message != null)
			{
				errorMessage.GetComponent<Text>().text = message;
			}
		}

		public void Close()
		{
			GameImpl gi = GameObject.FindObjectOfType<GameImpl> ();
			gi.RequestReloadScene ();
		}
	}

}
