/*
 * Shows one seat's player: the name, a formatted coin balance, a waiting placeholder while the
 * seat is empty, an arrow that bobs over the local player, and coin effects spawned on wins.
 * InitPlayerInfo fills the seat and clears old coin effects, UpdatePlayerCredit refreshes the
 * balance, and Remove empties the seat and cancels the arrow tween.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.BranoNex {
    public class UserInfoView : MonoBehaviour {

        [SerializeField]
        private GameObject userHolder;

        [SerializeField]
        private Text coinText;
        [SerializeField]
        private Text nameText;

        [SerializeField]
        private GameObject playerArrow;

        public int playerId;
        public double balance;
        public GameObject waitingObj;
        public GameObject waitingObj2;
        /// <summary>
        /// Id of the arrow tween, kept so that Remove can cancel it.
        /// </summary>
        int tweenId;

        public GameObject CoinPrefab;
        public Transform coinParent;
        public Transform coinFly;

        /// <summary>
        /// Coin effect objects spawned for this seat; all of them are destroyed on the next
        /// InitPlayerInfo.
        /// </summary>
        public List<GameObject> coinsPre = new List<GameObject>();

        public void Reset() {
            nameText.text = string.Empty;
            coinText.text = string.Empty;
            this.gameObject.SetActive(false);
        }

        public void PlayAddCoinEffect(double amount, int type) {
            var go = Instantiate(CoinPrefab, coinParent);
            // When waitingObj2 is assigned, the spawned coin effect is mirrored on x.
            if(waitingObj2 != null) {
                go.transform.localScale = new Vector3(-1, 1, 1);
            }
            go.GetComponent<CoinChild>().WinAmountAnim(amount, type);
            coinsPre.Add(go);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC) {
            for (int i = 0; i < coinsPre.Count; i++) {
                Destroy(coinsPre[i]);
            }
            coinsPre.Clear();

            this.gameObject.SetActive(true);
            this.balance = seatInfo.balance;
            // The format groups thousands and rounds away decimals, so 1234567.8 shows as
            // 1,234,568 and 0 shows as 0.
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            this.playerId = seatInfo.playerId;
            waitingObj.SetActive(false);

            // rotateC flips the holder and the placeholders on both axes, turning them upside
            // down, while the holder keeps its 1.4 scale.
            if (rotateC) {
                userHolder.transform.localScale = new Vector3(-1.4f, -1.4f, 1f);
                waitingObj.transform.localScale = new Vector3(-1f, -1f, 1f);
                if(waitingObj2 != null) {
                    waitingObj2.transform.localScale = new Vector3(-1f, -1f, 1f);
                }
            } else {
                userHolder.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
                waitingObj.transform.localScale = new Vector3(1f, 1f, 1f);
            }

            if (isPlayer) {
                playerArrow.SetActive(true);
                // The arrow rises 1 unit over 0.5 seconds and ping-pongs for 5 loops, then hides
                // itself.
                tweenId = LeanTween.moveY(playerArrow, playerArrow.transform.position.y + 1f, 0.5f).setLoopPingPong(5).setOnComplete(() => {
                    playerArrow.SetActive(false);
                }).id;
            }
        }

        public void CheckIsRotate(bool rotateC) {
            if (rotateC) {
                userHolder.transform.localScale = new Vector3(-1.4f, -1.4f, 1f);
            } else {
                userHolder.transform.localScale = new Vector3(1.4f, 1.4f, 1f);
            }
        }

        public void Remove() {
            waitingObj.SetActive(true);
            this.gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = string.Empty;
            this.playerId = 0;

            // Cancels the bobbing if it is still running; the arrow is hidden either way.
            LeanTween.cancel(tweenId);
            playerArrow.SetActive(false);
        }

        public void UpdatePlayerCredit(double credit) {
            this.balance = credit;
            coinText.text = credit.ToString("###,###,###,##0");
        }

    }
}
