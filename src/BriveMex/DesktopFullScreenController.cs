/*
 * Toggles full-screen on a button click by inverting the game manager's current state; the
 * listener is attached only while this component is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
	public class DesktopFullScreenController : MonoBehaviour
	{
		[SerializeField] Button btnActiveFullScreen;

		void OnEnable()
		{
			btnActiveFullScreen.onClick.AddListener(DoFullScreen);
		}

		void OnDisable()
		{
			btnActiveFullScreen.onClick.RemoveListener(DoFullScreen);
		}

		private void DoFullScreen()
		{
			Singleton<ValbeTiaGameManager>.Instance.SetFullScreen(!Singleton<ValbeTiaGameManager>.Instance.GetFullScreen());
		}
	}
}//end of BriveMex
