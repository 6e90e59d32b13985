/*
 * Matches SlotMachineP018 in required objects, bets and line, but overrides Rows to return 4 and
 * takes its jackpot name from the game server's P020 entry.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP020 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override int Rows()
        {
            return 4;
        }
        public override int[] LineBetValues()
        {
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
        }
        public override int[][] LineDefinition()
        {
            // The single line uses row 0 of each of five reels, so rows 1 to 3 belong to no line.
            int[][] lines = new int[1][]
            {
                new int[5] { 0, 0, 0, 0, 0 },
            };
            return lines;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P020.JackpotName();
        }
    }
}
