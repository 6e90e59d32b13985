/*
 * Runs a pick-style bonus round whose result is fixed before the player picks. At pre-activation
 * the bonus win is matched to one multiplier plus a number of flip tiles, and an ordered deal of
 * tile results is built. Each click reveals the next entry of that deal on whichever item was
 * pressed, so the outcome depends only on pick order. After the last pick all items lock, the
 * untouched items reveal the rest of the deal, and the round ends directly or through a result
 * pop-out. ExecuteSetup must run before ExecutePreActiveSetup because it creates the clicked-item
 * list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.Utils;

using Random = System.Random;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.BonusGame
{
    public class MultiplePickMultiplyBetBonusGame : BonusGamePopOutPanel
    {
        #region SUB CLASS

        /// <summary>
        /// One prize: its multiplier value, the key sent to an item's trigger handler when the
        /// prize lands there, and an event invoked when it is picked.
        /// </summary>
        [Serializable]
        public class MultiplierProperties
        {
            public float multiplier;
            public string eventKey;
            public UnityEvent triggerEvent;
        }

        /// <summary>
        /// Candidate outcome: an index into multiplierProperties plus how many flip tiles must be
        /// picked to reach the win.
        /// </summary>
        public class MultiplierFlipProperties
        {
            public int propIndex;
            public int flipCount;

            public MultiplierFlipProperties(int propIndex, int flipCount)
            {
                this.propIndex = propIndex;
                this.flipCount = flipCount;
            }
        }

        /// <summary>
        /// One entry of the deal; flip entries carry propIndex -1 with isFlip true, so propIndex is
        /// only an array index when isFlip is false.
        /// </summary>
        public class ResultProperties
        {
            public int propIndex;
            public bool isFlip;

            public ResultProperties(int propIndex, bool isFlip)
            {
                this.propIndex = propIndex;
                this.isFlip = isFlip;
            }
        }

        #endregion

        [SerializeField] SelectableEventReactor[] items;
        
        [SerializeField] MultiplierProperties[] multiplierProperties;

        /// <summary>
        /// How many times the winning multiplier is picked; every other multiplier stays below this
        /// during the picking phase.
        /// </summary>
        [SerializeField] int targetPickCount;

        /// <summary>
        /// Range for the random part of the pick count; System.Random.Next excludes the upper
        /// bound, so this part runs from minPickCount to maxPickCount - 1.
        /// </summary>
        [SerializeField] private int minPickCount;
        [SerializeField] private int maxPickCount;

        /// <summary>
        /// Upper limit on flips in a candidate outcome, and the number of flip tiles across the
        /// whole deal.
        /// </summary>
        [SerializeField] private int maxMultiplierFlipCount;

        [Header("Delays")]
        [SerializeField] float delayBeforeRevealUnselected;

        [SerializeField] private float delayBeforeShowResult;
        [SerializeField] private float delayBeforeEnd;

        #region RESULT POPOUT

        [Header("Result Popout")]
        [SerializeField] bool showResult;

        [SerializeField] GenericUnityEventTriggerHandler resultPopOut;

        [SerializeField] private Text[] totalWinTexts;
        [SerializeField] private Text totalBetText;
        [SerializeField] private Text multiplierWinText;

        [SerializeField] private Button continueButton;

        #endregion

        #region GENERAL EVENTS

        [Header("General Events")]
        [SerializeField] UnityEvent onMultiplierFlipped;
        [SerializeField] StringEvent winAmountEvent;

        #endregion

        /// <summary>
        /// Ordered deal: entries below totalCountToClick go to picked items in click order, and
        /// later entries go to the items revealed afterwards.
        /// </summary>
        List<ResultProperties> presentProperties;

        private int totalCountToClick;

        private int itemClickedCount;

        List<SelectableEventReactor> clickedItems;

        /// <summary>
        /// Chosen outcome, kept for the result pop-out's multiplier text.
        /// </summary>
        private MultiplierFlipProperties showingFlipProperties;

        protected override void ExecuteSetup(object[] parameters)
        {
            base.ExecuteSetup(parameters);

            for (int i = 0; i < items.Length; i++)
            {
                // Listens for pointer-up, so an item counts as picked when the pointer is
                // released.
                items[i].RegisterEventCallback(SelectableEventReactor.EventType.OnPointerUp, OnItemClicked);
            }

            clickedItems = new List<SelectableEventReactor>();

            if (continueButton != null)
            {
                continueButton.onClick.AddListener(OnResultContinueButtonClicked);
            }
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            clickedItems.Clear();

            long winAmount = GetBonusWinAmount();
            long totalBet = GetTotalBetAmount();

            // Every multiplier that reproduces the win exactly is a candidate, and one of them is
            // drawn at random.
            var flipPropertieses = GetFlipPropertieses(winAmount, totalBet);
            if (flipPropertieses.Count == 0)
            {
                Debug.LogError($"Cannot find matched properties on {gameObject.name}");
                // Returning here skips re-enabling the items and resetting itemClickedCount.
                return;
            }

            var flipProp = flipPropertieses[randomer.Next(0, flipPropertieses.Count)];
            showingFlipProperties = flipProp;

            // Example: minPickCount 4, maxPickCount 6 and flipCount 1 give 5 or 6 picks.
            totalCountToClick = randomer.Next(minPickCount, maxPickCount) + flipProp.flipCount;
            
            presentProperties = AssembleResultProperties(totalCountToClick, flipProp);

            for (int i = 0; i < items.Length; i++)
            {
                items[i].interactable = true;
            }

            itemClickedCount = 0;

            // Pushes the formatted win, for example 1234567 becomes "1,234,567" and 0 stays "0".
            winAmountEvent.Invoke($"{winAmount:###,###,###,##0}");
        }

        private void OnItemClicked(SelectableEventReactor selectable, object[] parameters)
        {
            // Disabled at once so the same item cannot be picked twice.
            selectable.interactable = false;

            // The result is chosen by the click count, not by which item was pressed.
            int eventProp = presentProperties[itemClickedCount].propIndex;


            if (selectable.GetComponent<GenericUnityEventTriggerHandler>() != null)
            {
                // "Selected" is sent first, then "Flip" or the prize's eventKey; items without a
                // GenericUnityEventTriggerHandler still advance the deal.
                selectable.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey("Selected");
                selectable.GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(
                    presentProperties[itemClickedCount].isFlip ? "Flip" : multiplierProperties[eventProp].eventKey);
            }

            // A value of -1 marks a flip tile.
            if (eventProp != -1)
            {
                multiplierProperties[eventProp].triggerEvent.Invoke();
            }
            else
            {
                onMultiplierFlipped.Invoke();
            }

            clickedItems.Add(selectable);

            itemClickedCount++;

            if (itemClickedCount >= totalCountToClick)
            {
                // Once the last pick lands, every item is locked, including any not yet pressed,
                // before the reveal delay starts.
                for (int i = 0; i < items.Length; i++)
                {
                    items[i].interactable = false;
                }

                CommonFunction.DelayCall(
                    this, delayBeforeRevealUnselected,
                    RevealRemainingItems);
            }
        }

        private void RevealRemainingItems()
        {
            for (int i = 0; i < items.Length; i++)
            {
                if (!clickedItems.Contains(items[i]))
                {
                    // Continues from itemClickedCount, so each unclicked item takes the next
                    // undealt entry in the order of items.
                    var unresultProperties = presentProperties[itemClickedCount];

                    if (items[i].GetComponent<GenericUnityEventTriggerHandler>() != null)
                    {
                        // The "RevealUnselect:" prefix lets a revealed tile play a different
                        // animation from a real pick.
                        items[i].GetComponent<GenericUnityEventTriggerHandler>().TriggerEventWithKey(
                            "RevealUnselect:" + (unresultProperties.isFlip ? 
                                          "Flip" : 
                                          multiplierProperties[unresultProperties.propIndex].eventKey));
                    }

                    // Advanced even when the item has no handler, so later items still receive
                    // their own entries.
                    itemClickedCount++;
                }
            }

            // With showResult set, the round ends only after the result pop-out's continue button;
            // otherwise it ends after delayBeforeEnd.
            if (showResult)
            {
                CommonFunction.DelayCall(
                    this, delayBeforeShowResult,
                    ShowResult);
            }
            else
            {
                CommonFunction.DelayCall(
                    this, delayBeforeEnd,
                    BonusGameCompleted);
            }
        }

        /// <summary>
        /// Builds the deal so the target multiplier is the first to reach targetPickCount, on the
        /// final pick. The picked part holds the flips, targetPickCount - 1 target entries and
        /// random other prizes, shuffled, with the last target entry appended at index
        /// totalCountToClick - 1. The reveal part tops every other prize up to targetPickCount and
        /// the flips up to maxMultiplierFlipCount. Example: targetPickCount 3, flipCount 1 and 6
        /// picks give 1 flip, 2 targets and 2 random others, shuffled, then the winning target.
        /// </summary>
        private List<ResultProperties> AssembleResultProperties(int totalCountToClick, MultiplierFlipProperties targetFlipProp)
        {
            List<ResultProperties> result = new List<ResultProperties>();

            // Counts picks for each non-target prize; the target is left out, so it is never
            // counted or topped up here.
            Dictionary<int, int> currentCountDict = new Dictionary<int, int>();

            for (int i = 0; i < multiplierProperties.Length; i++)
            {
                if (i == targetFlipProp.propIndex)
                {
                    continue;
                }

                currentCountDict.Add(i, 0);
            }

            for (int i = 0; i < targetFlipProp.flipCount; i++)
            {
                result.Add(new ResultProperties(-1, true));
            }
            
            for (int i = 0; i < targetPickCount - 1; i++)
            {
                result.Add(new ResultProperties(targetFlipProp.propIndex, false));
            }

            int remainCounts = totalCountToClick - targetFlipProp.flipCount - targetPickCount;

            // Exclusion list for random picks; it starts with the target so the target never
            // appears at random.
            List<int> ints = new List<int>{targetFlipProp.propIndex};

            for (int i = 0; i < remainCounts; i++)
            {
                int prop = CommonFunction.RandomExclude(0, multiplierProperties.Length, ints);

                result.Add(new ResultProperties(prop, false));
                currentCountDict[prop] += 1;

                // Excluding a prize once it reaches targetPickCount - 1 keeps it from completing
                // before the target does.
                if (currentCountDict[prop] >= targetPickCount - 1)
                {
                    ints.Add(prop);
                }
            }

            result = (List<ResultProperties>)CommonFunction.Shuffle(result, randomer);

            // Appended after the shuffle so the winning target entry is always the final pick.
            result.Add(new ResultProperties(targetFlipProp.propIndex, false));

            List<ResultProperties> last = new List<ResultProperties>();

            foreach (var targetCount in currentCountDict)
            {
                // For example, a prize dealt twice with targetPickCount 3 gets one more entry in
                // the reveal part.
                int amount = targetPickCount - targetCount.Value;

                for (int i = 0; i < amount; i++)
                {
                    last.Add(new ResultProperties(targetCount.Key, false));
                }
            }

            for (int i = 0; i < maxMultiplierFlipCount - targetFlipProp.flipCount; i++)
            {
                last.Add(new ResultProperties(-1, true));
            }

            last = (List<ResultProperties>)CommonFunction.Shuffle(last, randomer);

            result.AddRange(last);

            return result;
        }

        /// <summary>
        /// A multiplier qualifies when the win is a whole multiple of totalBet × multiplier,
        /// computed in float. A ratio of 1 means no flips; any other ratio is halved into a flip
        /// count that must be whole and at most maxMultiplierFlipCount. Example: with bet 100 and
        /// multiplier 5, a win of 500 gives 0 flips, 2000 gives ratio 4 and 2 flips, and 1500 gives
        /// 1.5 and is rejected.
        /// </summary>
        private List<MultiplierFlipProperties> GetFlipPropertieses(long winAmount, long totalBet)
        {
            List<MultiplierFlipProperties> result = new List<MultiplierFlipProperties>();

            for (int i = 0; i < multiplierProperties.Length; i++)
            {
                if (winAmount % (totalBet * multiplierProperties[i].multiplier) == 0)
                {
                    float flipCount = 0;

                    float separatedCount = winAmount / (totalBet * multiplierProperties[i].multiplier);
                    if (separatedCount != 1)
                    {
                        flipCount = separatedCount / 2;
                    }

                    if (flipCount % 1 == 0 && flipCount <= maxMultiplierFlipCount)
                    {
                        result.Add(new MultiplierFlipProperties(i, (int)flipCount));
                    }
                }
            }

            return result;
        }
        
        /// <summary>
        /// Hides the result pop-out, then ends the round after delayBeforeEnd.
        /// </summary>
        private void OnResultContinueButtonClicked()
        {
            resultPopOut.TriggerEventWithKey("Hide");

            CommonFunction.DelayCall(
                this, delayBeforeEnd,
                BonusGameCompleted);
        }

        private void ShowResult()
        {
            for (int i = 0; i < totalWinTexts.Length; i++)
            {
                // Every win label shows the same formatted bonus win.
                totalWinTexts[i].text = GetBonusWinAmount().ToString("###,###,###,##0");
            }

            totalBetText.text = GetTotalBetAmount().ToString("###,###,###,##0");

            // Shows multiplier times 2 times flips, so with no flips the product is 0 and the
            // multiplier alone is shown.
            int mulitplyResult = (int)multiplierProperties[showingFlipProperties.propIndex].multiplier * (2 * showingFlipProperties.flipCount);
            if (mulitplyResult == 0)
            {
                mulitplyResult = (int)multiplierProperties[showingFlipProperties.propIndex].multiplier;
            }

            // The float multiplier is truncated to int before multiplying, so 1.5 with one flip
            // shows 2.
            multiplierWinText.text = mulitplyResult.ToString();

            resultPopOut.TriggerEventWithKey("Show");
        }
    }
}
