/*
 * Sets up a single-line, five-reel machine with nine line bet steps from 100 to 100000, four
 * required object names, and a jackpot name taken from the game server's Huat entry.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineHuat : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override int[] LineBetValues()
        {
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000,  50000, 100000 };
        }
        public override int[][] LineDefinition()
        {
            // One payline, using row 0 on each of five reels.
            int[][] lines = new int[1][]
            {
                new int[5] { 0, 0, 0, 0, 0 },
            };
            return lines;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.Huat.JackpotName();
        }
    }
}
