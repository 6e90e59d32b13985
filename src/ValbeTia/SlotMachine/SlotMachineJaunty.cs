/*
 * Overrides only the required object names and the jackpot name, which comes from the game
 * server's Jaunty entry; rows, columns, bets and lines come from SlotMachineCore.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineJaunty : SlotMachineCore
    {
        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4" };
        }

        public override string JackpotName()
        {
            return OneSGameServer.GameServer.Jaunty.JackpotName();
        }
    }
}
