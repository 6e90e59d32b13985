// Project class (was missing): the reel patterns that the sound-scheme and climax checks of CommonFunction take.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Which reels may hold a counted symbol. The name gives the reel count and then the
    /// one-based reel numbers: R5_135 is a 5-reel machine whose symbol lands on reels 1, 3 and 5.
    /// </summary>
    public enum ReelPattern
    {
        R3_123,
        R5_123,
        R5_12345,
        R5_135,
        R5_15,
        R5_234,
        R5_35,
        R6_123,
        R6_123456,
        R6_16,
        R6_2345
    }
}
