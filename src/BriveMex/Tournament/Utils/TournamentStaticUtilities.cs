// Project class (was missing): the tournament string helpers under the name the BriveMex tournament screens use; the work is done by WelroRio.TournamentHelpers.
using System;
using WelroRio;

namespace BriveMex.Tournament.Utils
{
    public static class TournamentStaticUtilities
    {
        public static string GetRankString(int rank)
        {
            return TournamentHelpers.GetRankString(rank);
        }

        public static string GetSimplifiedString(string target, int maxChar)
        {
            return TournamentHelpers.GetSimplifiedString(target, maxChar);
        }

        public static string ConvertToFormat(ulong number, string format)
        {
            return TournamentHelpers.ConvertToFormat(number, format);
        }

        public static DateTime ConvertEpoch(long epoch)
        {
            return TournamentHelpers.ConvertEpoch(epoch);
        }
    }
}
