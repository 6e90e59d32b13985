/*
 * Turns the current-session response into a TournamentSessionDataList with exactly one slot. A
 * session without an Id is treated as upcoming, and its rooms are built from UpcomingRoomInfo
 * strings with zero players and Upcoming status. A session with an Id keeps only its id and times.
 * Its rooms are left to V1CurrentSessionRoomResolver, which reads slot 0 of
 * TournamentGameManager.Instance.resolvedCurrentSessionData.
 */
using SimpleJSON;
using System;
using System.Linq;
using UnityEngine;
using BriveMex;

namespace WelroRio
{
    public class V1CurrentSessionResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            long serverTs = TournamentGameManager.Instance.CurrentServerTimeStamp;

            TournamentSessionDataList resultObj = new TournamentSessionDataList();
            resultObj.tournamentSessionArr = new TournamentSessionData[1];

            JSONNode resultNode = JSON.Parse(_response);
            JSONNode session = resultNode["Session"];
            if (session == null)
            {
                // With no Session node, the single slot stays null.
                return resultObj;
            }

            if (session["Id"] == null)
            {
                JSONNode upcomingRooms = session["UpcomingRoomInfo"];
                int upcomingRoomCount = upcomingRooms.Count;

                TournamentSessionData upcomingSession = new TournamentSessionData();
                upcomingSession.sessionId = -1;
                upcomingSession.tournamentData = new TournamentRoomData[upcomingRoomCount];
                for (int j = 0; j < upcomingRoomCount; j++)
                {
                    string data = (string)upcomingRooms[j];
                    // The fields are type|maxPlayers|gameId|ticket|minBet|maxBet. Every room
                    // shares the session's StartTs and ClosingTs, while the session object's own
                    // startTs and closingTs stay 0.
                    string[] upcomingRoom = data.Split('|');
                    upcomingSession.tournamentData[j] = TournamentRoomData.Build()
                       .SetTournamentType((TournamentRoomType)int.Parse(upcomingRoom[0]), int.Parse(upcomingRoom[3]))
                       .SetPlayers(0, int.Parse(upcomingRoom[1]))
                       .SetGameId(upcomingRoom[2])
                       .SetBet(int.Parse(upcomingRoom[4]), int.Parse(upcomingRoom[5]))
                       .SetEpochDateTime(serverTs, long.Parse(session["StartTs"]), long.Parse(session["ClosingTs"]))
                       .SetTournamentStatus(TournamentStatus.Upcoming)
                       .Create();
                }

                // The rooms are stored in reverse of their response order, as
                // V1CurrentSessionRoomResolver also does.
                upcomingSession.tournamentData = upcomingSession.tournamentData.Reverse().ToArray();
                resultObj.tournamentSessionArr[0] = upcomingSession;
            }
            else
            {
                TournamentSessionData currentSession = new TournamentSessionData();
                currentSession.sessionId = int.Parse(session["Id"]);
                currentSession.startTs = long.Parse(session["StartTs"]);
                currentSession.closingTs = long.Parse(session["ClosingTs"]);

                currentSession.tournamentData = null;
                resultObj.tournamentSessionArr[0] = currentSession;
            }
            return resultObj;
        }
    }
}
