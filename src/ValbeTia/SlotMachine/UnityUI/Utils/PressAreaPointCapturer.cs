using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils {

	/// <summary>
	/// This component captures a press location and moves a child transform to that position.
	/// </summary>
	public class PressAreaPointCapturer : MonoBehaviour {

		/// <summary>
		/// Falls back to the SelectableEventReactor on this GameObject when unassigned; Awake
		/// registers on it immediately, so one must exist.
		/// </summary>
		[SerializeField]
		private SelectableEventReactor selectableComponent;
		[SerializeField]
		private UnityEvent onPressedEvent;

		[SerializeField]
		private Transform transformApplier;

		private RectTransform rectTransform;


		private void Awake() {
			if ( selectableComponent == null ) {
				selectableComponent = GetComponent<SelectableEventReactor>();
			}

			rectTransform = GetComponent<RectTransform>();

			// Register the listener.
			selectableComponent.RegisterEventCallback( SelectableEventReactor.EventType.OnPointerUp, PointUpListener );

			// Set up the target transform.
			transformApplier.transform.SetParent( this.transform );
			// Starting at the local origin keeps the marker at this rect's pivot until the first
			// release moves it.
			transformApplier.transform.localPosition = Vector3.zero;

		}


		/// <summary>
		/// Listens to the pointer up event.
		/// </summary>
		/// <param name="reactor">The calling reactor.</param>
		/// <param name="parameters">The event parameters.</param>
		private void PointUpListener( SelectableEventReactor reactor, object[] parameters ) {
			// The first parameter we sent was the payload, which was the ped event data.
			PointerEventData pointerEventData = (PointerEventData)parameters[ 0 ];

			// Converts the release's screen point into this rect's local space, which matches the
			// marker's local space because Awake parented it here.
			Vector2 localPointerPosition;
			RectTransformUtility.ScreenPointToLocalPointInRectangle( rectTransform, pointerEventData.position, pointerEventData.pressEventCamera, out localPointerPosition );

			// Observers are invoked only after the marker has moved, so they can read its new
			// position.
			transformApplier.localPosition = localPointerPosition;

			// Invoke any observers.
			onPressedEvent.Invoke();
		}

	}

}
