/*
 * Shows a tournament thumbnail with a countdown and a ticket progress bar, both fed by a
 * session-info request. SetThumbnailParent sends the request with this object as resolver.
 * OnDataReceived stores the server time, the start and closing times and the ticket progress.
 * DoProcessData then restarts the countdown, and DoProcessTurnoverData either sets the bar
 * directly or arms the per-frame animation in Update. When the countdown reaches zero it sends the
 * request again, so the cycle repeats for the life of the object. The last ticket balance and
 * progress are kept on ValbeTiaGameManager.Instance so a later response can animate from them.
 */
using System;
using System.Collections;
using BestHTTP;
using SimpleJSON;
using UnityEngine.UI;
using UnityEngine;
using BriveMex;
using BriveMex.Game;
using BriveMex.Language;
using BriveMex.Network;
using static BriveMex.Network.LobbyServiceManager;

namespace BriveMex.Game
{
	/// <summary>
	/// These defaults are only what the bar uses before a response carrying Progress arrives.
	/// Balance is compared between responses to count new tickets, while Current and Goal drive the
	/// fill.
	/// </summary>
	[Serializable]
	public class Progress
	{
		public int Current = 25000;
		public int Goal = 50000;
		public int Balance;
	}

	public class TournamentPrefabGameRoomHandler : BasePrefabGameRoomHandler, ILocaleUpdated, IServiceDataResolver
	{
		[SerializeField] private Text txtDesc;
		[SerializeField] private Text txtPercentage;
		[SerializeField] private Image imgFill;
		[SerializeField] private GameObject refTicketPlus1;

		private string countdownStartBaseStr = string.Empty;
		private string countdownEndBaseStr = string.Empty;
		private WaitForSeconds waitOneSec = new WaitForSeconds(1.0f);

		private TournamenServiceGetSessionInfo sessionInfo;
		private int localeId;

		private bool hasTournamentSession;
		/// <summary>
		/// Set in OnDestroy and checked by the processing methods and the tween callbacks. Those
		/// can still run after destruction, because server responses and LeanTween calls are not
		/// coroutines and StopAllCoroutines does not stop them.
		/// </summary>
		private bool hasDestroy = false;
		private long currentTs;
		private long tournamentStartingTs;
		private long tournamentClosingTs;
		private long remainingSec;
		private Coroutine countDownCoroutine;

		private Progress ticketProgress = new Progress();

		private bool isActiveProgressUpdate = false;
		private int showProgress;
		private int showBalance;
		private int diffBalance;
		private int progressSpeed;
		private int currentProgressGoal;

       protected override void Start()
        {
            base.Start();

            LocalizationManager.Instance.RegisterListener(this);
        }

		private void Update()
		{
			if (!isActiveProgressUpdate)
			{
				return;
			}

			// Each frame advances by progressSpeed times the pending ticket count, capped at 100.
			// Example: Goal 50000 (speed 500), saved progress 40000, 2 new tickets. Steps of 1000
			// reach 50000 in 10 frames and a +1 ticket plays. The bar then restarts at 0 toward
			// Goal, and after the last ticket it fills from 0 up to Current.
			UpdateProgressFill((showProgress < currentProgressGoal) ? showProgress+progressSpeed*Mathf.Clamp(diffBalance,1,100) : currentProgressGoal, ticketProgress.Goal);
			if (showProgress >= currentProgressGoal)
			{
				if (diffBalance > 0)
				{
					if (diffBalance == 1)
					{
						ActiveTicketTransition(0, ()=>
						{
							isActiveProgressUpdate = true;
						});
					}
					else
					{
						ActiveTicketTransition(0);
					}

					diffBalance--;

					showProgress = 0;
					currentProgressGoal = (diffBalance > 0) ? ticketProgress.Goal : ticketProgress.Current;
				}
				else
				{
					// Reached when the target is met with no tickets left, which ends the
					// animation until DoProcessTurnoverData arms it again.
					isActiveProgressUpdate = false;
				}
			}
		}

		protected override void OnDestroy()
		{
			hasDestroy = true;
			StopAllCoroutines();
		}

		public override void SetThumbnailParent(Transform _transform)
		{
			base.SetThumbnailParent(_transform);
			DoConnectionTournamentGetCurrentSession();
		}

        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
			localeId = _localeData.GetLocaleId();
			countdownStartBaseStr = _localeData.GetStringByKey("tournament_thumbnailStart");
			countdownEndBaseStr = _localeData.GetStringByKey("tournament_thumbnailEnd");
		}

		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			_resolveResult = false;

