/*
 * Builds the room list for a running session from the Rooms response. The session id and the start
 * and closing times come from slot 0 of TournamentGameManager.Instance.resolvedCurrentSessionData,
 * so that slot must hold a non-null session before this runs. Each room is marked Ongoing, and the
 * list is reversed from response order.
 */
using SimpleJSON;
using System.Linq;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V1CurrentSessionRoomResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            // Read once, so every room in this response records its clock offset against the same
            // server timestamp.
            long serverTs = TournamentGameManager.Instance.CurrentServerTimeStamp;
            TournamentSessionData currentSession = TournamentGameManager.Instance.resolvedCurrentSessionData.tournamentSessionArr[0];

            TournamentRoomDataList resultObj = new TournamentRoomDataList();
            JSONNode resultNode = JSON.Parse(_response);
            JSONNode roomsInfo = resultNode["Rooms"];
            int roomCount = roomsInfo.Count;
            resultObj.tournamentRoomArr = new TournamentRoomData[roomCount];
            for (int i = 0; i < resultObj.tournamentRoomArr.Length; i++)
            {
                JSONNode room = roomsInfo[i];
                string data = (string)room["Info"];
                // The Info fields are
                // roomId|type|ticket|currentPlayers|maxPlayers|gameId|minBet|maxBet. A missing
                // field or a non-numeric value where a number is expected throws.
                string[] roomTournamentData = data.Split('|');
                resultObj.tournamentRoomArr[i] = TournamentRoomData.Build()
                   .SetRoomId(currentSession.sessionId, int.Parse(roomTournamentData[0]))
                   .SetTournamentType((TournamentRoomType)int.Parse(roomTournamentData[1]), int.Parse(roomTournamentData[2]))
                   .SetPlayers(int.Parse(roomTournamentData[3]), int.Parse(roomTournamentData[4]))
                   .SetGameId(roomTournamentData[5])
                   .SetBet(int.Parse(roomTournamentData[6]), int.Parse(roomTournamentData[7]))
                   .SetEpochDateTime(serverTs, currentSession.startTs, currentSession.closingTs)
                   .SetTournamentStatus(TournamentStatus.Ongoing)
                   .Create();
            }
            resultObj.tournamentRoomArr = resultObj.tournamentRoomArr.Reverse().ToArray();

            return resultObj;
        }
    }
}
