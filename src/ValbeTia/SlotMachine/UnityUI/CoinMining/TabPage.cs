/*
 * Base for the pop-up's tab pages. It holds the API base URL and the token and offers Setup and
 * OnShow hooks for subclasses. It also posts JSON requests as coroutines on the page's own
 * GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {

	public class TabPage : MonoBehaviour {

		public virtual void Setup() {

		}

		/// <summary>
		/// Keeps the base URL and the session token for subclasses' requests.
		/// </summary>
		public void SetBaseUrl(string baseUrl, string token) {
			this.baseUrl = baseUrl;
			this.token = token;
		}

		public void SetPageActive(bool toActive) {
			gameObject.SetActive(toActive);
		}

		public virtual void OnShow() {

		}
		/// <summary>
		/// The coroutine runs on this page, so the page must be active; Unity does not start
		/// coroutines on inactive objects.
		/// </summary>
		protected void SendCoinMiningRequest<T>(string api, object parameter, System.Action<T> callback) {
			StartCoroutine(SendRequest(baseUrl + "Mining/" + api, parameter, callback));
		}

		/// <summary>
		/// Posts UTF-8 JSON. On a network error it only logs and never calls back, so subclasses
		/// keep their old data and throttle times.
		/// </summary>
		protected IEnumerator SendRequest<T>(string url, object parameter, System.Action<T> callback) {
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
		/// Private, so subclasses build request URLs only through SendCoinMiningRequest.
		/// </summary>
		private string baseUrl;
		protected string token;

	}
}
