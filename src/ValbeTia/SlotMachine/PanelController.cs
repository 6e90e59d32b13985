/*
 * Base for UI panels that find the scene's SlotMachineCore in Awake and register themselves as its
 * active panel controller. Subclasses override the space-bar and show hooks.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine {
	public abstract class PanelController : MonoBehaviour {
		protected SlotMachineCore currentSlotMachine;

		protected virtual void Awake() {
			currentSlotMachine = FindObjectOfType<SlotMachineCore> ();
		}

		public virtual void SpaceBarTrigger() {
			// Override This
		}

		public virtual void ShowPanel(bool boolean) {
			// Override This
		}

		/// <summary>
		/// Requires Awake to have found a SlotMachineCore. A deactivating panel clears the slot
		/// only if it still holds that panel, so a newer active panel is not cleared.
		/// </summary>
		protected void SetCurrentActivePanelController(PanelController panelController, bool isActive) {
			Debug.Log ("swap active panel: " + panelController + " " + isActive);

			if (isActive) {
				currentSlotMachine.currentActivePanelController = panelController;
				Debug.Log ("swap active panel controller into: " + panelController);
			} else {
				if (currentSlotMachine.currentActivePanelController == panelController) {
					currentSlotMachine.currentActivePanelController = null;
				}
			}
		}
	}
}
