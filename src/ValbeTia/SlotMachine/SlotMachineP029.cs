/*
 * Configures this machine: its required prefabs, ten line-bet steps, five paylines over three
 * reels, and a jackpot name taken from the P026 game-server entry.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP029 : SlotMachineCore
    {
        protected override string [] GetSlotMachineRequiredObjects() {
            string[] requiredObjectPrefabs = new string [] { "SettingContentV2", "TopBarV4" };
            return requiredObjectPrefabs;
        }

        public override int[] LineBetValues () {
            return new int[] { 20, 40, 100, 200, 400, 1000, 2000, 4000, 10000, 20000 };
        }

        public override int[][] LineDefinition () {
            // Each entry lists the row index read on each of the three reels, so {0, 1, 2} and {2,
            // 1, 0} are the two diagonals.
            return new int[][] {
                new [] { 1, 1, 1 },
                new [] { 0, 0, 0 },
                new [] { 2, 2, 2 },
                new [] { 0, 1, 2 },
                new [] { 2, 1, 0 },
            };
        }

        public override string JackpotName() {
            return OneSGameServer.GameServer.P026.JackpotName();
        }
        public override int TotalLines()
        {
            return 5;
        }
    }
}
