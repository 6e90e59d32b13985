// Project class (was missing): base of room 5200 (Midnight Carnival), served by the P053 slot server (its protocol version comes from the connection book by this name).
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP053 : SlotMachinePBase
    {
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P053);
        }

        protected override string[] ToastTexts(LanguageData data)
        {
            return new string[] { data.room5200NormToast, data.room5200FreeToast, data.room5200SpinningToast };
        }
    }
}
