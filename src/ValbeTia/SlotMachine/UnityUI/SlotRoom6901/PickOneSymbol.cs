/*
 * Wraps one pickable cell. Setup stores the cell and a callback and registers for pointer-up on
 * the selectable component, so each release calls the callback with this item and its cell. The
 * other members forward string keys to the event handler, toggle interactability, invoke a
 * UnityEvent per reveal type and choose a result image from a spin-count table.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6901 {
    public class PickOneSymbol : MonoBehaviour {
        [SerializeField]
        private SelectableEventReactor selectComponent;
        [SerializeField]
        private Image imageComponent;
        [SerializeField]
        private GenericUnityEventTriggerHandler eventTriggerer;
        [SerializeField]
        private Image freeSpinCountResultImage;
        [SerializeField]
        private FreeSpinCountImageSprite[] freeSpinCountImageSprites;
        [SerializeField]
        private List<RevealResultEvent> revealResultEvents;

        [System.Serializable]
        public class FreeSpinCountImageSprite {
            public int spinCount;
            public Sprite sprite;
        }

        [System.Serializable]
        public class RevealResultEvent {
            public Room6901MysteryWildPresenter.RevealResultType resultType;
            public UnityEngine.Events.UnityEvent triggerEvent;
        }

        private System.Action<PickOneSymbol, Vector2Int> clickedCallback;
        private Vector2Int locationIndex; //Default should be used as the target to trigger mystery event.
                                          //Since it'll be as the representation of targetSymbol.

        public Vector2Int LocationIndex {
            get {
                return locationIndex;
            }
        }


        public void Setup(Vector2Int locationIndex, System.Action<PickOneSymbol, Vector2Int> clickedCallback) {
            this.locationIndex = locationIndex;
            this.clickedCallback = clickedCallback;
            // The handler is registered on every Setup call, so Setup is expected once per
            // instance.
            selectComponent.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnSelectComponentClicked);
        }

        public void SetSelectable(bool selectable) {
            selectComponent.interactable = selectable;
        }

        public void TriggerEvent(string key) {
            eventTriggerer.TriggerEventWithKey(key);
        }

        public void TriggerResultRevealEvent(Room6901MysteryWildPresenter.RevealResultType resultType) {
            // A result type with no entry makes Find return null, so every type passed here needs
            // an entry in revealResultEvents.
            revealResultEvents.Find(x => x.resultType == resultType).triggerEvent.Invoke();
        }

        public void SetFakeItem(int id) {
            eventTriggerer.TriggerEventWithKey("SetFakeItem:" + id);
        }

        /// <summary>
        /// Sprite 0 is the default, and because the loop does not stop on a match, the last
        /// matching entry wins; for example, a target of 15 with no entry shows sprite 0.
        /// </summary>
        public void SetFreeSpinCountImageSprite(int targetCount) {
            Sprite sprite = freeSpinCountImageSprites[0].sprite;
            for(int a = 0; a < freeSpinCountImageSprites.Length; a++) {
                if(freeSpinCountImageSprites[a].spinCount == targetCount) {
                    sprite = freeSpinCountImageSprites[a].sprite;
                }
            }
            freeSpinCountResultImage.sprite = sprite;
        }

        private void OnSelectComponentClicked(SelectableEventReactor p1, object[] p2) {
            clickedCallback.Invoke(this, locationIndex);
        }
    }
}
