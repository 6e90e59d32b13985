/*
 * Holds the jackpot state for a slot screen and passes it to a panel and a top bar. Setup must run
 * first: it stores both views, creates the shared JackpotData and hides the panel. ApplyData then
 * fills in the per-category values and hands that same object to the panel and the top bar.
 * BetAmountUpdated rewrites the current bet so the top bar can recompute bet-scaled values. Top
 * bar calls are skipped when the top bar is null, while panel calls expect the panel to be set.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;

namespace ValbeTia.SlotMachine.UnityUI.Jackpot
{
    public class JackpotController : MonoBehaviour
    {
        [SerializeField]
        private JackpotPanelController panelController;
        [SerializeField]
        private JackPotTopBarController topBarController;

        /// <summary>
        /// Created by Setup and shared by reference with the panel and top bar, so later field
        /// changes are visible to both without passing the object again.
        /// </summary>
        private JackpotData jackpotData;

        /// <summary>
        /// Returns the same JackpotData instance it keeps, so the caller's changes are seen by the
        /// views. The panel starts hidden and is opened later through ToggleJackpotPanel.
        /// </summary>
        public JackpotData Setup(JackpotPanelController panelController, JackPotTopBarController topBarController, long maxAvailableBet, long totalBet)
        {
            this.panelController = panelController;
            this.topBarController = topBarController;

            jackpotData = new JackpotData
            {
                maxBetAmount = maxAvailableBet,
                currentBetAmount = totalBet,
            };

            if (panelController != null)
                panelController.gameObject.SetActive(false);

            return jackpotData;
        }

        public void SetSlotId(string slotId)
        {
            if (topBarController != null)
                topBarController.SetupIconSprite(slotId);
        }

        public void ApplyIconSprite(Sprite sprite)
        {
            if (topBarController != null)
                topBarController.SetupIconSprite(sprite);
        }

        /// <summary>
        /// Needs Setup to have run first, because jackpotData is null before that.
        /// </summary>
        public void SetMaxBet(long amount)
        {
            jackpotData.maxBetAmount = amount;
        }

        /// <summary>
        /// Replaces the whole category array. The panel marks its drawn content stale and rebuilds
        /// it on its next show.
        /// </summary>
        public void ApplyData(JackpotData.TypeData[] datas)
        {
            jackpotData.typeDatas = datas;
            panelController.SetJackpotData(jackpotData);

            UpdateTopBarControllerValue();
        }

        /// <summary>
        /// parameters[0] must be a boxed long, because an int or any other type fails the unboxing
        /// cast. The top bar refresh waits until ApplyData has supplied typeDatas.
        /// </summary>
        public void BetAmountUpdated(object[] parameters)
        {
            if (jackpotData != null)
            {
                jackpotData.currentBetAmount = (long)parameters[0];

                if (jackpotData.typeDatas != null)
                    UpdateTopBarControllerValue();
            }
        }

        public void ToggleJackpotPanel()
        {
            panelController.TogglePanel();
        }

        public void AttempHidePanel()
        {
            panelController.AttempHide();
        }

        public void SetTopBarInteractable(bool interactable)
        {
            if (topBarController == null)
                return;

            topBarController.SetIconInteractable(interactable);
        }

        public void SetTopBarActive(bool active)
        {
            if (topBarController == null)
                return;

            topBarController.gameObject.SetActive(active);
        }

        private void UpdateTopBarControllerValue()
        {
            if (topBarController == null)
                return;

            topBarController.UpdateJackpotData(jackpotData);
        }
    }

    public class JackpotData
    {
        public TypeData[] typeDatas;
        public long maxBetAmount;
        public long currentBetAmount;

        /// <summary>
        /// Sums the unscaled value of each category, so typeDatas must be set.
        /// </summary>
        public long TotalJackpot
        {
            get
            {
                long val = 0;

                for (int i = 0; i < typeDatas.Length; i++)
                {
                    val += typeDatas[i].value;
                }

                return val;
            }
        }

        /// <summary>
        /// Ratio of the current bet to the maximum bet, for example 500 / 2000 = 0.25.
        /// </summary>
        public float BetAmountMultiplier
        {
            get
            {
                return currentBetAmount / (float)maxBetAmount;
            }
        }

        public TypeData GetData(JackpotCategory type)
        {
            for (int i = 0; i < typeDatas.Length; i++)
            {
                if (typeDatas[i].type == type)
                    return typeDatas[i];
            }

            return null;
        }

        /// <summary>
        /// Scales one category's value by the bet ratio and truncates the result. With a bet of 500
        /// out of 2000 and a value of 1,000,000, the result is 250,000.
        /// </summary>
        public long GetBetAppliedJackpotValue(JackpotCategory type)
        {
            var data = GetData(type);

            return (long)((currentBetAmount / (float)maxBetAmount) * data.value);
        }

        /// <summary>
        /// One category's pool value together with its list of past winners.
        /// </summary>
        public class TypeData
        {
            public JackpotCategory type;
            public long value;

            public List<OneSDK.Slot.JackpotWinnerData> winnerData;

            public TypeData(JackpotCategory type, long value, List<OneSDK.Slot.JackpotWinnerData> winnerData)
            {
                this.type = type;
                this.value = value;
                this.winnerData = winnerData;
            }
        }
    }
}
