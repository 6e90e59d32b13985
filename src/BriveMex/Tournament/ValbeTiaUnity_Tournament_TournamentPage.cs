using System;
using UnityEngine;

namespace BriveMex.Tournament
{
	/// <summary>
	/// represent Tournament Page type, currently only support landing and info page 
	/// </summary>
	public enum TournamentPage
	{
		landing,
		info,
		history,
		leaderboard,
		previousLeaderboard,
	}

	/// <summary>
	/// Type of Tournament in TTM server, ONLY CLASSIC SUPPORTED SO FAR
	/// </summary>
	public enum TournamentType
	{
		/// <summary>
		/// Starts at 1; 0 is not a valid type.
		/// </summary>
		Classic = 1,
		Heroic	= 2,
		Mytical	= 3,
		Vip		= 4,
	}
}
