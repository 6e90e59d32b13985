using System;
using UnityEngine;

namespace WelroRio
{
    /// <summary>
    ///  A collective of utility functions that help process string which focuses on Tournament module
    /// </summary>
    public static partial class TournamentHelpers
	{
		/// <summary>
		/// Get the suffix alongside the target number
		/// i.e: 21st, 42nd, 103rd, 12th
		/// </summary>
		public static string GetRankString(int _rank)
		{
            // Ranks ending in 11, 12 or 13 always take "th", e.g. 111th, 212th, 13th, checked
            // before the last digit.
            if (_rank % 100 >= 11 && _rank % 100 <= 13)
            {
                return _rank.ToString() + "th";
            }

            // Otherwise the last digit decides: 21st, 42nd, 103rd, 100th.
            switch (_rank % 10)
            {
                case 1: {
                        return _rank.ToString() + "st";
                    }
                case 2: {
                        return _rank.ToString() + "nd";
                    }
                case 3: {
                        return _rank.ToString() + "rd";
                    }
                default:
                    return _rank.ToString() + "th";
            }
        }

        /// <summary>
        /// Get the string counterpart where the specific length is concatenated with '...'
        /// </summary>
        /// <returns></returns>
        public static string GetSimplifiedString(string _target, int _maxChar)
        {
            // Strings shorter than _maxChar are kept; length _maxChar or more is cut, so
            // "ABCDEFGH" with 8 becomes "ABCDEFGH...".
            return _target.Length < _maxChar ? _target : (_target.Substring(0, _maxChar) + "...");
        }

        /// <summary>
        /// Little utility function that converts the current number to have 'k' suffix at the back for figures any fifth number
        /// </summary>
        public static string ConvertToHundredThousand(ulong _num, string _format)
        {
            string format = _format;

            // From 100000 up the value is divided by 1000 with integer division and given "k",
            // e.g. 123456 becomes 123k with "#,##0".
            if (_num >= 100000ul)
            {
                return (_num / 1000).ToString(format) + "k";
            }

            return ConvertToFormat(_num, _format);
        }

        /// <summary>
        /// General function that process the target _num with provided _format 
        /// </summary>
        public static string ConvertToFormat(ulong _num, string _format)
        {
            string format = _format;

            return _num.ToString(format);
        }

        /// <summary>
        /// Utility function that convert epoch long type to DateTime
        /// </summary>
        /// <param name="_epoch"></param>
        /// <returns></returns>
        public static DateTime ConvertEpoch(long _epoch)
        {
            // Epoch seconds are counted from 1970-01-01 UTC and the result stays UTC; negative
            // values give times before that.
            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
            DateTime utcTime = origin.AddSeconds(_epoch);

            return utcTime;
        }
    }
}
