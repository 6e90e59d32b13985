// Project class (was missing): how a reel was told to stop (ReelManager.StopSpinningReel arguments kept for the bounce back).
namespace ValbeTia.SlotMachine
{
    public class StopSpinningReelParams
    {
        public int reelNumber;
        public bool isImmediately;
        public bool isLastReel;
        public bool playStopReelSfx = true;
    }
}
