/*
 * Parses a current-session reply the same way the previous-session resolver does. The difference
 * is that the session array is always allocated, with length 0 when Sessions is empty.
 */
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankGetSessionResolver : StarRankBaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            // Resolve server response
            StarRankingSessionDataList returnedData = new StarRankingSessionDataList();
            JSONNode jsonResponse = JSON.Parse(_response);
            JSONNode jsonSessionsData = jsonResponse["Sessions"];
            int count = jsonSessionsData.Count;

            returnedData.StarRankingSessionArr = new StarRankingSessionData[count];

            for (int index = 0; index < count; index++)
            {
                JSONNode data = jsonSessionsData[index];
                StarRankingSessionData sessionData = new StarRankingSessionData();
                sessionData.startTs = (int)data["StartTS"];
                sessionData.sessionId = (int)data["Id"];
                sessionData.endTs = (int)data["EndTS"];

                JSONNode roomRawdata = jsonSessionsData[index]["Rooms"];
                int lenRoomRawData = roomRawdata.Count;

                sessionData.StarRankingRoomInfo = new StarRankingRoomData[lenRoomRawData];

                for (int i = 0; i < lenRoomRawData; i++)
                {
                    string __data = (string)jsonSessionsData[index]["Rooms"][i];
                    string[] __arrData = __data.Split('|');
                    // Same field order as the previous-session resolver: "7|ab|150" gives
                    // UpdateRoomData(7, 150, "ab"), and the first and last fields must be numeric.
                    sessionData.StarRankingRoomInfo[i] = new StarRankingRoomData().UpdateRoomData(int.Parse(__arrData[0]), long.Parse(__arrData[2]), __arrData[1]);                 
                }
                returnedData.StarRankingSessionArr[index] = sessionData;
            }
            return returnedData;
        }
    }
}
