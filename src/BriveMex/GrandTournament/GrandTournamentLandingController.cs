/*
 * Drives the landing panel for the current grand tournament. It listens for login, session, room
 * and bonus events from the tournament event dispatcher, takes the first room of the first current
 * session as currentTournamentData, and fills labels, buttons, countdowns and the thumbnail from
 * it. Init must run first so those events are registered. OnLoginSuccess should come before
 * session events, because it fills previousTournamentDataList and adds the scene download
 * listeners. Every session or room message passes through RefreshTournamentData, and download
 * state is re-checked by CheckAvailability and polled in Update while a scene download runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Tournament;

namespace BriveMex.GrandTournament
{
	/// <summary>
	/// Popup panel whose content is rebuilt from each session refresh and whose visibility also
	/// toggles its particle effects.
	/// </summary>
	public class GrandTournamentLandingController : PopupPanelBehaviour
	{
		[SerializeField] CanvasGroup cgStartsIn;
		[SerializeField] CanvasGroup cgEndsIn;
		[SerializeField] CanvasRenderer crImageLock;
		/// <summary>
		/// Game entry for the current tournament's GameId. It stays null until
		/// RefreshTournamentData looks it up, and CheckAvailability does nothing while it is null.
		/// </summary>
		GameData tournamentGameData;
		TournamentStatus previousStatus;
		/// <summary>
		/// True when the tournament scene needs no download. It is set by CheckAvailability and by
		/// the rejoin path in RefreshTournamentData.
		/// </summary>
		bool isPlayable;
		/// <summary>
		/// While true, Update reads the scene download progress every frame and drives
		/// imgDownloadProgressFiller.
		/// </summary>
		bool isDownloading;
		bool isUnlocked;
		bool isAllowedEnter;
		/// <summary>
		/// Count of bundles already finished, which ShowDownloading adds to the live progress of
		/// the current bundle.
		/// </summary>
		int totalBundleDownloaded;

		/// <summary>
		/// Game id of the last thumbnail requested. SetupThumbnail compares against it to skip
		/// repeat requests for the same game.
		/// </summary>
		string currentThumbnailGameId = string.Empty;
		/// <summary>
		/// Locale id passed with thumbnail requests. It is -1 until RefreshTournamentData or
		/// OnLocaleChanged reads the current locale.
		/// </summary>
		int localeId = -1;

		[SerializeField] Animator panelBgAnimator;
		[SerializeField] CanvasGroup cgThumbnailDownloadIndicator;
		[SerializeField] RawImage imgThumbnail;
		[SerializeField] Image imgDownloadProgressFiller;
		[SerializeField] GrandTournamentData currentTournamentData;
		[SerializeField] CanvasGroup cgPanelTournament;
		[SerializeField] CanvasGroup cgTxtRegister;
		[SerializeField] CanvasGroup cgTxtRegisterDate;
		[SerializeField] CanvasGroup cgRegisterParent;
		[SerializeField] CanvasGroup cgGameParent;
		[SerializeField] Button btnThumbnail;
		[SerializeField] Button btnRegister;
		[SerializeField] Button btnView;
		[SerializeField] Button btnStart;
		[SerializeField] Image imgTurnoverFill;
		[SerializeField] Text txtTicsRequired;
		[SerializeField] Text txtPlayerCount;
		[SerializeField] Text txtBetRange;
		[SerializeField] Text txtExpiryDate;
		[SerializeField] Text txtRemainingTicket;
		[SerializeField] Text txtRemainingVipTicket;
		[SerializeField] Text txtTurnover;

		[SerializeField] Text[] txtRegisterStatus;
		[SerializeField] Text[] txtRegisterDateTime;
		[SerializeField] Text[] txtCategoryAmount;
		[SerializeField] Text[] txtRemainingTime;

		GrandTournamentController mTournamentController;
		List<GrandTournamentData> previousTournamentDataList;
		List<GrandTournamentSessionData> currentNormalTournamentSessionList;
		List<GrandTournamentSessionData> currentVipTournamentSessionList;
		/// <summary>
		/// Ranking view details. They are reset before the leaderboard opens and whenever the first
		/// session id is -1.
		/// </summary>
		List<TournamentSessionDataViewDetail> currentNormalTournamentDataReference = new List<TournamentSessionDataViewDetail>();

		//Internal status
		List<GrandTournamentSessionData> nextTournamentDataGroupList;
		bool hasLogin;
		bool hasRegister;
		bool hasTournamentEnd;
		bool hasTournamentStart;
		bool doRefreshPrevious;
		bool doRefreshNext;
		float currRefreshTime;
		int currentSessionId;
		/// <summary>
		/// Seconds shown by RemainingTimeCountDownCoroutine. The coroutine reads and decrements
		/// this field, so callers assign it before starting a new coroutine.
		/// </summary>
		long remainingSec;
		/// <summary>
		/// Seconds until registration opens. RemainingRegisterTimeCountDownCoroutine reads and
		/// decrements this field in the same way.
		/// </summary>
		long remainingRegisterSec;
		/// <summary>
		/// Handle of the running tournament countdown. Each restart stops it first, so only one
		/// coroutine decrements remainingSec.
		/// </summary>
		Coroutine countDownCoroutine;
		Coroutine countDownRegisterCoroutine;

		[SerializeField] int tempNormalSessionId = 0;
		[SerializeField] int tempVIPSessionId = 0;
		/// <summary>
		/// Cached wait object shared by both countdown coroutines, so a tick does not allocate a
		/// new one.
		/// </summary>
		WaitForSeconds waitOneSec = new WaitForSeconds(1f);

		string strStartIn = string.Empty;
		string strEndIn = string.Empty;

		[Space(5)]
		[Header("UI animation references")]
		[SerializeField] ParticleSystem titleParticleBack;
		[SerializeField] ParticleSystem titleParticleFront;
		[SerializeField] ParticleSystem particleThumbnail1;
		[SerializeField] ParticleSystem particleThumbnail2;
		[SerializeField] Animator thisAnimator;
		[SerializeField] Animation animLock;

		[Space(5)]
		[Header("Audio")]
		[SerializeField] AudioSource audioSourceLocked;


		/// <summary>
		/// Wires the button clicks and starts with the register status and date texts hidden. The
		/// View lambda reads currentTournamentData at click time, so it opens whatever data the
		/// last refresh set.
		/// </summary>
		protected override void Start()
		{
			base.Start();

			if (btnRegister != null)
			{
				btnRegister.onClick.AddListener(OnRegisterClicked);
			}

			if (btnView != null)
			{
				btnView.onClick.AddListener(() => { OnViewBtnClicked(currentTournamentData); });
			}

			if (btnStart != null)
			{
				btnStart.onClick.AddListener(OnStartBtnClicked);
			}

			EnableRegisterStatusText(false);
			EnableRegisterDateText(false);
		}

		void Update()
		{
			//Download progress indicator
			if (isDownloading)
			{
				// Progress of the current scene download, which ShowDownloading turns into the
				// fraction still remaining.
				int currProgress = GrandTournamentGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.scene);
				imgDownloadProgressFiller.fillAmount = ShowDownloading(currProgress);
			}
		}

		protected override void OnDisable()
		{
			base.OnDisable();

			// Removes the scene download listeners that OnLoginSuccess added.
			GrandTournamentGameManager.mStreamedContentManager.RemoveDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
			GrandTournamentGameManager.mStreamedContentManager.RemoveDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
			GrandTournamentGameManager.mStreamedContentManager.RemoveDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);

			if (btnRegister != null)
			{
				btnRegister.onClick.RemoveListener(OnRegisterClicked);
			}

			if (btnView != null)
			{
				btnView.onClick.RemoveListener(() => { OnViewBtnClicked(currentTournamentData); });
			}

			if (btnStart != null)
			{
				btnStart.onClick.RemoveListener(OnStartBtnClicked);
			}
		}

		/// <summary>
		/// Keeps the scene controller used for all navigation calls and registers five event
		/// handlers, which Cleanup removes again. A locale change only refreshes the expiry text
		/// through this registration.
		/// </summary>
		public void Init(GrandTournamentController _sceneController)
		{
			mTournamentController = _sceneController;

			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.tournamentLoginSuccess, OnLoginSuccess);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSession);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoom);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.assignBonus, OnAssignBonus);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.localeChanged, UpdateExpiryDate);
		}

		public void Cleanup()
		{
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.tournamentLoginSuccess, OnLoginSuccess);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSession, OnReceiveCurrentSession);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSessionRoom, OnReceiveCurrentSessionRoom);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.assignBonus, OnAssignBonus);
			GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.localeChanged, UpdateExpiryDate);
		}

		/// <summary>
		/// Shows or hides the panel and its particle effects together.
		/// </summary>
		public void Hide(bool isHide = true)
		{
			cgPanelTournament.EnableCanvasGroup(!isHide, false);
			HideParticlesObject(isHide);
		}

		#region Utility

		/// <summary>
		/// Reads the registration flag from the player login data. When registered, the register
		/// button is hidden and the status text shown. Otherwise only the status text is hidden,
		/// and the button is left as it is.
		/// </summary>
		public void CheckRegisterStatus()
		{
			hasRegister = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.isRegister;

			if (hasRegister)
			{
				EnableRegisterButton(false);
				EnableRegisterStatusText(true);
			}
			else
			{
				EnableRegisterStatusText(false);
			}
		}

		/// <summary>
		/// Plays the unlock effect and notifies the controller only while isUnlocked is false.
		/// isUnlocked becomes true once UpdateTournamentOngoingData runs.
		/// </summary>
		public void UnlockTournament(Action _onComplete)
		{
			if (!isUnlocked)
			{
				OnTournamentUnlock(currentTournamentData);
			}
			else
			{

			}
		}

		public override void ShowPopup()
		{
			base.ShowPopup();
			HideParticlesObject(false);
		}

		public override void HidePopup()
		{
			base.HidePopup();
			HideParticlesObject(true);
		}
		#endregion

		#region UI Animation

		public void HideParticlesObject(bool isHide = true)
		{
			titleParticleBack.gameObject.SetActive(!isHide);
			titleParticleFront.gameObject.SetActive(!isHide);
			particleThumbnail1.gameObject.SetActive(!isHide);
			particleThumbnail2.gameObject.SetActive(!isHide);
		}

		#endregion

		/// <summary>
		/// Start is clickable only when the tournament is Ongoing, the player is registered and the
		/// game session has started.
		/// </summary>
		public void CheckStartBtnStatus()
		{
			if (btnStart != null)
			{
				btnStart.interactable = (currentTournamentData.mTournamentStatus == TournamentStatus.Ongoing && hasRegister && currentTournamentData.IsStartGameSession) ? true : false;
			}
		}

		/// <summary>
		/// Returns the panel to its unregistered look: status text hidden, register button and date
		/// text shown, and the game section hidden.
		/// </summary>
		public void Reset()
		{
			hasRegister = false;
			EnableRegisterStatusText(false);
			EnableRegisterButton(true);
			hasRegister = false;
			EnableRegisterDateText(true);


			if (cgGameParent != null)
			{
				cgGameParent.EnableCanvasGroup(false, false);
			}
		}

		public void UpdateBalanceTicket()
		{
			if (txtRemainingTicket != null)
			{
				txtRemainingTicket.text = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.progress.ticketBalance.ToString();
			}
		}

		#region Event listener and handler

		/// <summary>
		/// CheckSufficientTicket returns true when the balance is below the requirement. In that
		/// case an error code is reported through the lobby handler and registration is skipped.
		/// For example, a balance of 2 with 3 required stops here, while a balance of 3 proceeds.
		/// </summary>
		void OnRegisterClicked()
		{
			if (CheckSufficientTicket())
			{
				GrandTournamentGameManager.mLobbyGameManagerHandler.NotifyConnectionError(800802, string.Empty);
				return;
			}

			mTournamentController.DoEnterRegister();
		}

		/// <summary>
		/// Stale ranking views are cleared before the controller opens the leaderboard for the
		/// given tournament.
		/// </summary>
		void OnViewBtnClicked(GrandTournamentData _data)
		{
			//Reset all previous ranking data
			for (int a = 0; a < currentNormalTournamentDataReference.Count; a++)
			{
				currentNormalTournamentDataReference[a].Reset();
			}

			mTournamentController.DoEnterLeaderboard(_data);
		}

		void OnStartBtnClicked()
		{
			mTournamentController.DoJoinRoom(currentTournamentData);
		}

		/// <summary>
		/// Takes the first resolved bonus entry whose currency matches the player's and shows the
		/// prize of its first bonus item on every category label. The format groups thousands, so
		/// 1234567 shows as 1,234,567 and 0 shows as 0. If no currency matches, the labels keep
		/// their current text.
		/// </summary>
		void OnAssignBonus()
		{
			long prize = 0;

			for (int i = 0; i < Singleton<GrandTournamentGameManager>.Instance.resolvedBonusData.Count; i++)
			{
				if (Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.currency == Singleton<GrandTournamentGameManager>.Instance.resolvedBonusData[i].currency)
				{
					prize = Singleton<GrandTournamentGameManager>.Instance.resolvedBonusData[i].bonusDataArr[0].prize;

					for (int j = 0; j < txtCategoryAmount.Length; j++)
					{
						txtCategoryAmount[j].text = prize.ToString("###,###,##0");
					}
					
					break;
				}
			}
		}
		#endregion

		#region Thumbnail
		/// <summary>
		/// Requests a thumbnail only when the game id changed or the locale changed. The empty
		/// request content is registered with localeId before the large texture request is created.
		/// </summary>
		void SetupThumbnail(bool _localeChanged = false)
		{
			if (currentThumbnailGameId != currentTournamentData.GameId || _localeChanged)
			{
				currentThumbnailGameId = currentTournamentData.GameId;

				GameData ts = new GameData();
				ts.gameId = currentThumbnailGameId;
				GrandTournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(ts, localeId);
				GrandTournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(currentThumbnailGameId, RequestType.thumbnailTextureLarge, OnThumbnailTextureReceived);
			}
		}

		/// <summary>
		/// The indicator is hidden and the texture applied only when the image exists and the data
		/// decodes to a texture. Otherwise the indicator stays as it was.
		/// </summary>
		void OnThumbnailTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
		{
			Texture2D assetByte = StreamedContentManager.HandleRequestTextureData(_data);

			if (imgThumbnail != null && assetByte != null)
			{
				cgThumbnailDownloadIndicator.alpha = 0f;
				imgThumbnail.texture = assetByte;
			}
		}

		/// <summary>
		/// Refreshes the locale id and the start and end strings. It then passes true to force a
		/// thumbnail request even when the game id is unchanged.
		/// </summary>
		void OnLocaleChanged()
		{
			localeId = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;

			//For particle text
			strStartIn = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_currentStartIn");
			strEndIn = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_currentEndIn");

			SetupThumbnail(true);
		}
		#endregion

		#region Downloading
		/// <summary>
		/// Returns the fraction still to download across all platform bundles, counting each bundle
		/// as 100 progress points. With 2 bundles, 1 finished and the current one at 50, the total
		/// is 200 and the done amount 150, so the fill is 1 - 150/200 = 0.25.
		/// </summary>
		float ShowDownloading(int _progress)
		{
			float perc;
			float totalDownloading = (tournamentGameData.platformBundles.Length * 100f);
			float currDownloading = (totalBundleDownloaded * 100f);
			perc = 1f - ((_progress + currDownloading) / totalDownloading);
			return perc;
		}
		#endregion

		#region Countdown
		/// <summary>
		/// For Upcoming, this resets the controller, starts both countdowns and schedules a session
		/// refresh one second after the start time. For Ongoing, it hides the register date, counts
		/// down to the start if the game session has not begun and to the end otherwise, then shows
		/// the game section. Other statuses leave the UI unchanged.
		/// </summary>
		void HandleTournamentStatusData(GrandTournamentData data)
		{
			switch (data.mTournamentStatus)
			{
				case TournamentStatus.Upcoming:

					mTournamentController.DoReset();
					// The register countdown sets the lock image visible, and the start countdown
					// called next sets it hidden again. In this order the lock ends up hidden.
					UpdateRegisterStartCountDownData();
					UpdateTournamentCountDownStartData();

					Singleton<GrandTournamentGameManager>.Instance.DoGlobalTimestampCountdown(data.RemainingSecondsStart + 1, () =>
					{
						Singleton<GrandTournamentGameManager>.Instance.DoRefreshSessionInfo(Singleton<GrandTournamentGameManager>.Instance.mCurrentTournamentSessionType);
					});

					CheckAvailability();
					break;
				case TournamentStatus.Ongoing:
					EnableRegisterDateText(false);

					if (!currentTournamentData.IsStartGameSession)
					{
						UpdateTournamentCountDownStartData();
					}
					else
					{
						UpdateTournamentOngoingData();
					}

					cgGameParent.EnableCanvasGroup(true, false);

					CheckAvailability();
					break;
			}
		}

		/// <summary>
		/// Counts down to the tournament start with the lock image hidden.
		/// </summary>
		void UpdateTournamentCountDownStartData()
		{
			remainingSec = currentTournamentData.RemainingSecondsStart;

			if (countDownCoroutine != null)
			{
				StopCoroutine(countDownCoroutine);
				countDownCoroutine = null;
			}

			crImageLock.SetAlpha(0);
			countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
		}

		/// <summary>
		/// Marks the tournament as unlocked and enterable, then counts down to its end.
		/// </summary>
		void UpdateTournamentOngoingData()
		{
			isAllowedEnter = true;
			isUnlocked = true;
			remainingSec = currentTournamentData.RemainingSecondsEnd;

			if (countDownCoroutine != null)
			{
				StopCoroutine(countDownCoroutine);
				countDownCoroutine = null;
			}

			crImageLock.SetAlpha(0);
			countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
		}

		/// <summary>
		/// Same countdown to the start as UpdateTournamentCountDownStartData, but with the lock
		/// image visible.
		/// </summary>
		void UpdateTournamentComingSoonData()
		{
			remainingSec = currentTournamentData.RemainingSecondsStart;

			if (countDownCoroutine != null)
			{
				StopCoroutine(countDownCoroutine);
				countDownCoroutine = null;
			}

			crImageLock.SetAlpha(1);
			countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
		}

		/// <summary>
		/// Restarts the register countdown from the seconds until registration opens, showing the
		/// lock image.
		/// </summary>
		void UpdateRegisterStartCountDownData()
		{
			remainingRegisterSec = currentTournamentData.RemainingSecondsRegisterStart;

			if (countDownRegisterCoroutine != null)
			{
				StopCoroutine(countDownRegisterCoroutine);
				countDownRegisterCoroutine = null;
			}

			crImageLock.SetAlpha(1);
			countDownRegisterCoroutine = StartCoroutine(RemainingRegisterTimeCountDownCoroutine());
		}
		#endregion

		/// <summary>
		/// Plays the background blast trigger, then lets the controller handle the unlock for the
		/// given data.
		/// </summary>
		void OnTournamentUnlock(GrandTournamentData _data)
		{
			if (panelBgAnimator != null)
			{
				panelBgAnimator.SetTrigger("blast");
			}

			mTournamentController.DoTournamentUnlocked(_data);
		}

		#region Prerequisite
		/// <summary>
		/// Applies only to Upcoming and Ongoing tournaments. A scene that is neither downloaded nor
		/// downloading gets a full progress filler and a new download request, and a downloaded
		/// scene hides the filler. While a download runs, the filler stays visible and Update
		/// drives its fill. Any other status hides the filler.
		/// </summary>
		void CheckAvailability()
		{
			if (tournamentGameData == null)
			{
				return;
			}

			if (currentTournamentData.mTournamentStatus == TournamentStatus.Upcoming || currentTournamentData.mTournamentStatus == TournamentStatus.Ongoing)
			{
				isPlayable = !GrandTournamentGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, tournamentGameData.gameId);
				isDownloading = GrandTournamentGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.scene, tournamentGameData.gameId);

				if (!isPlayable && !isDownloading)
				{
					//If not downloaded and not downloading
					imgDownloadProgressFiller.canvasRenderer.SetAlpha(1);
					imgDownloadProgressFiller.fillAmount = 1;
					GrandTournamentGameManager.mStreamedContentManager.CreateDownloadSceneRequest(tournamentGameData.gameId);
				}

				if (isPlayable)
				{
					imgDownloadProgressFiller.canvasRenderer.SetAlpha(0);
				}
			}
			else
			{
				imgDownloadProgressFiller.canvasRenderer.SetAlpha(0);
			}
		}
		#endregion

		#region Update UI when download started/finished/aborted
		/// <summary>
		/// Start, abort and complete all re-run the same availability check, so the filler and
		/// flags follow the download state.
		/// </summary>
		void OnDownloadStart()
		{
			CheckAvailability();
		}

		void OnDownloadAbort()
		{
			CheckAvailability();
		}

		void OnDownloadComplete()
		{
			CheckAvailability();
		}
		#endregion

		#region Refresh
		/// <summary>
		/// Fills the ticket, VIP ticket and turnover displays and resolves previous tournaments for
		/// the post-game check in RefreshTournamentData. It also starts listening for scene
		/// download events, which OnDisable later removes.
		/// </summary>
		void OnLoginSuccess()
		{
			previousTournamentDataList = GrandTournamentData.ResolvePreviousTournamentData(Singleton<GrandTournamentGameManager>.Instance.previousSessionRoomInfoString);

			if (txtRemainingTicket != null)
			{
				txtRemainingTicket.text = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.progress.ticketBalance.ToString();
			}

			if (txtRemainingVipTicket != null)
			{
				txtRemainingVipTicket.text = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.progress.vipTicketBalance.ToString();
			}

			if (txtTurnover != null)
			{
				txtTurnover.text = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.progress.GetTurnover();
			}

			if (imgTurnoverFill != null)
			{
				imgTurnoverFill.fillAmount = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.progress.GetTurnoverProgress();
			}

			GrandTournamentGameManager.mStreamedContentManager.AddDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
			GrandTournamentGameManager.mStreamedContentManager.AddDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
			GrandTournamentGameManager.mStreamedContentManager.AddDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);

			hasLogin = true;
			hasRegister = Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.isRegister;

			UpdateExpiryDate();
			CheckRegisterStatus();
		}

		void OnReceiveCurrentSession()
		{
			// A session message replaces the list, while a room message is merged into the
			// existing list, so a session message is expected before any room message.
			currentNormalTournamentSessionList = GrandTournamentSessionData.ResolveCurrentGrandTournamentSession(Singleton<GrandTournamentGameManager>.Instance.currentNormalSessionInfoString);
			RefreshTournamentData();
		}

		void OnReceiveCurrentSessionRoom()
		{
			currentNormalTournamentSessionList = GrandTournamentSessionData.ResolveCurrentGrandTournamentSessionRooms(currentNormalTournamentSessionList, Singleton<GrandTournamentGameManager>.Instance.currentNormalSessionRoomInfoString);
			RefreshTournamentData();
		}

		/// <summary>
		/// Needs a non-empty session list. It returns early when the first session has no
		/// tournament data, and otherwise makes the first room of the first session the current
		/// tournament.
		/// </summary>
		void RefreshTournamentData()
		{
			if (currentNormalTournamentSessionList[0].tournamentData == null)
			{
				return;
			}

			//Reset the ranking data if sessionId == -1
			if (currentNormalTournamentSessionList[0].sessionId == -1)
			{
				for (int i = 0; i < currentNormalTournamentDataReference.Count; i++)
				{
					currentNormalTournamentDataReference[i].Reset();
				}
			}

			currentTournamentData = currentNormalTournamentSessionList[0].tournamentData[0];
			tournamentGameData = Singleton<GrandTournamentGameManager>.Instance.GetGameDataById(currentTournamentData.GameId);
			localeId = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.CurrentLocaleId;
			previousStatus = (currentTournamentData != null) ? currentTournamentData.mTournamentStatus : TournamentStatus.Undefined;

			if (currentTournamentData != null)
			{
				// check for gamerestul first while some player dcd during post game
				if (Singleton<GrandTournamentGameManager>.Instance.GetHasLastGameResult())
				{
					// Relies on previousTournamentDataList from OnLoginSuccess. Only the entry
					// matching both the previous session id and room id opens the leaderboard and
					// then the winning popup.
					for (int i = 0; i < previousTournamentDataList.Count; i++)
					{
						if (previousTournamentDataList[i].SessionId == Singleton<GrandTournamentGameManager>.Instance.PreviousSessionId &&
							previousTournamentDataList[i].RoomId == Singleton<GrandTournamentGameManager>.Instance.PreviousRoomId)
						{
							mTournamentController.DoEnterLeaderboard(previousTournamentDataList[i]);
							mTournamentController.DoEnterWinningPopup();
							break;
						}
					}
				}

				// attempt to rejoin ingame rm
				if (Singleton<GrandTournamentGameManager>.Instance.GetHasUnfinishedGame())
				{
					// First throws if no session or room matches the active ids. This lookup runs
					// before ActiveSessionId is overwritten below, so it still uses the ids of the
					// unfinished game. The room is joined only when its scene needs no download.
					GrandTournamentData ud = currentNormalTournamentSessionList.First(x => x.sessionId == Singleton<GrandTournamentGameManager>.Instance.ActiveSessionId).tournamentData.First(x => x.RoomId == Singleton<GrandTournamentGameManager>.Instance.ActiveRoomId);
					isPlayable = !GrandTournamentGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, tournamentGameData.gameId);
					CheckRegisterStatus();

					if (isPlayable)
					{
						mTournamentController.DoJoinRoom(ud);
					}
				}

				// Assigned before CheckRegisterBtnStatus, which reads both active ids. A room id
				// of -1 leaves the previous ActiveRoomId in place.
				Singleton<GrandTournamentGameManager>.Instance.ActiveSessionId = currentNormalTournamentSessionList[0].sessionId;

				if (currentTournamentData.RoomId != -1)
				{
					Singleton<GrandTournamentGameManager>.Instance.ActiveRoomId = currentTournamentData.RoomId;
				}

				remainingSec = currentTournamentData.RemainingSecondsEnd;

				// Stops any running countdown. HandleTournamentStatusData starts a new one only
				// for Upcoming or Ongoing, so other statuses leave it stopped.
				if (countDownCoroutine != null)
				{
					StopCoroutine(countDownCoroutine);
					countDownCoroutine = null;
				}
				// Shows the localized label with the registration start date and time. For
				// Upcoming, the register countdown then overwrites these texts with the remaining
				// time.
				for (int i = 0; i < txtRegisterDateTime.Length; i++)
				{
					if (txtRegisterDateTime[i] != null)
					{
						txtRegisterDateTime[i].text = $"{GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_register")} {currentTournamentData.StartDateRegister} {currentTournamentData.StartTimeRegister}";
					}
				}

				if (txtTicsRequired)
				{
					txtTicsRequired.text = currentTournamentData.RequiredTicket.ToString();
				}

				if (txtPlayerCount)
				{
					txtPlayerCount.text = currentTournamentData.ParticipatedPlayers;
				}

				if (txtBetRange)
				{
					txtBetRange.text = currentTournamentData.BetAllowed;
				}

				// View, Ends-in and Starts-in share one condition: Ongoing with the game session
				// started. When it holds, View is enabled, Ends-in shown and Starts-in hidden;
				// otherwise the reverse.
				if (btnView)
				{
					btnView.interactable = (currentTournamentData.mTournamentStatus == TournamentStatus.Ongoing && currentTournamentData.IsStartGameSession);
				}

				if (cgStartsIn)
				{
					cgStartsIn.EnableCanvasGroup((currentTournamentData.mTournamentStatus == TournamentStatus.Ongoing && currentTournamentData.IsStartGameSession) ? false : true, true);
				}

				if (cgEndsIn)
				{
					cgEndsIn.EnableCanvasGroup((currentTournamentData.mTournamentStatus == TournamentStatus.Ongoing && currentTournamentData.IsStartGameSession) ? true : false, true);
				}

				// Status handling runs after the active ids and labels are set. The button checks
				// come last so they see the final ids and hasRegister.
				HandleTournamentStatusData(currentTournamentData);
				SetupThumbnail();
				CheckRegisterBtnStatus();
				CheckStartBtnStatus();
			}
		}
		#endregion

		void UpdateExpiryDate()
		{
			// The localized template receives the ticket expiry date as its first placeholder.
			txtExpiryDate.text = string.Format(GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_expired"), Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.ticketExpiredDate);
		}

		bool CheckSufficientTicket()
		{
			// True when the ticket balance is below the tournament's required tickets.
			return Singleton<GrandTournamentGameManager>.Instance.mTournamentPlayerLoginData.progress.ticketBalance < currentTournamentData.RequiredTicket;
		}

		void CheckRegisterBtnStatus()
		{
			if (btnRegister != null)
			{
				// Clickable only with an active room (id not 0), an active session (id not -1), a
				// tournament that is not full, and a player who has not registered.
				btnRegister.interactable = (
												Singleton<GrandTournamentGameManager>.Instance.ActiveRoomId != 0
												&& Singleton<GrandTournamentGameManager>.Instance.ActiveSessionId != -1
												&& !currentTournamentData.IsTournamentFull
												&& !hasRegister
											) ? true : false;
			}
		}

		#region Countdown Methods
		/// <summary>
		/// Writes the time first, then waits a second and decrements, so the label updates at once.
		/// Days appear only when at least one remains: 90061 s shows 01:01:01:01 and 3725 s shows
		/// 01:02:05. After writing the value at zero or below, the coroutine ends.
		/// </summary>
		IEnumerator RemainingTimeCountDownCoroutine()
		{
			while (true)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
				string result = string.Empty;

				if (Mathf.Clamp(timeSpan.Days, 0, 31) > 0)
				{
					result = $"{string.Format("{0}:{1}:{2}:{3}", Mathf.Clamp(timeSpan.Days, 0, 31).ToString("00"), Mathf.Clamp(timeSpan.Hours, 0, 24).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"), Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"))}";
				}
				else
				{
					result = $"{string.Format("{0}:{1}:{2}", Mathf.Clamp(timeSpan.Hours, 0, 24).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"), Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"))}";
				}

				for (int i = 0; i < txtRemainingTime.Length; i++)
				{
					txtRemainingTime[i].text = result;
				}

				if (remainingSec < 1)
				{
					yield break;
				}

				yield return waitOneSec;
				remainingSec--;
			}
		}

		/// <summary>
		/// Uses the same formatting and also writes to txtRemainingTime, the texts the tournament
		/// countdown writes. It prefixes each register date text with the localized register label.
		/// At zero it hides the register date text and ends.
		/// </summary>
		IEnumerator RemainingRegisterTimeCountDownCoroutine()
		{
			while (true)
			{
				TimeSpan timeSpan = TimeSpan.FromSeconds(remainingRegisterSec);
				string result = string.Empty;

				if (Mathf.Clamp(timeSpan.Days, 0, 31) > 0)
				{
					result = $"{string.Format("{0}:{1}:{2}:{3}", Mathf.Clamp(timeSpan.Days, 0, 31).ToString("00"), Mathf.Clamp(timeSpan.Hours, 0, 24).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"), Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"))}";
				}
				else
				{
					result = $"{string.Format("{0}:{1}:{2}", Mathf.Clamp(timeSpan.Hours, 0, 24).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"), Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"))}";
				}

				for (int i = 0; i < txtRemainingTime.Length; i++)
				{
					txtRemainingTime[i].text = result;
				}

				for (int i = 0; i < txtRegisterDateTime.Length; i++)
				{
					if (txtRegisterDateTime[i] != null)
					{
						txtRegisterDateTime[i].text = $"{GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_register")} {result}";
					}
				}

				if (remainingRegisterSec < 1)
				{
					EnableRegisterDateText(false);
					yield break;
				}

				yield return waitOneSec;
				remainingRegisterSec--;
			}
		}
		#endregion

		void OnButtonThumbnailClicked()
		{
			// The lock animation and sound play only for a tournament that exists and is not
			// Ongoing.
			if (currentTournamentData != null && currentTournamentData.mTournamentStatus != TournamentStatus.Ongoing)
			{
				animLock.Play();
				audioSourceLocked.Play();
			}
		}

		// Set up main tournament panel register status text
		void EnableRegisterStatusText(bool isEnable = true)
		{
			if (cgTxtRegister != null)
			{
				cgTxtRegister.EnableCanvasGroup(isEnable, false);
			}
		}

		// Set up main tournament panel register date text
		void EnableRegisterDateText(bool isEnable = true)
		{
			if (cgTxtRegisterDate != null)
			{
				cgTxtRegisterDate.EnableCanvasGroup(isEnable, false);
			}
		}

		// Set up main tournament panel register button
		void EnableRegisterButton(bool isEnable = true)
		{
			if (btnRegister != null)
			{
				btnRegister.gameObject.SetActive(isEnable);
			}
		}
	}
}
