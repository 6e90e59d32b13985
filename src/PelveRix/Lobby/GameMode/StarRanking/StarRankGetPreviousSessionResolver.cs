/*
 * Parses the Sessions array of a previous-session reply into a StarRankingSessionDataList. Each
 * session keeps its id, start and end timestamps, plus one StarRankingRoomData per pipe-separated
 * room string. The array is filled only when Sessions has at least one entry.
 */
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace PelveRix.Lobby.GameMode.StarRanking
{
    public class StarRankGetPreviousSessionResolver : StarRankBaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            // Resolve server response
            StarRankingSessionDataList returnedData = new StarRankingSessionDataList();
            JSONNode jsonResponse = JSON.Parse(_response);
            JSONNode jsonSessionsData = jsonResponse["Sessions"];
            int count = jsonSessionsData.Count;

            // With no sessions, StarRankingSessionArr is left as the new
            // StarRankingSessionDataList created it.
            if (jsonSessionsData != null && count > 0)
            {
                returnedData.StarRankingSessionArr = new StarRankingSessionData[count];

                for (int index = 0; index < count; index++)
                {
                    JSONNode data = jsonSessionsData[index];
                    StarRankingSessionData sessionData = new StarRankingSessionData();
                    // StartTS, Id and EndTS are all read as ints.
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
                        // Room strings carry the text in the middle. For example, "7|ab|150"
                        // becomes UpdateRoomData(7, 150, "ab"), so field 2 is passed before field
                        // 1.
                        sessionData.StarRankingRoomInfo[i] = new StarRankingRoomData().UpdateRoomData(int.Parse(__arrData[0]), long.Parse(__arrData[2]), __arrData[1]); 
                    }

                    returnedData.StarRankingSessionArr[index] = sessionData;
                }
            }
            
            return returnedData;
        }
    }
}
