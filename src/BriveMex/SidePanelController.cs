using ValbeTia.Utils.UI;
using UnityEngine;
using UnityEngine.UI; 

namespace BriveMex
{
	/// <summary>
	/// Slide-out side menu. isOn flips immediately, so repeated clicks during a transition reverse
	/// it without waiting for it to finish.
	/// </summary>
	public class SidePanelController : MonoBehaviour
	{
		[SerializeField]
		private NewAppLobbySoundController 	soundController;

		[SerializeField]
		private UITransitionHandler 		transitionHandler;

		[SerializeField]
		private Button 						btnActive;

		[SerializeField]
		private Button 						btnDismissBackground;

		private bool 						isOn = false; 

		// Use this for initialization
		private void Start ()
		{
			btnActive.onClick.AddListener (Toggle);
			btnDismissBackground.onClick.AddListener (Hide);
		}

		private void Toggle()
		{
			if (isOn) 
			{
				Hide ();
			} 
			else 
			{
				Show ();
			}
		}

		/// <summary>
		/// Show this instance with the help of an external transition handler.
		/// </summary>
		public void Show()
		{
			// The guard keeps the slide sound and transition from repeating when Show is called
			// while already open.
			if (!isOn) 
			{
				isOn = true;
				 
				transitionHandler.Show (OnTransitionComplete);
				btnDismissBackground.GetComponent<CanvasGroup> ().EnableCanvasGroup (true);
				soundController.PlayAudio("sidepanel-slide");
			}
		}

		/// <summary>
		/// Hide this instance with the help of an external transition handler.
		/// </summary>
		public void Hide()
		{
			if (isOn) 
			{
				isOn = false;
				transitionHandler.Hide (OnTransitionComplete);
				btnDismissBackground.GetComponent<CanvasGroup> ().EnableCanvasGroup (false);
				soundController.PlayAudio("sidepanel-slide");
			}
		}

		private void OnTransitionComplete()
		{
			
		}
	}
}
