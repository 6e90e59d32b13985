/*
 * Shows one seat's player name and balance. InitPlayerInfo fills it from a SeatInfo, flips it for
 * rotated seats and bounces an arrow for the local player; Remove and Reset clear it and hide the
 * object, and UpdatePlayerCredit refreshes the balance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish
{
    public class UserInfoView : MonoBehaviour
    {
        [SerializeField]
        private GameObject userHolder = null;
        [SerializeField]
        private Text coinText = null;
        [SerializeField]
        private Text nameText = null;
        [SerializeField]
        private GameObject playerArrow = null;

        public int playerId;
        public double balance;
        private int tweenId;

        public void Reset()
        {
            nameText.text = string.Empty;
            coinText.text = string.Empty;
            gameObject.SetActive(false);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
        {
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            // The format gives group separators and always at least one digit: 1234567 shows as
            // "1,234,567" and 0 as "0".
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;

            if (rotateC)
            {
                // Scaling by -1 on both axes equals a 180-degree turn, keeping the holder upright
                // when the view is rotated.
                userHolder.transform.localScale = new Vector3(-1f, -1f, 1f);
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            if (isPlayer)
            {
                playerArrow.SetActive(true);

                // The arrow moves one unit up from its current world height and back in ping-pong
                // loops, then hides when the tween completes.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1f, 0.5f).setLoopPingPong(5).setOnComplete(()=> {
                    playerArrow.SetActive(false);
                }).id;
            }

        }

        public void Remove()
        {
            gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = string.Empty;
            playerId = 0;
            // Cancelling stops the bounce, and the arrow is hidden directly because the completion
            // callback never runs.
            LeanTween.cancel(tweenId);
            playerArrow.SetActive(false);
        }

        public void UpdatePlayerCredit(double credit)
        {
            balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
