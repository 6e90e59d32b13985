/*
 * Parses the History array of a player-history reply into a HistoryStarRankDataList, with one
 * StarRankingPlayerHistoryData per pipe-separated row. The rows are then ordered by StartTimeTs,
 * largest first, before being returned.
 */
using SimpleJSON;
using System.Linq;
using UnityEngine;
using BriveMex;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankGetPlayerHistoryResolver : StarRankBaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            // Resolve server response
            JSONNode jsonResponse = JSON.Parse(_response);
            JSONNode jsonPlayerData = jsonResponse["History"];
            HistoryStarRankDataList returnedData = new HistoryStarRankDataList();
            int _rowLenght = jsonPlayerData.Count;
            returnedData.historyDataArr = new StarRankingPlayerHistoryData[_rowLenght];

            for (int index = 0; index < _rowLenght; index++)
            {
                string __data = jsonPlayerData[index];
                string[] __arrData = __data.Split('|');
                // Seven fields in order: an int, four longs and two strings. A non-numeric value
                // in the first five fields throws FormatException, and a row with fewer than seven
                // fields throws.
                StarRankingPlayerHistoryData historyData = new StarRankingPlayerHistoryData(int.Parse(__arrData[0]),
                                                                                             long.Parse(__arrData[1]),
                                                                                             long.Parse(__arrData[2]),
                                                                                             long.Parse(__arrData[3]),
                                                                                             long.Parse(__arrData[4]),
                                                                                             __arrData[5],
                                                                                             __arrData[6]);
                returnedData.historyDataArr[index] = historyData;
            }
            // Sorting runs after every row has parsed. For example, start times 100, 300, 200 come
            // out as 300, 200, 100.
            returnedData.historyDataArr = returnedData.historyDataArr.OrderByDescending(x => x.StartTimeTs).ToArray();
            return returnedData;
        }
    }
}
