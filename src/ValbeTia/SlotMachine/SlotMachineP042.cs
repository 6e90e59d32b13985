/*
 * Fixed configuration of the P042 machine: the scene objects it needs, its bet steps, a nine-line
 * table over five reels and the jackpot name taken from the P042 game server entry.
 */
using UnityEngine;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine
{
    public class SlotMachineP042 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            string[] arr = {
                "SettingContentV2",
                "JackpotManagerV4",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"

            };
            return arr;
        }

        /// <summary>
        /// Thirteen line-bet steps from 1 to 10000.
        /// </summary>
        public override int[] LineBetValues()
        {
            return new int[] { 1, 2, 5, 10, 20, 50, 100, 200, 500, 1000, 2000, 5000, 10000 };
        }
        public override int TotalLines()
        {
            return 9;
        }

        /// <summary>
        /// One row index per reel for each line, rows 0 to 2. The nine entries match TotalLines,
        /// e.g. the fourth line uses rows 0, 1, 2, 1, 0 on reels one to five.
        /// </summary>
        public override int[][] LineDefinition()
        {
            int[][] lineDefinition = {   new int[]{1, 1, 1, 1, 1},
                                 new int[]{0, 0, 0, 0, 0},
                                 new int[]{2, 2, 2, 2, 2},
                                 new int[]{0, 1, 2, 1, 0},
                                 new int[]{2, 1, 0, 1, 2},
                                 new int[]{1, 0, 0, 0, 1},
                                 new int[]{1, 2, 2, 2, 1},
                                 new int[]{0, 0, 1, 2, 2},
                                 new int[]{2, 2, 1, 0, 0},};
            return lineDefinition;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P042);
        }
    }
}
