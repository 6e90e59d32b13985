/*
 * Seat panel that shows one player's name and coin balance. It starts hidden and cleared, becomes
 * visible when filled from a seat's info, and keeps that seat's player id, which Reset sets to 0.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Dino
{
	public class Dino_UserInfoView : MonoBehaviour {

		[SerializeField] Text coinText;
		[SerializeField] Text nameText;

		int _playerId;
		public int playerId { get { return _playerId; } }

		void Awake ()
		{
			Reset ();
		}

		public void Reset ()
		{
			nameText.text = string.Empty;
			coinText.text = string.Empty;
			gameObject.SetActive (false);

			_playerId = 0;
		}

		public void InitPlayerInfo (Dino_SeatInfo seatInfo, bool isPlayer)
		{
			gameObject.SetActive (true);

			// The format groups thousands, keeps at least one digit and rounds away decimals, so
			// 1234567.6 shows as 1,234,568 and 0 shows as 0.
			coinText.text = seatInfo.balance.ToString ("###,###,###,##0");
			nameText.text = seatInfo.playerName;
			_playerId = seatInfo.playerId;
		}

		public void UpdateCoin (double coin)
		{
			coinText.text = coin.ToString ("###,###,###,##0");
		}
	}
}
