using BestHTTP;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using BriveMex.Language;
using BriveMex.Network;
using BriveMex.Utils;

namespace BriveMex.Tournament
{
	public class TournamentGameManager : Singleton<TournamentGameManager>, LobbyServiceManager.IServiceDataResolver, ILocaleUpdated
	{
		public TournamentData mCurrentTournamentData;
		[HideInInspector]
		public TournamentSessionType mCurrentTournamentSessionType;

		public static EventDispatcher<TournamentEventType> mTournamentEventDispatcherHandler { get; internal set; }
		public static LobbyServiceManager mLobbyServiceManagerHandler { get; internal set; }
		public static LocalizationManager mLobbyLocalizationManagerHandler { get; internal set; }
		public static PopupManager mPopupManagerHandler { get; internal set; }
		public static ValbeTiaGameManager mLobbyGameManagerHandler { get; internal set; }
		public static StreamedContentManager mStreamedContentManager { get; internal set; }

		[HideInInspector]
		public int PreviousSessionId { get; internal set; }
		[HideInInspector]
		public int PreviousRoomId { get; internal set; }
		[HideInInspector]
		public int ActiveSessionId { get; internal set; }
		[HideInInspector]
		public int ActiveRoomId { get; internal set; }
		[HideInInspector]
		public int JoinedSessionId { get; internal set; }
		[HideInInspector]
		public int JoinedRoomId { get; internal set; }
		[HideInInspector]
		public string GameLoginToken { get; internal set; }
		[HideInInspector]
		public string TournamentGameTicket { get; internal set; }
		[HideInInspector]
		public string TournamentGameUrl { get; internal set; }
		[HideInInspector]
		public string TournamentId { get; internal set; }
		[HideInInspector]
		public string AvatarBaseUrl { get; internal set; }
		[HideInInspector]
		public bool IsLoadFromLobby { get; internal set; }
		[HideInInspector]
		public long CurrentServerTimeStamp { get; internal set; }
		[HideInInspector]
		public string CurrentGameId { get; internal set; }
		[HideInInspector]
		public int ErrorStatusCode { get; internal set; }
		[HideInInspector]
		public TournamentPlayerActionType CurrentPlayerAction { get; set; }

		TournamentPage currentTournamentPage;
		public TournamentPage mCurrentTournamentPage
		{
			get
			{
				return currentTournamentPage;
			}
			set
			{
				currentTournamentPage = value;

				if (hasLogin)
				{
					StopRefreshData();
					switch (currentTournamentPage)
					{
						case TournamentPage.landing:
							DoRefreshSessionRoomInfo(mCurrentTournamentSessionType);
							break;
						case TournamentPage.leaderboard:
							DoRefreshLeaderboardInfo();
							break;
						case TournamentPage.previousLeaderboard:
							DoConnectionTournamentGetPreviousRoomLeaderboard();
							break;
						case TournamentPage.history:
							if (!hasReceiveHistory)
							{
								DoConnectionTournamentGetStatement();
							}
							break;
					}
				}
			}
		}

		public TournamentPlayerLoginData mTournamentPlayerLoginData = new TournamentPlayerLoginData();

		bool hasRefreshDataReturn = true;

		Coroutine currentRefreshCoroutine;
		Coroutine countdownCoroutine;
		WaitForSeconds waitForOneSecond;
		WaitForSeconds waitForRefresh;
		WaitUntil waitForRefreshCondition;
		bool hasActiveTournamentSession;

		bool hasUnfinishedGame;
		bool hasLastGameResult;
		bool hasJoinedGame;

		bool hasLogin;
		bool hasReceiveHistory;
		bool hasRegister;

		int getResultCurrentAttempt;
		const int getResultMaxAttempt = 5;
		const float REFRESH_INTERVAL = 5f;

		#region Cached Server Response Data

