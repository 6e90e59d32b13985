// Project class (was missing): room 301's big win overlay, written from its caller (SlotRoom301TornadoFarmEscape.ShowBigWin): it shows the win as room 300's does.
namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom301 : CustomBigWinRoom300
    {
    }
}
