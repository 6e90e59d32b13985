// Project class (was missing): a room's big win overlay, counting the win up from initialValue to targetValue.
namespace ValbeTia.SlotMachine
{
    public interface ICustomBigWin
    {
        void ShowBigWinContent(long targetValue, long initialValue = 0);
    }
}
