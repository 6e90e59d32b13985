/*
 * Fills one prize row from a "multiplier|total|remaining" string and shows an alternate background
 * on even rows.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.CoinMining {
	public class PrizeNode : MonoBehaviour {

		/// <summary>
		/// Needs at least three fields; e.g. "10|50|12" shows 10, 50 and 12, and rows 0, 2, 4 get
		/// the alternate base.
		/// </summary>
		public void SetData(int index, string rawData) {
			string[] arr = rawData.Split('|');
			multiplierText.text = arr[0];
			totalCountText.text = arr[1];
			remainingCountText.text = arr[2];
			altBaseObj.SetActive(index % 2 == 0);
		}

		[SerializeField] private GameObject altBaseObj;

		[SerializeField] private Text multiplierText;
		[SerializeField] private Text totalCountText;
		[SerializeField] private Text remainingCountText;

	}
}
