// Project class (was missing): base of room 6000 (Great Blue), served by the P061 slot server (its protocol version comes from the connection book by this name).
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP061 : SlotMachinePBase
    {
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P061);
        }

        protected override string[] ToastTexts(LanguageData data)
        {
            return new string[] { data.room6000NormToast, data.room6000FreeToast, data.room6000SpinningToast };
        }
    }
}
