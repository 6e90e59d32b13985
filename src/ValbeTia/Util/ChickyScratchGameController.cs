/*
 * Runs one scratch-card round as a quest controller. OnQuestStarted fills the ticket sprites and
 * amounts, and when this is the active controller it resets the card and plays the opening
 * animation. OnAnimateOpened then enables scratching. Each EraseProgress report plays a scratch
 * sound, and the first report past five percent blinks the winning item; four seconds later it
 * plays the win animation, unlocks Collect and counts the prize up. Collecting completes the
 * quest, flies a coin and closes the panel, and PrepareForNextCard hides it and reports the quest
 * done.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using ValbeTia.SlotMachine.Sound;
using BriveMex;
using ValbeTia.Utils;

namespace ValbeTia.Util
{
    public class ChickyScratchGameController : QuestController
    {
        private const int LOW = 0;
        private const int MID = 1;
        private const int HIGH = 2;

        [Header("UI Reference")]
        [SerializeField]
        private double balance;

        public EraseProgress EraseProgress;
        public Text timeLeftTxt = null;

        [Header("Reusable GameObjects")]
        [SerializeField]
        private GameObject indicatorGlow;

        [SerializeField]
        private GameObject coinParticle = null;

        [Space(10)]
        [SerializeField]
        private ScratchCardManager CardManager = null;

        [SerializeField]
        private Button collectBtn = null;

        [SerializeField]
        private GameObject gamePanel = null;

        [SerializeField]
        private GameObject fireworkParticle = null;

        [SerializeField]
        private GameObject particleBg = null;

        [SerializeField]
        private GameObject scratchHereTxtObject = null;

        [SerializeField]
        private GameObject emptyDisplay = null;

        [SerializeField]
        [Header("GameObjects need to hide")]
        private GameObject scratchCardList;

        [SerializeField]
        private GameObject titleHolder;

        [Header("Lucky Scratch Object")]
        [SerializeField]
        private Image ticketBackground = null;

        [SerializeField]
        private Image scratchTitle = null;

        [SerializeField]
        private Image scratchTitleCN = null;

        [SerializeField]
        private Image scratchBaseImg = null;

        [SerializeField]
        private Image scratchFrameImg = null;

        [SerializeField]
        private Image scratchResultImg = null;

        [Space(10)]
        [Header("Lucky Scratch Item")]
        [SerializeField]
        private Sprite[] itemBgSprites = null;

        [SerializeField]
        private Image[] itemBgs = null;

        [SerializeField]
        private TextMeshProUGUI[] amountTxts = null;

        [SerializeField]
        private TMP_SpriteAsset[] fontDatas = null;

        [Space(10)]
        [Header("Lucky Scratch Texture")]
        [SerializeField]
        private Sprite[] backgroundTypes = null;

        [SerializeField]
        private Sprite[] titleBgTypes = null;

        [SerializeField]
        private Sprite[] titles = null;

        [SerializeField]
        private Sprite[] titlesCN = null;

        [SerializeField]
        private Sprite[] scratchBases = null;

        [SerializeField]
        private Sprite[] scratchFrames = null;

        [SerializeField]
        private Sprite[] scratchResults = null;

        [SerializeField]
        private GameObject[] scratchResultsBlinkItems = null;

        [SerializeField]
        private GameObject chickyGO = null;

        [SerializeField]
        private Animator funnyChickenHolder = null;

        [SerializeField]
        private TextMeshProUGUI rewardAmountTxt = null;

        private double amountWin = 0;

        [SerializeField]
        private AudioClip[] scratchClips = null;

        [SerializeField]
        private float waitTime = 3;

        [SerializeField]
        private Vector3 coinDestination = Vector3.zero;

        [SerializeField]
        private Vector3 coinDefaultPos = new Vector3(90f, 0f, 0f);

        /// <summary>
        /// Index of the winning item, set by OnQuestStarted; it holds -1 until then, and
        /// OnEraseProgress and IsHighlightingRewards index itemBgs with it.
        /// </summary>
        private int rewardInd = -1;
        private ValbeTia.SlotMachine.Sound.NewLobbyAudioManager audioManager;

        private NewAppLobbySoundController audioManager2;
        /// <summary>
        /// Guards the one-time reveal in OnEraseProgress; DisplayTicket(true) clears it, together
        /// with previousProgress, for each new ticket.
        /// </summary>
        private bool alreadyHighLighted = false;
        /// <summary>
        /// Last reported erase fraction, so scratch sounds play only while the erased area is
        /// growing.
        /// </summary>
        private float previousProgress = 0;

        /// <summary>
        /// Animator on gamePanel that plays the StartScratchGame, ScratchCardWin and
        /// CloseScratchGame states.
        /// </summary>
        private Animator animator;
        private int highlightTween = -1;
        private int amountBlinkTween = -1;
        private int coinFlyingTweenId = -1;

        /// <summary>
        /// State names played on each item background's Animator: the win state blinks the reward
        /// item, and the idle state resets every active item when a ticket is shown.
        /// </summary>
        private string chickyTxtWin = "ChickyTextWin";
        private string chickyTxtIdle = "ChickyTextIdle";

        protected override void Awake()
        {
            base.Awake();

            audioManager = GameObject.FindObjectOfType<NewLobbyAudioManager>();
            audioManager2 = GameObject.FindObjectOfType<NewAppLobbySoundController>();
            animator = gamePanel.GetComponent<Animator>();

            // The chicken's Animator stays off until OnAnimateOpened turns it on, and the delayed
            // win reveal turns it off again.
            if (chickyGO.activeInHierarchy)
            {
                chickyGO.GetComponent<Animator>().enabled = false;
            }
        }

        /// <summary>
        /// Hides the hint, timer, particle backdrop and card until a ticket is opened or Show is
        /// called.
        /// </summary>
        private void Start()
        {
            timeLeftTxt.gameObject.SetActive(false);
            scratchHereTxtObject.SetActive(false);
            particleBg.SetActive(false);
            CardManager.gameObject.SetActive(false);
        }

        /// <summary>
        /// Subscribing here and unsubscribing in OnDisable means a disabled controller ignores
        /// scratch progress and re-enabling attaches the handler again only once.
        /// </summary>
        private void OnEnable()
        {
            EraseProgress.OnProgress += OnEraseProgress;
        }

        private void OnDisable()
        {
            EraseProgress.OnProgress -= OnEraseProgress;
        }

        /// <summary>
        /// Collect becomes interactable only after the delayed win reveal in OnEraseProgress, and
        /// AnimateRewardWin disables it again.
        /// </summary>
        public void CollectButtonClicked()
        {
            audioManager.PlayChickyResultPopOutSfx();
            AnimateRewardWin();
        }

        /// <summary>
        /// Makes the card scratchable after the opening; DisplayTicket(true) left it disabled, so
        /// scratching waits for this call.
        /// </summary>
        public void OnAnimateOpened()
        {
            scratchHereTxtObject.SetActive(true);

            if (chickyGO.activeInHierarchy)
            {
                chickyGO.GetComponent<Animator>().enabled = true;
            }

            particleBg.SetActive(true);
            EnableScratch();
        }

        public void EnableScratch()
        {
            CardManager.EnableScratch();
        }

        /// <summary>
        /// With isShow true, resets every visible item to idle, hides Collect, clears and locks the
        /// card, clears the reveal state and plays the opening animation with its music; with false
        /// it only plays the closing animation.
        /// </summary>
        public void DisplayTicket(bool isShow = false)
        {
            if (isShow)
            {
                for (int i = 0; i < itemBgs.Length; i++)
                {
                    if (itemBgs[i].gameObject.activeInHierarchy)
                    {
                        itemBgs[i].GetComponent<Animator>().Play(chickyTxtIdle);
                    }
                }

                audioManager.PlayChickyEggAppearSfx();
                collectBtn.gameObject.SetActive(false);
                CardManager.Reset();
                CardManager.DisableScratch();
                previousProgress = 0;
                alreadyHighLighted = false;
          
                animator.Play("StartScratchGame");
                audioManager.PlayChickyBgm();
            }
            else
            {
                animator.Play("CloseScratchGame");
            }
        }

        /// <summary>
        /// Receives the erased fraction; the sound branch and the reveal branch are independent,
        /// and previousProgress is updated on every call whether or not a sound played.
        /// </summary>
        public void OnEraseProgress(float progress)
        {
            if ((scratchClips.Length > 0) && (progress > previousProgress))
            {
                if (scratchHereTxtObject.activeInHierarchy)
                {
                    scratchHereTxtObject.SetActive(false);
                }

                // Random.Range with integer bounds excludes the upper bound, so the index always
                // falls within scratchClips.
                var clip = scratchClips[Random.Range(0, scratchClips.Length)];
                audioManager.PlaySfx(clip, null, false);
            }

            previousProgress = progress;

            // The percentage is rounded before the test: 0.054 becomes 5 and does not trigger,
            // while 0.06 becomes 6 and does; alreadyHighLighted limits the reveal to once per
            // ticket.
            if (Mathf.Round(progress * 100f) > 5f && !alreadyHighLighted)
            {
                // The blink plays only if the reward item is active, but the flag and the delayed
                // reveal are set either way.
                if (itemBgs[rewardInd].IsActive())
                {
                    itemBgs[rewardInd].GetComponent<Animator>().Play(chickyTxtWin);
                    audioManager.PlayChickyResultBlinkSfx();
                }

                alreadyHighLighted = true;

              // Four seconds after the blink, the panel switches to its win state, the running
              // audio gives way to the explosion and result music, the chicken stops, Collect
              // becomes usable and the prize count starts.
              LeanTween.delayedCall(4, () =>
                {
                    animator.Play("ScratchCardWin");
                    audioManager.StopAudioSourceIndex();
                    audioManager.PlayChickyExplodeSfx();
                    audioManager.PlayChickyResultBgm();
                    if (chickyGO.activeInHierarchy)
                    {
                        chickyGO.GetComponent<Animator>().enabled = false;
                    }

                    collectBtn.interactable = true;
                    StartCoroutine(TweenWinAmount());
                });
            }
        }
        /// <summary>
        /// time is in minutes: 135 gives 135 / 60 = 2 hours and 135 % 60 = 15 minutes, shown as 2h
        /// 15m.
        /// </summary>
        public void UpdateTimeLeft(int time)
        {
            int hour = 0;
            int minute = 0;

            hour = time / 60;
            minute = time % 60;

            timeLeftTxt.text = string.Format("{0}h {1}m", hour, minute);
        }

        /// <summary>
        /// Replays the win blink on the reward item; the argument is not read.
        /// </summary>
        void IsHighlightingRewards(int isPlaying)
        {
            itemBgs[rewardInd].GetComponent<Animator>().Play(chickyTxtWin);
        }

        /// <summary>
        /// A negative argument cancels the coin flight in progress. Any other value shows the coin
        /// and moves it to questManager.flyingCoinAnchor over one second, then puts it back at
        /// coinDefaultPos, hides it and starts a one-second balance animation.
        /// </summary>
        void DoTheFlyingCoinAnimation(int isPlaying)
        {
            if (isPlaying < 0)
            {
                LeanTween.cancel(coinFlyingTweenId);
            }
            else
            {
                coinParticle.SetActive(true);
                coinFlyingTweenId = LeanTween.move(coinParticle, questManager.flyingCoinAnchor, 1f).setOnComplete(() =>
                {
                    coinParticle.transform.localPosition = coinDefaultPos;
                    coinParticle.SetActive(false);
                    RunUpdatePlayerBalanceAnimation(1f);
                }).id;
            }
        }

        /// <summary>
        /// Ends the balance animation, returns the funny chicken to its idle state and plays the
        /// collect button's CollectHide state.
        /// </summary>
        void RunFinishAnimation()
        {
            EndUpdatePlayerBalanceAnimation();
            Animator funnyChickenAnimator = funnyChickenHolder.GetComponent<Animator>();
            funnyChickenAnimator.Play("FunnyChickenIdle");

            Animator animator = collectBtn.GetComponent<Animator>();
            animator.Play("CollectHide");
        }

        /// <summary>
        /// Prefers the app-level sound controller for the daily quest music and falls back to the
        /// lobby audio manager when none was found in Awake, then hides and disables the panel's
        /// CanvasGroup before reporting the quest completed.
        /// </summary>
        public void PrepareForNextCard()
        {
            DisplayTicket(false);

            if (audioManager2 != null)
            {
                audioManager2.PlayDailyQuestBgm(true);
            }
            else
            {
                audioManager.PlayDailyQuestBgm(true);
            }

            CanvasGroup group = GetComponent<CanvasGroup>();
            group.alpha = 0;
            group.interactable = false;
            group.blocksRaycasts = false;
            CurrentQuestCompleted();
        }

        /// <summary>
        /// Collect is locked first so a second click cannot complete the quest again; the reward
        /// data stored in OnQuestStarted goes to CompleteQuest, and the CanvasGroup is made fully
        /// visible while the coin flies and the panel closes.
        /// </summary>
        private void AnimateRewardWin()
        {
            collectBtn.interactable = false;
            CompleteQuest(mQuestRewardData);
            DoTheFlyingCoinAnimation(1);

            CanvasGroup group = GetComponent<CanvasGroup>();
            group.alpha = 1;
            audioManager.PlayChickyResultBgmEndSfx();

            animator.Play("CloseScratchGame");
        }

        private void ClearResultBlinkItems()
        {
            for (int i = 0; i < scratchResultsBlinkItems.Length; i++)
            {
                scratchResultsBlinkItems[i].SetActive(false);
            }
        }

        /// <summary>
        /// rarityIndex picks the background, base, frame, item background and number font from
        /// parallel arrays, while rewardIndex picks the result sprite, the one blinking item and
        /// the win amount. Rarity 0 and 1 share the first title pair, and any higher rarity uses
        /// the second. amountData needs an entry for every item background, since item i shows
        /// amountData[i].
        /// </summary>
        private void AssignTicketUI(int rarityIndex, int rewardIndex, double[] amountData)
        {
            // Every blink item is hidden first, so after an earlier ticket only the current
            // reward's item stays on.
            ClearResultBlinkItems();

            scratchResultImg.overrideSprite = scratchResults[rewardIndex];

            amountWin = amountData[rewardIndex];

            ticketBackground.overrideSprite = backgroundTypes[rarityIndex];
            scratchBaseImg.overrideSprite = scratchBases[rarityIndex];
            scratchFrameImg.overrideSprite = scratchFrames[rarityIndex];
            scratchResultsBlinkItems[rewardIndex].SetActive(true);

            if (rarityIndex == 0 || rarityIndex == 1)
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
        /// Rounds to two decimals: 0.456 gives 45.6, which rounds to 46 and returns 0.46, while
        /// 0.454 returns 0.45.
        /// </summary>
        private float RoundUpRatio(float ratio)
        {
            return Mathf.Round(ratio * 100f) / 100f;
        }

        public override void OnQuestAvailable(System.Collections.Generic.List<MiniQuestData> miniQuestDataList)
        {
            int timeLeftInMins = miniQuestDataList.Count > 0 ? miniQuestDataList[0].expireInMinutes : 0;
            bool isCountCompleted = miniQuestDataList.Count > 0 ? true : false;
            // The empty placeholder shows only when the list holds no mini quest.
            emptyDisplay.SetActive(!isCountCompleted);
        }

        public override void OnQuestStarted(LobbyGiftController.MiniQuestRewardData questRewardData)
        {
            // Rarity is fixed at 0 here, so every ticket uses the first rarity's sprites and the
            // first title pair; the UI is filled even when another controller is active, so the
            // ticket is ready before it is shown.
            AssignTicketUI(0, questRewardData.rewardIndex, questRewardData.rewardsPool);
            rewardInd = questRewardData.rewardIndex;
            mQuestRewardData = questRewardData;

            if (questManager.currentActiveQuestController == this)
            {
                Debug.Log("current active quest controller: CHICKY scratch");
                DisplayTicket(isShow: true);
            }
        }

        public override void OnQuestCompleted(double updatedPlayerBalance)
        {
            Debug.Log("now we have updated coinBalance of:" + updatedPlayerBalance);
        }

        /// <summary>
        /// Waits waitTime seconds, then counts the shown amount from 0 to amountWin over four
        /// seconds, truncating each step to a whole number. The tween runs on its own, so the
        /// five-second wait starts with it and the rubber chick sound plays about one second after
        /// the count ends.
        /// </summary>
        IEnumerator TweenWinAmount()
        {
            yield return new WaitForSeconds(waitTime);
            float amount = (float)amountWin;
            audioManager.PlayChickyCoinCounterSfx();
            LeanTween.value(rewardAmountTxt.gameObject, 0, amount, 4f)
               .setOnUpdate((float value) =>
               {
                   rewardAmountTxt.text = CommonFunction.TranslateNumberToText((int)value);
               }).setOnComplete(() =>
               {
                   audioManager.PlayChickyResultPopInSfx();
               });

            yield return new WaitForSeconds(5f);
            audioManager.PlayChickyRubberChickSfx();
        }

        /// <summary>
        /// Showing toggles the card list, title, card and CanvasGroup, then DisplayTicket either
        /// restarts the ticket or plays the closing animation; the particle backdrop turned on by
        /// OnAnimateOpened is turned off only on hide.
        /// </summary>
        public override void Show(bool display = true)
        {      
            // this game panel get blinded by title, so we need to manage it
            scratchCardList.SetActive(display);
            titleHolder.SetActive(display);

            CardManager.gameObject.SetActive(display);

            Debug.Log(name + " show? " + display);

            CanvasGroup group = GetComponent<CanvasGroup>();
            group.alpha = display ? 1 : 0;
            group.interactable = display;
            group.blocksRaycasts = display;
            DisplayTicket(display);

            if (!display)
            {
                particleBg.SetActive(false);
            }
        }
    }
}
