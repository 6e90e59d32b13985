/*
 * Maps an index i onto a slot in winIndicator by subtracting an offset that depends on how many
 * indicators exist, then shows or hides that indicator.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5800DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator (int i, bool enable = true)
        {
            int index = 0;
            Debug.LogWarning ("i:" + i.ToString());
            // With one indicator the index is 0; with 2, 3, 4 or 5 the offsets are 4, 3, 2 and 1,
            // so i = 5 with three indicators gives index 2. Any other length falls back to 0.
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
                    index = (i + 4) - 5;
                    break;
                default:
                    Debug.LogWarning ("Please Check Paytable Win Indicator is not blank!  ");
                    index = 0;
                    break;
            }
                
            if (winIndicator[index] != null)
            {
                winIndicator[index].SetActive (enable);
            }
        }
    }
}
