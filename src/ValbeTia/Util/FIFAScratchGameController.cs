/*
 * Runs one scratch-card reward round on a quest panel. OnQuestStarted fills in the ticket art and
 * prize amounts and, when this controller is the quest manager's active one, DisplayTicket resets
 * the card and plays the opening animation. As the player scratches, the EraseProgress event
 * drives OnEraseProgress, which plays scratch sounds and reveals the collect button once enough
 * has been erased. Collecting completes the quest and starts the win animation, and the methods
 * that take an int argument then highlight the prize, launch fireworks, fly coins to the balance
 * and close the panel. rewardInd and mQuestRewardData are set at quest start and read by each
 * later step, so OnQuestStarted must run before collecting.
 */
namespace ValbeTia.Util
{
    using Utils;
    using UnityEngine;
    using UnityEngine.UI;
    using System.Collections.Generic;
    using TMPro;
    using SlotMachine.Sound;
    using BriveMex;

    public class FIFAScratchGameController : QuestController
    {
        private const int LOW = 0;
        private const int MID = 1;
        private const int HIGH = 2;

        /// <summary>
        /// Located once in Awake by searching the scene; every sound in this class is played
        /// through it.
        /// </summary>
        NewLobbyAudioManager audioManager;
        /// <summary>
        /// Cached from gamePanel in Awake; DisplayTicket and AnimateRewardWin play named states on
        /// it.
        /// </summary>
        Animator animator;

        [Header("UI Reference")]
        [SerializeField]
        double balance;

        public EraseProgress EraseProgress;

        public Text timeLeftTxt;

        [Header("Reusable GameObjects")]
        [SerializeField]
        GameObject indicatorGlow = null;

        [SerializeField]
        GameObject coinParticle = null;
        [Space(10)]

        [SerializeField]
        ScratchCardManager CardManager;

        [SerializeField]
        Button collectBtn = null;

        [SerializeField]
        GameObject gamePanel = null;

        [SerializeField]
        GameObject fireworkParticle = null;

        [SerializeField]
        GameObject particleBg = null;

        [SerializeField]
        GameObject scratchHereTxtObject = null;

        [SerializeField]
        GameObject emptyDisplay = null;

        [Header("GameObjects need to hide")]
        [SerializeField]
        GameObject scratchCardList = null;

        [SerializeField]
        GameObject titleHolder = null;

        [Header("Lucky Scratch Object")]
        [SerializeField]
        Image ticketBackground = null;

        [SerializeField]
        Image titleBackground = null;

        [SerializeField]
        Image scratchTitle = null;

        [SerializeField]
        Image scratchTitleCN = null;

        [SerializeField]
        Image scratchBaseImg = null;

        [SerializeField]
        Image scratchFrameImg = null;

        [SerializeField]
        Image scratchResultImg = null;

        [Space(10)]

        [Header("Lucky Scratch Item")]
        [SerializeField]
        Sprite[] itemBgSprites;

        [SerializeField]
        Image[] itemBgs = null;

        [SerializeField]
        TextMeshProUGUI[] amountTxts = null;

        [SerializeField]
        TMP_SpriteAsset[] fontDatas;

        [Space(10)]
        [Header("Lucky Scratch Texture")]
        [SerializeField]
        Sprite[] backgroundTypes = null;

        [SerializeField]
        Sprite[] titleBgTypes = null;

        [SerializeField]
        Sprite[] titles;

        [SerializeField]
        Sprite[] titlesCN;

        [SerializeField]
        Sprite[] scratchBases;

        [SerializeField]
        Sprite[] scratchFrames;

        [SerializeField]
        Sprite[] scratchResults;

        [SerializeField]
        AudioClip[] scratchClips;

        /// <summary>
        /// Keeps IsHighlightingRewards from stacking a second pair of tweens on repeated start
        /// requests; cleared when highlighting stops.
        /// </summary>
        bool alreadyHighLighted = false;
        /// <summary>
        /// Last erase fraction seen by OnEraseProgress, so scratch sounds play only while the
        /// erased area grows.
        /// </summary>
        float previousProgress = 0f;

        /// <summary>
        /// LeanTween ids are kept so the highlight, blink and coin-flight tweens can be cancelled
        /// later.
        /// </summary>
        int highlightTween;
        int amountBlinkTween;
        /// <summary>
        /// Index of the winning prize slot, set in OnQuestStarted. The highlight and coin methods
        /// index arrays with it, so the starting value of -1 must be replaced before they run.
        /// </summary>
        int rewardInd = -1;
        int coinFlyingTweenId;

        [SerializeField]
        Vector3 coinDestination = Vector3.zero;
        /// <summary>
        /// Local position the coin particle returns to after each flight, relative to the prize
        /// slot it was parented to.
        /// </summary>
        [SerializeField]
        Vector3 coinDefaultPos = new Vector3(90f, 0f, 0f);

