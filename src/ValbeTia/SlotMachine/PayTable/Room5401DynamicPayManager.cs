/*
 * After the base display, lights the paytable entry for a winning line's symbol by matching the
 * icon code against symbolCodeSequences.
 */
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5401DynamicPayManager : DynamicPayManager
    {
        public int[] symbolCodeSequences;

        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);

            int numberOfSymbolsWon = line.NumberOfSymbol;
            // Index i pairs symbolCodeSequences[i] with paySymbolArray[i]. With {5, 7} and
            // iconCode 7, paySymbolArray[1] is lit. The first match wins, and no match only logs a
            // warning.
            for (int i = 0; i < symbolCodeSequences.Length; i++)
            {
                if (iconCode == symbolCodeSequences[i])
                {
                    paySymbolArray[i].EnableWinIndicator(numberOfSymbolsWon, true);
                    return;
                }
            }
            Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject, IconCode: " + iconCode);
        }

        public void DisplayAllWinLineInfo()
        {
        }
    }
}
