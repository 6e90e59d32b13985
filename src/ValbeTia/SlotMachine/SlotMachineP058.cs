// Project class (was missing): base of room 5700 (Queen Femida), served by the P058 slot server (its protocol version comes from the connection book by this name).
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The server part of the room: its jackpot pool name and the shared prefabs it loads. The reel
    /// layout is SlotMachineCore's unless the room overrides it; the room class holds the rest.
    /// </summary>
    public class SlotMachineP058 : SlotMachineCore
    {
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P058);
        }

        protected override string[] GetSlotMachineRequiredObjects()
        {
            return new string[] { "SettingContentV2", "JackpotManagerV5", "TopJackpotManagerV3", "TopBarV4", "TransparentMaskV2" };
        }
    }
}
