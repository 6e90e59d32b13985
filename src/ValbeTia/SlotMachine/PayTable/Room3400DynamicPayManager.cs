/*
 * Maps a winning line's icon code to an entry in the pay-symbol array after the base display has
 * run, then turns on that entry's win indicator for the line's symbol count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;
namespace ValbeTia.SlotMachine.PayTable
{
    public class Room3400DynamicPayManager : DynamicPayManager
    {
        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);

            int numberOfSymbol = line.NumberOfSymbol;
            int payIndex = 0;
            // Codes 201 to 204 take entries 0 to 3, 101 to 105 take entries 4 to 8, and 21 takes
            // entry 9, so the array order must follow this table.
            switch (iconCode)
            {
                case 201:
                    payIndex = 0;
                    break;
                case 202:
                    payIndex = 1;
                    break;
                case 203:
                    payIndex = 2;
                    break;
                case 204:
                    payIndex = 3;
                    break;
                case 101:
                    payIndex = 4;
                    break;
                case 102:
                    payIndex = 5;
                    break;
                case 103:
                    payIndex = 6;
                    break;
                case 104:
                    payIndex = 7;
                    break;
                case 105:
                    payIndex = 8;
                    break;
                case 21:
                    payIndex = 9;
                    break;
                // An unknown code logs both warnings and falls back to entry 0, so that entry's
                // indicator lights instead.
                default:
                    Debug.LogWarning("icon code: " + iconCode);
                    Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject");
                    payIndex = 0;
                    break;
            }
            paySymbolArray[payIndex].EnableWinIndicator(numberOfSymbol, true);
        }
    }
}
