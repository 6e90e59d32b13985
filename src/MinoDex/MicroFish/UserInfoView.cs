/*
 * Shows one seat's player: the name, a formatted coin balance and, for the local player, a profile
 * icon and a bouncing arrow. InitPlayerInfo fills the view from a SeatInfo and starts the arrow
 * tween, keeping its id so Remove can cancel it. Reset and Remove both hide the view and clear the
 * name. The rotate flag sets the holder's scale to -1 on both axes, which turns it 180 degrees.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.MicroFish
{
    public class UserInfoView : MonoBehaviour
    {
        [SerializeField] private GameObject   userHolder;
        [SerializeField] private Text         coinText;
        [SerializeField] private Text         nameText;
        [SerializeField] private GameObject   playerArrow;
        [SerializeField] private GameObject   playerProfileIcon;

        public int playerId;
        public double balance;

        int tweenId;

        public void Reset() {
            nameText.text = string.Empty;
            coinText.text = string.Empty;
            this.gameObject.SetActive(false);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer,bool rotateC)
        {
            // The icon is hidden first so that a view reused for another player does not keep it.
            playerProfileIcon.SetActive(false);

            gameObject.SetActive(true);
            balance = seatInfo.balance;
            // The format groups digits, prints 0 for zero and rounds fractions away; 1234567 shows
            // as 1,234,567 in a culture that uses commas.
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;

            if (rotateC)
            {
                userHolder.transform.localScale = new Vector3(-1f, -1f, 1f);
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1f, 1f, 1f);

            }
            if (isPlayer)
            {
                playerArrow.SetActive(true);
                playerProfileIcon.SetActive(true);

                // The arrow moves 1 unit up and back for a limited number of ping-pong loops, then
                // hides itself.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1f, 0.5f).setLoopPingPong(5).setOnComplete(() =>
                {
                    playerArrow.SetActive(false);
                }).id;
            }
        }

        public void CheckIsRotate(bool rotateC)
        {
            if (rotateC)
            {
                userHolder.transform.localScale = new Vector3(-1f, -1f, 1f);
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1f, 1f, 1f);

            }
        }

        public void Remove()
        {
            this.gameObject.SetActive(false);
            // Unlike Reset, this shows 0 instead of a blank and also clears playerId.
            coinText.text = "0";
            nameText.text = string.Empty;
            playerId = 0;
            // Stops the arrow tween started by InitPlayerInfo if it is still running.
            LeanTween.cancel(tweenId);

            playerArrow.SetActive(false);
            playerProfileIcon.SetActive(false);
        }

        public void UpdatePlayerCredit(double credit)
        {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
