/*
 * Runs one scratch-card reward round on a quest panel. OnQuestStarted maps the quest's rarity to a
 * skin index, fills in the ticket art and prize amounts, and always opens the ticket through
 * DisplayTicket. Erase updates from EraseProgress reach OnEraseProgress, which plays scratch
 * sounds and reveals the collect button once enough has been scratched. Collecting completes the
 * quest and plays the win animation, and the methods that take an int argument then highlight the
 * prize, launch fireworks, fly coins to the balance and close the panel. rewardInd and
 * mQuestRewardData are stored at quest start and read by every later step, so collecting needs a
 * started quest.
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

    public class LuckyScratchGameController : QuestController
    {
        private const int LOW = 0;
        private const int MID = 1;
        private const int HIGH = 2;

        /// <summary>
        /// Found once in Awake by searching the scene; every sound in this class goes through it.
        /// </summary>
        NewLobbyAudioManager audioManager;
        /// <summary>
        /// Cached from gamePanel in Awake and used to play the start, hide and win states.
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
        /// Stops repeated start requests in IsHighlightingRewards from stacking extra tweens; reset
        /// when highlighting stops.
        /// </summary>
        bool alreadyHighLighted = false;
        /// <summary>
        /// Erase fraction from the previous OnEraseProgress call; it is zeroed for each new ticket,
        /// so sounds play only while more is erased.
        /// </summary>
        float previousProgress = 0f;
        /// <summary>
        /// LeanTween ids stored so these tweens can be cancelled.
        /// </summary>
        int highlightTween;
        int amountBlinkTween;
        /// <summary>
        /// Winning slot index from OnQuestStarted. The highlight and coin methods use it as an
        /// array index, so its starting -1 must be replaced first.
        /// </summary>
        int rewardInd = -1;
        int coinFlyingTweenId;

        /// <summary>
        /// Where the coin particle is placed after each flight, relative to the prize slot it is
        /// parented to.
        /// </summary>
        [SerializeField]
        Vector3 coinDefaultPos = new Vector3(90f, 0f, 0f);

        protected override void Awake()
        {
            // The base class sets itself up first; the audio manager and the panel's animator are
            // then cached.
            base.Awake();
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            animator = gamePanel.GetComponent<Animator>();
        }

        // Start is called before the first frame update
        void Start()
        {
            // Starts with timer, fireworks, hint, background particles and card hidden until a
            // ticket opens.
            timeLeftTxt.gameObject.SetActive(false);
            fireworkParticle.SetActive(false);
            scratchHereTxtObject.SetActive(false);
            particleBg.SetActive(false);
            CardManager.gameObject.SetActive(false);
        }

        void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable, so exactly one handler is attached while
            // the panel is enabled.
            EraseProgress.OnProgress += OnEraseProgress;
        }

        void OnDisable()
        {
            EraseProgress.OnProgress -= OnEraseProgress;
        }

        public void CollectButtonClicked()
        {
            // Plays the click sound, then begins the reward sequence.
            audioManager.CollectButtonSfx();
            AnimateRewardWin();
        }

        public void OnAnimateOpened()
        {
            // The only place in this class where the scratch hint is turned on.
            scratchHereTxtObject.SetActive(true);
            particleBg.SetActive(true);
        }

        public void DisplayTicket(bool isShow = false)
        {
            // Opening hides the collect button, resets the card and zeroes previousProgress before
            // the start state plays; the card is not locked here. Closing plays the hide state.
            if (isShow)
            {
                audioManager.PlayCardAppearSfx();

                collectBtn.gameObject.SetActive(false);
                CardManager.Reset();
                // Without this reset, early strokes on a new card would be measured against the
                // previous card's progress and stay silent.
                previousProgress = 0f;

                animator.Play("StartScratchGame");
            }
            else
            {
                animator.Play("HideScratchGame");
            }
        }

        public void OnEraseProgress(float progress)
        {
            // A random clip plays and the hint hides only if clips exist and progress grew.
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

            // Progress is rounded to whole percent. For example, 0.05 rounds to 5 and is not
            // enough, while 0.06 rounds to 6 and shows the button. The activeInHierarchy check
            // keeps this to once per ticket.
            if (Mathf.Round(progress * 100f) > 5f &&
                !collectBtn.gameObject.activeInHierarchy)
            {
                collectBtn.interactable = true;
                collectBtn.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Splits a minute count into hours and the remainder. For example, 135 shows as "2h 15m".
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
        /// A positive isPlaying starts the highlight once: the amount text pulses to 1.1 and the
        /// ItemIcon to 0.28, each ping-ponging three times in 0.5 s steps before settling at 1 and
        /// 0.18. Zero or less hides the glow, clears the flag and cancels both tweens.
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

                // Passing false keeps the glow's local offset inside the winning slot.
                indicatorGlow.transform.SetParent(itemBgs[rewardInd].transform, false);
                indicatorGlow.SetActive(true);

                // Requires an ItemIcon child under the slot; if none exists, Find returns null and
                // reading gameObject throws.
                GameObject icon = itemBgs[rewardInd].transform.Find("ItemIcon").gameObject;

                highlightTween = LeanTween.scale(icon, new Vector3(0.28f, 0.28f, 0.25f), 0.5f)
                    .setLoopPingPong(3).setOnComplete(() =>
                    {
                        icon.transform.localScale = new Vector3(0.18f, 0.18f, 0.18f);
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
            // Clears the highlight before switching the fireworks on (positive argument) or off,
            // and plays the firework sound in both cases.
            IsHighlightingRewards(0);

            fireworkParticle.SetActive(isPlaying > 0);
            audioManager.PlayFireworkSfx();
        }

        void DoTheFlyingCoinAnimation(int isPlaying)
        {
            // A negative argument only cancels the flight; zero or more starts one.
            if (isPlaying < 0)
            {
                LeanTween.cancel(coinFlyingTweenId);
            }
            else
            {
                coinParticle.transform.SetParent(itemBgs[rewardInd].transform, false);
                coinParticle.SetActive(true);

                // The coin moves to questManager.flyingCoinAnchor over one second, then returns to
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
            // Clears the glow and fireworks and stops the balance animation before the closing
            // states play on the panel and collect button.
            indicatorGlow.SetActive(false);
            fireworkParticle.SetActive(false);

            EndUpdatePlayerBalanceAnimation();

            gamePanel.GetComponent<Animator>().Play("CloseScratchGame");
            collectBtn.GetComponent<Animator>().Play("CollectHide");
        }

        void PrepareForNextCard()
        {
            // Closes the ticket through DisplayTicket's default false, then reports the quest as
            // completed.
            DisplayTicket();
            CurrentQuestCompleted();
        }

        void AnimateRewardWin()
        {
            // Making the button non-interactable first prevents a second completion of the same
            // quest; alpha 1 keeps the panel visible for the win state.
            collectBtn.interactable = false;
            CompleteQuest(mQuestRewardData);

            CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1f;

            IsHighlightingRewards(1);
            animator.Play("ScratchCardWin");
        }

        void AssignTicketUI(int rarityIndex, int rewardIndex, double[] amountData)
        {
            // rewardIndex chooses the result image, and rarityIndex chooses the rest of the art
            // and the amount font.
            scratchResultImg.overrideSprite = scratchResults[rewardIndex];
            ticketBackground.overrideSprite = backgroundTypes[rarityIndex];
            titleBackground.overrideSprite = titleBgTypes[rarityIndex];
            scratchBaseImg.overrideSprite = scratchBases[rarityIndex];
            scratchFrameImg.overrideSprite = scratchFrames[rarityIndex];

            // Rarities 0 and 1 share titles[0]; index 2 uses titles[1].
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
            // Rounds to the nearest hundredth: 0.456 becomes 0.46, and 0.454 becomes 0.45.
            return Mathf.Round(ratio * 100) / 100;
        }

        public override void OnQuestAvailable(List<MiniQuestData> miniQuestDataList)
        {
            int remainingCount = miniQuestDataList.Count > 0 ? miniQuestDataList[0].expireInMinutes : 0;
            bool isConfigureCompleted = miniQuestDataList.Count > 0;

            // The empty placeholder appears only for an empty list.
            emptyDisplay.SetActive(!isConfigureCompleted);
        }

        public override void OnQuestStarted(LobbyGiftController.MiniQuestRewardData questRewardData)
        {
            // Common, Rare and Legendary map to skin indices 0, 1 and 2. Any other rarity leaves
            // the previous ticket art in place.
            switch (questRewardData.rarity)
            {
                case LobbyGiftController.Rarity.Common:
                    AssignTicketUI(0, questRewardData.rewardIndex, questRewardData.rewardsPool);
                    break;
                case LobbyGiftController.Rarity.Rare:
                    AssignTicketUI(1, questRewardData.rewardIndex, questRewardData.rewardsPool);
                    break;
                case LobbyGiftController.Rarity.Legendary:
                    AssignTicketUI(2, questRewardData.rewardIndex, questRewardData.rewardsPool);
                    break;
            }

            rewardInd = questRewardData.rewardIndex;
            mQuestRewardData = questRewardData;

            // Opens the ticket unconditionally, unlike a controller that first checks the active
            // quest.
            DisplayTicket(true);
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
            // Stopping the highlight in both directions means a reopened panel starts without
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
