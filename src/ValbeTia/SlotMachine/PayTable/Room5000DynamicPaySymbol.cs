/*
 * Shows or hides one win indicator on a paytable entry. It maps the symbol-count index i to an
 * indicator slot, and the offset it uses depends on how many indicators are assigned.
 */
using ValbeTia.SlotMachine.Component;
using UnityEngine;

namespace ValbeTia.SlotMachine.PayTable {
    public class Room5000DynamicPaySymbol : DynamicPaySymbolV2
    {
        public override void EnableWinIndicator(int i, bool enable = true)
        {
            // With 2 or 3 indicators the first slot stands for i = 4, with 4 indicators for i = 3,
            // and with 5 indicators for i = 2. For example, five indicators and i = 5 select slot
            // 3. A single indicator serves every i.
            int slot = 0;
            switch (winIndicator.Length)
            {
                case 1:
                    {
                        slot = 0;
                        break;
                    }
                case 2:
                    {
                        slot = i - 4;
                        break;
                    }
                case 3:
                    {
                        slot = i - 4;
                        break;
                    }
                case 4:
                    {
                        slot = i - 3;
                        break;
                    }
                case 5:
                    {
                        slot = i - 2;
                        break;
                    }
                default:
                    {
                        Debug.LogWarning("Please Check Paytable Win Indicator is not blank!  ");
                        slot = 0;
                        break;
                    }
            }

            // If i is out of range for the chosen case, a negative or too-large slot throws here
            // before the null check is reached.
            if (winIndicator[slot] != null)
            {
                winIndicator[slot].SetActive(enable);
            }
        }
    }
}
