/*
 * Declares pop-out reel states for jackpot and regular reels, visible only inside this assembly,
 * plus public free spin and big win kinds.
 */
namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    internal enum JackpotReelState
    {
        None,
        Spinning,
        Stopping,
        Stopped
    }
    internal enum EReelState
    {
        RS_Idle,
        RS_Spinning,
        RS_Stopped
    }
    public enum FreeSpinType
    {
        Normal,
        SuperBonus,
        custom,
    }

    public enum BigWinType
    {
        BigWin,
        MegaWin,
        SuperWin,
        UltraWin,
    }
}
