// Project class (was missing): a room's jackpot win overlay (shows the jackpot won, then calls back).
using System;

namespace ValbeTia.SlotMachine
{
    public interface IJackpotWinAnimation
    {
        void ActivateJackpotAnimation(int jackpotType, long totalBonusAmount, Action onFinishedAction = null);

        /// <summary>
        /// What runs when the overlay closes.
        /// </summary>
        void SetCallBackOnExit(Action callBackAction);
    }
}
