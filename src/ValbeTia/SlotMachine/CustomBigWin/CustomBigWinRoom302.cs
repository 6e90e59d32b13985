// Project class (was missing): room 302's big win overlay, written from its caller (SlotRoom302Shoot.ShowBigWin): it shows the win as room 300's does.
namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom302 : CustomBigWinRoom300
    {
    }
}
