/*
 * Sets up a single-line machine whose line stays on row 0 of five reels, with ten bet steps from
 * 100 to 100000 and a jackpot name from the game server's P018 entry.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP018 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }
        public override int[] LineBetValues()
        {
            // Unlike SlotMachineHuat's list, this one includes a 20000 step.
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
        }

        public override int[][] LineDefinition()
        {
            int[][] lines = new int[1][]
            {
                new int[5] { 0, 0, 0, 0, 0 },
            };
            return lines;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P018.JackpotName();
        }
    }
}
