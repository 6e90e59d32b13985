/*
 * Lets the user drag a UI RectTransform with the pointer while keeping the original grab offset,
 * so the element does not jump under the pointer. When the drag ends it can optionally glide the
 * element to the left or right edge of its parent. OnBeginDrag marks that the next position update
 * must capture the offset, OnDrag moves the target, and OnEndDrag starts a LeanTween snap.
 * SetDragEnabled switches all three handlers on or off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace BriveMex {
	public class DraggableUI : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler {
		[SerializeField]
		private RectTransform draggableTarget;
		[SerializeField]
		private RectTransform draggableTargetParent;
		[SerializeField]
		private bool hasSnapToCorner;
		[SerializeField, Range(0.01f, 1.0f)]
		private float snapDuration = 0.25f;
		[SerializeField]
		private float snapWidthOffset = 50.0f;
		[SerializeField]
		private float snapHeightOffset = 50.0f;

		private bool isEnable = true;
		/// <summary>
		/// Stays true until SetDraggedPosition first projects the pointer successfully. If that
		/// fails at drag start, the offset is taken on the first OnDrag that succeeds.
		/// </summary>
		private bool isBeginDrag = false;
		/// <summary>
		/// Target position minus the pointer's world point at grab time. Grabbing 20 units right of
		/// the pivot stores (-20, 0, 0), which keeps the pivot 20 units left of the pointer
		/// throughout the drag.
		/// </summary>
		private Vector3 offsetPosition = Vector3.zero;

		public void SetDragEnabled(bool _value) {
			this.isEnable = _value;
		}

		#region IBeginDragHandler implementation
		public void OnBeginDrag (PointerEventData _eventData) {
			if (this.isEnable) {
				this.isBeginDrag = true;
				this.SetDraggedPosition (_eventData);
			}
		}
		#endregion
		#region IDragHandler implementation
		public void OnDrag (PointerEventData _eventData) {
			if (this.isEnable && this.draggableTarget != null) {
				this.SetDraggedPosition (_eventData);
			}
		}
		#endregion
		#region IEndDragHandler implementation	
		public void OnEndDrag (PointerEventData _eventData) {
			if (this.isEnable) {
				this.isBeginDrag = false;
				if (this.hasSnapToCorner && this.draggableTarget != null) {
					this.SetCornerPosition (_eventData);
				}
			}
		}
		#endregion

		void SetDraggedPosition(PointerEventData _eventData) {
			Vector3 _worldPosition;
			// Projects the screen point onto the target's plane through the press camera. The move
			// is skipped when the pointer is over no object or the projection fails.
			if (_eventData.pointerEnter != null && this.draggableTarget != null && RectTransformUtility.ScreenPointToWorldPointInRectangle (this.draggableTarget, _eventData.position, _eventData.pressEventCamera, out _worldPosition)) {
				if (isBeginDrag) {
					this.isBeginDrag = false;
					this.offsetPosition = this.draggableTarget.position - _worldPosition;
				}
				this.draggableTarget.position = _worldPosition + this.offsetPosition;
				this.draggableTarget.rotation = this.draggableTarget.rotation;
			}
		}
		void SetCornerPosition (PointerEventData _eventData) {
			// Re-read from the target's parent on every snap, overriding the serialized value. A
			// parent without a RectTransform gives null, and then no snap happens.
			this.draggableTargetParent = this.draggableTarget.parent.GetComponent<RectTransform> ();
			if (_eventData.pointerEnter != null && this.draggableTarget != null && this.draggableTargetParent != null) {
				Vector3 _localPosition = this.draggableTarget.localPosition;
				float _widthHalf = this.draggableTargetParent.rect.width / 2;
				float _heightHalf = this.draggableTargetParent.rect.height / 2;
				Vector3 _snappedPosition = this.draggableTargetParent.localPosition;
				// The quadrant is chosen by the signs of the local position. X goes to ±(half
				// width − snapWidthOffset), and y moves inward by snapHeightOffset only within
				// that distance of the top or bottom edge. Example: a 400×800 parent with a
				// centred pivot and offsets of 50 moves (-30, 380) to (-150, 330). A point with x
				// or y exactly 0 falls to the last branch and goes right.
				if (_localPosition.x < 0 && _localPosition.y > 0) {
					_snappedPosition = new Vector3 (-_widthHalf + this.snapWidthOffset, _localPosition.y > (this.draggableTargetParent.rect.yMax - this.snapHeightOffset) ? _localPosition.y - this.snapHeightOffset : _localPosition.y, 0.0f);
				} else if (_localPosition.x < 0 && _localPosition.y < 0) {
					_snappedPosition = new Vector3 (-_widthHalf + this.snapWidthOffset, _localPosition.y < (this.draggableTargetParent.rect.yMin + this.snapHeightOffset) ? _localPosition.y + this.snapHeightOffset : _localPosition.y, 0.0f);
				} else if (_localPosition.x > 0 && _localPosition.y > 0) {
					_snappedPosition = new Vector3 (_widthHalf - this.snapWidthOffset, _localPosition.y > (this.draggableTargetParent.rect.yMax - this.snapHeightOffset) ? _localPosition.y - this.snapHeightOffset : _localPosition.y, 0.0f);
				} else {
					_snappedPosition = new Vector3 (_widthHalf - this.snapWidthOffset, _localPosition.y < (this.draggableTargetParent.rect.yMin + this.snapHeightOffset) ? _localPosition.y + this.snapHeightOffset : _localPosition.y, 0.0f);
				}
				this.SnapPosition (_snappedPosition);
			}
		}
		void SnapPosition (Vector3 _targetPosition) {
			if (this.draggableTarget != null) {
				// Tweens localPosition over snapDuration seconds with a cubic ease-out.
				LeanTween.moveLocal (this.draggableTarget.gameObject, _targetPosition, this.snapDuration).setEaseOutCubic ();
			}
		}
		Vector3 GetValidSnapPosition (Vector3 _targetPosition) {
			return _targetPosition;
		}
	}
}
