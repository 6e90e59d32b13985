/*
 * Defines the kinds of star ranking request and an interface for turning a request into debug
 * text.
 */
namespace PelveRix.Lobby.GameMode.StarRanking
{
    public enum ConnectionType
    {
        LOGIN, 
        CURRENT_SESSION_INFO,
        PREVIOUS_SESSION_INFO,
        GET_CURRENT_LEADERBOARD,
        GET_PREVIOUS_LEADERBOARD,
        GET_HISTORY,
        GET_BONUS_DATA,
        /// <summary>
        /// Takes the same value as GET_BONUS_DATA, so the two compare equal.
        /// </summary>
        CHECK_STAR_RANK_BONUS = GET_BONUS_DATA,
    }

    public interface IStarRankingDebuggable<T>
    {
        string GetDebugString(T _request);
    }
}
