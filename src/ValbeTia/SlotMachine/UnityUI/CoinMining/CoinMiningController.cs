/*
 * Runs the coin-mining feature beside a slot machine. It picks an API base URL by environment,
 * wires the icon, pop-up and big-win views, and logs in with the session token. A spin may post a
 * CheckPlayerReward request, at most once per five seconds and only when the total bet is at least
 * 100. The reply and the spin result can arrive in either order, so a reward is acted on only once
 * both have arrived. A won reward stays pending, and no new request is sent, until the big win
 * finishes and credits the coins.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.UnityUI.CoinMining;
using System.Text;
using UnityEngine.Networking;
using BriveMex;

using Integrate;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {

	public class CoinMiningController : MonoBehaviour {

		/// <summary>
		/// Must run before PostLoginInit: RefreshBetStat returns early while smc is null, and the
		/// pop-up must hold the base URL before SetToken passes it to the tab pages.
		/// </summary>
		public void Setup(SlotMachineController smc) {
			if (Singleton<AdaptiveGameManager>.Instance.EnvironmentCode() == 2) {
				baseUrl = "https://campaign-live.example/ApiCampaign/WebApi/";
			} else {
				baseUrl = "https://campaign-uat.example/ApiCampaign/";
			}
			this.smc = smc;
			icon.Setup(smc, HandleOnIconClicked);
			popUp.Setup(baseUrl);
			bigWin.Setup();
			// Starts the views unqualified; since qualifiedFlag is also false, RefreshBetStat
			// calls ApplyQualified again only when the bet reaches the threshold.
			ApplyQualified(false);
		}

		public void PostLoginInit(string token, string userName) {
			this.userName = userName;
			icon.PostLoginInit();
			RefreshBetStat(smc.GetMainLayoutHandler.NormalPlayBar.GetCurrentBetAmountIndex());
			DoLogin(token);
		}

		private void DoLogin(string token) {
			this.token = token;
			popUp.SetToken(token);
			LoginRequestData parameter = new LoginRequestData();
			parameter.Token = token;
			SendCoinMiningRequest("Login", parameter, (LoginResponseData loginResponseData) => {
				icon.PostCMLoginInit(loginResponseData);
				popUp.PostCMLoginInit(loginResponseData);
			});
		}

		public void OnBetAmountIndexUpdated(int index) {
			RefreshBetStat(index);
		}

		public void NotifySpinRequested() {
			if (pendingClaimFlag) { // if there are pending prize, don't do anything; it will be claim together with the result
				return;
			}
			// Cleared before the throttle and qualify checks, so a spin that sends no request
			// shows neither a hit nor a trigger.
			resultMatureFlag = false;
			rewardResponseData = null;
			if (Time.time - lastRequestTime < 5f) { // minimum request wait time; ignore the request if the time is too close
				return;
			}
			lastRequestTime = Time.time;
			if (qualifiedFlag == false) {
				return;
			}
			CheckPlayerRewardRequestData parameter = new CheckPlayerRewardRequestData();
			parameter.PlayerId = userName;
			// PlayerId becomes userName@operatorId when the lobby data carries an operator id,
			// otherwise it is the bare userName.
			if (Singleton<AdaptiveGameManager>.Instance != null && Singleton<AdaptiveGameManager>.Instance.CurrentBackLobbyData != null && Singleton<AdaptiveGameManager>.Instance.CurrentBackLobbyData.operatorId != null) {
				parameter.PlayerId += "@" + Singleton<AdaptiveGameManager>.Instance.CurrentBackLobbyData.operatorId;
			}
			// Uses the total bet cached by the last RefreshBetStat.
			parameter.BetSize = (int)totalBet;
			parameter.GameCode = Singleton<AdaptiveGameManager>.Instance.CurrentGameId;
			SendCoinMiningRequest("CheckPlayerReward", parameter, (CheckPlayerRewardResponseData data) => {
				HandleOnCheckPlayerRewardRequestCompleted(totalBet, data);
			});
		}

		/// <summary>
		/// Called when the spin result is ready; a reply that arrived earlier is handled now,
		/// otherwise it is handled when it arrives.
		/// </summary>
		public void NotifyResultMatured() {
			resultMatureFlag = true;
			if (rewardResponseData == null) {
				return;
			}
			HandleTriggerRewardChecking();
		}

		/// <summary>
		/// A null parse result is ignored. While a claim is pending, only the remaining-prize count
		/// is updated, and rewardResponseData is left as it is.
		/// </summary>
		private void HandleOnCheckPlayerRewardRequestCompleted(long betAmount, CheckPlayerRewardResponseData data) {
			if (data == null) {
				return;
			}
			icon.SetRemainingCount(data.RemainingPrize);
			if (pendingClaimFlag == false) { // if there are pending prize, don't update the rank and amount for reward trigger; plz claim first
				rewardResponseData = data;
				if (data.RewardAmount > 0) {
					rewardBet = betAmount;
					pendingClaimFlag = true;
				}
			}
			if (resultMatureFlag && rewardResponseData != null) {
				HandleTriggerRewardChecking();
			}
		}

		/// <summary>
		/// Plays the trigger and big win when a claim is pending; coins are credited, the balance
		/// event raised and pendingClaimFlag cleared only in the big-win callback. Otherwise the
		/// reply carried no reward and the hit animation plays.
		/// </summary>
		private void HandleTriggerRewardChecking() {
			CheckPlayerRewardResponseData responseData = rewardResponseData;
			// Cleared before the big win starts, so a later NotifyResultMatured cannot handle the
			// same reply twice.
			rewardResponseData = null;
			if (pendingClaimFlag == true) {
				icon.ApplyTrigger();
				bigWin.Show(rewardBet, responseData, () => {
					smc.SlotDataHandler.IncreaseCoin(responseData.RewardAmount, smc);
					smc.GetEventDispatcher.UpdateEvent(smc, SlotMachineEvent.Generic_CoinsBalanceUpdated, smc.SlotDataHandler.CoinBalance);
					pendingClaimFlag = false;
				});
			} else {
				icon.ApplyHit();
			}
		}

		/// <summary>
		/// Total bet is the amount at index times TotalLines, e.g. 5 × 20 = 100 qualifies and 4 ×
		/// 20 = 80 does not. The views are updated only when the qualified state flips.
		/// </summary>
		private void RefreshBetStat(int index) {
			if (smc == null) {
				return;
			}
			long toCheckBet = smc.SlotDataHandler.AvailableBetAmounts[index] * smc.SlotDataHandler.TotalLines;
			this.totalBet = toCheckBet;
			bool tempQualified;
			if (toCheckBet >= 100) {
				tempQualified = true;
			} else {
				tempQualified = false;
			}
			if (tempQualified == qualifiedFlag) {
				return;
			}
			qualifiedFlag = tempQualified;
			ApplyQualified(qualifiedFlag);
		}

		private void ApplyQualified(bool qualified) {
			icon.ApplyQualified(qualified);
			popUp.ApplyQualified(qualified);
		}

		private void HandleOnIconClicked() {
			popUp.Show();
		}

		/// <summary>
		/// Posts to baseUrl + "Mining/" + api as a coroutine on this component.
		/// </summary>
		private void SendCoinMiningRequest<T>(string api, object parameter, System.Action<T> callback) {
			StartCoroutine(SendRequest(baseUrl + "Mining/" + api, parameter, callback));
		}

		/// <summary>
		/// Sends the parameter as UTF-8 JSON and parses the body into T with JsonUtility. On a
		/// network error it only logs, and the callback is never called.
		/// </summary>
		private IEnumerator SendRequest<T>(string url, object parameter, System.Action<T> callback) {
			using (var webRequest = new UnityWebRequest(url, "POST")) {
				var jsonToSend = new UTF8Encoding().GetBytes(JsonUtility.ToJson(parameter));
				webRequest.uploadHandler = new UploadHandlerRaw(jsonToSend);
				webRequest.downloadHandler = new DownloadHandlerBuffer();
				webRequest.SetRequestHeader("Content-Type", "application/json");
				yield return webRequest.SendWebRequest();
				if (webRequest.isNetworkError)
					Debug.LogError("error!");
				else
					callback(JsonUtility.FromJson<T>(webRequest.downloadHandler.text.ToString()));

			}
		}

		/// <summary>
		/// Replaced in Setup according to the environment.
		/// </summary>
		private string baseUrl = "https://campaign-uat.example/ApiCampaign/";
		private string token = "";
		private string userName = "";

		[SerializeField] private CoinMiningIcon icon;
		[SerializeField] private CoinMiningPopUp popUp;

		[SerializeField] private CoinMiningBigWin bigWin;

		private SlotMachineController smc;

		/// <summary>
		/// True when totalBet is at least 100; spins send reward requests only while it is true.
		/// </summary>
		private bool qualifiedFlag;
		/// <summary>
		/// Bet stored with the pending reward and passed to the big win.
		/// </summary>
		private long rewardBet;
		private long totalBet;

		/// <summary>
		/// Set when a reply carries a reward and cleared only by the big-win callback.
		/// </summary>
		private bool pendingClaimFlag;

		/// <summary>
		/// Starts far in the past so the first spin passes the five-second check.
		/// </summary>
		private float lastRequestTime = -500f;

		/// <summary>
		/// Set false by each spin request and true when its result is ready.
		/// </summary>
		private bool resultMatureFlag = true;

		/// <summary>
		/// Reply waiting for the spin result; HandleTriggerRewardChecking takes it and clears it.
		/// </summary>
		private CheckPlayerRewardResponseData rewardResponseData;

	}

}
