/*
 * Fills one winner row from a "multiplier|player|bet|prize|seconds" string. The Unix-seconds
 * timestamp is formatted as a UTC date and time, and even rows show an alternate background.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class WinnerNode : MonoBehaviour {

		public void SetData(int index, string rawData) {
			string[] arr = rawData.Split('|');
			multiplierText.text = arr[0];
			playerIdText.text = arr[1];
			betSizeText.text = arr[2];
			prizeText.text = arr[3];
			dateTimeText.text = ConvertTimeStamp(arr[4]);
			altBaseObject.SetActive(index % 2 == 0);
		}

		private string ConvertTimeStamp(string ts) {
			DateTime date = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			// Seconds are scaled to milliseconds, e.g. "86400" gives 1970-01-02 00:00:00;
			// long.Parse throws on text that is not a number.
			date = date.AddMilliseconds(long.Parse(ts) * 1000L);
			return date.ToString("yyyy-MM-dd HH:mm:ss");
		}

		[SerializeField] private GameObject altBaseObject;
		[SerializeField] private Text multiplierText;
		[SerializeField] private Text playerIdText;
		[SerializeField] private Text betSizeText;
		[SerializeField] private Text prizeText;
		[SerializeField] private Text dateTimeText;

	}

}
