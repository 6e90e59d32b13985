/*
 * After the base display, looks up the winning icon code in symbolCodeSequences and lights the win
 * indicator on the pay symbol at the same index, passing the line's symbol count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
    public class Room5900DynamicPayManager : DynamicPayManager
    {
        public int[] symbolCodeSequences;

        public override void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            base.DisplayWinLineInfo(line, iconCode);
            int numberOfSymbols = line.NumberOfSymbol;

            // symbolCodeSequences and paySymbolArray are parallel arrays. Only the first match is
            // lit, and if nothing matches, a warning is logged.
            for (int i = 0; i < symbolCodeSequences.Length; i++)
            {
                if (iconCode == symbolCodeSequences[i])
                {
                    paySymbolArray[i].EnableWinIndicator(numberOfSymbols, true);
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
