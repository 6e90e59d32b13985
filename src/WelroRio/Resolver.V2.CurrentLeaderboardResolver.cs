/*
 * Converts a live leaderboard JSON into LeaderboardData. ViewerCount and PlayerRanking are taken
 * from the Leaderboard object when present, and the ranked player strings come from that object's
 * nested Leaderboard array. Room code and capacities are taken from the top-level Room object when
 * present. The server timestamp is read before parsing and stored as currentServerTs.
 */
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V2CurrentLeaderboardResolver : BaseResolverPrototype
    {
		public V2CurrentLeaderboardResolver() { }

		public override object Resolve(string _response)
		{
			var currServerTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

			LeaderboardData leaderboardData = new LeaderboardData();

			//response data is JSON.
			var parsedJSON = JSON.Parse(_response);
			var leaderboardObj = parsedJSON["Leaderboard"];

			if (leaderboardObj["ViewerCount"] != null)
				leaderboardData.viewerCount = leaderboardObj["ViewerCount"].AsInt;

			 if (leaderboardObj["PlayerRanking"] != null)
			{
				leaderboardData.playerRanking = leaderboardObj["PlayerRanking"].AsInt;
			}
			
			// This nested array is read directly, unlike the optional fields above. Each string
			// carries six pipe fields, so "7|abc|1200|4|xyz|2" becomes PlayerData(7, "xyz", "abc",
			// 1200, 4, 2).
			var topPlayers = leaderboardObj["Leaderboard"];
			var playerArrLenght = topPlayers.Count;
			PlayerData[] playerDataArr = new PlayerData[playerArrLenght];

			for (int i = 0; i < playerArrLenght; i++)
			{
				var playerInfoString = (string)topPlayers[i];
				var playerInfoStringArr = playerInfoString.Split('|');

				playerDataArr[i] = new PlayerData(
				int.Parse(playerInfoStringArr[0]),
				playerInfoStringArr[4],
				playerInfoStringArr[1],
				ulong.Parse(playerInfoStringArr[2]),
				int.Parse(playerInfoStringArr[3]),
				int.Parse(playerInfoStringArr[5]));
			}

			// Each Room field is applied only if present; otherwise leaderboardData keeps its
			// default for that field. Code is cast to TournamentRoomType.
			if(parsedJSON["Room"] != null)
			{
				if(parsedJSON["Room"]["Code"] != null)
					leaderboardData.roomType = (TournamentRoomType)parsedJSON["Room"]["Code"].AsInt;

				if (parsedJSON["Room"]["CurrentCapacity"] != null)
					leaderboardData.currentPlayer= parsedJSON["Room"]["CurrentCapacity"].AsInt;

				if (parsedJSON["Room"]["MaxCapacity"] != null)
					leaderboardData.maxPlayerAllowed= parsedJSON["Room"]["MaxCapacity"].AsInt;
			}

			leaderboardData.currentServerTs = currServerTimeStamp;
			leaderboardData.playerDataArr = playerDataArr;

			return leaderboardData;
		}
	}
}
