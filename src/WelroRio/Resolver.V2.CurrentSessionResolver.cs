/*
 * Reads the current-session JSON into a TournamentSessionDataList whose array always has exactly
 * one slot. A Session without Id gets sessionId -1, and its UpcomingRoomInfo strings become
 * Upcoming rooms timed by the session's StartTs and ClosingTs. A Session with Id records only the
 * id and the two timestamps and leaves tournamentData null.
 */
using System;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V2CurrentSessionResolver : BaseResolverPrototype
    {
		public V2CurrentSessionResolver() { }

		public override object Resolve(string _response)
		{
			var currServerTimeStamp = Singleton<TournamentGameManager>.Instance.CurrentServerTimeStamp;

			TournamentSessionDataList dataList = new TournamentSessionDataList();
			dataList.tournamentSessionArr = new TournamentSessionData[1];

			//response data is JSON.
			var parsedJSON = JSON.Parse(_response);

			var currSessionObj = parsedJSON["Session"];

			// Returning here leaves tournamentSessionArr[0] null, so callers must check the slot
			// itself and not only the array length.
			if(currSessionObj == null)
			{
				return dataList;
			}

			if(currSessionObj["Id"] == null)
			{
				var newRoomObj = currSessionObj["UpcomingRoomInfo"];
				var newRoomArrLenght = newRoomObj.Count;
				TournamentSessionData sessionObj = new TournamentSessionData();
				sessionObj.sessionId = -1;
				sessionObj.tournamentData = new TournamentRoomData[newRoomArrLenght];

				for (int i = 0; i < newRoomArrLenght; i++)
				{
					// Eight pipe fields: 0 type code, 1 passed as SetPlayers(0, value), 2 game id,
					// 3 second type value, 4 and 5 bet, 6 a long and 7 an int for starting
					// balance.
					var roomInfoString = (string)newRoomObj[i];
					var roomInfoStringArr = roomInfoString.Split('|');

					sessionObj.tournamentData[i] = TournamentRoomData.Build()
						.SetTournamentType((TournamentRoomType)int.Parse(roomInfoStringArr[0]), int.Parse(roomInfoStringArr[3]))
						.SetPlayers(0, int.Parse(roomInfoStringArr[1]))
						.SetGameId(roomInfoStringArr[2])
						.SetBet(int.Parse(roomInfoStringArr[4]), int.Parse(roomInfoStringArr[5]))
						.SetStartingBalance(long.Parse(roomInfoStringArr[6]), int.Parse(roomInfoStringArr[7]))
						.SetEpochDateTime(currServerTimeStamp, long.Parse(currSessionObj["StartTs"]), long.Parse(currSessionObj["ClosingTs"]))
						.SetTournamentStatus(TournamentStatus.Upcoming)
						.Create();
				}

				// The built rooms are reversed, so UpcomingRoomInfo entries A, B, C end up stored
				// as C, B, A.
				sessionObj.tournamentData = sessionObj.tournamentData.Reverse().ToArray();
				dataList.tournamentSessionArr[0] = sessionObj;
			}
			else
			{
				TournamentSessionData sessionObj = new TournamentSessionData();
				// Id, StartTs and ClosingTs are read as strings and parsed, so non-numeric text
				// makes int.Parse or long.Parse throw.
				sessionObj.sessionId = int.Parse(currSessionObj["Id"]);
				sessionObj.startTs = long.Parse(currSessionObj["StartTs"]);
				sessionObj.closingTs = long.Parse(currSessionObj["ClosingTs"]);
				sessionObj.tournamentData = null;
				dataList.tournamentSessionArr[0] = sessionObj;
			}
			
            return dataList;
		}
	}
}
