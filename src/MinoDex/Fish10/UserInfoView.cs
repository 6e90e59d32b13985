// Joined from MinoDex.Fish5.UserInfoView (the family copy of the shared fish framework), namespace changed to MinoDex.Fish10; Reset(rotateC) and the counting UpdatePlayerCredit added for this family's PoolView; coin sound named as in this family's FishSfxController.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace MinoDex.Fish10 {
    /// <summary>
    /// One seat's name, balance and floating win labels. InitPlayerInfo fills and shows the seat,
    /// Reset and Remove clear and hide it, and Update plays queued win labels one at a time.
    /// </summary>
    public class UserInfoView : MonoBehaviour {
        [SerializeField] private GameObject userHolder;
        [SerializeField] private Text coinText;
        [SerializeField] private Text nameText;
        public int playerId;
        /// <summary>
        /// The credit last set. The counting UpdatePlayerCredit starts its run from this value.
        /// </summary>
        public double balance;
        public GameObject waitingObj;
        public GameObject waitingObj2;
        public GameObject coinPos;

        public GameObject[] coinPrefab;
        public GameObject betAmtObj;
        /// <summary>
        /// Parallel queues filled by PlayAddCoinEffect. Entry 0 of each list belongs to the same
        /// win, and Update removes both together, so the lists stay the same length.
        /// </summary>
        public List<double> winAmountList = new List<double>();
        public List<int> winAmountTypeList = new List<int>();
        /// <summary>
        /// Seconds since the last label was shown. It stops growing once past 1, which is enough
        /// because Update only compares it with 0.2.
        /// </summary>
        float timer =0.0f;
        private bool isPlayer;
        public void Reset() {
            nameText.text = string.Empty;
            coinText.text = string.Empty;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Id of the running credit count-up, kept so that a newer count-up or Remove can cancel
        /// it.
        /// </summary>
        int tweenId;

        /// <summary>
        /// Drops any wins still queued from an earlier occupant. With rotateC, scaling x and y by
        /// -1 turns the holder and waiting objects 180 degrees; the bet display keeps its doubled
        /// size either way.
        /// </summary>
        public void InitPlayerInfo(SeatInfo seatInfo, bool isPlayer, bool rotateC) {
            gameObject.SetActive(true);
            balance = seatInfo.balance;
            coinText.text = seatInfo.balance.ToString("###,###,###,##0");
            nameText.text = seatInfo.playerName;
            playerId = seatInfo.playerId;
            winAmountList.Clear();
            winAmountTypeList.Clear();
            this.isPlayer = isPlayer;
            waitingObj.SetActive(false);

            if (rotateC) {
                userHolder.transform.localScale = new Vector3(-1f, -1f, 1f);
                waitingObj.transform.localScale = new Vector3(-1f, -1f, 1f);
                if (waitingObj2!= null) {
                    waitingObj2.transform.localScale = new Vector3(-1f, -1f, 1f);
                }

                if (betAmtObj != null) {
                    betAmtObj.transform.localScale = new Vector3(-2.0f, -2.0f, 1f);
                }
            } else {
                userHolder.transform.localScale = new Vector3(1f, 1f, 1f);
                waitingObj.transform.localScale = new Vector3(1f, 1f, 1f);
                if (betAmtObj != null) {
                    betAmtObj.transform.localScale = new Vector3(2.0f, 2.0f, 1f);
                }
            }

        }

        public FishSfxController sfx;
        /// <summary>
        /// Only queues the win; Update shows it later. type indexes coinPrefab, so it must be below
        /// that array's length.
        /// </summary>
        public void PlayAddCoinEffect(double amount, int type) {
            winAmountList.Add(amount);
            winAmountTypeList.Add(type);

        }

        void Update() {
            if(timer <= 1.0f) {
                timer += Time.deltaTime;
            }
            // Shows at most one label per 0.2 seconds. Three wins queued together appear about 0.2
            // seconds apart, and each label lives 1.5 seconds.
            if (winAmountList.Count > 0 && timer >= 0.2f) {
                timer = 0;
                if (isPlayer == true) {
                    // Only the local player's seat plays the coin sound.
                    sfx.PlayCoinJump();
                }
                GameObject tempCoinText = Instantiate(coinPrefab[winAmountTypeList[0]], coinPos.transform);
                if (waitingObj2 != null) {
                    tempCoinText.transform.localScale = new Vector3(-1f, 1f, 1f);
                }
                tempCoinText.GetComponent<Text>().text = "+" + winAmountList[0];
                Destroy(tempCoinText, 1.5f);
                winAmountList.RemoveAt(0);
                winAmountTypeList.RemoveAt(0);
            }
        }

        public void Remove() {
            // Unlike Reset, this also shows waitingObj, zeroes playerId, drops queued wins and
            // cancels any running count-up before hiding the seat.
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

        /// <summary>
        /// Fish10 PoolView: with countUp the shown balance runs from the old value to the new one.
        /// </summary>
        public void UpdatePlayerCredit(double credit, bool countUp) {
            // When counting is off or the seat is hidden, the text and balance are set at once.
            if (!countUp || !gameObject.activeInHierarchy) {
                UpdatePlayerCredit(credit);
                return;
            }
            // balance jumps to the target straight away, so a second call in the middle of a count
            // starts from the new target, not from the figure on screen. For example, going from
            // 1,000 to 1,500 shows 1,250 at t = 0.5 and ends at exactly 1,500.
            double from = balance;
            balance = credit;
            LeanTween.cancel(tweenId);
            tweenId = LeanTween.value(gameObject, 0f, 1f, 0.5f).setOnUpdate((float t) => {
                coinText.text = (from + (credit - from) * t).ToString("###,###,###,##0");
            }).setOnComplete(() => {
                coinText.text = credit.ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// Fish10 PoolView: clears the seat and turns its holder to match the board (rotateC).
        /// </summary>
        public void Reset(bool rotateC) {
            // Reset() hides the seat and empties both texts. Only the holder's orientation is set
            // here, not waitingObj or betAmtObj.
            Reset();
            if (userHolder != null) {
                userHolder.transform.localScale = rotateC ? new Vector3(-1f, -1f, 1f) : Vector3.one;
            }
        }
    }
}
