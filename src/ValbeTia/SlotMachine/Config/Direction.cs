// Project class (was missing): the Direction of a win in the slot server's reply, as room 5800 names it.
namespace ValbeTia.SlotMachine.Config
{
    /// <summary>
    /// REEL_1: the win is counted from the first reel (WinningLine.LINE_FROM_LEFT).
    /// </summary>
    public enum Direction
    {
        REEL_1 = ValbeTia.SlotMachine.Model.WinningLine.LINE_FROM_LEFT
    }
}
