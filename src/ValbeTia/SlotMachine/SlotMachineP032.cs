/*
 * Configures this slot machine. It lists the scene objects it needs and ten line-bet values from
 * 100 to 100000. It defines a single payline of five zero entries and takes its jackpot name from
 * GameServerExtension for P032.
 */
using UnityEngine;
using OneSGameServer;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP032 : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            string[] requiredGameObject = {
                    "SettingContentV2",
                    "JackpotManagerV4",
                    "TopJackpotManagerV3",
					"TopBarV4",
					"TransparentMaskV2"};
            return requiredGameObject;
        }

        public override int[] LineBetValues()
        {
            return new int[] { 100, 200, 500, 1000, 2000, 5000, 10000, 20000, 50000, 100000 };
        }

        public override int[][] LineDefinition()
        {
            int[][] lineDefinition = new int[][] {

                new int[] { 0, 0, 0, 0, 0}
            };
            return lineDefinition;
        }

        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(GameServer.P032);
        }
    }
}
