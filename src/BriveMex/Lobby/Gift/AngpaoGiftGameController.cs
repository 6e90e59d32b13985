/*
 * Drives an angpao-style reward panel on top of the shared gift flow. Once the base class has
 * fetched a reward, OnQuestStarted skins the bag and cover by rarity, shows the amount and sets
 * the animator to idle. CollectAngpao then plays the collect animation and, three seconds later,
 * sends the completion request. Two lock flags stop the draw and collect actions from firing
 * twice. The locks are cleared when the base reports a quest as available or completed.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using BriveMex.Network;


namespace BriveMex.Lobby.Gift
{
    public class AngpaoGiftGameController : BaseGiftGameController
    {
        [SerializeField]
        private TextMeshProUGUI tmPro;

        [Header("Angpao Composition")]
        [SerializeField]
        private GameObject angpaoBag;

        [SerializeField]
        private GameObject angpaoCover;

        [Header("Angpao Composition")]
        [SerializeField]
        private Sprite[] angpaoRarityCovers;

        [SerializeField]
        private Sprite[] angpaoRarityPacks;

        [Header("Reusable Objects")]
        [SerializeField]
        private GameObject coinParticle;
        /// <summary>
        /// Local position captured in Awake, so the coin particle can be put back after each
        /// flight.
        /// </summary>
        private Vector3 coinDefaultPos;

        private Animator animator;
        private NewLobbyAudioManager audioManager;

        /// <summary>
        /// Set by StartAngpaoQuest and cleared in OnQuestStarted, OnQuestAvailable and
        /// OnQuestCompleted, so repeated calls in between do nothing.
        /// </summary>
        private bool questStartLock = false;
        /// <summary>
        /// Set by CollectAngpao so a second tap cannot send a second completion request; cleared
        /// when the quest completes or the gift list is refreshed.
        /// </summary>
        private bool questCompleteLock = false;

        private int coinFlyingTweenId;
        #region Unity API
        protected override void Awake()
        {
            base.Awake();
            audioManager = FindObjectOfType<NewLobbyAudioManager>();
            animator = GetComponent<Animator>();
            coinDefaultPos = coinParticle.transform.localPosition;
        }
        #endregion

        #region Public
        public void StartAngpaoQuest()
        {
            if (questStartLock)
                return;
            animator.Play("Angpao-drawingResult");

            questStartLock = true;
        }

        public void CollectAngpao()
        {
            
            if (questCompleteLock)
                return;
            questCompleteLock = true;

            audioManager.CollectAngpaoButtonSfx();
            animator.Play("Angpao-collected");
            // The completion request waits three seconds after the collect animation starts. It
            // sends the reward stored in OnQuestStarted, so that method must have run first.
            LeanTween.delayedCall(3f, () => DoRequestCompleteGift(currentGiftRewardData));
        }

        private void PlayWinAnimation()
        {
            animator.Play("AngpaoOpen");
        }

        public void OnAnimeOpened()
        {
            PlayWinAnimation();
        }
        #endregion
        #region Implementations
        protected override void OnQuestAvailable(List<GiftData> miniQuestDataList)
        {
            questCompleteLock = false;
            questStartLock = false;
        }

        protected override void OnQuestStarted(GiftRewardData questRewardData)
        {
            questStartLock = false;
            currentGiftRewardData = questRewardData;
            Debug.Log("oh this quest" + name + " is started");
            double rewardReceived = questRewardData.rewardReceived;
            // The rarity enum value is used directly as an array index, so both sprite arrays need
            // one entry per rarity value or the lookup throws.
            int index = (int)questRewardData.rarity;
            angpaoBag.GetComponent<Image>().sprite = angpaoRarityPacks[index];
            angpaoCover.GetComponent<Image>().sprite = angpaoRarityCovers[index];
            tmPro.text = CommonFunction.TranslateNumberToText(rewardReceived);
            audioManager.CancelSpecialSfx();
            animator.Play("AngpaoIdle");
        }

        protected override void OnQuestCompleted(double updatedPlayerBalance)
        {
            questStartLock = false;
            questCompleteLock = false;
            Debug.Log("oh this quest" + name + " is completed");
            OnCurrentQuestCompleted();
        }

        /// <summary>
        /// Every show or hide resets the animator to idle and switches alpha, interaction and
        /// raycast blocking together.
        /// </summary>
        protected override void Show(bool display = true)
        {
            Debug.Log(name + " show? " + display);
            animator.Play("AngpaoIdle");
            CanvasGroup canvasGrou = GetComponent<CanvasGroup>();
            canvasGrou.alpha = display ? 1 : 0;
            canvasGrou.interactable = display;
            canvasGrou.blocksRaycasts = display;
        }
        #endregion

        public void PlayAnimateAmountSfx()
        {
            audioManager.CollectButtonSfx();
        }
        #region Wrappers
        /// <summary>
        /// A negative argument cancels the running flight by its stored tween id. Any other value
        /// shows the coin and moves it to the controller's anchor over one second, then resets it
        /// to coinDefaultPos, hides it and starts a one-second balance count-up.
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
    }
}
