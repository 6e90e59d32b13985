// Project class (was missing): reel of the P-server rooms; ReelSpinManagerV2/V3 number the reels and stop them on the result.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Reel of the P-server rooms. The smooth stop, bounce back and stop sound scheme of
    /// ReelManager are what the rooms tune (useSmoothStop_*, bounceBackTime_*, ReelBounceBack,
    /// PlayReelStopSoundScheme).
    /// </summary>
    public class ReelManagerV3 : ReelManagerV2
    {
    }
}
