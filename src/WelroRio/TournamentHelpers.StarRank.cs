// Missing own member (WelroRio.TournamentHelpers): the long rank label the PelveRix star ranking calls.
namespace WelroRio
{
    public static partial class TournamentHelpers
    {
        /// <summary>
        /// The star ranking's rank label, which holds its ranks as long: the same suffix as
        /// GetRankString, e.g. 1st, 22nd, 113th.
        /// </summary>
        public static string GetRankingString(long _rank)
        {
            return GetRankString((int)_rank);
        }
    }
}
