/*
 * Presents one interface over two tournament managers, Normal and Grand, so slot code need not
 * know which one is running. The constructor checks which singleton is alive, preferring Normal if
 * both are. It copies the closing time, player limit, avatar URL and related values once and never
 * refreshes them. Every other method forwards to the chosen manager on each call. With no
 * tournament, these methods return false, empty strings or 0, or do nothing.
 */
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Tournament;

namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
	public class TournamentGameInterface
	{
		/// <summary>
		/// Set once in the constructor; every method branches on it.
		/// </summary>
		private TournamentType tournamentType;

		private long closingTs;
		private float totalDuration;
		private int maxPlayerAllowed;

		private string avatarBaseUrl;
		private string gameSyncUrl;
		private string overrideUserName;

		public TournamentGameInterface()
		{
			tournamentType = TournamentType.None;

			if (BriveMex.Singleton<WelroRio.TournamentGameManager>.IsAlive)
			{
				tournamentType = TournamentType.Normal;
			}
			else if (BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.IsAlive)
			{
				tournamentType = TournamentType.Grand;
			}

			// TotalDuration is the closing minus the starting timestamp, stored as float. The
			// Grand branch sets no duration, so it stays 0 there, and Normal has no sync URL or
			// name override.
			if (tournamentType == TournamentType.Normal)
			{
				closingTs = BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.currentActiveRoomData.ClosingTs;
				totalDuration = (closingTs - BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.currentActiveRoomData.StartingTs);
				maxPlayerAllowed = BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.currentActiveRoomData.MaxPlayerAllowed;
				avatarBaseUrl = BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.resolvedLoginData.avatarBaseUrl;
				gameSyncUrl = string.Empty;
				overrideUserName = string.Empty;
			}
			else if (tournamentType == TournamentType.Grand)
			{
				closingTs = BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.mCurrentTournamentData.ClosingTs;
				maxPlayerAllowed = BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.mCurrentTournamentData.MaxPlayerAllowed;
				avatarBaseUrl = BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.AvatarBaseUrl;
				gameSyncUrl = BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.GetBroadcastString();
				overrideUserName = BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.GetDisplayName();
			}
		}

		public TournamentType CurrentTournamentType => tournamentType;

		public long ClosingTs => closingTs;

		public float TotalDuration => totalDuration;

		public int MaxPlayerAllowed => maxPlayerAllowed;

		public string AvatarBaseUrl => avatarBaseUrl;

		public string GameSyncUrl => gameSyncUrl;

		public string OverrideUserName => overrideUserName;

		/// <summary>
		/// Reflects only the state at construction; a tournament started later is not seen by this
		/// instance.
		/// </summary>
		public bool HasTournament()
		{
			return tournamentType != TournamentType.None;
		}

		/// <summary>
		/// Asks the manager on each call, so unlike the copied fields this follows the manager's
		/// current state.
		/// </summary>
		public bool GetHasCurrentTournamentTimeout()
		{
			if (tournamentType == TournamentType.Normal)
			{
				return BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.GetHasCurrentTournamentTimeout();
			}
			else if (tournamentType == TournamentType.Grand)
			{
				return BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.GetHasCurrentTournamentTimeout();
			}

			return false;
		}

		public void RegisterEvent(WelroRio.TournamentEventType eventType, UnityAction callback)
		{
			// Callers pass the Normal manager's event enum for both types. With no tournament the
			// call is dropped and nothing is registered.
			if (tournamentType == TournamentType.Normal)
			{
				WelroRio.TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(eventType, callback);
			}
			else if (tournamentType == TournamentType.Grand)
			{
				// The event enums of the two tournament types differ in order, so an event is matched
				// by name; the action enums are cast by underlying value and must stay aligned.
				BriveMex.GrandTournament.GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent((BriveMex.GrandTournament.TournamentEventType) System.Enum.Parse(typeof(BriveMex.GrandTournament.TournamentEventType), eventType.ToString()), callback);
			}
		}

		public void UnRegisterEvent(WelroRio.TournamentEventType eventType, UnityAction callback)
		{
			if (tournamentType == TournamentType.Normal)
			{
				WelroRio.TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(eventType, callback);
			}
			else if (tournamentType == TournamentType.Grand)
			{
				// Uses the same by-name mapping as RegisterEvent, so the removed listener matches
				// the registered one. Enum.Parse throws ArgumentException if the name has no Grand
				// counterpart.
				BriveMex.GrandTournament.GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener((BriveMex.GrandTournament.TournamentEventType) System.Enum.Parse(typeof(BriveMex.GrandTournament.TournamentEventType), eventType.ToString()), callback);
			}
		}

		public string GetCurrentLeaderboardInfoString()
		{
			if (tournamentType == TournamentType.Normal)
			{
				return BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.currentLeaderboardInfoString;
			}
			else if (tournamentType == TournamentType.Grand)
			{
				return BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.currentLeaderboardInfoString;
			}

			return string.Empty;
		}

		public string GetCurrentLeaderboardResultString()
		{
			if (tournamentType == TournamentType.Normal)
			{
				return BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.currentResultString;
			}
			else if (tournamentType == TournamentType.Grand)
			{
				return BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.currentResultString;
			}

			return string.Empty;
		}

		public void SetPlayerAction(WelroRio.TournamentPlayerActionType targetAction)
		{
			if (tournamentType == TournamentType.Normal)
			{
				BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.SetPlayerAction(targetAction);
			}
			else if (tournamentType == TournamentType.Grand)
			{
				BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.SetPlayerAction((BriveMex.GrandTournament.TournamentPlayerActionType) targetAction);
			}
		}

		public string GetTournamentGameToken()
		{
			if (tournamentType == TournamentType.Normal)
			{
				return BriveMex.Singleton<WelroRio.TournamentGameManager>.Instance.GameLoginToken;
			}
			else if (tournamentType == TournamentType.Grand)
			{
				return BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.GameLoginToken;
			}

			return string.Empty;
		}

		/// <summary>
		/// Only Grand tournaments have a session id; Normal and None both give 0.
		/// </summary>
		public int GetTournamentSession()
		{
			if (tournamentType == TournamentType.Grand)
			{
				return BriveMex.Singleton<BriveMex.GrandTournament.GrandTournamentGameManager>.Instance.ActiveSessionId;
			}

			return 0;
		}
	}
}
