/*
 * Drives the arcade screen from events raised by the MonkeyKingGameController on the same
 * GameObject: waiting, ready and result states, timer ticks, statements, bet success and errors.
 * Awake finds the collaborating views in the scene, and OnEnable and OnDisable attach and detach
 * the event and button handlers. A result runs as a chain: the UpdateGameResult coroutine, an
 * optional battle, StopRouletteAndSideBet, the roulette's callback into ShowResultPanel, and timed
 * LeanTween calls that end by asking the controller for the next game. Error statuses pick
 * localized text and one of three buttons, and the exit button leaves for the lobby scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using UnityEngine.SceneManagement;

namespace ValbeTia.Arcade.MonkeyKing {

    public class MonkeyKingViewController : MonoBehaviour, ILanguageManager {
        /// <summary>
        /// Taken with GetComponent in Awake, so the game controller must sit on this same
        /// GameObject.
        /// </summary>
        private MonkeyKingGameController gameController;
        public GameObject monkeyKing;
        public GameObject spinPanel;
        /// <summary>
        /// Shown and hidden through its CanvasGroup alpha rather than by deactivating it.
        /// </summary>
        private MonkeyKingResultObject resultPanel;

        /// <summary>
        /// Any inspector value of rouletteController is replaced in Awake by the instance
        /// FindObjectOfType returns.
        /// </summary>
        [Header("Waiting Panel")]
        public MonkeyKingRouletteController rouletteController;

        private MonkeyKingBonusController bonusController;
        private MonkeyKingBetPanelManager betManager;
        private MonkeyKingBattleViewManager battleViewManager;

        public GameObject waitingPanel;
        /// <summary>
        /// Index 0 is the title for every locale except CN, index 1 the one for CN; ChangeLanguage
        /// switches between them.
        /// </summary>
        public GameObject[] waitingTitle;

        [Header("Containers")] public GameObject historyPanel;
        public GameObject historyResultContainer;

        [Header("Statement")]
        public GameObject statementDataContainer;
        public GameObject statementDataPrefab;

        [Header("Notification")]
        public GameObject notificationPanel;

        public GameObject notificationTitle;
        public GameObject notificationContent;
        /// <summary>
        /// Same indexing as waitingTitle, and both continue buttons always get the same sprite.
        /// </summary>
        public Sprite[] continueSprites;
        public Button continueBtn;
        public GameObject continueBtnObject;
        public Button continueClearBetBtn;
        public GameObject continueClearBetBtnObject;
        public Button exitBtn;
        public GameObject exitBtnObject;

        /// <summary>
        /// Set only by ChangeLanguage and read by DisplayNotificationPanel, so a language must have
        /// been applied before the first error is shown.
        /// </summary>
        private LanguageData langData;
        private MonkeyKingAudioManager audioManager;

        /// <summary>
        /// Unsubscribes what OnEnable subscribed; onPlayerDataUpdate, subscribed in Awake, stays
        /// attached after the object is disabled.
        /// </summary>
        private void OnDisable() {
            gameController.onStateChanged -= OnStateChange;
            gameController.onStatementReady -= UpdateStatement;
            gameController.onTimerTick -= HandleOnTimeTick;
            gameController.onErrorOccur -= DisplayNotificationPanel;
            gameController.onBetSuccess -= HandleBetSuccess;
            if (continueBtn != null) {
                continueBtn.onClick.RemoveListener(OnNotificationContinueBtnClick);
            }
            if (continueClearBetBtn != null) {
                continueClearBetBtn.onClick.RemoveListener(OnNotificationClearBetClick);
            }
            if (exitBtn != null) {
                exitBtn.onClick.RemoveListener(OnNotificationExitBtnClick);
            }
        }

        /// <summary>
        /// Button listeners and controller events are added here and removed in OnDisable, so
        /// toggling the object never stacks duplicate handlers.
        /// </summary>
        private void OnEnable() {
            // Runs after Awake on the same object, which is what makes gameController available
            // here.
            gameController.onStateChanged += OnStateChange;
            gameController.onStatementReady += UpdateStatement;
            gameController.onTimerTick += HandleOnTimeTick;
            gameController.onErrorOccur += DisplayNotificationPanel;
            gameController.onBetSuccess += HandleBetSuccess;
            if (continueBtn != null) {
                continueBtn.onClick.AddListener(OnNotificationContinueBtnClick);
            }
            if (continueClearBetBtn != null) {
                continueClearBetBtn.onClick.AddListener(OnNotificationClearBetClick);
            }
            if (exitBtn != null) {
                exitBtn.onClick.AddListener(OnNotificationExitBtnClick);
            }
        }

        /// <summary>
        /// onPlayerDataUpdate is subscribed here once; the other controller events follow
        /// OnEnable and OnDisable.
        /// </summary>
        private void Awake() {
            LanguageManager.Register (this);
            // FindObjectOfType returns a single active instance, so each of these views is
            // expected to exist once in the scene.
            rouletteController = FindObjectOfType<MonkeyKingRouletteController>();
            betManager = FindObjectOfType<MonkeyKingBetPanelManager>();
            resultPanel = FindObjectOfType<MonkeyKingResultObject>();
            bonusController = FindObjectOfType<MonkeyKingBonusController>();
            audioManager = FindObjectOfType<MonkeyKingAudioManager>();
            battleViewManager = FindObjectOfType<MonkeyKingBattleViewManager>();
            gameController = GetComponent<MonkeyKingGameController>();
            gameController.onPlayerDataUpdate += UpdatePlayerData;
        }

        void Start() {
            LanguageManager.Register (this);
        }

        /// <summary>
        /// Only Waiting, Ready and Result are handled; any other state is just logged.
        /// </summary>
        private void OnStateChange(MonkeyKingGameState state, GameData gameData) {
            Debug.LogWarning(state);
            switch (state) {
                case MonkeyKingGameState.Waiting:
                    DoWaitingState(gameData);
                    break;

                case MonkeyKingGameState.Ready:
                    DoReadyState(gameData);
                    UpdateHistoryResult(gameData.historyList);
                    audioManager.PlayGeneralSfx(audioManager.clip.playerPlaceBetSfx);
                    break;

                case MonkeyKingGameState.Result:
                    // Run as a coroutine because the result steps are spaced by timed waits.
                    StartCoroutine(UpdateGameResult(gameData));
                    break;
            }
        }

        void DoWaitingState(GameData gameData) {
            Debug.Log("Waiting state");
            // When either is null the player info is skipped and only the waiting overlay is
            // shown.
            if (betManager != null && gameData != null) {
                betManager.PlayerInfo(gameData.playerName, gameData.balance, gameData.roundId);
            }
            DisplayWaitingPanel();
        }

        /// <summary>
        /// Switches the screen to betting: waiting overlay off, bet panel enabled and shown,
        /// history faded in, spin panel hidden by alpha and roulette icons reset for the new round.
        /// </summary>
        void DoReadyState(GameData gameData) {
            DisplayWaitingPanel(false);
            UpdateMonkeyKingAnimation();
            betManager.EnableBetState();
            betManager.DisplayBetPanel();
            UpdateMonkeyKingAnimation();
            betManager.PlayerInfo(gameData.playerName,gameData.balance, gameData.roundId);
            EnableHistoryPanel();
            spinPanel.GetComponent<CanvasGroup>().alpha = 0;
            Debug.Log("Ready state");
            rouletteController.ResetAllIcon();
        }

        public void ChangeLanguage(LanguageData manager) {
            // CN gets the second title and sprite; every other locale gets the first.
            if (LanguageManager.Locale == LocaleCode.CN) {
                waitingTitle[1].SetActive(true);
                waitingTitle[0].SetActive(false);
                continueBtnObject.GetComponent<Image>().sprite = continueSprites[1];
                continueClearBetBtnObject.GetComponent<Image>().sprite = continueSprites[1];
            }
            else {
                waitingTitle[1].SetActive(false);
                waitingTitle[0].SetActive(true);
                continueBtnObject.GetComponent<Image>().sprite = continueSprites[0];
                continueClearBetBtnObject.GetComponent<Image>().sprite = continueSprites[0];
            }
            langData = manager;
        }

        private void UpdatePlayerData(GameData gameData) {
            betManager.UpdateBalanceWin(gameData.balance, gameData.GetTotalWin);
        }

        private void UpdateHistoryResult(List<GameData.HistoryData> historyResultData) {
            // Only as many slots as both sides allow are filled: with 8 child slots and 5 entries,
            // slots 0 to 4 get new data and 5 to 7 keep what they showed before; entries beyond
            // the slot count are dropped.
            int limit = Mathf.Min(historyResultContainer.transform.childCount, historyResultData.Count);
            for (int i = 0; i < limit; i++) {
                Transform fruit = historyResultContainer.transform.GetChild(i);
                GameObject obj = fruit.gameObject;
                MonkeyKingHistoryObject fruitResult = obj.GetComponent<MonkeyKingHistoryObject>();
                fruitResult.SetHistoryData(historyResultData[i].Icon, historyResultData[i].Type, historyResultData[i].BonusType);
            }
        }

        private void UpdateStatement(List<GameData.BetHistoryData> betHistoryData) {
            Debug.Log("is bet history data available here?: " + betHistoryData.Count);
            // Destroy takes effect only after the current frame's update, so the old rows are
            // still children while the new ones are added and vanish before the frame renders.
            foreach (Transform child in statementDataContainer.transform) {
                Destroy(child.gameObject);
            }

            // Row cap from the screen aspect: 2.05 and wider gives 9 rows, anything narrower gives
            // 10; e.g. 2.0 shows 10 rows and about 2.17 shows 9.
            float aspectRatio = Camera.main.aspect;
            int dataMaxLength = 10;
            if (aspectRatio >= 2.16) {
                dataMaxLength = 9;
            } else if (aspectRatio >= 2.05) {
                dataMaxLength = 9;
            } else if (aspectRatio >= 1.95) {
                dataMaxLength = 10;
            }

            int limit = Mathf.Min(dataMaxLength, betHistoryData.Count);
            for (int i = 0; i < limit; i++) {
                // SetParent keeps the world transform, which would rescale the row against a
                // scaled canvas, so localScale is reset to one to take the container's scale.
                GameObject statementData = Instantiate(statementDataPrefab, statementDataContainer.transform.localPosition, Quaternion.identity);
                statementData.transform.SetParent(statementDataContainer.transform);
                statementData.transform.localScale = Vector3.one;
                // Even indices pass true, so rows 0, 2, 4 share one style and odd rows the other.
                statementData.GetComponent<MonkeyKingStatementObject>().SetStatementData(betHistoryData[i], i % 2 == 0);
            }
        }

        private void HandleBetSuccess(double balance) {
            betManager.UpdateBalanceOnBetSuccess(balance);
        }

        /// <summary>
        /// -1 marks the start of the spin; non-negative values are countdown ticks that only make
        /// sure the waiting overlay is hidden; other negative values do nothing.
        /// </summary>
        private void HandleOnTimeTick(int time) {
            if (time == -1) {
                monkeyKing.GetComponent<Animator>().Play("StartSpeedUp");
                EnableHistoryPanel(false);
                spinPanel.GetComponent<CanvasGroup>().alpha = 1;
            }

            if (time >= 0) {
                DisplayWaitingPanel(false);
            }
        }

        public void UpdateMonkeyKingAnimation() {
            monkeyKing.GetComponent<Animator>().Play("EndSpeedUp");
        }

        /// <summary>
        /// Returns 0 when there is no bonus; otherwise the battle view gets StopRouletteAndSideBet
        /// as its callback, so stopping the roulette is left to the battle. UpdateGameResult does
        /// not use the returned delay.
        /// </summary>
        private float CheckToRunBattleScene(GameData gameData) {
            if (gameData.resultBonusType == 0) {
                return 0;
            }

            Debug.LogWarning("<color=red>Run Battle scene! </color>");
            float totalDelay = battleViewManager.InitializeBattleCharacter(gameData.resultBonusType,
                gameData.resultBonusWin, () => { StopRouletteAndSideBet(gameData); });
            return totalDelay;
        }

        /// <summary>
        /// Fills the top panel from the first result icon, stops the bonus reel, and reveals the
        /// panel 1.8 s later. With a bonus the trigger animation and sound play, the monkey flies
        /// out 1 s after that, and the battle starts 2 s after the trigger (3.8 s in all); without
        /// one the roulette is stopped at once.
        /// </summary>
        private IEnumerator UpdateGameResult(GameData gameData) {
            List<GameData.ResultIconListData> resultIconListData = gameData.resultIconList;
            // Only the first entry of resultIconList is used here and in StopRouletteAndSideBet;
            // later entries are not read.
            if (resultIconListData != null && resultIconListData.Count > 0) {
                resultPanel.SetResultData(resultIconListData[0].Icon, gameData.GetPayoutForIcon(resultIconListData[0].Icon), gameData.resultBonusType, gameData.resultBonusWin);
            }

            bonusController.StopBonusSpin(gameData.resultBonusIcon);

            yield return new WaitForSeconds(1.8f);

            resultPanel.GetComponent<CanvasGroup>().alpha = 1;
            if (gameData.resultBonusType != 0) {
                spinPanel.GetComponent<Animator>().Play("Trigger");

                audioManager.PlayWinSfx(audioManager.clip.battleTriggerSfx);
                LeanTween.delayedCall(gameObject, 1f, () => {
                    monkeyKing.GetComponent<Animator>().Play("FlyOut");
                    audioManager.PlayUISfx(audioManager.clip.flytoBattleSfx);
                });
                yield return new WaitForSeconds(2f);

                CheckToRunBattleScene(gameData);
            } else {
                StopRouletteAndSideBet(gameData);
            }
        }

        /// <summary>
        /// The side bet result is set before the roulette runs; ShowResultPanel is reached only
        /// through the roulette callback, so with no result icon the result panel is not shown from
        /// here.
        /// </summary>
        private void StopRouletteAndSideBet(GameData gameData) {
            List<GameData.ResultIconListData> resultIconListData = gameData.resultIconList;
            rouletteController.SetSideBetResult(gameData.resultSideBet);

            if (resultIconListData != null && resultIconListData.Count > 0) {
                rouletteController.CalculateFinalPosition(resultIconListData[0].Icon, resultIconListData[0].Position,
                    () => { ShowResultPanel(gameData); });
            }
        }

        /// <summary>
        /// Show Main Result (Top result panel) with Side Bet result
        /// </summary>
        private void ShowResultPanel(GameData gameData) {
            // All timings below count from this call: the result panel appears after 1 s (2 s when
            // resultBonusWin is 1), the bet panel and balances return at 7.5 s, and the next game
            // is requested at 0.2 s, or at 17.5 s after a bonus round.
            float nextWaitingTimeLength = 0.2f;

            var showResultPanelDelay = 1f;
            List<GameData.ResultIconListData> resultIconListData = gameData.resultIconList;
            audioManager.PlayWinSfx(audioManager.clip.resultWinSfx);

            if (gameData.resultBonusWin == 1) {
                showResultPanelDelay = 2f;
            }

            LeanTween.delayedCall(gameObject, showResultPanelDelay, () => {
                resultPanel.GetComponent<CanvasGroup>().alpha = 1;
                resultPanel.ActiveCurrentResult(true);
                resultPanel.HideBonusResult();
                resultPanel.GetComponent<Animator>().Play("ActivateResult");

                audioManager.PlaySideBetSfx(gameData.resultSideBet);
                LeanTween.delayedCall(gameObject, 0.5f, () => {
                    // Index 0 is read unchecked; in this flow the method is only reached after
                    // StopRouletteAndSideBet found at least one result icon.
                    audioManager.PlayCharacterSfx(resultIconListData[0].Icon);
                });
            });

            LeanTween.delayedCall(gameObject, 7.5f, () => {
                resultPanel.ActiveCurrentResult(false);
                resultPanel.GetComponent<CanvasGroup>().alpha = 0;
                betManager.DisplayBetPanel();
                betManager.ActivateIconBetAnimation(gameData);
                betManager.ActivateSideBetAnimation(gameData, gameData.resultSideBet);

                // The update goes through the game controller, and balance and win are also
                // written straight to the bet panel.
                gameController.DoPlayerDataUpdate(gameData);
                betManager.UpdateBalanceWin(gameData.balance, gameData.GetTotalWin);
            });

            if (gameData.resultBonusType != 0) {
                nextWaitingTimeLength = 17.5f;
            }

            LeanTween.delayedCall(gameObject, nextWaitingTimeLength, () => {
                // After a bonus round the controller is put back into waiting and the battle scene
                // is closed before the next game is requested.
                if (gameData.resultBonusType != 0) {
                    gameController.DoStateWaiting();
                    battleViewManager.ExitBattleScene();
                }
                gameController.GetGame();
            });
        }

        /// <summary>
        /// Each tween starts from the fixed endpoint, 0 when showing and 1 when hiding, not from
        /// the current alpha, and runs for 0.3 s.
        /// </summary>
        private void EnableHistoryPanel(bool isEnable = true) {
            if (isEnable) {
                LeanTween.value(historyPanel, 0, 1, 0.3f).setOnUpdate((float value) => {
                    historyPanel.GetComponent<CanvasGroup>().alpha = value;
                });
            }
            else {
                LeanTween.value(historyPanel, 1, 0, 0.3f).setOnUpdate((float value) => {
                    historyPanel.GetComponent<CanvasGroup>().alpha = value;
                });
            }
        }

        /// <summary>
        /// As a coroutine, shows the waiting panel once waitTime seconds have passed.
        /// </summary>
        private IEnumerator ActiveWaitPanel(float waitTime) {
            yield return new WaitForSeconds(waitTime);
            DisplayWaitingPanel();
        }

        /// <summary>
        /// blocksRaycasts follows alpha, so the invisible waiting panel stops catching clicks meant
        /// for the controls under it.
        /// </summary>
        private void DisplayWaitingPanel(bool isDisplay = true) {
            waitingPanel.GetComponent<CanvasGroup>().alpha = isDisplay ? 1 : 0;
            waitingPanel.GetComponent<CanvasGroup>().blocksRaycasts = isDisplay;
        }

        /// <summary>
        /// All three buttons are hidden first, so each call ends with exactly one visible: continue
        /// for 200, 201, 203, 204, 707, 708, 711, 712, 713, 715 and 716; clear-bet for 202 and 701;
        /// exit for every other listed code and the default. isDisplay only toggles the panel, and
        /// text and buttons are set either way.
        /// </summary>
        private void DisplayNotificationPanel (int status, bool isDisplay = true) {
            notificationPanel.SetActive(isDisplay);
            continueClearBetBtnObject.SetActive(false);
            continueBtnObject.SetActive(false);
            exitBtnObject.SetActive(false);

            // The title shows the raw status number, while the body text comes from langData in
            // the last applied language.
            notificationTitle.GetComponent<Text>().text = "Error Code: " + status;
            switch (status) {
                case 200:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_200;
                    continueBtnObject.SetActive(true);
                    break;

                case 201:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_201;
                    continueBtnObject.SetActive(true);
                    break;

                case 202:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_202;
                    continueClearBetBtnObject.SetActive(true);
                    break;

                case 203:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_203;
                    continueBtnObject.SetActive(true);
                    break;

                case 204:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_204;
                    continueBtnObject.SetActive(true);
                    break;

                case 205:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_205;
                    exitBtnObject.SetActive (true);
                    break;

                case 400:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_400;
                    exitBtnObject.SetActive(true);
                    break;

                case 401:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_401;
                    exitBtnObject.SetActive(true);
                    break;

                case 500:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_500;
                    exitBtnObject.SetActive(true);
                    break;

                case 501:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_501;
                    exitBtnObject.SetActive(true);
                    break;

                case 502:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_502;
                    exitBtnObject.SetActive(true);
                    break;

                case 505:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_505;
                    exitBtnObject.SetActive(true);
                    break;

                case 506:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_506;
                    exitBtnObject.SetActive(true);
                    break;

                case 507:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_507;
                    exitBtnObject.SetActive(true);
                    break;

                case 701:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_701;
                    continueClearBetBtnObject.SetActive(true);
                    break;

                case 703:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_703;
                    exitBtnObject.SetActive(true);
                    break;

                case 704:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_704;
                    exitBtnObject.SetActive(true);
                    break;

                case 705:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_705;
                    exitBtnObject.SetActive(true);
                    break;

                case 706:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_706;
                    exitBtnObject.SetActive(true);
                    break;

                case 707:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_707;
                    continueBtnObject.SetActive(true);
                    break;

                case 708:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_708;
                    continueBtnObject.SetActive(true);
                    break;

                case 709:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_709;
                    exitBtnObject.SetActive(true);
                    break;

                case 710:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_710;
                    exitBtnObject.SetActive(true);
                    break;

                case 711:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_711;
                    continueBtnObject.SetActive(true);
                    break;

                case 712:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_712;
                    continueBtnObject.SetActive(true);
                    break;

                case 713:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_713;
                    continueBtnObject.SetActive(true);
                    break;

                case 714:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_714;
                    exitBtnObject.SetActive(true);
                    break;

                case 715:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_715;
                    continueBtnObject.SetActive(true);
                    break;

                case 716:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_716;
                    continueBtnObject.SetActive(true);
                    break;

                default:
                    notificationContent.GetComponent<Text>().text = langData.ac_0001_ErrorCode_Default;
                    exitBtnObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Only closes the panel and plays the click sound; the game flow is not touched.
        /// </summary>
        private void OnNotificationContinueBtnClick () {
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            notificationPanel.SetActive(false);
        }

        /// <summary>
        /// Clears the placed bets through the bet panel before dismissing; this is the button shown
        /// for 202 and 701.
        /// </summary>
        private void OnNotificationClearBetClick () {
            betManager.ResetBetPanel();
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            notificationPanel.SetActive(false);
        }

        private void OnNotificationExitBtnClick () {
            notificationPanel.SetActive(false);
            audioManager.PlayUISfx(audioManager.clip.buttonSfx);
            // Cancelling all tweens also drops pending delayed calls, such as those from
            // ShowResultPanel, so none of them fire while the scene loads.
            LeanTween.cancelAll();
            SceneManager.LoadSceneAsync("_newAppLobby");
        }
    }
}
