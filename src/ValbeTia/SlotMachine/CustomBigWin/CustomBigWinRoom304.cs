// Project class (was missing): room 304's big win overlay, written from its caller (SlotRoom304ThreeTigers.ShowBigWin): it shows the win as room 300's does.
namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom304 : CustomBigWinRoom300
    {
    }
}
