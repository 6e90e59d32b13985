/*
 * Drives a dice big/small betting mini-game screen that talks to a game server through a
 * connection manager. StartSicBoGame initializes the screen once per game token, wires buttons and
 * lobby events, registers server callbacks and sends the join request. Server callbacks update
 * balance, totals and history, and the join and result messages start the round cycle:
 * StartCountdown (wait or reveal the result) hands off to EndCountdown (a betting window), which
 * ends by starting AnimateRollDice, until the next result broadcast restarts the loop. Logout,
 * maintenance, disconnect and most errors go through ResetGameToken, which stops every coroutine,
 * clears the screen and sets the token back to "-1".
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using static BriveMex.TaiXiuEnum;
using UnityEngine.Events;
using System.Collections.Generic;
using BriveMex.MiniGames.Sicbo.RoundHistory;

namespace BriveMex.MiniGames
{
    /// <summary>
    /// Bet sides are coded 1 for big and 2 for small throughout; each two-element Text or
    /// GameObject array below holds the big side at index 0 and the small side at index 1.
    /// </summary>
    public class MiniGameSicBoController : MonoBehaviour
    {
        #region Parameter

        //1 is tai, 2 is xiu
        [Header("SicBoData")]
        [SerializeField]
        [Tooltip("Big=1,Small=2")] int playerBetType = -1;
        /// <summary>
        /// Winning side from the last result broadcast. StartCountdown reads it at the 15 second
        /// mark to light the matching win effect; -1 lights none.
        /// </summary>
        [SerializeField] int resultBetType = -1;

        [SerializeField] long currentRoundID;
        /// <summary>
        /// Stays 0 until a result broadcast arrives; EndCountdown shows it as the round label only
        /// when it is nonzero.
        /// </summary>
        [SerializeField] long  nextRoundId;
        [SerializeField] long currentRoundTotalBetTai;
        [SerializeField] long currentRoundTotalBetXiu;
        [SerializeField] long currentRoundTotalPplBetTai;
        [SerializeField] long currentRoundTotalPplBetXiu;
        /// <summary>
        /// Together with the next two fields, copied from each balance broadcast; a payout above
        /// zero shows a win amount.
        /// </summary>
        [SerializeField] long validBetAmountFromServer;
        [SerializeField] long validPayOutFromServer;
        [SerializeField] long initialBetAmountForPlayer;
        /// <summary>
        /// Set from the join response and from each balance broadcast. OnClickBet rejects a pending
        /// stake larger than this value.
        /// </summary>
        [SerializeField] long playerBalance;
        /// <summary>
        /// Records the side of the last submitted bet; InitGame sets it to -1.
        /// </summary>
        [SerializeField] long playerPreviousBetType;
        [SerializeField]
        [Tooltip("PlayerBetAmount")] long betAmount = 0;
        /// <summary>
        /// Stake built up from chip presses but not yet submitted. Submitting or cancelling sets it
        /// back to 0.
        /// </summary>
        [SerializeField] long playerTotalBetAmount;
        /// <summary>
        /// Both counts stay -1 until the first waybill history arrives, so the history popup shows
        /// -1 before then.
        /// </summary>
        [SerializeField] int historyTotalBig = -1;
        [SerializeField] int historyTotalSmall = -1;
        /// <summary>
        /// Per-side sums of the bets this player submitted in the current round; cleared at round
        /// start and on full clean-up.
        /// </summary>
        [SerializeField] long ownBetXiu;
        [SerializeField] long ownBetTai;
        /// <summary>
        /// Chip values from the join response. It is replaced only when the server sends a
        /// non-empty list.
        /// </summary>
        [SerializeField] List<long> betOptionList = new List<long>();

        [Header("Sic Bo Button Object")]
        [SerializeField] Button btnTaiXiu;
        [SerializeField] Button btnChat;
        [SerializeField] Button btnRoundHistory;
        [SerializeField] Button btnHistory;
        [SerializeField] Button btnInfo;
        [SerializeField] Button btnStatement;
        [SerializeField] Button btnClose;
        [SerializeField] Button btnCancelBet;
        [SerializeField] Button btnSubmitBet;
        [SerializeField] Button btnTai;
        [SerializeField] Button btnXiu;
        /// <summary>
        /// Button i adds betAmountList[i]. UpdateBetList labels buttons by option index, so there
        /// must be at least as many buttons as bet options.
        /// </summary>
        [SerializeField] Button[] btnAmountBets;

        [Header("Sic Bo Text Object")]
        [SerializeField] Font greenFont;
        [SerializeField] Font redFont;
        [SerializeField] Text[] currentTotalBetTxt;
        [SerializeField] Text[] totalPplCountTxt;
        [SerializeField] Text[] totalAmountBetTxt;
        [SerializeField] Text[] totalAmountPlayerSuccessBetTxt;
        [SerializeField] Text roundTxt;
        [SerializeField] Text resultTxt;
        [SerializeField] Text cdTimerTxt;
        [SerializeField] Text endCdTxt;
        [SerializeField] Text historyCountBig;
        [SerializeField] Text historyCountSmall;

        [Header("Sic Bo Game Object ")]
        [SerializeField] CanvasGroup gamePanel;
        [SerializeField] CanvasGroup chatPanel;
        [SerializeField] CanvasGroup betPanel;
        [SerializeField] GameObject waitingPanel;
        [SerializeField] GameObject cdTimerBgObj;
        [SerializeField] GameObject resultObject;
        [SerializeField] GameObject diceCoverObj;
        [SerializeField] GameObject coverEffectObj;
        [SerializeField] GameObject broadcastTxtObj;
        /// <summary>
        /// Parallel to diceAnimators, which InitGame fills from these objects in the same order.
        /// </summary>
        [SerializeField] GameObject[] dices;
        [SerializeField] GameObject[] datsObject;
        [SerializeField] GameObject[] winEffectObjs;
        /// <summary>
        /// chooseUrBets and waitNextRound are toggled in pairs in loops bounded by
        /// chooseUrBets.Length, so waitNextRound needs at least that many entries.
        /// </summary>
        [SerializeField] GameObject[] chooseUrBets;
        [SerializeField] GameObject[] waitNextRound;

        [Header("Sic Bo Bet List ")]
        [SerializeField] long[] betAmountList;

        /// <summary>
        /// WaybillHistoryListener clears and fills indices 0, 1 and 2, so this array needs three
        /// layouts.
        /// </summary>
        [SerializeField] MiniGameSicBoLayoutController[] historyResults;
        [SerializeField] MGSicBoTransactionLogController transactionLogController;

        [SerializeField] MiniGameChatManager chatManager;
        MiniGameSicBoPopUpController popUpController;

        [SerializeField] string TaiXiuAppId = "YOUR_APP_ID";
        [SerializeField] string LOBBY_TOKEN;
        /// <summary>
        /// "-1" means no game is running. StartSicBoGame initializes only while it holds this
        /// value, and ResetGameToken writes it back.
        /// </summary>
        [SerializeField] string GAME_TOKEN = "-1";
        [SerializeField] string PLAYER_NAME = string.Empty;

        /// <summary>
        /// Set true as soon as the join request is sent. ResetGameToken tears the session down only
        /// while it is true.
        /// </summary>
        [SerializeField] bool isConnected = false;
        private VMTaiXiuConnManager taixiuCManager;

        /// <summary>
        /// Captured in Awake, before anything moves them, so later clean-ups and
        /// ResetCoverEffectPos can restore them.
        /// </summary>
        Vector3 diceCoverDefaultPos;
        Vector3 coverEffectDefaultPos;

        Animator[] diceAnimators;
        /// <summary>
        /// Prefix for dice animation state names; AnimateRollDice appends a face from 1 to 6,
        /// giving states such as "roll_4".
        /// </summary>
        string strRoll = "roll_";
        Animator coverEffectAnim;

        CanvasGroup waitingCG;

        /// <summary>
        /// Handles to the running countdowns and the dice roll. They are kept so a new countdown
        /// can stop the previous one before starting, which keeps two loops from driving the same
        /// timers.
        /// </summary>
        Coroutine coStartCount;
        Coroutine coEndCount;

        Coroutine coRollDice;

        /// <summary>
        /// Captured in Start. ResetTaiXiuPos moves the panel back here each time StartSicBoGame
        /// runs.
        /// </summary>
        [SerializeField] Vector2 defaultRectGamePanel;

        bool isChatConnected;
        [SerializeField] bool isMaintenance;
        #endregion

        private void Start()
        {
            // Awake has already run at this point, so the popup lookup and default positions are
            // in place. The token is set back to the sentinel here and a fresh connection manager
            // is created.
            GAME_TOKEN = "-1";
            taixiuCManager = new VMTaiXiuConnManager();

            if (gamePanel.transform.GetComponent<RectTransform>() != null)
            {
                defaultRectGamePanel = gamePanel.transform.GetComponent<RectTransform>().anchoredPosition;
            }
        }

        private void Awake()
        {
            // Found in the scene once. Every popup action below depends on this lookup having
            // found a controller.
            popUpController = FindObjectOfType<MiniGameSicBoPopUpController>();

            diceCoverDefaultPos = diceCoverObj.transform.localPosition;
            coverEffectDefaultPos = coverEffectObj.transform.localPosition;
        }


        void ActiveChatPanel(bool isActive = true)
        {
            // Alpha, interactable and blocksRaycasts change together; a panel with only alpha 0
            // would still catch clicks.
            chatPanel.alpha = isActive ? 1.0f : 0f;
            chatPanel.interactable = isActive ? true : false;
            chatPanel.blocksRaycasts = isActive ? true : false;
        }

        /// <summary>
        /// Order matters here: the cover effect animator and the waiting CanvasGroup must be
        /// fetched before OnCleanUp, which plays the animator and drives the group. The method ends
        /// with the waiting panel up, the side buttons locked and the dice cover shown until the
        /// join response starts a countdown.
        /// </summary>
        private void InitGame()
        {
            this.isConnected = false;
            ActiveChatPanel(false);

            btnRoundHistory.interactable = false;
            playerPreviousBetType = -1;
            diceAnimators = new Animator[dices.Length];

            coverEffectAnim = coverEffectObj.GetComponent<Animator>();
            waitingCG = waitingPanel.GetComponent<CanvasGroup>();

            OnCleanUp();
            for (int i = 0; i < dices.Length; i++)
            {
                diceAnimators[i] = dices[i].GetComponent<Animator>();
            }
            SetupButton();
            EnableWaitNextRound();
            EnableBetTypeBtn(false);
            SetDiceCoverStatus();
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Buttons that are inactive or disabled at the time of the call are skipped, so their
        /// listeners stay attached. The two lobby events registered in SetupButton are always
        /// removed.
        /// </summary>
        void RemoveAllSicboListener()
        {
            if (btnChat.isActiveAndEnabled)
            {
                btnChat.onClick.RemoveAllListeners();
            }
            if (btnHistory.isActiveAndEnabled)
            {
                btnHistory.onClick.RemoveAllListeners();
            }
            if (btnRoundHistory.isActiveAndEnabled)
            {
                btnRoundHistory.onClick.RemoveAllListeners();
            }
            if (btnInfo.isActiveAndEnabled)
            {
                btnInfo.onClick.RemoveAllListeners();
            }
            if (btnStatement.isActiveAndEnabled)
            {
                btnStatement.onClick.RemoveAllListeners();
            }
            if (btnClose.isActiveAndEnabled)
            {
                btnClose.onClick.RemoveAllListeners();
            }
            if (btnTai.isActiveAndEnabled)
            {
                btnTai.onClick.RemoveAllListeners();
            }
            if (btnXiu.isActiveAndEnabled)
            {
                btnXiu.onClick.RemoveAllListeners();
            }
            if (btnSubmitBet.isActiveAndEnabled)
            {
                btnSubmitBet.onClick.RemoveAllListeners();
            }
            if (btnCancelBet.isActiveAndEnabled)
            {
                btnCancelBet.onClick.RemoveAllListeners();
            }

            for (int i = 0; i < btnAmountBets.Length; i++)
            {
                if (btnAmountBets[i].isActiveAndEnabled)
                {
                    btnAmountBets[i].onClick.RemoveAllListeners();
                }
            }

            ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.proxyClose, OnLogOutListener);
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.sceneEnd, OnBtnCloseClick);
        }

        /// <summary>
        /// Registers the lobby logout and scene-end events and binds every button. The chat
        /// listener is added only when the chat button is active at this moment.
        /// </summary>
        void SetupButton()
        {
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.proxyClose, OnLogOutListener);
           
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.sceneEnd, OnBtnCloseClick);

            if (btnChat.isActiveAndEnabled)
            {
                btnChat.onClick.AddListener(OnBtnChatClick);
            }

            btnHistory.onClick.AddListener(OnBtnHistoryClick);
            btnRoundHistory.onClick.AddListener(OnRoundHistoryClick);
            btnInfo.onClick.AddListener(OnBtnInfoClick);
            btnStatement.onClick.AddListener(OnBtnStatementClick);

            btnClose.onClick.AddListener(OnBtnCloseClick);

            // The two side buttons pass fixed codes: 1 for big and 2 for small.
            btnTai.onClick.AddListener(()=> { OnBetTypeClick(1); });
            btnXiu.onClick.AddListener(() => { OnBetTypeClick(2); });

            btnSubmitBet.onClick.AddListener(OnClickBet);
            btnCancelBet.onClick.AddListener(OnClearBet);

            for (int i = 0; i < btnAmountBets.Length; i++)
            {
                // Each closure gets its own copy of the index. A C# for loop shares one loop
                // variable, so capturing i directly would make every button use the final value.
                int tem = i;
                btnAmountBets[i].onClick.AddListener(() => { OnBetAmountClick(tem); });
            }
        }

        /// <summary>
        /// Shows a signed amount with a rise or fall animation. "###,###,##0" groups thousands and
        /// keeps a single 0 for zero, so 1234567 becomes "1,234,567" and a loss becomes
        /// "-1,234,567". OnClickBet shows the stake as a loss, and a positive payout is shown as a
        /// win.
        /// </summary>
        void PlayBroadcastTxt(long amount,bool isWin =false)
        {
            string broadcastStr;
            if (isWin)
            {
                broadcastTxtObj.GetComponent<Animator>().Play("Up");
                broadcastStr = amount.ToString("###,###,##0");
            }
            else
            {
                broadcastTxtObj.GetComponent<Animator>().Play("Down");
                broadcastStr = "-" + amount.ToString("###,###,##0");
            }
            broadcastTxtObj.GetComponent<Text>().text = broadcastStr;
        }

        /// <summary>
        /// The roll is visual only. Each die plays a random "roll_n" state (Random.Range with ints
        /// excludes 7, so faces run from 1 to 6), the fire effect plays, and after one second the
        /// dice cover is shown. The real faces arrive later through SetDiceNumber.
        /// </summary>
        IEnumerator AnimateRollDice()
        {
            for (int i = 0; i < dices.Length; i++)
            {
                int j = i;
                int face = Random.Range(1, 7);
                dices[j].SetActive(true);
                diceAnimators[j].Play(strRoll + face.ToString());
            }

            coverEffectAnim.Play("ActiveFireEffect");
            yield return new WaitForSeconds(1f);
            SetDiceCoverStatus();
        }

        private void EnableBetTypeBtn(bool isActive=true)
        {
            btnTai.interactable = isActive ? true : false;
            btnXiu.interactable = isActive ? true : false;
        }

        /// <summary>
        /// Plays the state named by each face, for example "5", so the list needs at least one
        /// entry per die. The cover is made clickable again once the faces are set.
        /// </summary>
        private void SetDiceNumber(List<int> index)
        {
            for (int i = 0; i < dices.Length; i++)
            {
                dices[i].SetActive(true);
                diceAnimators[i].Play(index[i].ToString());
            }
            diceCoverObj.GetComponent<Image>().raycastTarget = true;
        }

        private void DeactiveDice()
        {
            for (int i = 0; i < dices.Length; i++)
            {
                dices[i].SetActive(false);
            }
        }

        /// <summary>
        /// Visibility and input are set separately. (true, false), the form used most here, leaves
        /// the panel visible but blocks clicks while betting is locked.
        /// </summary>
        private void ActiveBetPanel(bool isActive = true, bool isInteractable = true)
        {
            betPanel.alpha = isActive ? 1 : 0;
            betPanel.blocksRaycasts = isInteractable ? true : false;
            betPanel.interactable = isInteractable ? true : false;
        }

        void RoundEndCleanUp()
        {
        }

        /// <summary>
        /// Resets everything that belongs to one round (stakes, submitted sums, totals, timers,
        /// result and win effects). Unlike OnCleanUp, it leaves the bet panel visible but locked
        /// until a side is chosen.
        /// </summary>
        void RoundStartCleanUp()
        {
            diceCoverObj.transform.localPosition = diceCoverDefaultPos;

            EnableWaitingPanel(false);
            ActiveBetPanel(true, false);
            broadcastTxtObj.GetComponent<Animator>().Play("Hide");
            coverEffectAnim.Play("Hide");

            ownBetXiu = 0;
            ownBetTai = 0;

            betAmount = 0;
            playerTotalBetAmount = 0;
            playerBetType = -1;
            resultBetType = -1;

            currentRoundTotalBetTai = 0;
            currentRoundTotalBetXiu = 0;
            currentRoundTotalPplBetTai = 0;
            currentRoundTotalPplBetXiu = 0;

            totalPplCountTxt[0].text = "0";
            totalPplCountTxt[1].text = "0";
            ResetCurrentTotalBetTxt();

            totalAmountBetTxt[0].text = "0";
            totalAmountBetTxt[1].text = "0";

            ResetPlayerSuccessBetTxt();

            endCdTxt.gameObject.SetActive(false);
            cdTimerTxt.gameObject.SetActive(false);
            cdTimerBgObj.SetActive(false);

            resultObject.SetActive(false);

            datsObject[0].SetActive(true);
            datsObject[1].SetActive(true);

            currentTotalBetTxt[0].gameObject.SetActive(false);
            currentTotalBetTxt[1].gameObject.SetActive(false);

            winEffectObjs[0].SetActive(false);
            winEffectObjs[1].SetActive(false);

            Debug.Log("============Round Start Clean Up==========");
        }

        #region Button Listener

        bool isChatClick;

        public void OnBtnChatClick()
        {
            // The toggle keeps its own flag, apart from ActiveChatPanel; ResetGameToken clears the
            // flag so the next toggle opens the chat again.
            isChatClick = !isChatClick;
            chatPanel.alpha = isChatClick ? 1.0f : 0f;
            chatPanel.interactable = isChatClick;
            chatPanel.blocksRaycasts = isChatClick;

            if (isChatClick)
            {
                chatManager.ResetChatContentPosition();
            }
        }

        public void OnBtnHistoryClick()
        {
            popUpController.ShowHistory(true);
            // Copies the cached waybill counts, which read -1 until a waybill history has arrived.
            historyCountBig.text = historyTotalBig.ToString();
            historyCountSmall.text = historyTotalSmall.ToString();
        }

        public void OnBtnInfoClick()
        {
            popUpController.ShowInstruction(true);
        }

        public void OnBtnStatementClick()
        {
            popUpController.ShowTransaction(true);
        }

        /// <summary>
        /// Hides the game through its CanvasGroup only, so the connection and the countdowns keep
        /// running. The cover effect is parked at (-5000,-5000,-5000) until ResetCoverEffectPos
        /// restores it, and the launch button is enabled again. The lobby scene-end event also
        /// lands here.
        /// </summary>
        public void OnBtnCloseClick()
        {
            gamePanel.alpha = 0;
            gamePanel.interactable = false;
            gamePanel.blocksRaycasts = false;
            popUpController.ClosePopUp();

            coverEffectObj.transform.localPosition = new Vector3 (-5000,-5000,-5000);
            btnTaiXiu.interactable = true;
        }

        public void DisableTaiXiuBtnClick()
        {
            // Called once the game has started, so the launch button cannot start a second session
            // while the panel is open.
            btnTaiXiu.interactable = false;
        }

        public void ResetTaiXiuPos()
        {
            gamePanel.transform.GetComponent<RectTransform>().anchoredPosition = defaultRectGamePanel;
        }

        public void ResetCoverEffectPos()
        {
            if (coverEffectObj != null)
            {
                coverEffectObj.transform.localPosition = coverEffectDefaultPos;
            }
        }

        void OnRoundHistoryClick()
        {
            popUpController.ShowRoundHistory(true);
        }

        /// <summary>
        /// Ignored until a side is chosen. Each press adds the chip value to the pending stake:
        /// with big chosen, chips of 100 and then 500 give playerTotalBetAmount 600, shown as "600"
        /// in currentTotalBetTxt[0]. The index must fall inside betAmountList.
        /// </summary>
        private void OnBetAmountClick(int i)
        {
            if (playerBetType == -1)
                return;

            this.betAmount = betAmountList[i];
            this.playerTotalBetAmount += betAmount;
            if (playerBetType == 1)
            {
                currentTotalBetTxt[0].text = playerTotalBetAmount.ToString("###,###,##0");
            }
            else
            {
                currentTotalBetTxt[1].text = playerTotalBetAmount.ToString("###,###,##0");
            }
        }

        /// <summary>
        /// Hides the datsObject of the chosen side and shows that side's pending stake. Any code
        /// other than 1 or 2 restores both sides, hides both stake texts and logs an error.
        /// </summary>
        private void ActiveBetType(int betType)
        {
            switch (betType)
            {
                case 1:
                    datsObject[0].SetActive(false);
                    datsObject[1].SetActive(true);

                    currentTotalBetTxt[0].gameObject.SetActive(true);
                    currentTotalBetTxt[1].gameObject.SetActive(false);
                    currentTotalBetTxt[0].text = playerTotalBetAmount.ToString("###,###,##0");
                    break;
                case 2:
                    datsObject[0].SetActive(true);
                    datsObject[1].SetActive(false);

                    currentTotalBetTxt[0].gameObject.SetActive(false);
                    currentTotalBetTxt[1].gameObject.SetActive(true);
                    currentTotalBetTxt[1].text = playerTotalBetAmount.ToString("###,###,##0");

                    break;
                default:
                    datsObject[0].SetActive(true);
                    datsObject[1].SetActive(true);
                    currentTotalBetTxt[0].gameObject.SetActive(false);
                    currentTotalBetTxt[1].gameObject.SetActive(false);
                    Debug.LogError("Wrong Bet Type!!\n Type: " + betType);
                    break;
            }
        }

        /// <summary>
        /// Switching sides keeps the pending stake and moves its display to the newly chosen side,
        /// then unlocks the bet panel.
        /// </summary>
        private void OnBetTypeClick(int i)
        {
            playerBetType = i;

            ActiveBetType(playerBetType);
            ActiveBetPanel();
        }



        private void OnClickBet()
        {
            // Returns with no feedback when no side is chosen, the stake is 0 or the stake exceeds
            // the known balance; for example, with a balance of 1000 a stake of 1500 is dropped.
            if (playerBetType == -1 || playerTotalBetAmount == 0 || playerTotalBetAmount > playerBalance)
                return;

            // The submitted sum and its text are updated locally before any server reply. A BET
            // error 707 later sets the success texts back to 0.
            playerPreviousBetType = playerBetType;
            if (playerBetType == 1)
            {
                ownBetTai += playerTotalBetAmount;

                totalAmountPlayerSuccessBetTxt[0].text = ownBetTai.ToString("###,###,##0");
                currentTotalBetTxt[0].text = "0";
            }
            else
            {
                ownBetXiu += playerTotalBetAmount;

                totalAmountPlayerSuccessBetTxt[1].text = ownBetXiu.ToString("###,###,##0");
                currentTotalBetTxt[1].text = "0";
            }

            PlayBroadcastTxt(playerTotalBetAmount);

            ActiveBetPanel(true, false);
            // The request goes out after the panel is locked. OnClearBet then sets the side back
            // to -1, so the next bet needs a new side choice.
            taixiuCManager.bet(playerBetType, playerTotalBetAmount);
            OnClearBet();
        }

        void OnClearBet()
        {
            OnCleanUpBet();
        }
        #endregion

        /// <summary>
        /// An empty option list leaves the previous chip values and labels as they were. Labels are
        /// written by option index into btnAmountBets.
        /// </summary>
        void UpdateBetList()
        {
            if (betOptionList.Count > 0)
            {
                betAmountList = new long[betOptionList.Count];
                for (int i = 0; i < betOptionList.Count; i++)
                {
                    betAmountList[i] = betOptionList[i];
                    btnAmountBets[i].GetComponentInChildren<Text>().text = AmountConversion(betAmountList[i]);
                }
            }
        }

        /// <summary>
        /// Labels chips with integer division, so values truncate: 1500 gives "1K", 2500000 gives
        /// "2M", 3000000000 gives "3B", and 999 stays "999". Values below 1000, negatives included,
        /// take the last branch with no suffix, and each branch overwrites the initial " ".
        /// </summary>
        string AmountConversion(long amount)
        {
            string type = " ";
            long value = 0;

            if (amount >= 1000 && amount < 1000000)
            {
                type = "K";
                value = amount / 1000;
            }
            else if (amount >= 1000000 && amount < 1000000000)
            {
                type = "M";
                value = amount / 1000000;
            }
            else if (amount >= 1000000000)
            {
                type = "B";
                value = amount / 1000000000;
            }
            else
            {
                type = string.Empty;
                value = amount;
            }

            string strVal = value + type;
            return strVal;
        }

        /// <summary>
        /// All three CanvasGroup flags follow one switch, so a hidden waiting panel also stops
        /// catching clicks.
        /// </summary>
        void EnableWaitingPanel(bool isActive = true)
        {
            waitingCG.blocksRaycasts = isActive ? true : false;
            waitingCG.interactable = isActive ? true : false;
            waitingCG.alpha = isActive ? 1.0f : 0;
        }

        /// <summary>
        /// Shows the choose-your-bet prompt and hides the wait-next-round prompt, or the reverse,
        /// and shows or hides the waiting panel to match. EnableWaitNextRound below does the mirror
        /// image.
        /// </summary>
        void EnableChooseUrBet(bool isActive = true)
        {
            for (int i = 0; i < chooseUrBets.Length; i++)
            {
                chooseUrBets[i].SetActive(isActive);
                waitNextRound[i].SetActive(!isActive);
            }

            EnableWaitingPanel(isActive);
        }
        void EnableWaitNextRound(bool isActive = true)
        {
            for (int i = 0; i < chooseUrBets.Length; i++)
            {
                waitNextRound[i].SetActive(isActive);
                chooseUrBets[i].SetActive(!isActive);
            }

            EnableWaitingPanel(isActive);
        }

        /// <summary>
        /// Clears only the unsubmitted stake and side choice. Submitted sums in ownBetTai and
        /// ownBetXiu, and their success texts, stay as they are.
        /// </summary>
        void OnCleanUpBet()
        {
            betAmount = 0;
            playerTotalBetAmount = 0;
            playerBetType = -1;

            datsObject[0].SetActive(true);
            datsObject[1].SetActive(true);
            currentTotalBetTxt[0].text = "0";
            currentTotalBetTxt[1].text = "0";
            currentTotalBetTxt[0].gameObject.SetActive(false);
            currentTotalBetTxt[1].gameObject.SetActive(false);
        }

        /// <summary>
        /// Full reset used at init and on teardown. Beyond what RoundStartCleanUp covers, it hides
        /// the dice cover, makes it unclickable, hides the waiting panel and leaves the bet panel
        /// alone.
        /// </summary>
        void OnCleanUp()
        {
            diceCoverObj.transform.localPosition = diceCoverDefaultPos;
            broadcastTxtObj.GetComponent<Animator>().Play("Hide");

            diceCoverObj.GetComponent<Image>().raycastTarget = false;
            SetDiceCoverStatus(false);
            EnableWaitingPanel(false);
            coverEffectAnim.Play("Hide");
            betAmount = 0;

            ownBetTai = 0;
            ownBetXiu = 0;

            playerTotalBetAmount = 0;
            playerBetType = -1;
            resultBetType = -1;

            currentRoundTotalBetTai = 0;
            currentRoundTotalBetXiu = 0;
            currentRoundTotalPplBetTai = 0;
            currentRoundTotalPplBetXiu = 0;

            totalPplCountTxt[0].text = "0";
            totalPplCountTxt[1].text = "0";
            currentTotalBetTxt[0].text = "0";
            currentTotalBetTxt[1].text = "0";

            totalAmountBetTxt[0].text = "0";
            totalAmountBetTxt[1].text = "0";

            ResetPlayerSuccessBetTxt();

            endCdTxt.gameObject.SetActive(false);
            cdTimerTxt.gameObject.SetActive(false);
            cdTimerBgObj.SetActive(false);

            resultObject.SetActive(false);

            datsObject[0].SetActive(true);
            datsObject[1].SetActive(true);

            currentTotalBetTxt[0].gameObject.SetActive(false);
            currentTotalBetTxt[1].gameObject.SetActive(false);

            winEffectObjs[0].SetActive(false);
            winEffectObjs[1].SetActive(false);
        }

        void SetRoundText(long roundID)
        {
            // Round ids show with a hash prefix, for example 1024 becomes "#1024".
            roundTxt.text = "#" + roundID.ToString();
        }

        void ResetPlayerSuccessBetTxt()
        {
            totalAmountPlayerSuccessBetTxt[0].text = "0";
            totalAmountPlayerSuccessBetTxt[1].text = "0";
        }

        #region Game Controller

        /// <summary>
        /// A non-empty player name replaces the stored one on every call. Setup runs only while the
        /// token is "-1", so later calls just move the panel back to its default place. InitGame
        /// must come before InitSocket, because it sets isConnected to false and InitSocket then
        /// sets it to true.
        /// </summary>
        public void StartSicBoGame(string _gameTkn, string _appID,string _playerName)
        {

            if (_playerName != null && _playerName != string.Empty)
            {
                PLAYER_NAME = _playerName;
            }

            if (GAME_TOKEN == "-1")
            {
                InitGame();
                GAME_TOKEN = _gameTkn;
                InitSocket(_gameTkn, _appID);
                DisableTaiXiuBtnClick();
            }

            ResetTaiXiuPos();
        }

        public string GetGameToken()
        {
            return GAME_TOKEN;
        }

        /// <summary>
        /// Bound to the lobby proxyClose event in SetupButton.
        /// </summary>
        public void OnLogOutListener()
        {
            ResetGameToken();
        }

        /// <summary>
        /// The chat room is reset even when no session is open. With a session, the method logs
        /// out, stops all coroutines and nulls their handles so later checks do not stop stale
        /// ones, clears the screen and transaction log, closes the panel and popups, unbinds the
        /// listeners, and sets the token to "-1" so the next StartSicBoGame reinitializes.
        /// </summary>
        void ResetGameToken()
        {
            if (chatManager != null)
            {
                chatManager.ResetChatRoom();
            }

            if (isConnected)
            {
                taixiuCManager.LogoutGame();
                GAME_TOKEN = "-1";
                StopAllCoroutines();
                coStartCount = null;
                coEndCount = null;
                coRollDice = null;
                OnCleanUp();
                transactionLogController.ClearItemData();
                OnBtnCloseClick();
                popUpController.ClosePopUp();
                RemoveAllSicboListener();
                isConnected = false;
                isChatClick = false;
            }
        }

        /// <summary>
        /// All server callbacks are registered before joinGame, so the join response and the first
        /// broadcasts find a handler. isConnected turns true when the request is sent, not when the
        /// server answers.
        /// </summary>
        void InitSocket(string gameTkn, string appID)
        {
            taixiuCManager.init(appID);

            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.JOIN_GAME, JoinGameListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.BET, BetListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.BROADCAST_TOTAL_BETS, TotalBetsBroadcastListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.BROADCAST_BALANCE, UpdateBalanceListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.BROADCAST_RESULT, ResultBroadcastListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.MAINTENANCE, MaintenanceBroadcastListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.WAYBILL_HISTORY, WaybillHistoryListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.MY_BET_HISTORY, MyBetHistoryListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.ROUND_HISTORY, RoundHistoryListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.ERROR, ErrorListener);
            taixiuCManager.addEvtListener(TaiXiuEnum.CommandCode.GAME_SERVER_DISCONNECTED, GameServerDisconnectedListener);

            taixiuCManager.joinGame(gameTkn);
            isConnected = true;
        }

        void ProxyCloseListener()
        {
            ResetGameToken();
        }

        /// <summary>
        /// The countdowns tick once per second, so these timestamp differences are used as seconds.
        /// Example: start 1000, stop 1045. At time 990, offset is -10, so StartCountdown waits 10 s
        /// in silence and then opens a 45 s betting window. At 1010, offset is 10 and roundDuration
        /// is 1045-1000-10 = 35, so EndCountdown runs for 35 s.
        /// </summary>
        void JoinGameListener(object obj)
        {
            TaiXiuJoinGameRespObj joinGameRespObj = obj as TaiXiuJoinGameRespObj;
            // The chat room is created only after a successful join, using the stored player name.
            chatManager.InitTaiXiuChatRoom(PLAYER_NAME);
            this.currentRoundID = joinGameRespObj.CurrentRound.RoundId;

            long balance = joinGameRespObj.Balance;
            long currentTime = joinGameRespObj.TimeStamp;
            long roundStartTime = joinGameRespObj.CurrentRound.RoundStartTime;
            long roundStopTime = joinGameRespObj.CurrentRound.RoundStopTime;

            playerBalance = balance;

            long offset = (currentTime - roundStartTime);
            long diff = roundStopTime - currentTime;
            long roundDuration = roundStopTime - roundStartTime - offset;

            if (joinGameRespObj.BetList.Count > 0)
            {
                betOptionList = joinGameRespObj.BetList;
            }
            UpdateBetList();
            SetRoundText(currentRoundID);           

            if (offset < 0)
            {
                Debug.Log("============Show waiting==========\n" + offset); // next round start in 0:xx 

                EnableWaitNextRound();
                EnableBetTypeBtn(false);
                SetDiceCoverStatus();
                if (coStartCount != null)
                {
                    StopCoroutine(coStartCount);
                }

                coStartCount = StartCoroutine(StartCountdown("Next Round Start In", offset));
            }
            else
            {
                Debug.Log("============Show Result==========\n " + diff); // end in 0:xx
                
                if (coEndCount != null)
                {
                    StopCoroutine(coEndCount);
                }
                coEndCount = StartCoroutine(EndCountdown("End In", roundDuration));
            }

           
            SetTotalPplCountTxt(joinGameRespObj.CurrentTotalBets.BettingBigPlayerCount, joinGameRespObj.CurrentTotalBets.BettingSmallPlayerCount);
            SetTotalAmountBetTxt(joinGameRespObj.CurrentTotalBets.BettingBigAmount, joinGameRespObj.CurrentTotalBets.BettingSmallAmount);

            Debug.Log("### TEST SCENE JOIN GAME ###\n/n currentRoundID: " + currentRoundID);
        }

        void BetListener(object obj)
        {
            TaiXiuBetRespObj betRespObj = obj as TaiXiuBetRespObj;
            Debug.Log("### TEST SCENE BET ###\n" + betRespObj.BetAmount);
        }

        /// <summary>
        /// Each broadcast overwrites both sides' player counts and amounts; nothing is added to the
        /// previous values.
        /// </summary>
        void TotalBetsBroadcastListener(object obj)
        {
            TaiXiuTotalBetsRespObj totalBetsRespObj = obj as TaiXiuTotalBetsRespObj;
            Debug.Log("### TEST SCENE TOTAL BET BROADCAST ###");

            SetTotalPplCountTxt(totalBetsRespObj.BettingBigPlayerCount, totalBetsRespObj.BettingSmallPlayerCount);
            SetTotalAmountBetTxt(totalBetsRespObj.BettingBigAmount, totalBetsRespObj.BettingSmallAmount);
        }

        void SetTotalPplCountTxt(int bigCount,int smallCount)
        {
            totalPplCountTxt[0].text =  bigCount.ToString();
            totalPplCountTxt[1].text =  smallCount.ToString();
        }

        void SetTotalAmountBetTxt(long bigAmount,long smallAmount)
        {
            totalAmountBetTxt[0].text = bigAmount.ToString("###,###,##0");
            totalAmountBetTxt[1].text = smallAmount.ToString("###,###,##0");
        }

        /// <summary>
        /// The local playerBalance hides the field, so the field is written through this. The
        /// success text is updated only when a side is chosen at arrival time, and a payout above
        /// zero shows as a win.
        /// </summary>
        void UpdateBalanceListener(object obj)
        {
            TaiXiuBalanceBroadcastObj balanceBroadcastObj = obj as TaiXiuBalanceBroadcastObj;
            long validBetAmount = balanceBroadcastObj.ValidBetAmount;
            long validPayout = balanceBroadcastObj.ValidPayout;
            long playerBalance = balanceBroadcastObj.Balance;
            long initialBetAmount = balanceBroadcastObj.InitialBetAmount;
            long winAmount = balanceBroadcastObj.WinAmount;

            validBetAmountFromServer = validBetAmount;
            validPayOutFromServer = validPayout;
            this.playerBalance = playerBalance;
            initialBetAmountForPlayer = initialBetAmount;

            if (playerBetType == 1)
            {
                totalAmountPlayerSuccessBetTxt[0].text = validBetAmountFromServer.ToString("###,###,##0");
            }
            else if(playerBetType == 2)
            {
                totalAmountPlayerSuccessBetTxt[1].text = validBetAmountFromServer.ToString("###,###,##0");
            }
            

            if(validPayOutFromServer > 0)
            {
                PlayBroadcastTxt(validPayOutFromServer,true);
            }
            
            Debug.Log("### TEST SCENE UPDATE BALANCE ###\n" + balanceBroadcastObj.ValidPayout);
        }

        void MaintenanceBroadcastListener(object obj)
        {
            TaiXiuMaintenanceBroadcastRespObj maintenanceBroadcastRespObj = obj as TaiXiuMaintenanceBroadcastRespObj;
            // A true flag tears down the whole session through ResetGameToken; false is only
            // logged.
            this.isMaintenance = maintenanceBroadcastRespObj.isMaintenance;

            if (isMaintenance)
            {
                ResetGameToken();
            }

            Debug.LogWarning("Tai xiu isMaintenance: " + this.isMaintenance);
        }

        /// <summary>
        /// WinResults needs at least three faces; dice of 2, 5 and 6 show a total of 13. The timing
        /// then targets the next round.
        /// </summary>
        void ResultBroadcastListener(object obj)
        {
            TaiXiuResultBroadcastObj resultBroadcastObj = obj as TaiXiuResultBroadcastObj;
            int diceTotal = 0;

            this.currentRoundID = resultBroadcastObj.CurrentRoundId;
            this.nextRoundId = resultBroadcastObj.NextRound.RoundId;
            this.resultBetType = resultBroadcastObj.Result.WinType;
            diceTotal += resultBroadcastObj.Result.WinResults[0] +
                resultBroadcastObj.Result.WinResults[1] +
                resultBroadcastObj.Result.WinResults[2];

            SetDiceNumber(resultBroadcastObj.Result.WinResults);
            SetRoundText(currentRoundID);
            Debug.Log("### TEST SCENE RESULT BROADCAST ###\n" + currentRoundID);

            resultTxt.text = diceTotal.ToString();

            long currentTime = resultBroadcastObj.TimeStamp;
            long roundStartTime = resultBroadcastObj.NextRound.RoundStartTime;
            long roundStopTime = resultBroadcastObj.NextRound.RoundStopTime;

            long offset = (currentTime - roundStartTime);
            long diff = roundStopTime - currentTime;
            long roundDuration = roundStopTime - roundStartTime - offset;

            // Negated so a future start gives a positive countdown. With next start at 1030 and
            // time 1010, offset becomes 20: StartCountdown counts 20 down, reveals at 15 and then
            // opens betting. A time already past the start gives a negative value, which takes
            // StartCountdown's silent-wait branch.
            offset *= -1;

            if (coStartCount != null)
            {
                StopCoroutine(coStartCount);
            }

            coStartCount = StartCoroutine(StartCountdown("Next Round Start In", offset));
        }

        /// <summary>
        /// Three history layouts get the same rebuilt node array. Nodes are filled in reverse of
        /// the server order: with three nodes, nodes[0] takes server item 2 and nodes[2] takes item
        /// 0.
        /// </summary>
        void WaybillHistoryListener(object obj)
        {
            TaiXiuWaybillHistoryRespObj waybillHistoryRespObj = obj as TaiXiuWaybillHistoryRespObj;

            Debug.Log("### TEST SCENE WAYBILL HISTORY ###\n" + waybillHistoryRespObj.nodes.Count);

            historyResults[0].ClearItemData();
            historyResults[1].ClearItemData();
            historyResults[2].ClearItemData();

            historyTotalBig = waybillHistoryRespObj.BigCount;
            historyTotalSmall = waybillHistoryRespObj.SmallCount;

            historyCountBig.text = historyTotalBig.ToString();
            historyCountSmall.text = historyTotalSmall.ToString();

            if (waybillHistoryRespObj.nodes.Count > 0)
            {
                MiniGameSicBoLayoutController.ItemData[] nodes = new MiniGameSicBoLayoutController.ItemData[waybillHistoryRespObj.nodes.Count];
                for (int i = 0; i < waybillHistoryRespObj.nodes.Count; i++)
                {
                    int j = waybillHistoryRespObj.nodes.Count - i - 1;

                    nodes[i] = new MiniGameSicBoLayoutController.ItemData(0, waybillHistoryRespObj.nodes[j].num, waybillHistoryRespObj.nodes[j].type);
                }

                historyResults[0].PopulateLayout(nodes);
                historyResults[1].PopulateLayout(nodes);
                historyResults[2].PopulateLayout(nodes);

                // The round history button is unlocked only once some waybill data exists.
                btnRoundHistory.interactable = true;
            }

            // History requests chain: StartCountdown asks for the waybill, this handler then asks
            // for the player's bet history, and EndCountdown asks for the round history.
            taixiuCManager.getHistory(TaiXiuEnum.CommandCode.MY_BET_HISTORY);
        }

        void MyBetHistoryListener(object obj)
        {
            TaiXiuMyBetHistoryRespObj myBetHistoryRespObj = obj as TaiXiuMyBetHistoryRespObj;

            // An empty response leaves the existing transaction log in place; it is cleared only
            // when new rows arrive.
            if (myBetHistoryRespObj.nodes.Count > 0)
            {
                transactionLogController.ClearItemData();
                MGSicBoTransactionLogController.TransactionLogData[] transactionLogData = new MGSicBoTransactionLogController.TransactionLogData[myBetHistoryRespObj.nodes.Count];

                for (int i = 0; i < myBetHistoryRespObj.nodes.Count; i++)
                {
                    int j = i;
                    transactionLogData[i] = new MGSicBoTransactionLogController.TransactionLogData(
                        myBetHistoryRespObj.nodes[j].CurrentRoundId,
                        myBetHistoryRespObj.nodes[j].BetTimeStamp,
                        myBetHistoryRespObj.nodes[j].Result.WinType,
                        myBetHistoryRespObj.nodes[j].Result.WinResults,
                        myBetHistoryRespObj.nodes[j].BetAmount,
                        myBetHistoryRespObj.nodes[j].RefundAmount,
                        myBetHistoryRespObj.nodes[j].WinAmount);
                }

                transactionLogController.GenerateTransactionLog(transactionLogData);
            }

            Debug.Log("### TEST SCENE MY BET HISTORY ###\n" + myBetHistoryRespObj.nodes.Count);
        }

        void RoundHistoryListener(object obj)
        {
            TaiXiuRoundHistoryRespObj roundHistoryRespObj = obj as TaiXiuRoundHistoryRespObj;

            if (roundHistoryRespObj.nodes.Count > 0)
            {
               // Looked up on each response. When no controller is found, the data is dropped.
               MiniGameSicBoRoundHistoryController historyController = FindObjectOfType<MiniGameSicBoRoundHistoryController>();
                if (historyController != null)
                {
                    historyController.ShowHistoryData(roundHistoryRespObj);
                }
               
            }

            Debug.Log("### TEST SCENE ROUND HISTORY ###\n" + roundHistoryRespObj.nodes.Count);
        }

        void ErrorListener(object obj)
        {
            TaiXiuErrorRespObj errObj = obj as TaiXiuErrorRespObj;

            string cmd;
            // Builds a log label of the command name and its number; unknown commands log the
            // number only.
            switch (errObj.command)
            {
                case (int)CommandCode.JOIN_GAME:
                    cmd = CommandCode.JOIN_GAME.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.GAME_SERVER_DISCONNECTED:
                    cmd = CommandCode.GAME_SERVER_DISCONNECTED.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.BET:
                    cmd = CommandCode.BET.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.WAYBILL_HISTORY:
                    cmd = CommandCode.WAYBILL_HISTORY.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.MY_BET_HISTORY:
                    cmd = CommandCode.MY_BET_HISTORY.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.ROUND_HISTORY:
                    cmd = CommandCode.ROUND_HISTORY.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.BROADCAST_TOTAL_BETS:
                    cmd = CommandCode.BROADCAST_TOTAL_BETS.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.BROADCAST_RESULT:
                    cmd = CommandCode.BROADCAST_RESULT.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.BROADCAST_BALANCE:
                    cmd = CommandCode.BROADCAST_BALANCE.ToString() + ": " + errObj.command.ToString();
                    break;

                case (int)CommandCode.MAINTENANCE:
                    cmd = CommandCode.MAINTENANCE.ToString() + ": " + errObj.command.ToString();
                    break;

                default:
                    cmd = errObj.command.ToString();
                    break;
            }

            int errID = errObj.errorId;
            string errType;
            // Maps known error ids to text for the log; any other id is logged as unexpected
            // together with its number.
            switch (errID)
            {
                case 400:
                    errType = "Bad Request";
                    break;
                case 401:
                    errType = "Unauthorised";
                    break;
                case 500:
                    errType = "Internal Server error";
                    break;
                case 701:
                    errType = "Invalid Bet Option";
                    break;
                case 702:
                    errType = "Invalid Bet value";
                    break;
                case 703:
                    errType = "Insufficient Coin";
                    break;
                case 704:
                    errType = "Over Player Limit";
                    break;
                case 705:
                    errType = "Ticket Expired";
                    break;
                case 706:
                    errType = "Invalid Ticket";
                    break;
                case 707:
                    errType = "Bet Closed";
                    break;
                case 708:
                    errType = "Multiple Request";
                    break;
                case 709:
                    errType = "Invalid App ID";
                    break;
                case 710:
                    errType = "Invalid Parser";
                    break;
                default:
                    errType = "Unexpected error: " + errID.ToString();
                    break;
            }

            string log = "### ERROR ### </color>  " + cmd + "\nError: " + errID.ToString() + ": " + errType;
            Debug.LogError(log);

            // BET with 707 only resets the success texts and keeps the session open. Any other
            // error id except -1 ends the session through ResetGameToken.
            if (errObj.command == (int)CommandCode.BET && errObj.errorId == 707)
            {
                ResetPlayerSuccessBetTxt();
            }

            else if (errObj.errorId != -1)
            {
                ResetGameToken();
            }
        }

        void GameServerDisconnectedListener(object obj)
        {
            ResetGameToken();
            Debug.LogWarning("### TEST SCENE DISCONNECTED ###\n");
        }
        #endregion

        #region Dice Animation
        void SetDiceCoverStatus(bool isActive = true)
        {
            diceCoverObj.SetActive(isActive);
        }

        void ResetCurrentTotalBetTxt()
        {
            currentTotalBetTxt[0].text = "0";
            currentTotalBetTxt[1].text = "0";
        }
        #endregion

        #region countdown

        /// <summary>
        /// Shared by the running StartCountdown and EndCountdown loops respectively; each caller
        /// stops the previous coroutine through its handle before starting another.
        /// </summary>
        long currCountdownValue;
        long currCountdownValue2;
        /// <summary>
        /// The opening steps lock betting, show the panel, stop a running dice roll and ask for the
        /// waybill history. Both branches finish by starting a 45 second EndCountdown.
        /// </summary>
        IEnumerator StartCountdown(string label, long countdownValue)
        {
            //onstart /////////////////////////////
            EnableBetTypeBtn(false);
            ActiveBetPanel(true, false);

            currCountdownValue = countdownValue;

            ResetCurrentTotalBetTxt();

            if (coRollDice != null)
            {
                StopCoroutine(coRollDice);
                coverEffectAnim.Play("Hide");
            }

            endCdTxt.gameObject.SetActive(false);
            taixiuCManager.getHistory(TaiXiuEnum.CommandCode.WAYBILL_HISTORY);
            ///////////////////////////////////////

            if (currCountdownValue < 0)
            {
                cdTimerBgObj.SetActive(false);
                cdTimerTxt.gameObject.SetActive(false);

                // A negative value means the round has not started. The timer stays hidden and the
                // loop waits that many seconds, for example -10 waits 10 s.
                currCountdownValue *= -1;

                while (currCountdownValue > 0)
                {
                    yield return new WaitForSecondsRealtime(1.0f);
                    currCountdownValue -= 1;
                }
                if (coEndCount != null)
                {
                    StopCoroutine(coEndCount);
                }
                coEndCount = StartCoroutine(EndCountdown("End In", 45));
            }
            else
            {
                cdTimerBgObj.SetActive(true);
                cdTimerTxt.gameObject.SetActive(true);
                while (currCountdownValue > 0)
                {
                    // The check is an exact match, so the reveal (result object, win effect and
                    // cover lifted) happens only when the countdown passes through 15; one that
                    // starts below 15 skips it.
                    if (currCountdownValue == 15)
                    {
                        if (resultBetType == 1)
                        {
                            winEffectObjs[0].SetActive(true);
                        }
                        else if (resultBetType == 2)
                        {
                            winEffectObjs[1].SetActive(true);
                        }
                        resultObject.SetActive(true);
                        SetDiceCoverStatus(false);
                    }

                    // The value is shown in seconds with no conversion to minutes: 20 shows
                    // "00:20" and 75 shows "00:75".
                    cdTimerTxt.GetComponent<Text>().text = currCountdownValue.ToString("00:##");
                    yield return new WaitForSecondsRealtime(1.0f);
                    currCountdownValue -= 1;
                }
                if (coEndCount != null)
                {
                    StopCoroutine(coEndCount);
                }
                coEndCount = StartCoroutine(EndCountdown("End In", 45));
            }
        }

        /// <summary>
        /// The betting window. The opening steps reset the round, unlock the side buttons, show the
        /// next round id when known, and show the prompt with the waiting panel visible but not
        /// blocking clicks. They also hide the dice and ask for the round history. When the loop
        /// ends, betting locks and the dice roll starts.
        /// </summary>
        IEnumerator EndCountdown(string label, long countdownValue)
        {
            //roundStart ///////////////
            Debug.Log("============Start New Round=============");
            RoundStartCleanUp();
            EnableBetTypeBtn();
            currCountdownValue2 = countdownValue;
            if (nextRoundId != 0)
            {
                SetRoundText(nextRoundId);
            }
            EnableChooseUrBet();
            waitingCG.blocksRaycasts = false;

            DeactiveDice();
            diceCoverObj.GetComponent<Image>().raycastTarget = false;

            diceCoverObj.transform.localPosition = diceCoverDefaultPos;
            SetDiceCoverStatus(false);

            endCdTxt.gameObject.SetActive(true);
            cdTimerTxt.gameObject.SetActive(false);
            cdTimerBgObj.SetActive(false);
            taixiuCManager.getHistory(TaiXiuEnum.CommandCode.ROUND_HISTORY);
            ////////////////////////////
            while (currCountdownValue2 > 0)
            {
                //set endCd color
                if (currCountdownValue2 <= 5)
                {
                    // The text turns red for the last five seconds and green otherwise.
                    endCdTxt.GetComponent<Text>().font = redFont;
                }
                else
                {
                    endCdTxt.GetComponent<Text>().font = greenFont;
                }

                //diceCoverObj animator
                if (currCountdownValue2 == 30)
                {
                    coverEffectAnim.Play("DeactiveFireEffect");
                }

                //wait next round <=40
                if (currCountdownValue2 <= 40 && waitingCG.interactable)
                {
                    EnableChooseUrBet(false);
                }

                endCdTxt.GetComponent<Text>().text = currCountdownValue2.ToString();
                yield return new WaitForSecondsRealtime(1.0f);
                currCountdownValue2--;
            }
            endCdTxt.gameObject.SetActive(false);
            ActiveBetPanel(true, false);
            EnableBetTypeBtn(false);

            if (coRollDice != null)
            {
                StopCoroutine(coRollDice);
            }
            // Started by name; the returned Coroutine is stored, so a later StopCoroutine with
            // that handle can still stop it.
            coRollDice = StartCoroutine("AnimateRollDice");
        }
        #endregion
    }
}
