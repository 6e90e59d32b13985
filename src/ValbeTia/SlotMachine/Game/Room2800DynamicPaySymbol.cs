using UnityEngine;
using ValbeTia.SlotMachine.PayTable;

namespace ValbeTia.SlotMachine.Game
{
	public class Room2800DynamicPaySymbol :DynamicPaySymbolV2
	{
		public Room2800DynamicPaySymbol():base()
		{

		}

		/// <summary>
		/// The matched symbol count is turned into an index into winIndicator, based on how many
		/// indicators this symbol has.
		/// </summary>
		public override void EnableWinIndicator(int i,bool enable = true)
		{
			DeactiveWinIndicator ();
			int id = 0;

			// Each case assumes the smallest payable count for that symbol sits at index 0; for
			// example, with 3 indicators a count of 3 maps to index 0.
			switch (winIndicator.Length) 
			{
			case 1:
				id = 0;
				break;

				case 2:
				id = i - 4;
				break;	

			case 3:
				id = i - 3;
				break;


			case 4:
				id = i - 2;
				break;


			case 5:
				id = i - 1;
				break;


			// An empty winIndicator array still reaches the indexing below, so at least one
			// indicator must be assigned.
			default:
				Debug.LogWarning ("Please Check Paytable Win Indicator is not blank!  ");
				id = 0;
				break;
			}

			winIndicator [id].SetActive (enable);
		}

		}
}
