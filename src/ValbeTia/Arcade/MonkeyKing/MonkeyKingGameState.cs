// Project class (was missing): the phases of a MonkeyKing round.
namespace ValbeTia.Arcade.MonkeyKing
{
    public enum MonkeyKingGameState
    {
        /// <summary>No round is open for bets; the next one is awaited.</summary>
        Waiting,
        /// <summary>A round is open for bets; the timer ticks down.</summary>
        Ready,
        /// <summary>The round's result is known and shown.</summary>
        Result
    }
}
