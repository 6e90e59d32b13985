/*
 * Turns a leaderboard reply into StarRankLeaderboardData. TP gives the total player count, Me
 * gives the requesting player's row, and LB gives the list of rows; each row is a pipe-separated
 * string split into four fields.
 */
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankGetLeaderBoardResolver : StarRankBaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            // Resolve server response
            StarRankLeaderboardData returnData = new StarRankLeaderboardData();

            JSONNode jsonResponse = JSON.Parse(_response);

            if (jsonResponse["TP"] != null)
            {
                // TP is read as a string and must parse as a long.
                returnData.totalPlayer = long.Parse((string)jsonResponse["TP"]);
            }

            if (jsonResponse["Me"] != null)
            {
                string __data = (string)jsonResponse["Me"];
                string[] __arrData = __data.Split('|');
                // Fields 0 and 2 are parsed as long, and fields 1 and 3 are kept as text. For
                // example, "12|ab|300|cd" gives (12, "ab", 300, "cd"). A row with fewer than four
                // fields throws.
                StarRankingPlayerData playerData = new StarRankingPlayerData(long.Parse(__arrData[0]), __arrData[1], long.Parse(__arrData[2]), __arrData[3]);
                returnData.myself = playerData;
            }

            JSONNode lbData = jsonResponse["LB"];
            int _rowLenght = lbData.Count;

            // start converting the rowcount of LB into an array
            StarRankingPlayerData[] _playerDataArr = new StarRankingPlayerData[_rowLenght];
            // Rows keep the order the server sent them in.
            for (int index = 0; index < _rowLenght; index++)
            {
                string __data = (string)lbData[index];
                string[] __arrData = __data.Split('|');
                _playerDataArr[index] = new StarRankingPlayerData(long.Parse(__arrData[0]), __arrData[1], long.Parse(__arrData[2]), __arrData[3]);
            }
            returnData.playerDataArr = _playerDataArr;
            return returnData;
        }
    }
}
