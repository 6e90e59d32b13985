/*
 * Extends the pay table so that, after the base handling, the winning icon code is looked up in
 * symbolCodeSequences. The pay symbol at the matching index shows its win indicator for the line's
 * symbol count; a code that is not found logs a warning.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5400DynamicPayManager : DynamicPayManager
    {
        /// <summary>
        /// Runs parallel to paySymbolArray: index i in both refers to the same symbol. The first
        /// match wins.
        /// </summary>
        public int[] symbolCodeSequences;
        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);

            int iconInWinLine = line.NumberOfSymbol;
            for (int i = 0; i < this.symbolCodeSequences.Length; i++)
            {
                if (iconCode == this.symbolCodeSequences[i])
                {
                    this.paySymbolArray[i].EnableWinIndicator(iconInWinLine, true);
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