			switch (_serviceType)
			{
				case LobbyServiceAPI.custom:
				{
					var customConnServiceData = _response as CustomConnServiceData;
					if (customConnServiceData != null)
					{
						// Only a status of 200 changes state, and a missing Status counts as -1.
						// Each field is applied only if present, so absent fields keep earlier
						// values, while a present Progress replaces the whole object.
						JSONNode jsonNode = JSON.Parse((string)customConnServiceData.data);
						int statusInt = (jsonNode["Status"] == null)? -1 : jsonNode["Status"].AsInt;

						if (statusInt == 200)
						{
							if (jsonNode["IsOngoing"] != null)
							{
								hasTournamentSession = jsonNode["IsOngoing"].AsBool;
							}

							if (jsonNode["Ts"] != null)
							{
								currentTs = jsonNode["Ts"];
							}

							if (jsonNode["StartTs"] != null)
							{
								tournamentStartingTs = jsonNode["StartTs"];
							}

							if (jsonNode["ClosingTs"] != null)
							{
								tournamentClosingTs = jsonNode["ClosingTs"];
							}

							if (jsonNode["Progress"] != null)
							{
								ticketProgress = new Progress();
								ticketProgress.Current = jsonNode["Progress"]["Current"].AsInt;
								ticketProgress.Goal = jsonNode["Progress"]["Goal"].AsInt;
								ticketProgress.Balance = jsonNode["Progress"]["Balance"].AsInt;
							}
							
							DoProcessData();
							DoProcessTurnoverData();

							_resolveResult = true;
						}
					}
					break;
				}
			}
		}

		private void DoConnectionTournamentGetCurrentSession()
		{
			sessionInfo = new TournamenServiceGetSessionInfo();
			sessionInfo.BaseUrl = assignedGameData.customData.serviceUrl;

			// Passes this object as the resolver, so the response comes back through
			// OnDataReceived.
			ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnectionCustomServiceType(sessionInfo, "tournament_getPreviousRoomLeaderboard", string.Empty, HTTPMethods.Get, this, true);
		}

		private void DoProcessData()
		{
			if (hasDestroy)
			{
				return;
			}

			// Stopping the old coroutine keeps a single countdown running when responses repeat.
			if (countDownCoroutine != null)
			{
				StopCoroutine(countDownCoroutine);
				countDownCoroutine = null;
			}

			// Counts down to closing while the session is ongoing, otherwise to its start, using
			// the server's Ts rather than the device clock. Example: StartTs 1000 and Ts 940 give
			// 60 seconds.
			remainingSec = (hasTournamentSession) ? tournamentClosingTs - currentTs : tournamentStartingTs - currentTs;
			countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
		}
		
		public void DoProcessTurnoverData()
		{
			if (hasDestroy)
			{
				return;
			}

			// Integer division, so one step is 1% of Goal per frame before the ticket multiplier.
			progressSpeed = ticketProgress.Goal / 100;
			// The animated path runs once after entering a game. The shared flag is set at once,
			// so later responses and other thumbnails set the bar directly instead.
			if (ValbeTiaGameManager.Instance.IsEnteredGame && (!ValbeTiaGameManager.Instance.IsTournamentDataLoaded))
			{
				ValbeTiaGameManager.Instance.IsTournamentDataLoaded = true;
				
				showProgress = ValbeTiaGameManager.Instance.LastTournamentTicketProgress;
				showBalance = ValbeTiaGameManager.Instance.LastTournamentTicketBalance;
				diffBalance = ticketProgress.Balance - showBalance;

				currentProgressGoal = (diffBalance > 0) ? ticketProgress.Goal : ticketProgress.Current;

				isActiveProgressUpdate = true;
			}
			else
			{
				UpdateProgressFill(ticketProgress.Current, ticketProgress.Goal);
			}

			// Saved on every call, so the next animated pass starts from this response's values.
			ValbeTiaGameManager.Instance.LastTournamentTicketBalance = ticketProgress.Balance;
			ValbeTiaGameManager.Instance.LastTournamentTicketProgress = ticketProgress.Current;
		}

		private void UpdateProgressFill(int _current, int _goal)
		{
			showProgress = _current;

			if (imgFill != null)
			{
				// The float cast keeps the ratio from being truncated to 0 by integer division.
				imgFill.fillAmount = showProgress / (float)_goal;
			}

			if (txtPercentage != null)
			{
				txtPercentage.text = Math.Floor(Mathf.Clamp01(showProgress / (float)_goal) * 100f) + "%";
			}
		}

		private IEnumerator RemainingTimeCountDownCoroutine()
		{
			while (true)
			{
				// The hours field holds the total hours, so days are counted in it.
				TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
				string result = string.Empty;
				string baseStr = (hasTournamentSession) ? countdownEndBaseStr : countdownStartBaseStr;
				
				result = baseStr + string.Format(" {0}:{1}:{2}", 
					Mathf.Max((int)timeSpan.TotalHours, 0).ToString("00"), 
					Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"),
                    Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00")
				);
				
				if (txtDesc != null)
				{
					txtDesc.text = result;
				}

				// At zero or below, a time already past shows as 00:00:00. The text is held for
				// one second, then a fresh request is made and this coroutine ends, and the
				// response starts a new one.
				if (remainingSec < 1)
				{
					yield return waitOneSec;
					DoConnectionTournamentGetCurrentSession();
					yield break;
				}

				yield return waitOneSec;

				remainingSec--;
			}
		}

		private void ActiveTicketTransition(float _delay, Action _onComplete = null)
        {
            // The clone starts at scale 0 next to the source with a small random x offset. It
            // rises 0.5 while bouncing up to 1.5 scale and fades over 1.5 s. The callback runs and
            // the clone is destroyed only after the fade.
            LeanTween.delayedCall(_delay, () =>
            {
                if (hasDestroy)
                {
                    return;
                }
                GameObject newTix = Instantiate(refTicketPlus1, refTicketPlus1.transform.position, refTicketPlus1.transform.rotation, refTicketPlus1.transform.parent);
                newTix.transform.localScale = Vector3.zero;
                newTix.transform.Translate(UnityEngine.Random.Range(-0.05f, 0.05f), 0, 0);
                newTix.transform.LeanMoveY(newTix.transform.position.y + 0.5f, UnityEngine.Random.Range(1.25f, 1.75f)).setEaseInCubic();
                newTix.transform.LeanScale(new Vector3(1.5f, 1.5f, 1f), UnityEngine.Random.Range(0.5f, 1f)).setEaseOutBounce();
                newTix.GetComponent<CanvasGroup>().EnableCanvasGroup(true);
                newTix.GetComponent<CanvasGroup>().LeanAlpha(0, 1.5f).setOnComplete(() =>
                {
                    if (hasDestroy)
                    {
                        return;
                    }

                    if (_onComplete != null)
                    {
                        _onComplete();
                    }

                    Destroy(newTix, 0.1f);
                }).setEaseInCubic();
            });
		}
	}
}
