/*
 * Runs a gachapon reveal of a gift reward as a chain of DragonBones animations, each started by
 * the COMPLETE event of the one before it. OnQuestStarted resets the machine and picks a random
 * ball. It shows the rarity's machine with that ball and the reward amount, then plays the start
 * animation, which hands over to an idle loop. A spin click schedules the collect animation after
 * a short delay; when it completes, a loop plays and collecting is enabled. A collect click plays
 * the end animation and a coin flight and requests gift completion; the end animation's completion
 * closes the game.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DragonBones;
using ValbeTia.SlotMachine.Sound;

namespace BriveMex.Lobby.Gift
{
	public class GachaponGiftGameController : BaseGiftGameController
	{
		/// <summary>
		/// Indices into machineTypes chosen by reward rarity in OnQuestStarted, so that array needs
		/// at least three entries in this order.
		/// </summary>
		const int LOW = 0;
		const int MID = 1;
		const int HIGH = 2;

		[Header("SoundAsset")]
		[SerializeField]
		private AudioClip bgmGachapon;
		[SerializeField]
		private AudioClip sfxStartSpin;
		[SerializeField]
		private AudioClip sfxGachaponIn;
		[SerializeField]
		private AudioClip sfxCollectClick;

		[Header("DragonBone component")]
		[SerializeField]
		private UnityArmatureComponent gpMachine;
		[SerializeField]
		private GameObject[] machineTypes;
		[SerializeField]
		private GameObject[] machineDropBalls;
		[SerializeField]
		private GameObject[] machineBalls;
		[SerializeField]
		private GameObject[] machineOpenBalls;
		[SerializeField]
		private Button spinBtn;
		[SerializeField]
		private Button collectBtn;
		[SerializeField]
		private Text amountTxt;
		[SerializeField]
		private GameObject coinParticle;
		[SerializeField]
		private Vector3 coinDefaultPos = new Vector3(30, 0, 0);
		[SerializeField]
		private float delaySec = 0.5f;

		/// <summary>
		/// Plays the gachapon music and effects; CollectEndComplete falls back to it for the daily
		/// quest music when audioManager2 is not found.
		/// </summary>
		private NewLobbyAudioManager audioManager;

        private NewAppLobbySoundController audioManager2;
		/// <summary>
		/// Index into the reward's rewardsPool for the amount shown; -1 until a quest starts.
		/// </summary>
		private int rewardInd = -1;
		/// <summary>
		/// AnimationHandler compares finished animation states against these names, so they must
		/// match the armature's animation names.
		/// </summary>
		private string dbStart = "gachapon_start";
		private string dbIdleLoop = "gachapon_loop";
		private string dbCollect = "gachapon_collect";
		private string dbCollectLoop = "gachapon_collect_loop";
		private string dbEnd = "gachapon_end";

		/// <summary>
		/// Id of the pending delayed call from PlayCollect; 0 means none has been scheduled yet.
		/// </summary>
		private int tweenDelay;
		private int coinFlyingTweenId;

		/// <summary>
		/// Random index shared by machineBalls, machineOpenBalls and machineDropBalls, chosen once
		/// per quest; the loops use machineBalls.Length, so the other two arrays must be at least
		/// that long.
		/// </summary>
		int _rewardBallInd;
		
		/// <summary>
		/// Removes exactly what BindEvent adds in OnEnable, so enabling the object again doesn't
		/// stack duplicate handlers.
		/// </summary>
		void OnDisable()
		{
			gpMachine.RemoveDBEventListener(EventObject.COMPLETE, AnimationHandler);
			spinBtn.onClick.RemoveListener(OnSpinClicked);
			collectBtn.onClick.RemoveListener(OnCollectClicked);
		}

		void OnEnable()
		{
			BindEvent();
		}

		protected override void Awake()
		{
			base.Awake();
			audioManager = FindObjectOfType<NewLobbyAudioManager>();
			audioManager2 = FindObjectOfType<NewAppLobbySoundController>();
		}
		
		protected override void Start()
		{
			base.Start();
		}
		
		void PlayGachaponBgm()
		{
			if (audioManager != null)
			{
				audioManager.PlayCustomGiftBgm(bgmGachapon);
			}
		}

		void PlayGachaponSfx(AudioClip sfxClips)
		{
			if (audioManager != null)
			{
				audioManager.PlaySfx(sfxClips, null, false);
			}
		}

		/// <summary>
		/// Runs before a reveal and after it ends, so only the pieces AssignTicketUI turns on
		/// become visible.
		/// </summary>
		void ResetMachine()
		{
			EnableSpinBtn(false);
			EnableCollectBtn(false);

			amountTxt.text = "0";
			amountTxt.color = Color.white;
			
			coinParticle.SetActive(false);
			
			for (int i = 0; i < machineBalls.Length; i++)
			{
				machineBalls[i].SetActive(false);
				machineOpenBalls[i].SetActive(false);
				machineDropBalls[i].SetActive(false);
			}
			
			for (int i = 0; i < machineTypes.Length; i++)
			{
				machineTypes[i].SetActive(false);
			}
		}

		/// <summary>
		/// Hides every drop ball except activeIndex but doesn't activate that one, which keeps its
		/// current state; the two methods below work the same way.
		/// </summary>
		void ActiveMachinesDropBall(int activeIndex)
		{
			for (int i = 0; i < machineDropBalls.Length; i++)
			{
				if (i != activeIndex)
				{
					machineDropBalls[i].SetActive(false);
				}
			}
		}
		
		void ActiveMachinesBall(int activeIndex)
		{
			for (int i = 0; i < machineBalls.Length; i++)
			{
				if (i != activeIndex)
				{
					machineBalls[i].SetActive(false);
				}
			}
		}

		void ActiveMachinesOpenBall(int activeIndex)
		{
			for (int i = 0; i < machineOpenBalls.Length; i++)
			{
				if (i != activeIndex)
				{
					machineOpenBalls[i].SetActive(false);
				}
			}
		}

		void BindEvent()
		{
			gpMachine.AddDBEventListener(EventObject.COMPLETE, AnimationHandler);

			spinBtn.onClick.AddListener(OnSpinClicked);
			collectBtn.onClick.AddListener(OnCollectClicked);
		}

		/// <summary>
		/// Shows the amount with thousands separators and at least one digit: 1234567 becomes
		/// 1,234,567 and 0 stays 0.
		/// </summary>
		void AssignTicketUI(int rarityIndex, int rewardIndex, double amountData)
		{
			machineTypes[rarityIndex].SetActive(true);
			machineBalls[rewardIndex].SetActive(true);
			machineOpenBalls[rewardIndex].SetActive(true);
			
			amountTxt.text = amountData.ToString("###,###,###,##0");
			
		}

		void OnCollectClicked()
		{
			// Disabled first so a second click can't request completion twice.
			EnableCollectBtn(false);
			PlayGachaponSfx(sfxCollectClick);
			PlayEnd();
			DoRequestCompleteGift(currentGiftRewardData);
		}

		void OnSpinClicked()
		{
			PlayCollect();
		}

		void EnableSpinBtn(bool isActive = true)
		{
			spinBtn.interactable = isActive;
		}

		void EnableCollectBtn(bool isActive = true)
		{
			collectBtn.interactable = isActive;
		}

		/// <summary>
		/// Only COMPLETE events are handled, dispatched by the finished animation's name; the
		/// looping animations are played with -1 and are not matched here.
		/// </summary>
		void AnimationHandler(string eventName, EventObject _onTriggerEvent)
		{
			EventObject data = _onTriggerEvent;
			switch (eventName)
			{
				case EventObject.COMPLETE:
					if (data.animationState.name == dbStart)
					{
						PlayIdleLoop();
					}
					else if (data.animationState.name == dbCollect)
					{
						PlayCollectLoop();
					}
					else if (data.animationState.name == dbEnd)
					{
						CollectEndComplete();
					}
					break;
			}
		}

		/// <summary>
		/// Ends the game: reports the quest done, resets the machine, finishes the balance
		/// animation, switches back to daily quest music and hides the view.
		/// </summary>
		void CollectEndComplete()
		{
			OnCurrentQuestCompleted();
			ResetMachine();
			EndUpdatePlayerBalanceAnimation();
			if(audioManager2 != null)
				audioManager2.PlayDailyQuestBgm(true);
			else
				audioManager.PlayDailyQuestBgm(true);
			Show(false);
		}

		void PlayStart()
		{
			PlayGachaponSfx(sfxGachaponIn);
			// Played once so its COMPLETE event fires; spin becomes clickable while it is still
			// playing.
			gpMachine.animation.Play(dbStart, 1);
			EnableSpinBtn(true);
		}

		void PlayIdleLoop()
		{
			gpMachine.animation.Stop(dbStart);
			gpMachine.animation.Play(dbIdleLoop, -1);
		}

		void PlayCollect()
		{
			EnableSpinBtn(false);
			amountTxt.color = Color.white;
			PlayGachaponSfx(sfxStartSpin);

			// Cancels a delayed call still pending from an earlier spin, so the collect animation
			// starts only once.
			if (tweenDelay != 0)
			{
				LeanTween.cancel(tweenDelay);
			}

			tweenDelay = LeanTween.delayedCall(delaySec, () =>
			{
				gpMachine.animation.Stop(dbIdleLoop);
				gpMachine.animation.Play(dbCollect, 1);
				ActiveMachinesDropBall(_rewardBallInd);
				ActiveMachinesBall(_rewardBallInd);
				ActiveMachinesOpenBall(_rewardBallInd);
			}).id;
		}

		void PlayCollectLoop()
		{
			gpMachine.animation.Stop(dbCollect);
			
			// Collecting is allowed only once the collect animation has finished.
			EnableCollectBtn();

			ActiveMachinesOpenBall(_rewardBallInd);
			gpMachine.animation.Play(dbCollectLoop, -1);
		}

		void PlayEnd()
		{
			gpMachine.animation.Stop(dbCollectLoop);
			gpMachine.animation.Play(dbEnd, 1);
			ActiveMachinesBall(_rewardBallInd);
			
			DoTheFlyingCoinAnimation(1);
		}

		/// <summary>
		/// A negative isPlaying cancels a running coin flight. Any other value shows the coin
		/// particle and moves it to the gift controller's flying coin anchor over 1 second. It then
		/// goes back to coinDefaultPos, hides, and starts a 1-second balance update animation.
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
				coinFlyingTweenId = LeanTween.move(coinParticle, mGiftController.flyingCoinAnchor, 1f).setOnComplete(() =>
				{
					coinParticle.transform.localPosition = coinDefaultPos;
					coinParticle.SetActive(false);
					RunUpdatePlayerBalanceAnimation(1f);
				}).id;
			}
		}

		protected override void OnQuestAvailable (List<GiftData> miniQuestDataList)
		{
		}

		protected override void OnQuestStarted (GiftRewardData questRewardData)
		{
			// With ints, Random.Range excludes the maximum, so three balls give 0, 1 or 2.
			_rewardBallInd = UnityEngine.Random.Range(0,machineBalls.Length);
			rewardInd = questRewardData.rewardIndex;
			gameObject.SetActive(true);
			ResetMachine();
			// For any other rarity AssignTicketUI isn't called, so no machine or ball is shown and
			// the amount stays "0".
			switch (questRewardData.rarity)
			{
				case Rarity.Regular:
					AssignTicketUI(LOW, _rewardBallInd, questRewardData.rewardsPool[rewardInd]);
					break;
				case Rarity.Uncommon:
					AssignTicketUI(MID, _rewardBallInd, questRewardData.rewardsPool[rewardInd]);
					break;
				case Rarity.Epic:
					AssignTicketUI(HIGH, _rewardBallInd, questRewardData.rewardsPool[rewardInd]);
					break;
			}

			PlayGachaponBgm();
			PlayStart();

			// Kept for OnCollectClicked, which passes it to DoRequestCompleteGift.
			currentGiftRewardData = questRewardData;
		}

		protected override void OnQuestCompleted (double updatedPlayerBalance)
		{
		}

		/// <summary>
		/// Hides through the CanvasGroup rather than deactivating, so OnDisable doesn't run and the
		/// bound listeners stay in place.
		/// </summary>
		protected override void Show(bool display = true)
		{
			var cg = GetComponent<CanvasGroup>();
			cg.alpha = display ? 1 : 0;
			cg.interactable = display;
			cg.blocksRaycasts = display;
		}
	}
}
