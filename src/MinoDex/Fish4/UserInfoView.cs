/*
 * Shows one seat's player name, coin balance and win effects. InitPlayerInfo fills the seat from a
 * SeatInfo, mirrors it for flipped seats and marks the local player with a bobbing arrow, while
 * Remove and Reset clear it. PlayAddCoinEffect spawns floating payout labels that stack upward as
 * countCoin grows. Update resets that stack about one second after it starts.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish4
{
    public class UserInfoView : MonoBehaviour
    {
        public int playerId;
        public double balance;
        [SerializeField] GameObject userHolder;
        [SerializeField] Text coinText;
        [SerializeField] Text nameText;
        [SerializeField] GameObject playerArrow;
        public Sprite[] spriteArr;
        public GameObject waitingObj;
        public GameObject waitingObj2;
        public Animator winEffect;
        public GameObject coinPos;
        public bool rotate;
        /// <summary>
        /// countCoin counts the popups in the current burst, and time measures how long the burst
        /// has run.
        /// </summary>
        public int countCoin;
        public float countCoinDis = 0.1f;
        public float time;
        int tweenId;
        public void Reset()
        {
            nameText.text = string.Empty;
            coinText.text = string.Empty;


            gameObject.SetActive(false);
        }
        public void PlayWinEffect()
        {
            winEffect.Play("play");
        }
        private void Update()
        {
            if (countCoin > 0)
            {
                time += Time.deltaTime;
                // time advances only while popups are stacked and new popups do not restart it.
                // The stack therefore resets just over a second after its first popup, whatever
                // arrived in between.
                if (time > 1)
                {
                    countCoin = 0;
                    time = 0;
                }
            }
        }
        public void PlayAddCoinEffect(GameObject payOut, double amount)
        {
            GameObject go = Instantiate(payOut, gameObject.transform);
            go.GetComponentInChildren<Animator>().Play("play2");
            // The format groups thousands and always shows at least one digit: 1234567 becomes
            // "+1,234,567" and 0 becomes "+0".
            go.GetComponentInChildren<Text>().text = "+" + amount.ToString("###,###,###,##0");
            // Each popup in a burst sits countCoinDis higher than the one before. With the default
            // 0.1, the first three are offset by 0, 0.1 and 0.2.
            go.transform.localPosition = new Vector3(go.transform.localPosition.x,
                go.transform.localPosition.y + (countCoin) * countCoinDis, 0);
            if (rotate)
            {
                // Flipped seats negate all three scale axes of the popup.
                go.gameObject.transform.localScale = -Vector3.one;

            }
            Destroy(go, 3);
            // Shows the stored balance rather than amount, so the balance must already include
            // this payout through UpdatePlayerCredit or InitPlayerInfo.
            coinText.text = balance.ToString("###,###,###,##0");
            coinText.gameObject.GetComponent<Animator>().Play("Play");
            countCoin++;

        }
        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC)
        {
            rotate = rotateC;
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;

            playerId = seatInfo.playerId;
            waitingObj.SetActive(false);
            // Only the rotated branch changes the waiting objects' scale. The other branch resets
            // userHolder alone.
            if (rotateC)
            {
                userHolder.transform.localScale = new Vector3(-1, -1, 1);
                waitingObj.transform.localScale = new Vector3(-1, -1, 1);
                if (waitingObj2 != null)
                {
                    waitingObj2.transform.localScale = new Vector3(-1, -1, 1);
                }
            }
            else
            {
                userHolder.transform.localScale = new Vector3(1, 1, 1);
            }

            // spriteArr[1] is the frame for other players and spriteArr[0] the frame for the local
            // player, so spriteArr needs at least two entries.
            userHolder.GetComponent<Image>().sprite = spriteArr[1];
            if (isPlayer)
            {
                userHolder.GetComponent<Image>().sprite = spriteArr[0];
                playerArrow.SetActive(true);
                // The arrow moves 1 unit up over 0.5 s, ping-pongs for 5 loops, then hides itself.
                // Remove uses the stored id to cancel it early.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1, 0.5f)
                    .setLoopPingPong(5)
                    .setOnComplete(() => playerArrow.SetActive(false)).id;
            }
        }

        public void Remove()
        {
            waitingObj.SetActive(true);
            gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = string.Empty;
            playerId = 0;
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
