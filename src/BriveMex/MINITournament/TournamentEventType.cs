/*
 * Lists the mini tournament's event kinds, from login-data updates through session, room and
 * leaderboard replies to timeouts and errors.
 */
using UnityEngine;

namespace BriveMex.MINITournament
{
    public enum TournamentEventType {
        loginDataUpdated,
        login,
        tournamentLoginSuccess,
        receivedGetSession,
        receivedJoinRoom,
        receivedGetLeaderboard,
        receivedLastGameResult,
        receivedHisLeaderboard,
        timeout,
        sessionExpired,
        error,
    }
}
