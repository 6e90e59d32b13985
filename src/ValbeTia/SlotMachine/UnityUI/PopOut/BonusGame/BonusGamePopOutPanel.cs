/*
 * Bonus-game popout panel that stores the bonus data and total bet from its pre-active parameters
 * for subclasses to read. Subclasses finish the game through BonusGameCompleted, which fires the
 * blank custom function and hides the panel.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.BonusGame
{
    public class BonusGamePopOutPanel : PopOutPanel
    {
        private SlotDataController.BonusData bonusData;
        private long totalBet;

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // Parameter 0 must be a SlotDataController.BonusData and parameter 1 a boxed long; any
            // other type makes the cast throw InvalidCastException.
            bonusData = (SlotDataController.BonusData)parameters[0];
            totalBet = (long)parameters[1];
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();
        }

        protected long GetBonusWinAmount(){
            return bonusData.bonusAmount;
        }

        protected long GetTotalBetAmount(){
            return totalBet;
        }

        protected void BonusGameCompleted(){
            FireBlankCustomFunction();
            Hide();
        }

        [Serializable]
        public class KeyProperties{
            public string key;
            public float winRatio;
            public UnityEvent triggerEvent;
        }
    }    
}
