/*
 * Builds a LeaderboardData snapshot from the current leaderboard response. Viewer count, player
 * ranking and room details are copied only when present, otherwise the -1 or 0 defaults remain.
 * The player list is kept in response order. The server timestamp is read from
 * TournamentGameManager before parsing and stored on the result.
 */
using SimpleJSON;
using System;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V1CurrentLeaderboardResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            long serverTs = TournamentGameManager.Instance.CurrentServerTimeStamp;

            LeaderboardData resultObj = new LeaderboardData();
            JSONNode resultNode = JSON.Parse(_response);
            JSONNode leaderboard = resultNode["Leaderboard"];

            if (leaderboard["ViewerCount"] != null)
            {
                resultObj.viewerCount = leaderboard["ViewerCount"].AsInt;
            }

            if (leaderboard["PlayerRanking"] != null)
            {
                resultObj.playerRanking = leaderboard["PlayerRanking"].AsInt;
            }

            // The player list sits under a second Leaderboard key inside the outer one.
            JSONNode players = leaderboard["Leaderboard"];
            int playerCount = players.Count;
            PlayerData[] playerDataArr = new PlayerData[playerCount];
            for (int i = 0; i < playerCount; i++)
            {
                string data = (string)players[i];
                string[] playerData = data.Split('|');
                // The field order is rank|name|won|action|avatar, so index 4 is the avatar and
                // index 1 is the name. Fewer than five fields, or a non-numeric rank, amount or
                // action, throws.
                playerDataArr[i] = new PlayerData(int.Parse(playerData[0]), playerData[4], playerData[1], ulong.Parse(playerData[2]), int.Parse(playerData[3]));
            }
            resultObj.playerDataArr = playerDataArr;


            if (resultNode["Room"] != null)
            {
                if (resultNode["Room"]["Code"] != null)
                {
                    resultObj.roomType = (TournamentRoomType)resultNode["Room"]["Code"].AsInt;
                }

                if (resultNode["Room"]["CurrentCapacity"] != null)
                {
                    resultObj.currentPlayer = resultNode["Room"]["CurrentCapacity"].AsInt;
                }

                if (resultNode["Room"]["MaxCapacity"] != null)
                {
                    resultObj.maxPlayerAllowed = resultNode["Room"]["MaxCapacity"].AsInt;
                }
            }

            resultObj.currentServerTs = serverTs;
            
            return resultObj;
        }
    }
}
