/*
 * Declares the grand tournament's value types (session kinds, pages, event kinds, status and type
 * codes), a generic debug-string contract and combinable player action flags; none of them holds
 * state.
 */
using System;
using SimpleJSON;
using BriveMex.Tournament;

namespace BriveMex.GrandTournament
{
	public enum GrandTournamentSessionType
	{
		normal,
		vip
	}

	public enum GrandTournamentPage
	{
		landing,
		info,
		history,
		leaderboard,
		previousLeaderboard,
		register,
	}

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
		activeRegisterPanel,	// activate register panel
		preRegister,			// ask grand tournament server for confirmation
		registerSuccess,
		registerFailDuplicateName,
		assignBonus,
		registerFail,			// if the register fail, because of server maintenance or network fail
	}

	public enum TournamentStatus
	{
		Undefined			= 0,
		Previous			= 1,
		Upcoming			= 2,
		Ongoing				= 3,
		Next				= 4,
		WaitForNewRegister	= 5,
	}

	/// <summary>
	/// Numbering starts at 1, so default(TournamentType) is 0 and names no member.
	/// </summary>
	public enum TournamentType
	{
		Classic = 1,
		Heroic	= 2,
		Mytical	= 3,
		Vip		= 4,
		Pro		= 5,
	}

	public interface ITournamentDebuggable<T> {
		string GetDebugString( T _request );
	}

	/// <summary>
	/// Each member past NoChanged owns one bit, so actions combine: MovedUp | BigWin is 1 + 4 = 5,
	/// and NoChanged (0) means no bit is set.
	/// </summary>
	[Flags]
	public enum TournamentPlayerActionType {
		NoChanged = 0,
		MovedUp = 1 << 0,
		MovedDown = 1 << 1,

		BigWin = 1 << 2,
		MegaWin = 1 << 3,
		xWin = 1 << 4,
		xxWin = 1 << 5,
		Bonus = 1 << 6,
		FreeSpin = 1 << 7,
		BetUp = 1 << 8,
		BetDown = 1 << 9
	}
}
