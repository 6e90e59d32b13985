/*
 * Turns a Selectable's pointer presses and visual state changes into named events, each delivered
 * both to code callbacks registered through RegisterEventCallback and to UnityEvents set in the
 * inspector. Pointer events are dropped while the control is not interactable. A return from
 * Disabled to Normal or Highlighted also raises a one-time FromDisabledToNormal event.
 */
namespace ValbeTia.SlotMachine.UnityUI {
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;
    using System;

    public class SelectableEventReactor : Selectable {
        public enum EventType {
            OnPointerUp,
            OnPointerDown,
            OnCursorEnter,
            OnCursorExit,
            ChangeSelectionState_Normal,
            ChangeSelectionState_Highlighted,
            ChangeSelectionState_Pressed,
            ChangeSelectionState_Disabled,
            ChangeSelectionState_FromDisabledToNormal
        }

        [SerializeField]
        private EventFireProperties[] eventFirePropertieses;

        private GenericEventHandler eventHandler;
        private SelectionState previousState;
        private bool fromDisableChecker;

        protected override void Awake() {
            base.Awake();
            previousState = SelectionState.Normal;
            // The null check is kept because RegisterEventCallback may run before this Awake and
            // create the handler first.
            if (eventHandler == null) {
                eventHandler = new GenericEventHandler();
            }
        }

        public void RegisterEventCallback(EventType eventType, Action<SelectableEventReactor, object[]> callback) {
            if (eventHandler == null) {
                eventHandler = new GenericEventHandler();
            }
            // The wrapper prepends this reactor, so callbacks learn which control fired.
            eventHandler.RegisterEvent(eventType, (object[] parameter) => {
                callback.Invoke(this, parameter);
            });
        }

        public override void OnPointerUp(PointerEventData eventData) {
            base.OnPointerUp(eventData);
            if (!interactable) {      
                return;
            }
            // Pointer up passes the pointer data as its only parameter, while pointer down passes
            // none.
            FireEvent(EventType.OnPointerUp, eventData);
        }
        public override void OnPointerDown(PointerEventData eventData) {
            base.OnPointerDown(eventData);
            if (!interactable) {
                return;
            }
            FireEvent(EventType.OnPointerDown);
        }
        /// <summary>
        /// Example: Disabled sets fromDisableChecker; a later Normal fires
        /// ChangeSelectionState_Normal, then ChangeSelectionState_FromDisabledToNormal, and clears
        /// the flag. A Pressed state in between leaves the flag set.
        /// </summary>
        protected override void DoStateTransition(SelectionState state, bool instant) {
            base.DoStateTransition(state, instant);
            if (state == SelectionState.Normal) {
                FireEvent(EventType.ChangeSelectionState_Normal);
                FromDisbledToNormalHandler();
            } else if (state == SelectionState.Highlighted) {
                FireEvent(EventType.ChangeSelectionState_Highlighted);
                FromDisbledToNormalHandler();
            } else if (state == SelectionState.Pressed) {
                FireEvent(EventType.ChangeSelectionState_Pressed);
            } else if (state == SelectionState.Disabled) {
                FireEvent(EventType.ChangeSelectionState_Disabled);
                fromDisableChecker = true;
            }
            previousState = state;
        }
        private void FromDisbledToNormalHandler() {
            if (fromDisableChecker) {
                FireEvent(EventType.ChangeSelectionState_FromDisabledToNormal);
                fromDisableChecker = false;
            }
        }

        /// <summary>
        /// Code callbacks fire first, then every inspector entry with a matching event type in
        /// array order; the inspector listeners receive no parameters.
        /// </summary>
        public void FireEvent(EventType eventType, params object[] parameters) {
            if (eventHandler != null) {
                eventHandler.FireEvent(eventType, parameters);
            }

            // For hard coded invocation.
            for (int eventIndex = 0; eventIndex < eventFirePropertieses.Length; eventIndex++) {
                if (eventFirePropertieses[eventIndex].eventType == eventType) {
                    eventFirePropertieses[eventIndex].listener.Invoke();
                }
            }
        }



        [System.Serializable]
        public class EventFireProperties {
            public EventType eventType;
            public UnityEvent listener;
        }
    }
}
