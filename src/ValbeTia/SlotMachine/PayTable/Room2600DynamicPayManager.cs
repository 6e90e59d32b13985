/*
 * Lights the win indicator of the pay symbol that matches a winning line's icon. The base first
 * clears every indicator. A fixed table then turns the icon code into a paySymbolArray index, and
 * that symbol gets the line's symbol count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room2600DynamicPayManager : DynamicPayManager
    {
        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);

            int count = line.NumberOfSymbol;

            int index = 0;

            // Example: code 103 maps to index 6, so a 3-symbol line calls
            // paySymbolArray[6].EnableWinIndicator(3, true). Unknown codes log a warning and fall
            // back to index 0.
            switch (iconCode)
            {
                case 201:
                    index = 0;
                    break;
                case 202:
                    index = 1;
                    break;
                case 203:
                    index = 2;
                    break;
                case 204:
                    index = 3;
                    break;
                case 101:
                    index = 4;
                    break;
                case 102:
                    index = 5;
                    break;
                case 103:
                    index = 6;
                    break;
                case 104:
                    index = 7;
                    break;
                case 105:
                    index = 8;
                    break;
                case 106:
                    index = 9;
                    break;
                default:
                    Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject");
                    index = 0;
                    break;
            }

            paySymbolArray[index].EnableWinIndicator(count, true);
        }
    }
}
