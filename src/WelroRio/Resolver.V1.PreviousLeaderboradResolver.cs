/*
 * Reads a finished leaderboard JSON into LeaderboardData. The optional Players array becomes
 * playerDataArr, and the optional PlayerRanking becomes playerRanking, which is -1 when absent.
 */
using SimpleJSON;
using UnityEngine;

namespace WelroRio
{
    public class V1PreviousLeaderboradResolver : BaseResolverPrototype
    {
		public V1PreviousLeaderboradResolver() { }

		public override object Resolve(string _response)
		{
			LeaderboardData leaderboardData = new LeaderboardData();
			//response data is JSON.
			var parsedJSON = JSON.Parse(_response);
			var topPlayers = parsedJSON["Players"];
			var playerRanking = parsedJSON["PlayerRanking"];

			// When Players is absent, playerDataArr keeps LeaderboardData's default value.
			if (topPlayers != null)
			{
				var playerArrLenght = topPlayers.Count;
				PlayerData[] playerDataArr = new PlayerData[playerArrLenght];

				for (int i = 0; i < playerArrLenght; i++)
				{
					// Each entry needs at least four pipe fields, and fields 3 and 1 swap places
					// in the call. For example "7|abc|1200|xyz" becomes PlayerData(7, "xyz",
					// "abc", 1200, 0).
					var playerInfoString = (string)topPlayers[i];
					var playerInfoStringArr = playerInfoString.Split('|');

					playerDataArr[i] = new PlayerData(
					int.Parse(playerInfoStringArr[0]),
					playerInfoStringArr[3],
					playerInfoStringArr[1],
					ulong.Parse(playerInfoStringArr[2]),
					0);
				}

				leaderboardData.playerDataArr = playerDataArr;

			}

			if (playerRanking != null)
			{
				leaderboardData.playerRanking = parsedJSON["PlayerRanking"].AsInt;
			}
			else
			{
				leaderboardData.playerRanking = -1;
			}

			return leaderboardData;
		}
	}
}
