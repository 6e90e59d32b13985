// Project class (was missing): base of room 4700 (Lake of Mystery Pearl), served by the P048 slot server (its protocol version comes from the connection book by this name).
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class SlotMachineP048 : SlotMachinePBase
    {
        public override string JackpotName()
        {
            return GameServerExtension.JackpotName(OneSGameServer.GameServer.P048);
        }

        protected override string[] ToastTexts(LanguageData data)
        {
            return new string[] { data.room4700NormToast, data.room4700FreeToast, data.room4700SpinningToast };
        }
    }
}
