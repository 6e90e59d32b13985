/*
 * Wraps a serialized JackpotController for the slot machine. Setup builds the jackpot display from
 * the panel, the top bar and the bet limits, and keeps the JackpotData that the controller
 * returns. The Set and Update methods forward slot id, icon, bet and top bar changes. ApplyData
 * packs the four jackpot tiers into an array for the controller and then raises
 * Jackpot_JackpotStatusUpdated with the kept JackpotData, so Setup must run before it.
 */
using OneSDK.Slot;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Common;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.Utils.Event;

namespace ValbeTia.SlotMachine.UnityUI
{
    public partial class SlotMachineController : SlotMachineGame
    {
        [System.Serializable]
        public class JackpotHandler : FlowExecutor
        {
            [SerializeField]
            private bool jackpotEnabled;
            [SerializeField]
            private JackpotController jackpotController;
            private JackpotData jackpotData;

            public void Setup(JackpotPanelController panelController, JackPotTopBarController topBarController, long maxAvailableBet, long totalBet, Sprite iconSprite)
            {
                // Keeps the controller's returned data, which ApplyData sends with its status
                // event; it stays null until this runs.
                jackpotData = jackpotController.Setup(panelController, topBarController, maxAvailableBet, totalBet);
                SetIconSprite(iconSprite);
            }

            public void SetSlotId(string slotId)
            {
                jackpotController.SetSlotId(slotId);
            }

            public void SetIconSprite(Sprite sprite)
            {
                jackpotController.ApplyIconSprite(sprite);
            }

            public void UpdateMaxBetAmount(long amount)
            {
                jackpotController.SetMaxBet(amount);
            }

            public void UpdateCurrentBetAmount(long amount)
            {
                // BetAmountUpdated takes an object array, so the amount is boxed into a
                // one-element array.
                jackpotController.BetAmountUpdated(new object[] { amount });
            }

            public void ApplyData(long grand, long major, long minor, long mini, List<JackpotWinnerData> grandWinners,
                List<JackpotWinnerData> majorWinners, List<JackpotWinnerData> minorWinners, List<JackpotWinnerData> miniWinners)
            {
                // Tiers go from Grand down to Mini at indexes 0 to 3, and each pairs its current
                // amount with its own winner list.
                JackpotData.TypeData[] typeData = new JackpotData.TypeData[4];
                typeData[0] = new JackpotData.TypeData(JackpotCategory.Grand, grand, grandWinners);
                typeData[1] = new JackpotData.TypeData(JackpotCategory.Major, major, majorWinners);
                typeData[2] = new JackpotData.TypeData(JackpotCategory.Minor, minor, minorWinners);
                typeData[3] = new JackpotData.TypeData(JackpotCategory.Mini, mini, miniWinners);
                jackpotController.ApplyData(typeData);
                // The event fires only after the controller has the new tiers, and it carries the
                // JackpotData captured in Setup rather than the array built here.
                TriggerEvent(SlotMachineEvent.Jackpot_JackpotStatusUpdated, jackpotData);
            }

            public void ToggleJackpotPanel()
            {
                jackpotController.ToggleJackpotPanel();
            }

            public void AttempHide()
            {
                jackpotController.AttempHidePanel();
            }

            public void SetTopBarInteractable(bool interactable)
            {
                jackpotController.SetTopBarInteractable(interactable);
            }

            public void SetTopBarActive(bool active)
            {
                jackpotController.SetTopBarActive(active);
            }
        }
    }
}
