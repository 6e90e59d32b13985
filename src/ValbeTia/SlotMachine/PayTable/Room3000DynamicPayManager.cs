/*
 * Marks the paytable entry for a winning line: after the base display, it maps the line's icon
 * code to a slot in paySymbolArray and turns on that symbol's indicator for the line's symbol
 * count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room3000DynamicPayManager : DynamicPayManager
    {
        public override void DisplayWinLineInfo ( WinningLine line,int iconCode )
        {
            base.DisplayWinLineInfo ( line,iconCode );

            int amount = line.NumberOfSymbol;
            int symbolIndex = 0;

            // Codes 201 to 205 map to slots 0 to 4, codes 101 to 106 to slots 5 to 10, and both 1
            // and 801301 to slot 11. Example: icon 103 on a 4-symbol line lights the count-4
            // indicator of slot 7.
            switch ( iconCode )
            {
                case 201:
                    symbolIndex = 0;
                    break;
                case 202:
                    symbolIndex = 1;
                    break;
                case 203:
                    symbolIndex = 2;
                    break;
                case 204:
                    symbolIndex = 3;
                    break;
                case 205:
                    symbolIndex = 4;
                    break;
                case 101:
                    symbolIndex = 5;
                    break;
                case 102:
                    symbolIndex = 6;
                    break;
                case 103:
                    symbolIndex = 7;
                    break;
                case 104:
                    symbolIndex = 8;
                    break;
                case 105:
                    symbolIndex = 9;
                    break;
                case 106:
                    symbolIndex = 10;
                    break;
                case 1 :
                case 801301:
                    symbolIndex = 11;
                    break;
                default:
                    Debug.LogWarning ( "Please check the icon code and pay symbol array in Help Content GameObject" );
                    // An unknown code logs a warning and falls back to slot 0 instead of failing.
                    symbolIndex = 0;
                    break;
            }

            paySymbolArray [ symbolIndex ].EnableWinIndicator ( amount ,true );
        }
    }
}
