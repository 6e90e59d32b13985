/*
 * A tab button: while active it shows its highlight and can't be clicked. A click reports its
 * Inspector-set index to the callback given in Setup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class TabNode : MonoBehaviour {

		public void Setup(System.Action<int> activatedCallback) {
			this.activatedCallback = activatedCallback;
			activatedNode.SetActive(false);
			buttonComponent.interactable = true;
		}

		public void SetNodeActive(bool toActive) {
			// A repeated state is ignored, so the highlight and the interactable state change only
			// on a real switch.
			if (activeFlag == toActive) {
				return;
			}
			activeFlag = toActive;
			activatedNode.SetActive(toActive);
			buttonComponent.interactable = toActive ? false : true;
		}

		public void HandleOnButtonClicked() {
			if (activatedCallback == null) {
				return;
			}
			activatedCallback(index);
		}

		[SerializeField] private int index;
		[SerializeField] private GameObject activatedNode;

		[SerializeField] private Button buttonComponent;

		private System.Action<int> activatedCallback;
		private bool activeFlag;

	}

}
