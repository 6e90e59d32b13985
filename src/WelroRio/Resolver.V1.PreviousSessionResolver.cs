/*
 * Builds a TournamentRoomDataList of finished rooms from a JSON Rooms array, one
 * TournamentRoomData per room in input order. For each room, the TopPlayers strings are parsed
 * into PlayerData first, then the room's Info string is split into eight pipe fields for the
 * builder, and the room is marked Previous. The server timestamp is read once from the
 * TournamentGameManager singleton before the loop, so every room in one response is given the same
 * reference time.
 */
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V1PreviousSessionResolver : BaseResolverPrototype
    {
		public V1PreviousSessionResolver() { }

		public override object Resolve(string _response)
		{
			var currServerTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

			TournamentRoomDataList dataList = new TournamentRoomDataList();

			var parsedJSON = JSON.Parse(_response);
			var roomArr = parsedJSON["Rooms"];
			var roomArrLength = roomArr.Count;

			dataList.tournamentRoomArr = new TournamentRoomData[roomArrLength];

			for (int i = 0; i < roomArrLength; i++)
			{
				var roomObj = roomArr[i];
				var topPlayers = roomObj["TopPlayers"];
				var playerArrLength = topPlayers.Count;
				var playerArr = new PlayerData[playerArrLength];

				for (int j = 0; j < playerArr.Length; j++)
				{
					// Uses the same layout as the leaderboard players: field 0 as int, fields 3
					// and 1 as strings in that order, field 2 as ulong, and 0 as the last
					// argument.
					var playerInfoString = (string)topPlayers[j];
					var playerInfoStringArr = playerInfoString.Split('|');

					playerArr[j] = new PlayerData(
						int.Parse(playerInfoStringArr[0]),
						playerInfoStringArr[3],
						playerInfoStringArr[1],
						ulong.Parse(playerInfoStringArr[2]),
						0);
				}

				var roomInfoString = (string)roomObj["Info"];
				// Info fields are: 0 type code, 1 second SetTournamentType value, 2 and 3
				// SetPlayers values, 4 game id, 5 a long passed as the third epoch argument after
				// a start of 0, and 6 and 7 the room id pairs. For example "1|0|8|10|g2|900|5|3"
				// gives SetRoomId(5, 3).
				var roomInfoStringArr = roomInfoString.Split('|');

				var tournamentRoomData  = TournamentRoomData.Build()
					.SetTournamentType((TournamentRoomType)int.Parse(roomInfoStringArr[0]), int.Parse(roomInfoStringArr[1]))
					.SetPlayers(int.Parse(roomInfoStringArr[2]), int.Parse(roomInfoStringArr[3]))
					.SetPlayerData(playerArr)
					.SetGameId(roomInfoStringArr[4])
					.SetEpochDateTime(currServerTimeStamp, 0, long.Parse(roomInfoStringArr[5]) )
					.SetTournamentStatus(TournamentStatus.Previous)
					.SetRoomId(int.Parse(roomInfoStringArr[6]), int.Parse(roomInfoStringArr[7]))
					.Create();

				dataList.tournamentRoomArr[i] = tournamentRoomData;
			}

			return dataList;
		}
	}
}
