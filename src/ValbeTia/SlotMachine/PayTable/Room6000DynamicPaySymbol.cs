/*
 * Maps the value i onto a slot of winIndicator based on how many indicators the symbol has, then
 * shows or hides that slot. In every case the largest i, 5, lands on the last slot.
 */
using UnityEngine;

using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room6000DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int index = 0;
            Debug.LogWarning("i:"+i);
            // With N indicators the index is i - (6 - N). For example, 3 indicators and i = 5 give
            // index 2, and 5 indicators and i = 5 give (5 + 4) - 5 = 4.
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
                    index = i - 2;
                    break;
                case 5:
                    index = (i+4)-5;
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
    }
}