		public string currentNormalSessionInfoString = string.Empty;
		public string currentVipSessionInfoString = string.Empty;
		public string currentNormalSessionRoomInfoString = string.Empty;
		public string currentLeaderboardInfoString = string.Empty;
		public string currentPreviousLeaderboardInfoString = string.Empty;
		public string currentResultString = string.Empty;
		public string currentHistoryString = string.Empty;

		public string previousSessionRoomInfoString = string.Empty;
		public string nextSessionRoomInfoString = string.Empty;
		public string gamelistInfoString = string.Empty;
		public string bonusValueString = string.Empty;
		#endregion

		#region Services
		LocaleDataAdapter localeDataAdapter;

		TournamentGameLogin tournamentServiceLogin = new TournamentGameLogin();
		TournamentServiceCurrentSessionInfo tournamentServiceCurrentSession = new TournamentServiceCurrentSessionInfo();
		TournamentServiceCurrentSessionRoomInfo tournamentServiceCurrentSessionRoom = new TournamentServiceCurrentSessionRoomInfo();
		TournamentServicePreviousSessionInfo tournamentServicePreviousSession = new TournamentServicePreviousSessionInfo();
		TournamentServiceNextSessionInfo tournamentServiceNextSession = new TournamentServiceNextSessionInfo();
		TournamentServiceJoinRoom tournamentServiceJoinRoom = new TournamentServiceJoinRoom();
		TournamenServiceGetLeaderboard tournamenServiceGetLeaderboard = new TournamenServiceGetLeaderboard();
		TournamenServiceGetPreviousRoomLeaderboard tournamenServiceGetPreviousRoomLeaderboard = new TournamenServiceGetPreviousRoomLeaderboard();
		TournamenServiceGetResult tournamenServiceGetResult = new TournamenServiceGetResult();
		TournamenServiceGetHistory tournamenServiceGetHistory = new TournamenServiceGetHistory();
		TournamenServiceInsertPlayerAction tournamenServiceInsertPlayerAction = new TournamenServiceInsertPlayerAction();
		TournamenServiceBonusData tournamenServiceBonusData = new TournamenServiceBonusData();
		#endregion

		#region Import Data
		public TournamentBonusData resolvedBonusData = new TournamentBonusData();

		#endregion

		#region Unity Methods

		protected override void Awake()
		{
			base.Awake();

			SetupManagersHandler();
		}

		void Start()
		{
			mLobbyLocalizationManagerHandler.RegisterListener(this);

			waitForOneSecond = new WaitForSeconds(1f);
			waitForRefresh = new WaitForSeconds(REFRESH_INTERVAL);
			waitForRefreshCondition = new WaitUntil(() =>
			{
				bool value = true;
				return hasRefreshDataReturn == value;
			});
		}
		#endregion

		#region Private Methods

		void SetupManagersHandler()
		{
			mLobbyGameManagerHandler = Singleton<ValbeTiaGameManager>.Instance;
			mLobbyLocalizationManagerHandler = ValbeTiaGameManager.mLocalizationManagerHandler;
			mLobbyServiceManagerHandler = ValbeTiaGameManager.mLobbyServiceManagerHandler;
			mPopupManagerHandler = ValbeTiaGameManager.mPopupManagerHandler;
			mStreamedContentManager = ValbeTiaGameManager.mStreamedContentManager;
			mTournamentEventDispatcherHandler = new EventDispatcher<TournamentEventType>();
		}

		void DoConnectionRetrieveGameListData()
		{
			mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.gamelist, HTTPMethods.Get, this, false, null);
		}

		void ProcessTournamentEnd()
		{
			StopRefreshData();
			StopCountdown();
			DoConnectionTournamentGetLeaderboard();
		}

		void ResolveGameListData(string _data)
		{
			gamelistInfoString = _data;
		}

