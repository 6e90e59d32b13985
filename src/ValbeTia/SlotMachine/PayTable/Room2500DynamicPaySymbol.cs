/*
 * Shows a single amount per symbol, chosen by bet level: totalBet / betValue * multiplier[betValue
 * - 1]. Example: a bet of 300 at level 3 with multiplier[2] of 50 gives 5,000. Level 0 leaves the
 * text as it is.
 */
using System.Text;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2500DynamicPaySymbol : DynamicPaySymbol
    {
        public override void Calculate(double totalBet)
        {
            StringBuilder sb = new StringBuilder();

            if (spinManager.slotdata.betValue != 0)
            {
                double iconPayShow = (double)totalBet / spinManager.slotdata.betValue * multiplier[spinManager.slotdata.betValue - 1];
                sb.Append(iconPayShow.ToString("###,###,##0"));

                txtMultiplier.Text = sb.ToString();
            }
        }

        public override void PopulateCount()
        {
        }
    }
}
