/*
 * Before the base pay-symbol recalculation, switches between bonus-game and payout text by bet
 * level: betValue 3 shows the bonus text, and any other value shows the payout text.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2500DynamicPayManager : DynamicPayManager
    {
        public GameObject payOutTxt;
        public GameObject bonusGameTxt;

        public override void Recalculate(double totalBet)
        {
            if (spinManager.slotdata.betValue == 3)
            {
                bonusGameTxt.SetActive(true);
                payOutTxt.SetActive(false);
            }
            else
            {
                bonusGameTxt.SetActive(false);
                payOutTxt.SetActive(true);
            }

            base.Recalculate(totalBet);
        }
    }
}
