using System;
using SimpleJSON;
using BriveMex.Tournament;

namespace WelroRio
{
	/// <summary>
	/// One member per kind of request sent to the tournament server.
	/// </summary>
	public enum ConnectionType
	{
		LOGIN,
		CURRENT_SESSION_INFO,
		CURRENT_SESSION_ROOM_INFO,
		PREVIOUS_SESSION_INFO,
		NEXT_SESSION_INFO,
		JOIN_ROOM,
		GET_LEADERBOARD,
		GET_PREVIOUS_LEADERBOARD,
		GET_RESULT,
		GET_HISTORY,
		INSERT_PLAYER_ACTION,
		GET_BONUS_DATA,
		GET_GAME_LIST
	}

	/// <summary>
	/// NONE = -1 marks no room; real rooms start at 1.
	/// </summary>
	public enum TournamentRoomType
	{
		NONE = -1,
		BEGINNER = 1,
		CHALLENGER = 2,
		EXPERT = 3, 
		VIP = 4		// vip, gold, mystic room
	}

	/// <summary>
	/// NONE = -1 makes NEXT 0; VIP is shown as its own tab but is sent as CURRENT.
	/// </summary>
	public enum LandingTabType {
		NONE = -1,
		NEXT,
		CURRENT,
		PREVIOUS,
		VIP			// VIP tab is a pseudo tab -> for UI to display as a new tab. For requests is same as CURRENT
	}

	/// <summary>
	/// NONE = -1 makes NEXT 0 and the rest count up from it.
	/// </summary>
	public enum LandingPageType {
		NONE = -1,
		NEXT,
		CURRENT,
		CURRENT_LEADERBOARD,
		PREVIOUS,
		PREVIOUS_LEADERBOARD
	}

	/// <summary>
	/// NONE = -1 makes LANDING_TAB 0.
	/// </summary>
	public enum TrackableType {
		NONE = -1,
		LANDING_TAB,
		LANDING_CURRENT,
		LANDING_CURRENT_MATCHDETAIL,
		LANDING_CURRENT_LEADERBOARD,
		LANDING_PREVIOUS,
		LANDING_PREVIOUS_LEADERBOARD
	}
	
	public enum TournamentEventType {
		login,
		tournamentLoginSuccess,
		error,
		receivedNextSession,
		receivedPreviousSession,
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
		newSession,
		receivedPreviousResult
	}

	public enum TournamentStatus
	{
		Undefined   = 0,
		Previous    = 1,
		Upcoming    = 2,
		Ongoing     = 3,
		Next        = 4,
	}

	public interface ITournamentDebuggable<T> {
		string GetDebugString( T _request );
	}

	/// <summary>
	/// Tourmanet player action type
	/// NoChanged = initial state
	/// msg 0x0000 0000 - 0x1111 1111
	/// rank moved up by a port = 0x0000 0001
	/// rank moved down by a port = 0x0000 0010
	/// hit bigwin = 0x0000 0100
	/// hit megawin = 0x0000 1000
	/// hit superwin = 0x0001 0000
	/// hit ultrawin = 0x0010 0000
	/// hit bonus = 0x0100 0000
	/// hit freespin = 0x1000 0000
	/// </summary>
	[Flags]
	public enum TournamentPlayerActionType {
		/// <summary>
		/// Written in hex; each member is one bit, e.g. BigWin | Bonus = 0x0044. The binary digits
		/// in the summary above are written in hex style but mean single bits.
		/// </summary>
		NoChanged = 0x0000,
		NONE = NoChanged,
		MovedUp = 0x0001,
		MovedDown = 0x0002,

		BigWin = 0x0004,
		MegaWin = 0x0008,
		SuperWin = 0x0010,
		UltraWin = 0x0020,
		Bonus = 0x0040,
		FreeSpin = 0x0080,
		BetUp = 0x0100,
		BetDown = 0x0200
	}
}
