// Project class (was missing): room 303's big win overlay, written from its caller (SlotRoom303PhantomCash.ShowBigWin): it shows the win as room 300's does.
namespace ValbeTia.SlotMachine.CustomBigWin
{
    public class CustomBigWinRoom303 : CustomBigWinRoom300
    {
    }
}
