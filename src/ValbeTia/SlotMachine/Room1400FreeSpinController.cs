/*
 * Free-spin controller for SlotRoom1400Safari that sets the coin count-up time to 3 seconds.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room1400FreeSpinController : SM_FreeSpinControllerManagerV3
    {
        private SlotRoom1400Safari safari;

        protected override void Start()
        {
            base.Start();
            // The room is looked up after base setup; CancelCoinLoopTween relies on it being
            // found.
            safari = FindObjectOfType<SlotRoom1400Safari>();
        }
        
        public override float CoinLoopTime()
        {
            return 3;
        }

        /// <summary>
        /// Cancelling also stops the room's coin music and calls BgmFadeInOutWith with false.
        /// </summary>
        public override void CancelCoinLoopTween()
        {
            base.CancelCoinLoopTween();
            safari.CancelCoinBgm();
            WinBgmGameAudioManager.BgmFadeInOutWith(audioManager, false);
        }
    }
}
