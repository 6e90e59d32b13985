using ValbeTia.SlotMachine.Component;
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable {
    public class Room5000DynamicPaySymbol : DynamicPaySymbolV2
    {
        /// <summary>
        /// Maps the symbol index i to an indicator slot based on how many indicators exist. For
        /// example, with 3 indicators an i of 4 maps to slot 0, and with 5 indicators an i of 4
        /// maps to slot 2.
        /// </summary>
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            int num = 0;
            switch (winIndicator.Length)
            {
                case 1:
                    {
                        num = 0;
                        break;
                    }
                case 2:
                    {
                        num = i - 4;
                        break;
                    }
                case 3:
                    {
                        num = i - 4;
                        break;
                    }
                case 4:
                    {
                        num = i - 3;
                        break;
                    }
                case 5:
                    {
                        num = i - 2;
                        break;
                    }
                default:
                    {
                        Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                        num = 0;
                        break;
                    }
            }

            // If i is out of range for the chosen case, a negative or too-large num throws here
            // before the null check is reached.
            if (winIndicator[num] != null)
            {
                winIndicator[num].SetActive(enable);
            }
        }
    }
}
