/*
 * Represents one pickable item in a pick grid. Setup stores the item's grid location and a click
 * callback and hooks pointer-up on the selectable; after that, each release calls the callback
 * with this item and its location. The other methods change the item's look by sending string keys
 * to the event trigger handler, invoking the UnityEvent configured for a reveal result type, or
 * swapping the free spin count sprite.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.UnityUI.Reel;
using ValbeTia.SlotMachine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.SlotRoom6900
{
    public class PickOneSymbol : MonoBehaviour
    {
        [Serializable]
        public class RevealResultEvent
        {
            public Room6900MysteryWildPresenter.RevealResultType resultType;
            public UnityEvent triggerEvent;
        }

        [Serializable]
        public class FreeSpinCountImageSprite
        {
            public int spinCount;
            public Sprite sprite;
        }

        [SerializeField] SelectableEventReactor selectComponent;
        [SerializeField] Image imageComponent;
        [SerializeField] GenericUnityEventTriggerHandler eventTriggerer;
        [SerializeField] Image freeSpinCountResultImage;
        [SerializeField] FreeSpinCountImageSprite[] freeSpinCountImageSprites;
        [SerializeField] List<RevealResultEvent> revealResultEvents;

        Action<PickOneSymbol, Vector2Int> clickedCallback;
        Vector2Int locationIndex;

        public Vector2Int LocationIndex { get { return locationIndex; } }

        /// <summary>
        /// Must run before the first click, since the pointer-up handler calls the stored callback
        /// directly.
        /// </summary>
        public void Setup(Vector2Int locationIndex, Action<PickOneSymbol, Vector2Int> clickedCallback)
        {
            this.locationIndex = locationIndex;
            this.clickedCallback = clickedCallback;
            selectComponent.RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnSelectComponentClicked);
        }

        public void SetSelectable(bool selectable)
        {
            selectComponent.interactable = selectable;
        }

        public void TriggerEvent(string key)
        {
            eventTriggerer.TriggerEventWithKey(key);
        }

        public void TriggerResultRevealEvent(Room6900MysteryWildPresenter.RevealResultType resultType)
        {
            // List.Find returns null when no entry has this result type, so every type passed in
            // needs a configured entry.
            revealResultEvents.Find(x => x.resultType == resultType).triggerEvent.Invoke();
        }

        public void SetFakeItem(int id)
        {
            // The id is appended to the key, so id 7 sends SetFakeItem:7.
            eventTriggerer.TriggerEventWithKey("SetFakeItem:" + id);
        }

        public void SetFreeSpinCountImageSprite(int targetCount)
        {
            // Falls back to the first entry's sprite when no count matches, and the last match
            // wins if several match. An empty array throws here.
            Sprite resultSprite = freeSpinCountImageSprites[0].sprite;
            for (int i = 0; i < freeSpinCountImageSprites.Length; i++)
            {
                if (freeSpinCountImageSprites[i].spinCount == targetCount)
                {
                    resultSprite = freeSpinCountImageSprites[i].sprite;
                }
            }
            freeSpinCountResultImage.sprite = resultSprite;
        }

        private void OnSelectComponentClicked(SelectableEventReactor p1, object[] p2)
        {
            clickedCallback(this, locationIndex);
        }
    }
}