        protected override void Awake()
        {
            // The base class sets itself up before this class caches the audio manager and the
            // panel's animator.
            base.Awake();
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            animator = gamePanel.GetComponent<Animator>();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Hides the timer, scratch hint, background particles and card, so nothing shows until
            // a ticket is opened.
            timeLeftTxt.gameObject.SetActive(false);
            scratchHereTxtObject.SetActive(false);
            particleBg.SetActive(false);
            CardManager.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Subscribing here and unsubscribing in OnDisable attaches exactly one handler while
            // the panel is enabled, so a disabled panel ignores erase events.
            EraseProgress.OnProgress += OnEraseProgress;
        }

        void OnDisable()
        {
            EraseProgress.OnProgress -= OnEraseProgress;
        }

        public void CollectButtonClicked()
        {
            // Plays the click sound, then starts the reward sequence.
            audioManager.CollectButtonSfx();
            AnimateRewardWin();
        }

        public void OnAnimateOpened()
        {
            // Nothing else in this class turns the scratch hint on; OnEraseProgress turns it off
            // at the first real stroke.
            scratchHereTxtObject.SetActive(true);
            particleBg.SetActive(true);
        }

        public void EnableScratch()
        {
            // Needed after each DisplayTicket(true), because showing a ticket locks scratching in
            // this version.
            CardManager.EnableScratch();
        }

        public void DisplayTicket(bool isShow = false)
        {
            // With true, this hides the collect button, clears and locks the card and zeroes
            // previousProgress before the opening state plays. With the default false, it only
            // plays the closing state.
            if (isShow)
            {
                audioManager.PlayCardAppearSfx();

                collectBtn.gameObject.SetActive(false);
                CardManager.Reset();
                CardManager.DisableScratch();
                // Without this reset, the first strokes on a new card would be compared with the
                // old card's progress and stay silent.
                previousProgress = 0f;

                animator.Play("StartScratchGame");
            }
            else
            {
                animator.Play("CloseScratchGame");
            }
        }

