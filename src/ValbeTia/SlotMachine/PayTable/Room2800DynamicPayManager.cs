/*
 * Highlights the paytable entry for a winning line. After the base display, the icon code is
 * mapped to an index in paySymbolArray, and that symbol's win indicator is enabled for the line's
 * symbol count.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.PayTable;

namespace ValbeTia.SlotMachine.PayTable
{
	public class Room2800DynamicPayManager : DynamicPayManager
	{

		public Room2800DynamicPayManager ():base()
		{

		}

		public override void DisplayWinLineInfo (WinningLine line, int iconCode)
		{
			base.DisplayWinLineInfo (line, iconCode);
			int col = line.NumberOfSymbol;
			int code = 0;

			switch (iconCode) {
				case 201:
					code = 0;
					break;
				case 202:
					code = 1;
					break;
				case 70101:
					code = 2;
					break;
				case 70102:
					code = 3;
					break;
				case 70103:
					code = 4;
					break;
				case 70000:
					code = 5;
					break;
				case 8201:
					code = 6;
					break;

				// Unknown codes log a warning and fall back to index 0.
				default:
					Debug.LogWarning("Please check the icon code and pay symbol array in Help Content GameObject");
					code = 0;
					break;
			}		

			paySymbolArray [code].EnableWinIndicator (col);
			
		}

	}

}
