/*
 * Pay symbol variant whose first amount is a plain multiple of the bet and whose indicator mapping
 * differs when there are four indicators.
 */
using System.Text;
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5400DynamicPaySymbol : DynamicPaySymbolV2
    {
        /// <summary>
        /// Same mapping as DynamicPaySymbolV2, except that four indicators use count - 3, so counts
        /// 3 to 6 map to indices 0 to 3.
        /// </summary>
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int index = 0;
            switch (winIndicator.Length)
            {
                case 1:
                    index = 0;
                    break;
                case 2:
                    index = i - 4;
                    break;
                case 3:
                    index = i - 3;
                    break;
                case 4:
                    index = i - 3;
                    break;
                case 5:
                    index = i - 1;
                    break;
                default:
                    Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                    index = 0;
                    break;
            }

            if (winIndicator[index] != null)
            {
                winIndicator[index].SetActive(enable);
            }
        }

        /// <summary>
        /// Multiplier of bonus (2,3,4) is 100% no way have to * 100
        /// </summary>
        public override void Calculate(double totalBet)
        {
            StringBuilder sb = new StringBuilder();

            if (isWay)
            {
                factorValue = 100;
            }

            for (int i = 0; i < multiplier.Length; i++)
            {
                double iconPayShow = 0;

                // Example in ways mode with a bet of 200: multipliers 3 and 500 give 200 * 3 = 600
                // for the first row and 200 / 100 * 500 = 1,000 for the second.
                if(i == 0)
                { 
                    iconPayShow = totalBet * multiplier[0];
                }
                else
                {
                    iconPayShow = (double)totalBet / factorValue * multiplier[i];
                }
                
                sb.Append(iconPayShow.ToString("###,###,##0"));

                if (i < multiplier.Length - 1)
                {
                    sb.Append("\n");
                }
            }

            txtMultiplier.Text = sb.ToString();
        }
    }
}