        public void OnEraseProgress(float progress)
        {
            // Sound and hint hiding happen only if clips exist and progress increased; progress is
            // recorded either way.
            if (scratchClips.Length > 0 && progress > previousProgress)
            {
                if (scratchHereTxtObject.activeInHierarchy)
                {
                    scratchHereTxtObject.SetActive(false);
                }

                AudioClip randomClip = scratchClips[UnityEngine.Random.Range(0, scratchClips.Length)];
                audioManager.PlaySfx(randomClip, null, false);
            }

            previousProgress = progress;

            // progress is a 0 to 1 fraction rounded to whole percent. For example, 0.05 gives 5,
            // which is not enough, while 0.06 gives 6 and shows the button. The activeInHierarchy
            // check makes this fire once per ticket.
            if (Mathf.Round(progress * 100f) > 5f &&
                !collectBtn.gameObject.activeInHierarchy)
            {
                collectBtn.interactable = true;
                collectBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// time is a count of minutes, split into hours and the remainder. For example, 135 becomes
        /// 2 and 15, shown as "2h 15m".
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
        /// A positive isPlaying starts the highlight once: the amount text pulses to 1.1 scale and
        /// the slot's ItemIcon to 1.28, each ping-ponging three times in 0.5 s steps before
        /// snapping back to scale 1. Zero or less hides the glow, clears the flag and cancels both
        /// tweens.
        /// </summary>
        void IsHighlightingRewards(int isPlaying)
        {
            if (isPlaying > 0 && !alreadyHighLighted)
            {
                GameObject amountObj = amountTxts[rewardInd].gameObject;

                amountBlinkTween = LeanTween.scale(amountObj, Vector3.one * 1.1f, 0.5f)
                .setLoopPingPong(3).setOnComplete(() =>
                {
                    amountObj.transform.localScale = Vector3.one;
                }).id;

                // Passing false keeps the glow's local transform, so it sits at the same offset
                // inside whichever slot wins.
                indicatorGlow.transform.SetParent(itemBgs[rewardInd].transform, false);
                indicatorGlow.SetActive(true);

                // Requires a child named ItemIcon under the slot; if none exists, Find returns
                // null and reading gameObject throws.
                GameObject icon = itemBgs[rewardInd].transform.Find("ItemIcon").gameObject;

                highlightTween = LeanTween.scale(icon, new Vector3(1.28f, 1.28f, 1.25f), 0.5f)
                    .setLoopPingPong(3).setOnComplete(() =>
                    {
                        icon.transform.localScale = new Vector3(1f, 1f, 1f);
                    }).id;

                alreadyHighLighted = true;
            }

            if (isPlaying <= 0)
            {
                indicatorGlow.SetActive(false);
                alreadyHighLighted = false;
                LeanTween.cancel(highlightTween);
                LeanTween.cancel(amountBlinkTween);
            }
        }

        void RunFireParticle(int isPlaying)
        {
            // Stops the prize highlight before the fireworks are turned on (positive argument) or
            // off, and plays the firework sound in both cases.
            IsHighlightingRewards(0);

            fireworkParticle.SetActive(isPlaying > 0);
            audioManager.PlayFireworkSfx();
        }

        void DoTheFlyingCoinAnimation(int isPlaying)
        {
            // A negative argument only cancels the flight, while zero or more starts one.
            if (isPlaying < 0)
            {
                LeanTween.cancel(coinFlyingTweenId);
            }
            else
            {
                coinParticle.transform.SetParent(itemBgs[rewardInd].transform, false);
                coinParticle.SetActive(true);

                // The coin flies to questManager.flyingCoinAnchor in one second, then returns to
                // coinDefaultPos, hides, and starts the balance update animation.
                coinFlyingTweenId = LeanTween.move(coinParticle, questManager.flyingCoinAnchor, 1f).setOnComplete(() =>
                {
                    coinParticle.transform.localPosition = coinDefaultPos;
                    coinParticle.SetActive(false);
                    RunUpdatePlayerBalanceAnimation(1f);
                })
                .id;
            }

        }

        void RunFinishAnimation()
        {
            // Clears the glow and fireworks and stops the balance animation before the panel and
            // collect button play their closing states.
            indicatorGlow.SetActive(false);
            fireworkParticle.SetActive(false);

            EndUpdatePlayerBalanceAnimation();

            gamePanel.GetComponent<Animator>().Play("CloseScratchGame");
            collectBtn.GetComponent<Animator>().Play("CollectHide");
        }

        public void PrepareForNextCard()
        {
            // Closes the ticket through DisplayTicket's default false, then reports the current
            // quest as done.
            DisplayTicket();
            CurrentQuestCompleted();
        }

        void AnimateRewardWin()
        {
            // Disabling the button first stops a second click from completing the same quest
            // twice. Alpha is forced to 1 so the panel stays visible for the win animation.
            collectBtn.interactable = false;
            CompleteQuest(mQuestRewardData);

            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1f;

            IsHighlightingRewards(1);
            animator.Play("ScratchCardWin");
        }

        void AssignTicketUI(int rarityIndex, int rewardIndex, double[] amountData)
        {
            // rewardIndex picks the result image, and rarityIndex picks the remaining art and the
            // amount font.
            scratchResultImg.overrideSprite = scratchResults[rewardIndex];
            ticketBackground.overrideSprite = backgroundTypes[rarityIndex];
            titleBackground.overrideSprite = titleBgTypes[rarityIndex];
            scratchBaseImg.overrideSprite = scratchBases[rarityIndex];
            scratchFrameImg.overrideSprite = scratchFrames[rarityIndex];

            // Rarities 0 and 1 share titles[0]; any higher index uses titles[1].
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

            // The loop is bounded by itemBgs, so amountTxts and amountData must be at least as
            // long.
            for (int i = 0; i < itemBgs.Length; i++)
            {
                itemBgs[i].overrideSprite = itemBgSprites[rarityIndex];
                amountTxts[i].spriteAsset = fontDatas[rarityIndex];
                amountTxts[i].text = CommonFunction.TranslateNumberToText(amountData[i]);
            }
        }

        float RoundUpRatio(float ratio)
        {
            // Rounds to the nearest hundredth, not upward: 0.456 gives 0.46, but 0.454 gives 0.45.
            return Mathf.Round(ratio * 100) / 100;
        }

        public override void OnQuestAvailable(List<MiniQuestData> miniQuestDataList)
        {
            int remainingCount = miniQuestDataList.Count > 0 ? miniQuestDataList[0].expireInMinutes : 0;
            bool isConfigureCompleted = miniQuestDataList.Count > 0;

            // The empty placeholder shows only when the list has no entries.
            emptyDisplay.SetActive(!isConfigureCompleted);
        }

        public override void OnQuestStarted(LobbyGiftController.MiniQuestRewardData questRewardData)
        {
            // Always uses rarity 0, whatever the quest's rarity.
            AssignTicketUI(0, questRewardData.rewardIndex, questRewardData.rewardsPool);
            rewardInd = questRewardData.rewardIndex;
            mQuestRewardData = questRewardData;

            // The ticket opens only when this controller is the active one; the skin and reward
            // data are stored either way.
            if (questManager.currentActiveQuestController == this)
            {
                Debug.Log("current active quest controller: FIFA lucky scratch");
                DisplayTicket(true);
            }
        }

        public override void OnQuestCompleted(double updatedPlayerBalance)
        {
            Debug.Log("now we have updated coinBalance of:" + updatedPlayerBalance);
        }

        public override void Show(bool display = true)
        {
            // Shows or hides the list, title, card, canvas alpha, input and raycast blocking
            // together, then opens or closes the ticket.
            scratchCardList.SetActive(display);
            titleHolder.SetActive(display);

            if (!display)
            {
                fireworkParticle.SetActive(false);
            }

            CardManager.gameObject.SetActive(display);
            // Highlighting is stopped in both directions, so a reopened panel starts without
            // leftover tweens.
            IsHighlightingRewards(0);

            Debug.Log(this.name + " show? " + display);

            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = display ? 1 : 0;
            canvasGroup.interactable = display;
            canvasGroup.blocksRaycasts = display;

            DisplayTicket(display);

            if (!display)
            {
                // Turned off after DisplayTicket, so the hidden panel leaves no background
                // particles running.
                particleBg.SetActive(false);
            }
        }
    }
}
