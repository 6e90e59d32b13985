/*
 * Wires a configured set of selectables to one index-based callback, and lets callers replay a
 * click on one of them by index. Each entry is hooked through its Button when it has one, and
 * otherwise through a SelectableEventReactor's pointer-up event. Both real and replayed clicks
 * therefore reach the same callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Tournament.Grand {

	public class SyncUIElementAgent : MonoBehaviour {

		[SerializeField] Selectable[] buttonReference;

		Action<int> onListenedButtonClicked;

		public void ActivateButtonsListener(Action<int> onListenedButtonClicked)
		{
			this.onListenedButtonClicked = onListenedButtonClicked;

			for (int i = 0; i < buttonReference.Length; i++) {

				// The index is copied on each iteration so each lambda keeps its own value.
				int index = i;

				Button button = buttonReference [i].GetComponent<Button> ();
				SelectableEventReactor reactor = buttonReference [i].GetComponent<SelectableEventReactor> ();

				if (button != null) {
					button.onClick.AddListener (() => OnButtonClicked (index));
				} else if (reactor != null) {
					reactor.RegisterEventCallback (SelectableEventReactor.EventType.OnPointerUp, (sender, parameters) => OnButtonClicked (index));
				}
			}
		}

		void OnButtonClicked(int index)
		{
			onListenedButtonClicked.Invoke (index);
		}

		public void NotifyButtonClick(int index)
		{

			// Replayed clicks are ignored while the selectable is not interactable. An index
			// outside the array throws.
			if (!buttonReference [index].interactable)
				return;

			Button button = buttonReference [index].GetComponent<Button> ();
			SelectableEventReactor reactor = buttonReference [index].GetComponent<SelectableEventReactor> ();

			if (button != null) {
				button.onClick.Invoke ();
			} else if (reactor != null) {
				reactor.FireEvent (SelectableEventReactor.EventType.OnPointerUp, new object[0]);
			}
		}
	}

}
