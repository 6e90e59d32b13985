/*
 * Builds the Ongoing rooms of the running session from a JSON Rooms array, one per entry. Session
 * id, start time and closing time are not in this response. They come from the first entry of
 * TournamentGameManager's resolvedCurrentSessionData, which must therefore be set before this
 * runs. After building, the room order is reversed.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V2CurrentSessionRoomResolver : BaseResolverPrototype
    {
		public V2CurrentSessionRoomResolver() { }

		public override object Resolve(string _response)
		{
			var currServerTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;
			var currSessionData = Singleton<TournamentGameManager>.Instance.resolvedCurrentSessionData.tournamentSessionArr[0];

			TournamentRoomDataList dataList = new TournamentRoomDataList();

			var parsedJSON = JSON.Parse(_response);
			var roomArr = parsedJSON["Rooms"];
			var roomArrLength = roomArr.Count;

			dataList.tournamentRoomArr = new TournamentRoomData[roomArrLength];

			for (int i = 0; i < dataList.tournamentRoomArr.Length; i++)
			{
				var roomObj = roomArr[i];

				// Info has ten pipe fields: 0 room id, 1 type code, 2 second type value, 3 and 4
				// players, 5 game id, 6 and 7 bet, and 8 and 9 starting balance. All fields except
				// the game id go through int.Parse.
				var roomInfoString = (string)roomObj["Info"];
				var roomInfoStringArr = roomInfoString.Split('|');

				dataList.tournamentRoomArr[i] = TournamentRoomData.Build()
					.SetRoomId(currSessionData.sessionId, int.Parse(roomInfoStringArr[0]))
					.SetTournamentType((TournamentRoomType)int.Parse(roomInfoStringArr[1]), int.Parse(roomInfoStringArr[2]))
					.SetPlayers(int.Parse(roomInfoStringArr[3]), int.Parse(roomInfoStringArr[4]))
					.SetGameId(roomInfoStringArr[5])
					.SetBet(int.Parse(roomInfoStringArr[6]), int.Parse(roomInfoStringArr[7]))
					.SetStartingBalance(int.Parse(roomInfoStringArr[8]), int.Parse(roomInfoStringArr[9]))
					.SetEpochDateTime(currServerTimeStamp, currSessionData.startTs, currSessionData.closingTs)
					.SetTournamentStatus(TournamentStatus.Ongoing)
					.Create();
			}
			// As with upcoming rooms, the last Rooms entry ends up first.
			dataList.tournamentRoomArr = dataList.tournamentRoomArr.Reverse().ToArray();

			return dataList;
		}
	}
}
