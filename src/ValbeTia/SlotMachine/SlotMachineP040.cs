/*
 * Defines the P040 machine: its required prefabs, bet steps, a factor of 20, a single payline and
 * the server's jackpot name.
 */
using OneSGameServer;

namespace ValbeTia.SlotMachine {
    public class SlotMachineP040 : SlotMachineCore {
        protected override string[] GetSlotMachineRequiredObjects() {
            string[] prefabNames = new string[5] {
                "SettingContentV2",             // V2
                "JackpotManagerV5",
                "TopJackpotManagerV3",
                "TopBarV4",
                "TransparentMaskV2"
            };
            return prefabNames;
        }

        /// <summary>
        /// Valid personalised limits replace the default ten steps, which run from 100 to 100000.
        /// </summary>
        public override int[] LineBetValues() {
            if (personalizeBetLimit.IsValid()) {
                return personalizeBetLimit.lineBets;
            }
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
        }

        public override int FactorValue() {
            return 20;
        }

        /// <summary>
        /// One line that reads row 0 on each of the five reels.
        /// </summary>
        public override int[][] LineDefinition() {
            int[][] lineDefinitions = new int[][] {
                new int[5] { 0, 0, 0, 0, 0 }
            };
            return lineDefinitions;
        }

        public override string JackpotName() {
            return GameServer.P040.JackpotName();
        }
    }
}
