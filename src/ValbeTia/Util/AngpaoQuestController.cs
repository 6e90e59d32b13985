/*
 * Drives an angpao reward quest through Animator states. OnQuestStarted stores the reward data,
 * picks the bag and cover sprites by rarity and shows the reward amount. StartAngpaoQuest then
 * plays the drawing state, and CollectAngpao plays the collect state and completes the quest three
 * seconds later. Two locks keep repeated taps from replaying these steps: OnQuestAvailable and
 * OnQuestCompleted clear both, and OnQuestStarted clears the start lock.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using BriveMex;

namespace ValbeTia.Util
{
	public class AngpaoQuestController : QuestController
	{
		[SerializeField] TextMeshProUGUI tmPro;

		[Header("Angpao Composition")]
		[SerializeField] GameObject angpaoBag;
		[SerializeField] GameObject angpaoCover;

		[Header("Angpao Composition")]
		[SerializeField] Sprite[] angpaoRarityCovers;
		[SerializeField] Sprite[] angpaoRarityPacks;

        [Header("Reusable Objects")]
        [SerializeField] GameObject coinParticle;
        /// <summary>
        /// Local position the coin particle returns to after each flight.
        /// </summary>
        private Vector3 coinDefaultPos;

        private Animator animator;
		private NewLobbyAudioManager audioManager;

		private bool questStartLock;
		private bool questCompleteLock;

        /// <summary>
        /// LeanTween id kept so DoTheFlyingCoinAnimation can cancel a flight that is still running.
        /// </summary>
        private int coinFlyingTweenId;

        protected override void Awake()
		{
			base.Awake();

            audioManager = FindObjectOfType<NewLobbyAudioManager>();
			animator = GetComponent<Animator>();
            coinDefaultPos = coinParticle.transform.localPosition;
        }

		public void StartAngpaoQuest ()
		{
			if (questStartLock) 
			{
				return;
			}

			animator.Play ("Angpao-drawingResult");

			questStartLock = true;
		}

		public void CollectAngpao ()
		{
			if (questCompleteLock == true)
			{
				return;
			}

			// The lock is set before the delayed call, so taps during the three-second wait cannot
			// complete the quest twice.
			questCompleteLock = true;

			audioManager.CollectAngpaoButtonSfx();
			animator.Play ("Angpao-collected");

			LeanTween.delayedCall(3.0f, () => {
				CompleteQuest (mQuestRewardData);
			});
		}

		private void PlayWinAnimation ()
		{
			animator.Play ("AngpaoOpen");
		}

		public void OnAnimeOpened ()
		{
			PlayWinAnimation ();
		}

        public override void OnQuestAvailable(List<MiniQuestData> miniQuestDataList)
		{
			questCompleteLock = false;
			questStartLock = false;
		}

        public override void OnQuestStarted(LobbyGiftController.MiniQuestRewardData questRewardData)
		{
            this.questStartLock = false;
            this.mQuestRewardData = questRewardData;
			this.mQuestRewardData = questRewardData;

			Debug.Log("oh this quest" + name + " is started");

            var rewardAmt = questRewardData.rewardReceived;
            // The rarity enum value indexes both sprite arrays, so each array needs an entry per
            // rarity: a value of 2 picks the third pack and the third cover.
            var rarityIndex = (int)questRewardData.rarity;

            //Assign reward data
            angpaoBag.GetComponent<Image>().sprite = angpaoRarityPacks[rarityIndex];
            angpaoCover.GetComponent<Image>().sprite = angpaoRarityCovers[rarityIndex];
            tmPro.text = CommonFunction.TranslateNumberToText(rewardAmt);
            
            audioManager.CancelSpecialSfx();
			animator.Play("AngpaoIdle");
		}

		public override void OnQuestCompleted(double updatedPlayerBalance)
		{
			questStartLock = false;
			questCompleteLock = false;

			Debug.Log("oh this quest" + name + " is completed");

            CurrentQuestCompleted();
        }

		public override void Show(bool display = true)
		{
			Debug.Log(name + " show? " + display);
            animator.Play("AngpaoIdle");

            var canvasGroup = GetComponent<CanvasGroup>();
            // Hiding also makes the panel non-interactive and click-through, and the Animator is
            // reset to idle either way.
            canvasGroup.alpha = display ? 1 : 0;
            canvasGroup.interactable = display;
            canvasGroup.blocksRaycasts = display;
		}

        public void PlayAnimateAmountSfx () 
		{
			audioManager.CollectButtonSfx();
		}

        private void DoTheFlyingCoinAnimation(int isPlaying)
        {
            // A negative argument cancels the running flight. Zero or more starts a flight that
            // moves the coin to the quest manager's anchor over one second, then puts it back,
            // hides it and runs the balance animation.
            if(isPlaying < 0)
            {
                LeanTween.cancel(coinFlyingTweenId);
                return;
            }

            coinParticle.SetActive(true);

            coinFlyingTweenId = LeanTween.move(coinParticle, questManager.flyingCoinAnchor, 1.0f).setOnComplete(() => {
                coinParticle.transform.localPosition = coinDefaultPos;
                coinParticle.SetActive(false);

                this.RunUpdatePlayerBalanceAnimation(1f);
            }).id;
        }
    }
}
