// Joined from MinoDex.Fish4.Fish_ErrorView (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace MinoDex.Fish10
{
	/// <summary>
	/// One popup shows errors and a separate panel shows disconnects. Their buttons either reload
	/// the scene through GameImpl.RequestReloadScene (Close) or call GameImpl.BackToOneS
	/// (CloseToLobby).
	/// </summary>
	public class Fish_ErrorView : MonoBehaviour 
	{
		#region Field
		
		[SerializeField]
		GameObject exitButton;
		[SerializeField]
		GameObject errorMessage;
		// for disconnect
		[SerializeField]
		GameObject disconnectMessage;
		[SerializeField]
		GameObject disconnectButton;
		[SerializeField]
		GameObject closeButton;
		
		#endregion Field
		
		#region System function & Event function
		
		private void Awake()
		{
			// By default the exit button reloads the scene; ShowBackLobbyMessage replaces this
			// with CloseToLobby.
			exitButton.GetComponent<Button>().onClick.AddListener(Close);
		}
		
		#endregion System function & Event function

		#region Public method

        public void CloseMessage()
        {
            this.disconnectMessage.SetActive(false);
        }

        public void ShowDisconnect()
        {
            // The disconnect panel's buttons are wired when it is shown: disconnectButton reloads
            // the scene and closeButton calls CloseToLobby.
            this.disconnectMessage.SetActive(true);
			this.disconnectButton.GetComponent<Button>().onClick.AddListener(Close);
			this.closeButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
        }
		
		public void ShowBackLobbyMessage(string message = null)
		{
			// Removing all listeners first drops the reload action added in Awake, so from then on
			// the exit button only runs CloseToLobby.
			this.exitButton.GetComponent<Button>().onClick.RemoveAllListeners();
			this.exitButton.GetComponent<Button>().onClick.AddListener(CloseToLobby);
			this.gameObject.SetActive(true);
			if(message!=null){
				this.errorMessage.GetComponent<Text>().text = message;
			}
		}

		/// <summary>
		/// A null message keeps the text that was shown previously.
		/// </summary>
		public void Show(string message = null)
		{
			this.gameObject.SetActive(true);
			if(message!=null){
				this.errorMessage.GetComponent<Text>().text = message;
			}
		}

		public void CloseToLobby()
		{
			var gameImpl = GameObject.FindObjectOfType<GameImpl>();
			gameImpl.BackToOneS();
		}

		public void Close()
		{
			var gameImpl = GameObject.FindObjectOfType<GameImpl>();
			gameImpl.RequestReloadScene();
		}
		#endregion Public method
	}
}
