/*
 * Gives the mini tournament's session states and a flag set of player actions in which each member
 * owns one bit.
 */
using System;
using UnityEngine;

namespace BriveMex.MINITournament
{
    public enum TournamentState
    {
        /// <summary>
        /// Zero is the default value, so an unset state reads as undefined.
        /// </summary>
        undefined           = 0,
        Upcoming            = 1,
        Ongoing             = 2,
    }

    [Flags]
    public enum TournamentPlayerActionType
    {
        NoChanged           = 0,
        MovedUp             = 1 << 0,
        MovedDown           = 1 << 1,

        BigWin              = 1 << 2,
        MegaWin             = 1 << 3,
        xWin                = 1 << 4,
        xxWin               = 1 << 5,
        Bonus               = 1 << 6,
        FreeSpin            = 1 << 7,
        BetUp               = 1 << 8,
        BetDown             = 1 << 9
    }
}
