// Project class (was missing): the symbols a room shows before its first spin when the server sends no last result.
using System;
using System.Text;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Symbols per reel (top row first) to show at start, given as a LastSpinResult reply.
    /// </summary>
    [Serializable]
    public class InitialSymbolsPresenter
    {
        [Serializable]
        public class ReelSymbols
        {
            public int[] symbols = new int[0];
        }

        public ReelSymbols[] reels = new ReelSymbols[0];

        /// <summary>
        /// {"LastSpinResult":[{"Reel":0,"Symbols":[...]},...]}, or empty when none are set.
        /// </summary>
        public string GetLastSpinResultJson()
        {
            if (reels == null || reels.Length == 0)
            {
                return string.Empty;
            }

            StringBuilder json = new StringBuilder("{\"LastSpinResult\":[");
            for (int i = 0; i < reels.Length; i++)
            {
                if (i > 0)
                {
                    json.Append(',');
                }

                json.Append("{\"Reel\":").Append(i).Append(",\"Symbols\":[");
                int[] symbols = reels[i] != null && reels[i].symbols != null ? reels[i].symbols : new int[0];
                json.Append(string.Join(",", Array.ConvertAll(symbols, s => s.ToString())));
                json.Append("]}");
            }

            json.Append("]}");
            return json.ToString();
        }
    }
}
