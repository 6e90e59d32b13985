/*
 * Turns a JSON list of upcoming sessions into a TournamentSessionDataList with one
 * TournamentSessionData per NextSessions entry, in input order. Each entry keeps its Date string.
 * Each item of its Sessions array becomes a TournamentRoomData marked Next, built from the item's
 * StartTime and from the first string of its Rooms array.
 */
using SimpleJSON;
using UnityEngine;

namespace WelroRio
{
    public class V1NextSessionResolver : BaseResolverPrototype
    {
		public V1NextSessionResolver() { }

		public override object Resolve(string _response)
		{
			TournamentSessionDataList dataList = new TournamentSessionDataList();

			//response data is JSON.
			var parsedJSON = JSON.Parse(_response);

			var nextSessionArr = parsedJSON["NextSessions"];
			var sessionArrLenght = nextSessionArr.Count;

			dataList.tournamentSessionArr = new TournamentSessionData[sessionArrLenght];

			for (int i = 0; i < sessionArrLenght; i++)
			{
				var nextSessionObj = nextSessionArr[i];

				var tournamentRoomObj = nextSessionObj["Sessions"];
				var sessionObj = new TournamentSessionData();
				sessionObj.dateString = nextSessionObj["Date"];

				var arrLength = tournamentRoomObj.Count;
				
				sessionObj.tournamentData = new TournamentRoomData[arrLength];
				
				for (int j = 0; j < sessionObj.tournamentData.Length; j++)
				{
					// Only element 0 of Rooms is read, split on '|' into type code, player count
					// and game id. For example "2|50|g1" gives type 2 with 0, SetPlayers(0, 50)
					// and game id "g1". Any further fields are ignored, fewer than three throw
					// IndexOutOfRangeException, and non-numeric counts make int.Parse throw.
					var roomInfoString = (string)tournamentRoomObj[j]["Rooms"][0];
					var roomInfoStringArr = roomInfoString.Split('|');

					sessionObj.tournamentData[j] = new TournamentRoomData()
						.SetTournamentType((TournamentRoomType)int.Parse(roomInfoStringArr[0]), 0)
						.SetPlayers(0, int.Parse(roomInfoStringArr[1]))
						.SetGameId(roomInfoStringArr[2])
						.SetTime(tournamentRoomObj[j]["StartTime"])
						.SetTournamentStatus(TournamentStatus.Next)
						.Create();
				}

				dataList.tournamentSessionArr[i] = sessionObj;
			}

			return dataList;
		}
	}
}
