// Project class (was missing): base of room 3400 (Moon Bear), served by the P035 slot server (its protocol version comes from the connection book by this name).
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The server part of the room: its jackpot pool name and the shared prefabs it loads. The reel
    /// layout is SlotMachineCore's unless the room overrides it; the room class holds the rest.
    /// </summary>
    public class SlotMachineP035 : SlotMachineCore
    {
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P035);
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV4", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }
    }
}
