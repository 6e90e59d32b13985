/*
 * Shows one seat's player name and balance, and pops up queued wins as floating "+amount" texts,
 * one every 0.2 seconds. PlayAddCoinEffect only adds to two parallel lists, which Update consumes
 * in order. InitPlayerInfo and Remove clear the queue when the seat changes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish9 {
    public class UserInfoView : MonoBehaviour
    {
        [SerializeField] private GameObject userHolder;
        [SerializeField] private Text coinText;
        [SerializeField] private Text nameText;
        public int playerId = 0;
        public double balance = 0;

        public GameObject waitingObj;
        public GameObject waitingObj2;
        public GameObject coinPos;
        public GameObject[] coinPrefab;

        public GameObject betAmtObj;

        /// <summary>
        /// Parallel queues: the same index pairs an amount with its coinPrefab index, so the two
        /// lists must always change together.
        /// </summary>
        public List<double> winAmountList = new List<double>();
        public List<int> winAmountTypeList = new List<int>();
        private float timer = 0;
        private int tweenId;

        private bool isPlayer = false;

        public FishSfxController sfx;

        /// <summary>
        /// Unity also calls a method named Reset in the editor when the component is added or
        /// reset.
        /// </summary>
        public void Reset() {
            nameText.text = string.Empty;
            coinText.text = string.Empty;
            gameObject.SetActive(false);
        }

        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC) {
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            // The format groups thousands and always keeps one digit: 1234567 shows "1,234,567"
            // and 0 shows "0".
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;

            winAmountList.Clear();
            winAmountTypeList.Clear();

            this.isPlayer = isPlayer;

            waitingObj.SetActive(false);

            // A scale of (-1, -1) turns the UI by 180 degrees. betAmtObj uses ±2, which keeps its
            // doubled size.
            if(rotateC) {
                userHolder.transform.localScale = new Vector3(-1, -1, 1);
                waitingObj.transform.localScale = new Vector3(-1, -1, 1);
                if(waitingObj2 != null) {
                    waitingObj2.transform.localScale = new Vector3(-1, -1, 1);
                }

                if(betAmtObj != null) {
                    betAmtObj.transform.localScale = new Vector3(-2, -2, 1);
                }

            } else {
                userHolder.transform.localScale = new Vector3(1, 1, 1);
                waitingObj.transform.localScale = new Vector3(1, 1, 1);

                if(betAmtObj != null) {
                    betAmtObj.transform.localScale = new Vector3(2, 2, 1);
                }
            }



        }

        public void PlayAddCoinEffect(double amount, int type) {
            winAmountList.Add(amount);
            winAmountTypeList.Add(type);
        }

        private void Update() {
            // timer stops growing past 1. Three wins queued while idle show at once, then about
            // 0.2 s and 0.4 s later.
            if(timer <= 1) {
                timer += Time.deltaTime;
            }

            if(winAmountList.Count > 0 && timer >= 0.2f) {
                timer = 0;

                if(isPlayer) {
                    sfx.PlayCoinGet();
                }

                GameObject obj = Instantiate(coinPrefab[winAmountTypeList[0]], coinPos.transform);
                // If waitingObj2 is set, each popup is also mirrored horizontally.
                if(waitingObj2 != null) {
                    obj.transform.localScale = new Vector3(-1, 1, 1);
                }

                obj.GetComponent<Text>().text = "+" + winAmountList[0];

                Destroy(obj, 1.5f);
                winAmountList.RemoveAt(0);
                winAmountTypeList.RemoveAt(0);
            }
        }

        /// <summary>
        /// Clears the queues so a departed player's pending popups never show for the next
        /// occupant.
        /// </summary>
        public void Remove() {
            waitingObj.SetActive(true);
            
            gameObject.SetActive(false);
            coinText.text = "0";
            nameText.text = string.Empty;
            playerId = 0;
            LeanTween.cancel(tweenId);

            winAmountList.Clear();
            winAmountTypeList.Clear();
        }

        public void UpdatePlayerCredit(double credit) {
            balance = credit;

            coinText.text = credit.ToString("###,###,###,##0");
        }
    }
}
