/*
 * Declares the tournament's event kinds, a generic debug-string contract and combinable player
 * action flags.
 */
using System;
using UnityEngine;

namespace BriveMex.Tournament
{
    public enum TournamentEventType {
        login,
        tournamentLoginSuccess,
        error,
        receivedCurrentSession,
        receivedCurrentSessionRoom,
        receivedLeaderboard,
        receivedPreviousLeaderboard,
        localeChanged,
        joinRoom,
        sessionExpired,
        timeout,
        tournamentEndResult,
        tournamentHistoryResult,
    }

    public interface ITournamentDebuggable<T> {
        string GetDebugString( T _request );
    }

    /// <summary>
    /// Members past NoChanged each own one bit, from 1 &lt;&lt; 0 to 1 &lt;&lt; 9; MegaWin | Bonus
    /// is 8 + 64 = 72.
    /// </summary>
    [Flags]
    public enum TournamentPlayerActionType {
        NoChanged = 0,
        /// <summary>
        /// Idle aliases NoChanged, so a value with no bits set equals both.
        /// </summary>
        Idle = NoChanged,
        MovedUp = 1 << 0,
        MovedDown = 1 << 1,

        BigWin = 1 << 2,
        MegaWin = 1 << 3,
        SuperWin = 1 << 4,
        UltraWin = 1 << 5,
        Bonus = 1 << 6,
        FreeSpin = 1 << 7,
        BetUp = 1 << 8,
        BetDown = 1 << 9
    }
}
