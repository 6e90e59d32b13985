/*
 * Fixed machine configuration: the scene objects the core needs, a ten-step per-line bet ladder
 * from 20 to 20,000, one pay line across five reels, a factor of 20, and a jackpot name taken from
 * the server-side P039 definition.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP039 : SlotMachineCore
    {
        /// <summary>
        /// Names of the scene objects the core machine requires; a new array is built on each call.
        /// </summary>
        protected override string[] GetSlotMachineRequiredObjects()
        {
            string[] objs = {
                        "SettingContentV2",
                        "JackpotManagerV4",
                        "TopJackpotManagerV3",
                        "TopBarV4",
                        "TransparentMaskV2"
                    };
            return objs;
        }

        public override int[] LineBetValues()
        {
            return new int[] { 20, 40, 100, 200, 400, 1000, 2000, 4000, 10000, 20000 };
        }

        public override int TotalLines()
        {
            return 1;
        }

        public override int FactorValue()
        {
            return 20;
        }

        /// <summary>
        /// One line using row index 1 on every one of the five reels, matching TotalLines returning
        /// 1.
        /// </summary>
        public override int[][] LineDefinition()
        {
            return new int[][]
            {
                new int[] {1,1,1,1,1},
            };
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.P039.JackpotName();
        }
    }

}
