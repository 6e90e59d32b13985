/*
 * Sets up a three-reel machine with one payline, the same four required object names and bet steps
 * as SlotMachineHuat, and a jackpot name from the game server's Intrepid entry.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineIntrepid : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override int[] LineBetValues()
        {
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 50000, 100000 };
        }
        public override int[][] LineDefinition()
        {
            // The line has three entries, one per reel, all on row 0.
            int[][] lines = new int[1][]
            {
                new int[3] { 0, 0, 0 },
            };
            return lines;
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.Intrepid.JackpotName();
        }
    }
}
