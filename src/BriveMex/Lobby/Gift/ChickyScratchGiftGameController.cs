/*
 * Runs a scratch-card version of the gift flow. When the base delivers a reward, OnQuestStarted
 * fills the ticket art and per-slot amounts from the reward pool and resets the card. After the
 * opening animation the player can scratch. OnEraseProgress, subscribed while the object is
 * enabled, plays scratch sounds; past 5% erased, it highlights the winning slot once and, four
 * seconds later, shows the win and counts up the amount. Collect sends the completion request and
 * flies a coin to the balance. PrepareForNextCard hides the panel and tells the lobby the quest is
 * done.
 */
using UnityEngine;
using UnityEngine.UI;

using TMPro;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using System.Collections.Generic;
using System.Collections;

namespace BriveMex.Lobby.Gift
{   
    public class ChickyScratchGiftGameController : BaseGiftGameController
    {
        /// <summary>
        /// Rarity indices into the sprite arrays; LOW and MID share the first title sprite.
        /// </summary>
        private const int LOW = 0;
        private const int MID = 1;
        private const int HIGH = 2;

        private NewLobbyAudioManager audioManager;
        private NewAppLobbySoundController audioManager2;
        private Animator animator;

        [Header("UI Reference")]
        [SerializeField]
        private double balance;

        public EraseProgress EraseProgress;

        [Header("Reusable GameObjects")]
        [SerializeField]
        private GameObject indicatorGlow;

        [SerializeField]
        private GameObject coinParticle;
        [SerializeField]
        private Vector3 coinDestination = Vector3.zero;
        [SerializeField]
        private Vector3 coinDefaultPos = new Vector3(90.0f, 0.0f, 0.0f);
        
        [Space(5)]
        [SerializeField]
        private ScratchCardManager CardManager;

        [SerializeField]
        private Button collectBtn;

        [SerializeField]
        private GameObject gamePanel;

        [SerializeField]
        private GameObject scratchHereTxtObject;

        [SerializeField]
        private GameObject emptyDisplay;

        [Header("GameObjects need to hide")]
        [SerializeField]
        private GameObject scratchCardList;

        [SerializeField]
        private GameObject titleHolder;

        [Header("Lucky Scratch Object")]
        [SerializeField]
        private Image ticketBackground;

        [SerializeField]
        private Image scratchTitle;

        [SerializeField]
        private Image scratchTitleCN;

        [SerializeField]
        private Image scratchBaseImg;

        [SerializeField]
        private Image scratchFrameImg;

        [SerializeField]
        private Image scratchResultImg;


        [Header("Lucky Scratch Item")]
        [SerializeField]
        private Sprite[] itemBgSprites;

        [SerializeField]
        private Image[] itemBgs;

        [Header("Amount Text")]
        [SerializeField]
        private TextMeshProUGUI[] amountTxts;

        [SerializeField]
        private TMP_SpriteAsset[] fontDatas;

        [Header("Lucky Scratch Texture")]
        [SerializeField]
        private Sprite[] backgroundTypes;
        
        [SerializeField]
        private Sprite[] titleBgTypes;

        [SerializeField]
        private Sprite[] titles;
        
        [SerializeField]
        private Sprite[] titlesCN;

        [SerializeField]
        private Sprite[] scratchBases;

        [SerializeField]
        private Sprite[] scratchFrames;

        [SerializeField]
        private Sprite[] scratchResults;

        [SerializeField]
        private GameObject[] scratchResultsBlinkItems;

        [SerializeField]
        private GameObject chickyGO;

        [SerializeField]
        private Animator funnyChickenHolder;

        [SerializeField]
        private TextMeshProUGUI rewardAmountTxt;
        private double amountWin;

        [SerializeField]
        private AudioClip[] scratchClips;

        [SerializeField]
        private float waitTime = 3;
        
