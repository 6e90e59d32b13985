/*
 * Adds to the base pay-table win display by lighting the pay symbol whose code matches the winning
 * icon, showing its number of kinds.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine.PayTable
{
	public class Room5500DynamicPayManager : DynamicPayManager
	{

		public int[] symbolCodeSequences;

		public override void DisplayWinLineInfo (WinningLine line, int iconCode)
		{
			base.DisplayWinLineInfo (line, iconCode);

			int numOfKind = (line.NumberOfSymbol);

			// symbolCodeSequences[i] must line up with paySymbolArray[i]. Only the first match is
			// lit, and a code with no match just logs a warning.
			for(int i = 0; i < symbolCodeSequences.Length; i++)
			{
				if(iconCode == symbolCodeSequences[i])
				{
					paySymbolArray[i].EnableWinIndicator(numOfKind, true);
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
