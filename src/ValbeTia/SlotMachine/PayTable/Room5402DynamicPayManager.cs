/*
 * Marks the pay-table entry for a winning line after the base display has run. symbolCodeSequences
 * runs parallel to paySymbolArray, and the first index whose code equals iconCode picks the entry.
 * For example, an iconCode equal to symbolCodeSequences[1] lights paySymbolArray[1] with the
 * line's symbol count. An unlisted code only logs a warning.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5402DynamicPayManager : DynamicPayManager
    {
        public int[] symbolCodeSequences;

        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);
            int numberOfMatchSymbol = line.NumberOfSymbol;

            for (int i = 0; i < symbolCodeSequences.Length; i++)
            {
                if (iconCode == symbolCodeSequences[i])
                {
                    paySymbolArray[i].EnableWinIndicator(numberOfMatchSymbol, true);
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
