/*
 * Fixes the machine's shape and betting data: 4 rows, 6 columns and 50 paylines, plus required UI
 * objects, bet steps and jackpot name. Each override returns constants, except the jackpot name,
 * which is read from the game server's P027 entry. LineDefinition has to agree with the other
 * values: each line has one row index per column, in range for Rows, and there is one line per
 * TotalLines.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP031 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            string[] objectSet = { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
            return objectSet;
        }

        public override int[] LineBetValues()
        {
            // Eleven per-line bet steps, ascending from 1 to 2000.
            return new int[] {	1,2,4,10,20,40,100,200,400,1000,2000	};
        }

        public override int[][] LineDefinition()
        {

            // Fifty lines, each giving a row index from 0 to 3 for the six columns, left to right.
            // For example, {0,1,2,2,1,0} sits on row 0 in the outer columns and row 2 in the
            // middle two.
            return new int[][] 
            {
            //        1		2		3		4		5		6		7         8 		9		10		11		12	 13		14		15		16		17		18		19		20		21			22		23		24		25		26		27		28		29		30		31		32		33		34		35		36		37		38		39		40		41		42		43		44		45      46 		47      48		49		50			
            new int[] {1,1,1,1,1,1},  new int[] {2,2,2,2,2,2}, new int[] {0,0,0,0,0,0}, new int[] {3,3,3,3,3,3},
            new int[] {0,1,2,2,1,0},  new int[] {3,2,1,1,2,3}, new int[] {1,2,3,3,2,1}, new int[] {2,1,0,0,1,2}, new int[] {0,1,0,0,1,0}, new int[] {3,2,3,3,2,3}, new int[] {1,0,1,1,0,1},
            new int[] {2,3,2,2,3,2}, new int[] {1,2,1,1,2,1}, new int[] {2,1,2,2,1,2}, new int[] {0,0,1,1,0,0}, new int[] {3,3,2,2,3,3}, new int[] {1,1,2,2,1,1}, new int[] {2,2,1,1,2,2},
            new int[] {2,2,3,3,2,2}, new int[] {1,1,0,0,1,1}, new int[] {1,2,2,2,2,1}, new int[] {2,1,1,1,1,2}, new int[] {1,0,0,0,0,1}, new int[] {2,3,3,3,3,2}, new int[] {3,2,2,2,2,3},
            new int[] {0,1,1,1,1,0}, new int[] {2,0,0,0,0,2}, new int[] {1,3,3,3,3,1}, new int[] {3,1,1,1,1,3}, new int[] {0,2,2,2,2,0}, new int[] {2,2,0,0,2,2}, new int[] {1,1,3,3,1,1},
            new int[] {0,0,2,2,0,0}, new int[] {3,3,1,1,3,3}, new int[] {3,3,0,0,3,3}, new int[] {0,0,3,3,0,0}, new int[] {3,2,1,0,0,0}, new int[] {0,1,2,3,3,3}, new int[] {0,0,0,1,2,3},
            new int[] {3,3,3,2,1,0}, new int[] {2,1,0,0,0,0}, new int[] {1,2,3,3,3,3}, new int[] {0,0,0,0,1,2}, new int[] {3,3,3,3,2,1}, new int[] {3,2,1,1,1,1}, new int[] {0,1,2,2,2,2},
            new int[] {1,1,1,1,2,3}, new int[] {2,2,2,2,1,0}, new int[] {1,3,0,0,3,1}, new int[] {2,0,3,3,0,2}, 
            };
        }

		public override string JackpotName()
		{
			// Jackpot name comes from the game server's P027 entry.
			return OneSGameServer.GameServer.P027.JackpotName();
		}
        public override int Rows()
        {
            // Four rows, matching the row indexes 0 to 3 used in LineDefinition.
            return 4;
        }

        public override int Cols()
        {
            // Six columns, matching the six entries in each line.
            return 6;
        }

        public override int TotalLines()
        {
            // Matches the 50 entries in LineDefinition.
            return 50;
        }
    }

}
