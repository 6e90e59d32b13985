// Project class (was missing): base of room 4800 (Classic Diamond), served by the P049 slot server (its protocol version comes from the connection book by this name).
namespace ValbeTia.SlotMachine
{
    public class SlotMachineP049 : SlotMachinePBase
    {
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P049);
        }
    }
}