		void OnLogin(bool _success)
		{
			if (_success)
			{
				mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.login);
				DoConnectionRetrieveGameListData();
				DoConnectionTournamentLogin();
			}
			else
			{
#if UNITY_EDITOR
				Debug.Log("Login Failed! ");
#endif
			}
		}

		string[] ProcessDelimiterString(string data, string platformPrefix)
		{
			if (data == null)
			{
				return null;
			}

			if (platformPrefix.EndsWith("_", StringComparison.Ordinal) == false)
			{
				platformPrefix += "_";
			}

			var suffix = ".unity3d";

			var parts = Regex.Split(data, @"\s*,\s*");
			for (var i = 0; i < parts.Length; ++i)
			{
				parts[i] = string.Format("{0}{1}{2}", platformPrefix, parts[i], suffix);
			}

			return parts;
		}

		string[] ReadTitleLocaleArray(JSONArray localeArray)
		{
			var titleArray = new string[localeArray.Count];
			for (var localeIndex = 0; localeIndex < localeArray.Count; ++localeIndex)
			{
				titleArray[localeIndex] = localeArray[localeIndex];
			}

			return titleArray;
		}

		IEnumerator CoroutineRefreshData(Action _refreshAction)
		{
			while (true)
			{
				_refreshAction();
				yield return waitForRefresh;
				yield return waitForRefreshCondition;
			}
		}

		IEnumerator CoroutineCountdown(long _timeStamp, Action _onComplete)
		{
			long timeStamp = _timeStamp;
			while (true)
			{
				yield return waitForOneSecond;
				--timeStamp;
				if (timeStamp <= 0)
				{
					if (_onComplete != null)
					{
						_onComplete();
					}
					break;
				}
			}
		}

		[System.Obsolete("Tournament 1.0 winning dialogue")]
		void ShowWinningDialogue()
		{
			int ranking = mTournamentPlayerLoginData.lastGameResult.ranking;
			bool hasWin = mTournamentPlayerLoginData.lastGameResult.gameWon;
			string okayStr = mLobbyLocalizationManagerHandler.GetCurrentErrorString("general_okay");
			string message = string.Empty;

			if (hasWin)
			{
				message = string.Format(mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_won"), ranking);
				mPopupManagerHandler.ShowTournamentPopup(message, okayStr, null);
			}
			else
			{
				message = string.Format(mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose"), ranking);
				mPopupManagerHandler.ShowPopup(message, okayStr, (Action)null);
			}
		}

		#region Helper Methods

		void StopCurrentCoroutine(Coroutine _activeCoroutine)
		{
			if (_activeCoroutine != null)
			{
				StopCoroutine(_activeCoroutine);
				_activeCoroutine = null;
			}
		}

		void ResetGameManager()
		{
			mCurrentTournamentData = null;

			JoinedSessionId = -1;
			JoinedRoomId = -1;

			ActiveSessionId = -1;
			ActiveRoomId = -1;

			CurrentGameId = string.Empty;
		}

		GameData.Type DetectTypeHTML5(bool isWeb)
		{
			return isWeb ? GameData.Type.HTML5 : GameData.Type.DEFAULT;
		}

		GameData.WebContentHandling ProcessWebContentHandlingSetting(string data, GameClientPlatform platform)
		{
			if (string.IsNullOrEmpty(data))
			{
				return GameData.WebContentHandling.NotApplicable;
			}

			if (platform == GameClientPlatform.PC || platform == GameClientPlatform.Mac)
			{
				return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(1, 1));
			}

			if (platform == GameClientPlatform.Android || platform == GameClientPlatform.iOS)
			{
				return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(0, 1));
			}

			return GameData.WebContentHandling.NotApplicable;
		}
		#endregion
		#endregion

		#region API Methods
		public void DoTournamentLogin()
		{
			IsLoadFromLobby = mLobbyGameManagerHandler.IsLoadFromLobby;
			if (!IsLoadFromLobby)
			{
				FakeLoginProperties fakeLoginData = FindObjectOfType<FakeLoginProperties>();
				mLobbyGameManagerHandler.AssignEnvironmentCode(fakeLoginData.env);
				mLobbyGameManagerHandler.loginData.playerId = fakeLoginData.playerId;
				mLobbyGameManagerHandler.loginData.playerPassword = fakeLoginData.playerPassword;
				mLobbyGameManagerHandler.AssignFakeGameId(fakeLoginData.gameId);
				FakeOpLoginController fakeOpLoginCtrl = new FakeOpLoginController(string.Empty, string.Empty, string.Empty,
																				  string.Empty, string.Empty, string.Empty,
																				  OnLogin);
			}
			else
			{
				OnLogin(true);
			}
		}

		#region Lobby Service Tag/ Tournament Service methods
		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			_resolveResult = false;

			switch (_serviceType)
			{
				case LobbyServiceAPI.custom:
					{
						var customServiceData = _response as LobbyServiceManager.CustomConnServiceData;
						if (customServiceData != null)
						{
							var responseJsonNode = JSON.Parse((string)customServiceData.data);
							int httpStatusCode = responseJsonNode["Status"] == null ? -1 : responseJsonNode["Status"].AsInt;
							if (httpStatusCode == 200)
							{
								CurrentServerTimeStamp = (int)responseJsonNode["Ts"];

								switch (customServiceData.key)
								{
									#region Tournament Login Service
									case "tournament_login":
										{
											DoConnectionGetBonusData();
											hasLogin = true;
											hasUnfinishedGame = false;
											hasLastGameResult = false;

											if (responseJsonNode["TicketBalance"] != null)
											{
												mTournamentPlayerLoginData.ticketBalance = responseJsonNode["TicketBalance"].AsInt;
											}

											if (responseJsonNode["TicketExpiry"] != null)
											{
												mTournamentPlayerLoginData.ticketExpiredDate = (string)responseJsonNode["TicketExpiry"];
											}

											if (responseJsonNode["ThumbnailImage"] != null && responseJsonNode["ThumbnailImage"]["Path"] != null)
											{
												AvatarBaseUrl = (string)responseJsonNode["ThumbnailImage"]["Path"];
											}

											if (responseJsonNode["Progress"] != null)
											{
												JSONNode progressJSONNode = responseJsonNode["Progress"];
												mTournamentPlayerLoginData.progress = new TournamentPlayerLoginData.Progress();
												mTournamentPlayerLoginData.progress.turnoverCurrent = progressJSONNode["Current"].AsInt;
												mTournamentPlayerLoginData.progress.turnoverGoal = progressJSONNode["Goal"].AsInt;
												mTournamentPlayerLoginData.progress.ticketBalance = progressJSONNode["Balance"].AsInt;
												mTournamentPlayerLoginData.progress.vipTicketBalance = progressJSONNode["VipToken"].AsInt;
											}

											if (responseJsonNode["UnfinishedGame"] != null)
											{
												hasUnfinishedGame = true;
												hasJoinedGame = true;
												JSONNode unFinishedGameJSONNode = responseJsonNode["UnfinishedGame"];
												mTournamentPlayerLoginData.unFinishedGame = new TournamentPlayerLoginData.UnFinishedGame();
												mTournamentPlayerLoginData.unFinishedGame.roomId = unFinishedGameJSONNode["RoomId"].AsInt;
												mTournamentPlayerLoginData.unFinishedGame.sessionId = unFinishedGameJSONNode["SessionId"].AsInt;
												mTournamentPlayerLoginData.unFinishedGame.gameId = (string)unFinishedGameJSONNode["GameId"];

												ActiveSessionId = mTournamentPlayerLoginData.unFinishedGame.sessionId;
												ActiveRoomId = mTournamentPlayerLoginData.unFinishedGame.roomId;
												JoinedSessionId = mTournamentPlayerLoginData.unFinishedGame.sessionId;
												JoinedRoomId = mTournamentPlayerLoginData.unFinishedGame.roomId;
												DoConnectionTournamentCurrentSessionInfo(TournamentSessionType.normal);
											}
											else
											{
												DoConnectionPreviousSessionInfo();
												DoConnectionNextSessionInfo();
												DoConnectionTournamentCurrentSessionInfo(TournamentSessionType.normal);
												DoRefreshSessionInfo(mCurrentTournamentSessionType);
												if (responseJsonNode["LastGameResult"] != null)
												{
													hasLastGameResult = true;
													JSONNode lastGameResultJSONNode = responseJsonNode["LastGameResult"];
													mTournamentPlayerLoginData.lastGameResult = new TournamentPlayerLoginData.LastGameResult();
													mTournamentPlayerLoginData.lastGameResult.ranking = lastGameResultJSONNode["Ranking"].AsInt;
													mTournamentPlayerLoginData.lastGameResult.gameWon = lastGameResultJSONNode["GameWon"].AsBool;
													mTournamentPlayerLoginData.lastGameResult.turnover = lastGameResultJSONNode["Payout"].AsInt;
													PreviousSessionId = lastGameResultJSONNode["SessionId"].AsInt;
													PreviousRoomId = lastGameResultJSONNode["RoomId"].AsInt;
												}
											}
										}
										break;
									#endregion
									#region Tournament Pre Session Service
									case "tournament_previousSession":
										{
											previousSessionRoomInfoString = (string)customServiceData.data;
										}
										break;
									#endregion
									#region Tournament Next Session Service
									case "tournament_nextSession":
										{
											nextSessionRoomInfoString = (string)customServiceData.data;
											if (hasUnfinishedGame)
											{
												mPopupManagerHandler.ShowLoading(1);
											}
											else
											{
												mPopupManagerHandler.HideLoading(1f);
											}

											mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentLoginSuccess);
										}
										break;
									#endregion
									#region Session Service
									case "tournament_normalCurrentSession":
										currentNormalSessionInfoString = (string)customServiceData.data;
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSession);
										hasRefreshDataReturn = true;

										if (hasActiveTournamentSession)
										{
											DoRefreshSessionRoomInfo(TournamentSessionType.normal);
										}
										break;
									case "tournament_vipCurrentSession":
										currentVipSessionInfoString = (string)customServiceData.data;
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSession);
										hasRefreshDataReturn = true;
										if (hasActiveTournamentSession)
										{
											DoRefreshSessionRoomInfo(TournamentSessionType.vip);
										}
										break;
									#endregion
									#region Session Room Service
									case "tournament_currentSessionRoom":
										currentNormalSessionRoomInfoString = (string)customServiceData.data;
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedCurrentSessionRoom);
										hasRefreshDataReturn = true;
										break;
									#endregion
									#region Join Room Service
									case "tournament_joinRoom":
										{
											if (responseJsonNode["GameUrl"] != null)
											{
												mLobbyGameManagerHandler.LoginGameUrl = (string)responseJsonNode["GameUrl"];
											}

											if (responseJsonNode["GameUrl"] != null)
											{
												mLobbyGameManagerHandler.LoginHtmlUrl = (string)responseJsonNode["GameUrl"];
											}

											if (responseJsonNode["GameTicket"] != null)
											{
												mLobbyGameManagerHandler.loginGameToken = (string)responseJsonNode["GameTicket"];
											}

											if (responseJsonNode["TicketBalance"] != null)
											{
												mTournamentPlayerLoginData.ticketBalance = responseJsonNode["TicketBalance"].AsInt;
											}

											if (responseJsonNode["Progress"] != null)
											{
												JSONNode progressJSONNode = responseJsonNode["Progress"];
												mTournamentPlayerLoginData.progress = new TournamentPlayerLoginData.Progress();
												mTournamentPlayerLoginData.progress.turnoverCurrent = progressJSONNode["Current"].AsInt;
												mTournamentPlayerLoginData.progress.turnoverGoal = progressJSONNode["Goal"].AsInt;
												mTournamentPlayerLoginData.progress.ticketBalance = progressJSONNode["Balance"].AsInt;
											}
											mTournamentPlayerLoginData.unFinishedGame = null;
											mTournamentPlayerLoginData.lastGameResult = null;
											hasJoinedGame = true;
											DoRefreshLeaderboardInfo();
											mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.joinRoom);
										}
										break;
									#endregion
									#region Leaderboard Service
									case "tournament_getLeaderboard":
										currentLeaderboardInfoString = (string)customServiceData.data;
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedLeaderboard);

										if (hasJoinedGame && mCurrentTournamentData != null)
										{
											DoGlobalTimestampCountdown(mCurrentTournamentData.RemainingSecondsEnd, ProcessTournamentEnd);
										}

										hasRefreshDataReturn = true;
										break;
									#endregion
									#region Previous Room Leaderboard Service
									case "tournament_getPreviousRoomLeaderboard":
										{
											hasLastGameResult = false;
											currentPreviousLeaderboardInfoString = (string)customServiceData.data;
											mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.receivedPreviousLeaderboard);
										}
										break;
									#endregion
									#region Tournament Result Service
									case "tournament_getResult":
										getResultCurrentAttempt = 0;
										currentResultString = (string)customServiceData.data;
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentEndResult);
										break;
									#endregion
									#region Tournament Statement Service {History}
									case "tournament_getStatement":
										{
											hasReceiveHistory = true;
											currentHistoryString = (string)customServiceData.data;
											mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.tournamentHistoryResult);
										}
										break;
									#endregion
									#region Tournament Player Action
									case "tournament_insertPlayerAction":
										break;
									#endregion
									#region Tournament Bonus Data
									case "tournament_bonusData":
										{
											bonusValueString = (string)customServiceData.data;

											resolvedBonusData = TournamentBonusData.Resolve(bonusValueString);
										}
										break;
										#endregion
								}
								_resolveResult = true;
							}
							else
							{
								ErrorStatusCode = httpStatusCode;
								StopRefreshData();
								StopCountdown();
								if (customServiceData.key == "tournament_currentSessionRoom")
								{
									DoRefreshSessionInfo(mCurrentTournamentSessionType);
									_resolveResult = true;
									return;
								}
								else if (customServiceData.key == "tournament_getLeaderboard")
								{
									_resolveResult = true;
									if (hasJoinedGame &&
										ErrorStatusCode == 800800)
									{
										hasJoinedGame = false;
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
										getResultCurrentAttempt = 0;
										DoConnectionTournamentGetResult();
										return;
									}
								}
								else if (customServiceData.key == "tournament_getResult"
										 && getResultCurrentAttempt < getResultMaxAttempt
										 && ErrorStatusCode == 800804)
								{
									getResultCurrentAttempt++;
									DoConnectionTournamentGetResult();
									_resolveResult = true;
									return;
								}

								ResetGameManager();

								switch (ErrorStatusCode)
								{
									case 800800:
									case 800804:
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.timeout);
										break;
									case 800701:
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.sessionExpired);
										break;
									default:
										mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.error);
										break;
								}
							}
						}
					}
					break;
				#region Lobby Service Tag / Game List service
				case LobbyServiceAPI.gamelist:
					ResolveGameListData((string)_response);
					_resolveResult = true;
					break;
				#endregion
			}
		}

		public void OnLocaleUpdated(LocaleDataAdapter _localeData)
		{
			localeDataAdapter = _localeData;
			mTournamentEventDispatcherHandler.Dispatch(TournamentEventType.localeChanged);
		}

		public void UpdateCurrentGameId(TournamentData _data)
		{
			CurrentGameId = _data.GameId;
			mLobbyGameManagerHandler.CurrentRunningGameData = GetGameDataById(CurrentGameId);
		}

		public void DoConnectionTournamentLogin()
		{
			GameLoginToken = mLobbyGameManagerHandler.loginTournamentToken;
			TournamentId = mLobbyGameManagerHandler.CurrentGameId;
			TournamentGameUrl = mLobbyGameManagerHandler.LoginGameUrl;

			TournamentGameLogin.Request reqData = new TournamentGameLogin.Request();
			reqData.GameId = TournamentId;
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceLogin, "tournament_login", tournamentServiceLogin.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentCurrentSessionInfo(TournamentSessionType _type)
		{
			hasRefreshDataReturn = false;
			int requestType = _type == TournamentSessionType.normal ? 1 : 2;
			string serviceApi = _type == TournamentSessionType.normal ? "tournament_normalCurrentSession" : "tournament_vipCurrentSession";
			TournamentServiceCurrentSessionInfo.Request reqData = new TournamentServiceCurrentSessionInfo.Request();
			reqData.Token = GameLoginToken;
			reqData.Type = requestType;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceCurrentSession, serviceApi, tournamentServiceCurrentSession.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionCurrentTournamentCurrentSessionRoomInfo()
		{
			hasRefreshDataReturn = false;
			TournamentServiceCurrentSessionRoomInfo.Request reqData = new TournamentServiceCurrentSessionRoomInfo.Request();
            reqData.SessionId = ActiveSessionId;
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceCurrentSessionRoom, "tournament_currentSessionRoom", tournamentServiceCurrentSessionRoom.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionPreviousSessionInfo()
		{
			TournamentServicePreviousSessionInfo.Request reqData = new TournamentServicePreviousSessionInfo.Request();
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServicePreviousSession, "tournament_previousSession", tournamentServicePreviousSession.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionNextSessionInfo()
		{
			TournamentServiceNextSessionInfo.Request reqData = new TournamentServiceNextSessionInfo.Request();
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceNextSession, "tournament_nextSession", tournamentServiceNextSession.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentJoinRoom()
		{
			TournamentServiceJoinRoom.Request reqData = new TournamentServiceJoinRoom.Request();
			reqData.SessionId = JoinedSessionId;
			reqData.RoomId = JoinedRoomId;
			reqData.Token = GameLoginToken;
			reqData.TargetPlatform = mLobbyGameManagerHandler.CurrentRunningGameData.type == GameData.Type.HTML5 ? 2 : 1;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamentServiceJoinRoom, "tournament_joinRoom", tournamentServiceJoinRoom.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentGetLeaderboard()
		{
			hasRefreshDataReturn = false;
			TournamenServiceGetLeaderboard.Request reqData = new TournamenServiceGetLeaderboard.Request();
			reqData.SessionId = ActiveSessionId;
			reqData.RoomId = ActiveRoomId;
			reqData.Token = GameLoginToken;
			reqData.IsRoomJoined = hasJoinedGame;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetLeaderboard, "tournament_getLeaderboard", tournamenServiceGetLeaderboard.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentGetPreviousRoomLeaderboard()
		{
			StopRefreshData();
			StopCountdown();
			TournamenServiceGetPreviousRoomLeaderboard.Request reqData = new TournamenServiceGetPreviousRoomLeaderboard.Request();
			reqData.SessionId = ActiveSessionId;
			reqData.RoomId = ActiveRoomId;
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetPreviousRoomLeaderboard, "tournament_getPreviousRoomLeaderboard", tournamenServiceGetPreviousRoomLeaderboard.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentGetResult()
		{
			TournamenServiceGetResult.Request reqData = new TournamenServiceGetResult.Request();
            reqData.SessionId = JoinedSessionId;
			reqData.RoomId = JoinedRoomId;
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetResult, "tournament_getResult", tournamenServiceGetResult.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentGetStatement()
		{
			TournamenServiceGetHistory.Request reqData = new TournamenServiceGetHistory.Request();
			reqData.Token = GameLoginToken;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceGetHistory, "tournament_getStatement", tournamenServiceGetHistory.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionTournamentInsertPlayerAction()
		{
			TournamenServiceInsertPlayerAction.Request reqData = new TournamenServiceInsertPlayerAction.Request();
            reqData.SessionId = JoinedSessionId;
			reqData.RoomId = JoinedRoomId;
			reqData.Token = GameLoginToken;
			reqData.ActionCode = (int)CurrentPlayerAction;
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceInsertPlayerAction, "tournament_insertPlayerAction", tournamenServiceInsertPlayerAction.GetDebugString(reqData), HTTPMethods.Post, this, true, reqData);
		}

		public void DoConnectionGetBonusData()
		{
			mLobbyServiceManagerHandler.DoConnectionCustomServiceType(tournamenServiceBonusData, "tournament_bonusData", tournamenServiceBonusData.GetDebugString(null), HTTPMethods.Get, this, true, null);
		}

		public LocaleDataAdapter GetLocaleDataAdapter()
		{
			return localeDataAdapter;
		}

		public GameData GetGameDataById(string _id)
		{
			string data = gamelistInfoString;
			var gameLists = JSON.Parse(data);
			var assets = gameLists["Assets"];
			for (int i = 0; i < assets.Count; i++)
			{
				var asset = assets[i];
				var id = (string)asset["id"];
				if (id == _id)
				{
					var gameData = new GameData();
					gameData.version = asset["version"].AsInt;
					gameData.gameId = (string)asset["id"];
					gameData.originalTitle = (string)asset["title"];
					gameData.title = ReadTitleLocaleArray(asset["titleLocale"].AsArray);
					gameData.platformBundles = ProcessDelimiterString((string)asset["scene"], "android"); //local only, no need to use Configuration.ClientPlatform
					gameData.type = DetectTypeHTML5(asset["isWeb"].AsBool);

					gameData.webContentHandle = ProcessWebContentHandlingSetting((string)asset["webHnd"], Configuration.ClientPlatform);
					gameData.Scene = (string)asset["scene"];
					mStreamedContentManager.AddEmptyRequestContent(gameData, localeDataAdapter.GetLocaleId());
					return gameData;
				}
			}

			return null;
		}
		#endregion
		#endregion


		public void UpdateCurrentTournamentId(int _sessionId, int _roomId)
		{
			JoinedSessionId = _sessionId;
			JoinedRoomId = _roomId;
		}

		public void SetActiveTournamentSession(bool _value)
		{
			hasActiveTournamentSession = _value;
		}

		public bool GetHasUnfinishedGame()
		{
			return hasUnfinishedGame;
		}

		public bool GetHasLastGameResult()
		{
			return hasLastGameResult;
		}

		public bool GetHasCurrentTournamentTimeout()
		{
			if (mCurrentTournamentData == null)
			{
				return true;
			}
			if (CurrentServerTimeStamp > mCurrentTournamentData.ClosingTs)
			{
				return true;
			}

			return false;
		}

		public void DoRefreshLeaderboardInfo()
		{
			StopRefreshData();
			currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(DoConnectionTournamentGetLeaderboard));
		}

		public void DoRefreshSessionInfo(TournamentSessionType _type)
		{
			StopRefreshData();
			currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(() => { DoConnectionTournamentCurrentSessionInfo(_type); }));
		}

		public void DoRefreshSessionRoomInfo(TournamentSessionType _type)
		{
			StopRefreshData();
			currentRefreshCoroutine = StartCoroutine(CoroutineRefreshData(DoConnectionCurrentTournamentCurrentSessionRoomInfo));
		}

		public void DoGlobalTimestampCountdown(long ts, Action _complete)
		{
			if (ts > 5)
			{
				StopCountdown();
				countdownCoroutine = StartCoroutine(CoroutineCountdown(ts, _complete));
			}
		}

		public void ResetAllData()
		{
			StopRefreshData();
			ResetGameManager();
			DoConnectionPreviousSessionInfo();
			DoConnectionNextSessionInfo();
			DoRefreshSessionInfo(mCurrentTournamentSessionType);
		}

		public void StopRefreshData()
		{
			hasRefreshDataReturn = true;
			StopCurrentCoroutine(currentRefreshCoroutine);
		}

		public void StopCountdown()
		{
			StopCurrentCoroutine(countdownCoroutine);
		}

		public void SetPlayerAction(TournamentPlayerActionType _action)
		{
			CurrentPlayerAction = _action;
			DoConnectionTournamentInsertPlayerAction();
		}
	}
}
