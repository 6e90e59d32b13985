// Project class (was missing): the server symbol ids that rooms 2900 and 6000 compare reels with.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// W1 is the wild (W2, W5 its x2 and x5 forms), S1 the scatter, H1 the first high-pay symbol;
    /// the feature symbols keep the common ids (wild 1, scatter 2, bonus 3, jackpot 5).
    /// </summary>
    public static class SlotSymbol
    {
        public const int W1 = 1;
        public const int Scatter = 2;
        public const int S1 = 2;
        public const int Bonus = 3;
        public const int Jackpot = 5;
        public const int H1 = 6;
        public const int W2 = 11;
        public const int W5 = 12;
    }
}
