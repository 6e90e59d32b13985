/*
 * Shows one seat's player name and coin balance, and for the local player a bouncing arrow.
 * InitPlayerInfo fills the panel from a SeatInfo, UpdatePlayerCredit changes the balance, and
 * Remove hides and clears the panel.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;
    using UnityEngine.UI;

    public class UserInfoView : MonoBehaviour {
        [SerializeField]
        GameObject userHolder;
        [SerializeField]
        Text coinText;
        [SerializeField]
        Text nameText;
        [SerializeField]
        GameObject playerArrow;

        public int playerId;
        public double balance;
        int tweenId;
        public void Reset() {
            nameText.text = string.Empty;
            coinText.text = string.Empty;
            gameObject.SetActive(false);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC) {
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            // The format groups digits and rounds away the decimals: 1234567.6 shows as 1,234,568
            // where commas group digits, and 0 shows as 0.
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;
            
            // Scaling both axes by -1 turns the panel upside down to match a rotated table.
            if (rotateC) {
                userHolder.transform.localScale = new Vector3(-1, -1, 1);
            }
            else {
                userHolder.transform.localScale = new Vector3(1, 1, 1);
            }

            if(isPlayer) {
                playerArrow.SetActive(true);
                // The arrow rises one unit and returns, 0.5 s per leg, ping-pongs 5 times, then
                // hides; tweenId lets Remove cancel it early.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y+1f, 0.5f).setLoopPingPong(5).setOnComplete( ()=> { playerArrow.SetActive(false); }).id;
            }
        }

        public void Remove() {
            gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = string.Empty;
            playerId = 0;
            LeanTween.cancel(tweenId);
            playerArrow.SetActive(false);
        }

        public void UpdatePlayerCredit(double credit) {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
