/*
 * Controls the coin-mining pop-up, a tabbed window with show and hide animations, a below-qualify
 * notice and a countdown. Setup hides it and selects the first tab without fetching anything.
 * SetToken must follow Setup, because it passes the stored base URL and the token to every tab
 * page. After login the countdown ticks each second from the value received and stops at zero.
 * Showing the pop-up, and each later tab switch, calls the current page's OnShow so the page can
 * load its data.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.CoinMining;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class CoinMiningPopUp : MonoBehaviour {

		public void Setup(string baseUrl) {
			this.baseUrl = baseUrl;
			gameObject.SetActive(false);
			for (int i=0;i<tabNodes.Length;i++) {
				tabNodes[i].Setup(HandleOnTabClicked);
			}
			for (int i=0;i<tabPages.Length;i++) {
				tabPages[i].Setup();
			}
			tabNodes[0].SetNodeActive(true);
			// fromInit skips OnShow, so no page sends a request before SetToken supplies the
			// token.
			ActiveTab(0, true);
		}

		public void ApplyQualified(bool qualified) {
			belowQualifyObject.SetActive(!qualified);
		}

		public void SetToken(string token) {
			this.token = token;
			for (int i=0;i<tabPages.Length;i++) {
				tabPages[i].SetBaseUrl(baseUrl, token);
			}
		}

		public void PostCMLoginInit(LoginResponseData data) {
			// Records the local time that the server's remaining seconds refer to; each tick
			// subtracts the time elapsed since this mark.
			lastMarkedTime = Time.time;
			lastMarkedRemainingTs = data.RemainingTimeTs;
			SetRemainingTime(data.RemainingTimeTs);
			if (data.RemainingTimeTs > 0) {
				// First tick comes after 1 s, then one every second; no tick starts when no time
				// is left.
				InvokeRepeating("RefreshRemainingTime", 1f, 1f);
			}
		}

		private void RefreshRemainingTime() {
			// E.g. 100 s remaining at the mark and 3.7 s elapsed gives 100 − 3 = 97.
			SetRemainingTime(lastMarkedRemainingTs - (long)(Time.time - lastMarkedTime));
		}

		private void SetRemainingTime(long remainingSecs) {
			// Negative values show as zero and stop the repeating tick.
			if (remainingSecs < 0) {
				remainingSecs = 0;
				CancelInvoke("RefreshRemainingTime");
			}
			// Splits the seconds into parts, e.g. 90061 gives 1 day, 1 hour, 1 minute and 1
			// second.
			int days = Mathf.FloorToInt(remainingSecs / 86400);
			int hours = Mathf.FloorToInt((remainingSecs - days * 86400) / 3600);
			int mins = Mathf.FloorToInt((remainingSecs - days * 86400 - hours * 3600) / 60);
			int secs = (int)(remainingSecs - days * 86400 - hours * 3600 - mins * 60);
			daysRemainingText.text = DoubleDigitFilter(days);
			hoursRemainingText.text = DoubleDigitFilter(hours);
			minutesRemainingText.text = DoubleDigitFilter(mins);
			secsRemainingText.text = DoubleDigitFilter(secs);
		}

		public void Show() {
			// Re-enables the close buttons that the last close disabled.
			for (int i=0;i<closeButtons.Length;i++) {
				closeButtons[i].interactable = true;
			}
			gameObject.SetActive(true);
			animationComponent.Play("PopUp_Show");
			tabPages[currentActiveTabIndex].OnShow();
		}

		/// <summary>
		/// Only starts the animation; the object stays active until OnHideCompleted is called.
		/// </summary>
		private void Hide() {
			animationComponent.Play("PopUp_Hide");
		}

		public void OnHideCompleted() {
			gameObject.SetActive(false);
		}

		public void OnCloseButtonClicked() {
			// Disabled so that more clicks during the hide animation do nothing.
			for (int i=0;i<closeButtons.Length;i++) {
				closeButtons[i].interactable = false;
			}
			Hide();
		}

		public void HandleOnTabClicked(int index) {
			ActiveTab(index);
		}

		private void ActiveTab(int index, bool fromInit = false) {
			// Reselecting the current tab does nothing, so OnShow is not called again.
			if (index == currentActiveTabIndex) {
				return;
			}
			// The index is −1 before the first selection.
			if (currentActiveTabIndex >= 0) {
				tabNodes[currentActiveTabIndex].SetNodeActive(false);
			}
			tabNodes[index].SetNodeActive(true);
			currentActiveTabIndex = index;
			for (int i=0;i<tabPages.Length;i++) {
				tabPages[i].SetPageActive(i == index);
			}
			if (!fromInit) {
				tabPages[index].OnShow();
			}
		}

		/// <summary>
		/// Pads a single digit, e.g. 7 becomes "07"; 12 and 123 stay unchanged.
		/// </summary>
		private string DoubleDigitFilter(int number) {
			string n = number.ToString();
			if (n.Length == 1) {
				return "0" + n;
			} else {
				return n;
			}
		}

		private string baseUrl = "";
		private string token = "";

		[SerializeField] private GameObject belowQualifyObject;
		[SerializeField] private Animation animationComponent;
		[SerializeField] private Button[] closeButtons;

		[SerializeField] private TabNode[] tabNodes;
		[SerializeField] private TabPage[] tabPages;

		private int currentActiveTabIndex = -1;

		[SerializeField] private Text daysRemainingText;
		[SerializeField] private Text hoursRemainingText;
		[SerializeField] private Text minutesRemainingText;
		[SerializeField] private Text secsRemainingText;

		private long lastMarkedRemainingTs;

		private float lastMarkedTime;

	}

}