        /// <summary>
        /// Last reported erase fraction; a scratch sound plays only when progress rises above it.
        /// </summary>
        private float previousProgress;
        /// <summary>
        /// Makes the 5% highlight and win sequence run once per ticket; cleared by
        /// DisplayTicket(true).
        /// </summary>
        private bool alreadyHighLighted;
        /// <summary>
        /// Index of the winning slot, set in OnQuestStarted before scratching can begin; the
        /// highlight indexes itemBgs with it.
        /// </summary>
        private int rewardInd = -1;

        private int highlightTween;
        private int amountBlinkTween;
        private int coinFlyingTweenId;

        private string chickyTxtWin = "ChickyTextWin";
        private string chickyTxtIdle = "ChickyTextIdle";



        #region Unity API
        protected override void Awake()
        {
            base.Awake();
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            audioManager2 = FindObjectOfType<NewAppLobbySoundController>();
            animator = gamePanel.GetComponent<Animator>();
            // The chick animator stays off until OnAnimateOpened and is switched off again when
            // the win sequence starts. The check skips it when the object is inactive.
            if (chickyGO.activeInHierarchy)
                chickyGO.GetComponent<Animator>().enabled = false;
        }

        protected override void Start()
        {
            base.Start();
            scratchHereTxtObject.SetActive(false);
            CardManager.gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribing here and removing in OnDisable stops the handler from being added twice
        /// across enable cycles.
        /// </summary>
        private void OnEnable()
        {
            this.EraseProgress.OnProgress += this.OnEraseProgress;
        }

        private void OnDisable()
        {
            this.EraseProgress.OnProgress -= this.OnEraseProgress;
        }
        #endregion
        #region Public
        public void CollectButtonClicked()
        {
            audioManager.PlayChickyResultPopOutSfx();
            AnimateRewardWin();
        }

        public void OnAnimateOpened()
        {
            scratchHereTxtObject.SetActive(true);
            if (chickyGO.activeInHierarchy)
                chickyGO.GetComponent<Animator>().enabled = true;
            EnableScratch();
        }

        public void EnableScratch()
        {
            CardManager.EnableScratch();
        }

        /// <summary>
        /// True resets the ticket for a new round: slot animations go back to idle, collect is
        /// hidden, the card is cleared and locked, and progress and the highlight flag are reset,
        /// then the start animation and music play. False only plays the close animation.
        /// </summary>
        public void DisplayTicket(bool isShow = false)
        {
            if (isShow)
            {
                for (int i = 0; i < itemBgs.Length; i++)
                    if (itemBgs[i].gameObject.activeInHierarchy)
                        itemBgs[i].GetComponent<Animator>().Play(chickyTxtIdle);
                audioManager.PlayChickyEggAppearSfx();
                collectBtn.gameObject.SetActive(false);
                CardManager.Reset();
                // Scratching stays disabled until OnAnimateOpened calls EnableScratch.
                CardManager.DisableScratch();
                this.previousProgress = 0;
                this.alreadyHighLighted = false;
                animator.Play("StartScratchGame");
                audioManager.PlayChickyBgm();
            }
            else
            {
                animator.Play("CloseScratchGame");
            }
        }
        #endregion
        #region Event Handlers
        public void OnEraseProgress(float progress)
        {
            if (scratchClips.Length > 0 && progress > this.previousProgress)
            {
                if (scratchHereTxtObject.activeInHierarchy)
                    scratchHereTxtObject.SetActive(false);
                // Random.Range with int bounds excludes the upper bound, so every picked index is
                // inside scratchClips.
                var randomIndex = Random.Range(0, this.scratchClips.Length);
                var clip = this.scratchClips[randomIndex];
                audioManager.PlaySfx(clip);
            }
            this.previousProgress = progress;
            // Progress is a fraction scaled to percent and rounded, so 0.056 becomes 6 and
            // triggers, while 0.054 rounds to 5 and does not.
            if (Mathf.Round(progress * 100f) > 5 && this.alreadyHighLighted == false)
            {
                Debug.Log(rewardInd);
                if (itemBgs[rewardInd].IsActive())
                {
                    itemBgs[rewardInd].GetComponent<Animator>().Play(chickyTxtWin);
                    audioManager.PlayChickyResultBlinkSfx();
                }
                this.alreadyHighLighted = true;
                // The win sequence waits four seconds after the highlight, then re-enables the
                // collect button and starts the amount count-up.
                LeanTween.delayedCall(4.0f, () =>
                {
                    animator.Play("ScratchCardWin");
                    audioManager.StopAudioSourceIndex();
                    audioManager.PlayChickyExplodeSfx();
                    audioManager.PlayChickyResultBgm();
                    if (chickyGO.activeInHierarchy)
                        chickyGO.GetComponent<Animator>().enabled = false;
                    collectBtn.interactable = true;
                    StartCoroutine(TweenWinAmount());
                });
            }
        }
        #endregion

        #region Controller Wrappers
        /// <summary>
        /// Closes the ticket and restores the daily quest music through the app sound controller
        /// when Awake found one. It then hides the panel and reports the quest as completed to the
        /// lobby.
        /// </summary>
        public void PrepareForNextCard()
        {
            DisplayTicket(false);
            if (audioManager2 != null)
                audioManager2.PlayDailyQuestBgm(true);
            else
                audioManager.PlayDailyQuestBgm(true);
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
            OnCurrentQuestCompleted();
        }
        #endregion
        #region Event Handlers
        /// <summary>
        /// Collect is disabled first so this tap sends only one completion request. The coin flight
        /// and close animation start at once, without waiting for the reply.
        /// </summary>
        private void AnimateRewardWin()
        {
            collectBtn.interactable = false;
            DoRequestCompleteGift(currentGiftRewardData);
            DoTheFlyingCoinAnimation(1);
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1;
            audioManager.PlayChickyResultBgmEndSfx();
           
            animator.Play("CloseScratchGame");
        }
        #endregion
        #region Private
        private void ClearResultBlinkItems()
        {
            for (int i = 0; i < scratchResultsBlinkItems.Length; i++)
            {
                scratchResultsBlinkItems[i].SetActive(false);
            }
        }
        /// <summary>
        /// rarityIndex picks the ticket, base, frame and slot art. rewardIndex picks the result
        /// sprite, blink item and win amount, so it must be a valid slot; a reward whose code was
        /// not found (index -1) throws here. amountTxts and amountData need at least as many
        /// entries as itemBgs.
        /// </summary>
        private void AssignTicketUI(int rarityIndex, int rewardIndex, double[] amountData)
        {
            ClearResultBlinkItems();
            scratchResultImg.overrideSprite = scratchResults[rewardIndex];
            amountWin = amountData[rewardIndex];
            ticketBackground.overrideSprite = backgroundTypes[rarityIndex];
            scratchBaseImg.overrideSprite = scratchBases[rarityIndex];
            scratchFrameImg.overrideSprite = scratchFrames[rarityIndex];
            scratchResultsBlinkItems[rewardIndex].SetActive(true);

            // Any rarity above MID, HIGH included, uses the second title sprite.
            if (rarityIndex == LOW || rarityIndex == MID)
            {
                scratchTitle.overrideSprite = titles[0];
                scratchTitleCN.overrideSprite = titlesCN[0];
            }
            else
            {
                scratchTitle.overrideSprite = titles[1];
                scratchTitleCN.overrideSprite = titlesCN[1];
            }
            for (int i = 0; i < itemBgs.Length; i++)
            {
                itemBgs[i].overrideSprite = itemBgSprites[rarityIndex];

                amountTxts[i].spriteAsset = fontDatas[rarityIndex];
                amountTxts[i].text = CommonFunction.TranslateNumberToText(amountData[i]);
            }
        }

        /// <summary>
        /// Waits waitTime seconds, then counts the text from 0 to amountWin over four seconds. The
        /// rubber chick sound follows five seconds after the count starts.
        /// </summary>
        private IEnumerator TweenWinAmount()
        {
            yield return new WaitForSeconds(waitTime);
            // The double amount is narrowed to float for LeanTween, and each step to int for
            // display, so fractional parts never show.
            float amount = (float)amountWin;
            audioManager.PlayChickyCoinCounterSfx();
            LeanTween.value(rewardAmountTxt.gameObject, 0, amount, 4f).setOnUpdate(
                (float value) =>
                {
                    rewardAmountTxt.text = CommonFunction.TranslateNumberToText((int)value);
                }).setOnComplete(() => {
                    audioManager.PlayChickyResultPopInSfx();
                });
            //Showcase Chicky and the Result
            yield return new WaitForSeconds(5f);
            audioManager.PlayChickyRubberChickSfx();
        }
        /// <summary>
        /// Ends the lobby balance count-up and puts the chicken and the collect button into their
        /// closing animations.
        /// </summary>
        private void RunFinishAnimation()
        {
            EndUpdatePlayerBalanceAnimation();
            funnyChickenHolder.Play("FunnyChickenIdle");
            collectBtn.GetComponent<Animator>().Play("CollectHide");
        }
        #endregion

        #region Wrappers
        private void IsHighlightingRewards(int isPlaying)
        {
            itemBgs[rewardInd].GetComponent<Animator>().Play(chickyTxtWin);
        }

        /// <summary>
        /// A negative argument cancels the current flight by its stored tween id. Otherwise the
        /// coin flies to the lobby anchor in one second, returns to coinDefaultPos, hides, and
        /// starts a one-second balance count-up of the pending reward.
        /// </summary>
        private void DoTheFlyingCoinAnimation(int isPlaying)
        {
            if (isPlaying < 0)
                LeanTween.cancel(coinFlyingTweenId);
            else
            {
                coinParticle.SetActive(true);

                coinFlyingTweenId =
                LeanTween.move(coinParticle, mGiftController.flyingCoinAnchor, 1f)
                         .setOnComplete(() =>
                {
                    coinParticle.transform.localPosition = coinDefaultPos;
                    coinParticle.SetActive(false);
                    RunUpdatePlayerBalanceAnimation(1f);
                }).id;
            }
        }
        #endregion

        #region Implementations
        protected override void OnQuestAvailable(List<GiftData> miniQuestDataList)
        {
            int numberOfTimesLeft = miniQuestDataList.Count > 0 ? miniQuestDataList[0].expireInMinutes : 0;
            bool isAvailable = miniQuestDataList.Count > 0;
            // The empty-state view is shown only when the lobby list has no gifts.
            emptyDisplay.SetActive(!isAvailable);
        }

        protected override void OnQuestStarted(GiftRewardData questRewardData)
        {
            // Ticket art is drawn with rarity index 0 here; the slot amounts and the winning slot
            // come from the parsed reward pool.
            AssignTicketUI(0, questRewardData.rewardIndex, questRewardData.rewardsPool);
            rewardInd = questRewardData.rewardIndex;
            currentGiftRewardData = questRewardData;
            DisplayTicket(true);
        }
   
        /// <summary>
        /// Nothing happens on completion here; PrepareForNextCard hides the panel and notifies the
        /// lobby.
        /// </summary>
        protected override void OnQuestCompleted(double updatedPlayerBalance)
        {
        }
        
        /// <summary>
        /// The base calls Show(true) just before OnQuestStarted, so DisplayTicket(true) runs once
        /// here and again after the ticket UI is assigned.
        /// </summary>
        protected override void Show(bool display = true)
        {
            scratchCardList.SetActive(display);
            titleHolder.SetActive(display);
            CardManager.gameObject.SetActive(display);
            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = display ? 1 : 0;
            canvasGroup.interactable = display;
            canvasGroup.blocksRaycasts = display;
            DisplayTicket(display);
        }
        #endregion
    }
}
