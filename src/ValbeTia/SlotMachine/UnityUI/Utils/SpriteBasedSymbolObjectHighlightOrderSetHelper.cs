/*
 * Raises a reel symbol's sprite sorting order while it is highlighted and restores the order it
 * had at Awake afterward. Symbol state changes drive this. Activate and Highlight raise the order
 * with no time limit. Reveal states, when enabled, raise it, and when hitDuration is nonzero a
 * coroutine lowers it again later. Every order change is also reported through
 * onHighlightLayerUpdated.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SpriteBasedSymbolObjectHighlightOrderSetHelper : MonoBehaviour
    {
        #region inspector
        [SerializeField]
        private ReelObjectSymbol symbolObject;
        [SerializeField]
        private SpriteRenderer spriteComponent;
        [SerializeField]
        private int targetHighlightOrder;
        [SerializeField]
        private bool highlightOnReveal;
        [SerializeField]
        private bool highlightOnCrucialReveal;
        /// <summary>
        /// Seconds a reveal highlight lasts. 0 means it stays until a later state resets it.
        /// </summary>
        [SerializeField]
        private float hitDuration;
        [SerializeField]
        private IntEvent onHighlightLayerUpdated;
        [SerializeField]
        private UnityEvent onHighlight;
        [SerializeField]
        private UnityEvent onStopHighlight;
        #endregion

        private int defaultOrder;
        /// <summary>
        /// True while a timed reveal highlight runs. Other states then leave the order alone,
        /// except StartSpin, Generated and Destroyed.
        /// </summary>
        private bool doingHitHighlight;
        private Coroutine hitHighlightCr;

        void Awake()
        {
            if (symbolObject == null) symbolObject = GetComponent<ReelObjectSymbol>();
            if (spriteComponent == null) spriteComponent = GetComponent<SpriteRenderer>();

            // Captured once, so changes made to the order elsewhere after Awake are not what gets
            // restored.
            defaultOrder = spriteComponent.sortingOrder;
            symbolObject.RegisterCallback(OnStateChange);
        }

        private void OnStateChange(ReelObjectSymbol symbolObj, ReelSymbolState state)
        {
            if(state == ReelSymbolState.Activate || state == ReelSymbolState.Highlight)
            {
                // A full highlight takes over from a timed one, so the pending reset is cancelled
                // and cannot drop the order later.
                if(doingHitHighlight)
                {
                    if (hitHighlightCr != null) StopCoroutine(hitHighlightCr);
                    doingHitHighlight = false;
                }

                SetSortingOder(targetHighlightOrder);

                if (onHighlight != null) onHighlight.Invoke();
            }
            else if((highlightOnReveal && state == ReelSymbolState.OnReveal) || (highlightOnCrucialReveal && state == ReelSymbolState.RevealOnCrucialReel))
            {
                SetSortingOder(targetHighlightOrder);

                if (onHighlight != null) onHighlight.Invoke();

                if (hitDuration != 0f)
                {
                    // Restarts the timer, so repeated reveals lengthen the highlight rather than
                    // stacking resets.
                    if (hitHighlightCr != null) StopCoroutine(hitHighlightCr);

                    doingHitHighlight = true;
                    hitHighlightCr = StartCoroutine(PostHitResumeHighlightOrder());
                }
            }
            else if(!doingHitHighlight || state == ReelSymbolState.StartSpin || state == ReelSymbolState.Generated || state == ReelSymbolState.Destroyed)
            {
                SetSortingOder(defaultOrder);

                if (onStopHighlight != null) onStopHighlight.Invoke();
            }
        }

        IEnumerator PostHitResumeHighlightOrder()
        {
            yield return new WaitForSeconds(hitDuration);

            // Skipped if an Activate or Highlight state cleared the flag while waiting.
            if (doingHitHighlight)
            {
                spriteComponent.sortingOrder = defaultOrder;
                SetSortingOder(defaultOrder);

                if (onStopHighlight != null) onStopHighlight.Invoke();
                doingHitHighlight = false;
            }
        }

        void SetSortingOder(int targetIndex)
        {
            spriteComponent.sortingOrder = targetIndex;

            if (onHighlightLayerUpdated != null) onHighlightLayerUpdated.Invoke(targetIndex);
        }
    }
}
