/*
 * Runs a scratch-card gift. When a quest starts, the ticket is skinned by rarity and the reward
 * amounts are filled in. Scratch progress then plays sounds and reveals the collect button.
 * Collecting requests completion of the gift and starts highlight, firework, flying-coin and hide
 * animations in turn. rarityIndex and rewardInd, both set when the quest starts, choose which
 * particle systems, item background and amount text those later steps act on. The LeanTween ids
 * are kept so that looping tweens can be cancelled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using TMPro;

namespace BriveMex.Lobby.Gift
{
	public class ScratchCardGiftGameController : BaseGiftGameController
	{
		/// <summary>
		/// These index the rarity-keyed arrays; OnQuestStarted maps Regular, Uncommon and Epic to
		/// 0, 1 and 2.
		/// </summary>
		const int LOW = 0;
		const int MID = 1;
		const int HIGH = 2;

		NewLobbyAudioManager audioManager;

		CanvasGroup thisCanvasGroup;
		Animator thisAnimator;

		[Header("UI Reference")]
		[SerializeField] double balance;
		[SerializeField] CanvasGroup cgScratchCardParent;
		Transform scratchCardParentTransform;
		public EraseProgress EraseProgress;

		[Header("Reusable GameObjects")]
		[SerializeField] GameObject indicatorGlow;
		[SerializeField] GameObject coinParticle;
		/// <summary>
		/// The local position the coin returns to after each flight.
		/// </summary>
		[SerializeField] Vector3 coinDefaultPos = new Vector3(90, 0, 0);

		[Space(5)]
		[SerializeField] ScratchCardManager CardManager;
		[SerializeField] Button collectBtn;
		[SerializeField] GameObject gamePanel;
		[SerializeField] GameObject scratchHereTxtObject;
		[SerializeField] GameObject emptyDisplay;

		[Header("GameObjects need to hide")]
		[SerializeField] GameObject scratchCardList;
		[SerializeField] GameObject titleHolder;

		[Header("Lucky Scratch Object")]
		[SerializeField] Image ticketBackground;
		[SerializeField] Image titleBackground;
		[SerializeField] Image scratchTitle;
		[SerializeField] Image scratchTitleCN;
		[SerializeField] Image scratchBaseImg;
		[SerializeField] Image scratchFrameImg;
		[SerializeField] Image scratchResultImg;
		[SerializeField] Image ticketOverlay;
		[SerializeField] Image frameGlow;

		[Header("Lucky Scratch Item")]
		[SerializeField] Sprite[] itemBgSprites;
		[SerializeField] Image[] itemBgs;
		[Header("Amount Text")]
		[SerializeField] TextMeshProUGUI[] amountTxts;
		[SerializeField] TMP_SpriteAsset[] fontDatas;

		[Header("Lucky Scratch Texture")]
		[SerializeField] Sprite[] backgroundTypes;
		[SerializeField] Sprite[] titleBgTypes;
		[SerializeField] Sprite[] titles;
		[SerializeField] Sprite[] titlesCN;
		[SerializeField] Sprite[] scratchBases;
		[SerializeField] Sprite[] scratchFrames;
		[SerializeField] Sprite[] scratchResults;
		[SerializeField] Color[] overlayColors;

		[Header("Lucky Scratch Texture")]
		[SerializeField] ParticleSystem[] particleClaim;
		[SerializeField] ParticleSystem[] particleBg;

		/// <summary>
		/// The last erase progress reported; a scratch sound plays only when progress rises above
		/// it.
		/// </summary>
		private  float previousProgress = 0F;
		/// <summary>
		/// Makes the highlight tweens start once, until a non-positive IsHighlightingRewards call
		/// clears the flag.
		/// </summary>
		private  bool alreadyHighLighted = false;
		private  int highlightTween;
		private  int amountBlinkTween;
		private  int coinFlyingTweenId;

		private int rarityIndex;
		/// <summary>
		/// Stays -1 until OnQuestStarted sets it, and it must be set before the highlight and coin
		/// methods use it to index itemBgs and amountTxts.
		/// </summary>
		private int rewardInd = -1;

		[SerializeField] AudioClip[] scratchClips;

		protected override void Awake()
		{
			base.Awake();
			audioManager = FindObjectOfType<NewLobbyAudioManager>();
		}

		// Use this for initialization
		protected override void Start()
		{
			base.Start();
			scratchHereTxtObject.SetActive(false);
			CardManager.gameObject.SetActive(false);
			// Cached here; OnAnimateOpened, DisplayTicket and Show all rely on it.
			thisCanvasGroup = GetComponent<CanvasGroup>();
			thisAnimator = GetComponent<Animator>();
		}

		void OnEnable()
		{
			// Progress events are handled only while this component is enabled.
			EraseProgress.OnProgress += OnEraseProgress;
		}

		void OnDisable()
		{
			EraseProgress.OnProgress -= OnEraseProgress;
		}

		public void CollectButtonClicked()
		{
			ticketOverlay.canvasRenderer.SetAlpha(0);
			audioManager.CollectButtonSfx();
			collectBtn.GetComponent<Animator>().Play("CollectHide");

			// rarityIndex, set by AssignTicketUI, picks the claim burst to play and the background
			// loop to stop.
			particleClaim[rarityIndex].Play();
			particleBg[rarityIndex].Stop();

			AnimateRewardWin();
		}

		public void OnAnimateOpened()
		{
			CardManager.Reset();
			scratchHereTxtObject.SetActive(true);
			thisCanvasGroup.EnableCanvasGroup(true);
			cgScratchCardParent.EnableCanvasGroup(true);
			particleBg[rarityIndex].Play();
		}

		public void DisplayTicket(bool isShow = false)
		{
			if (isShow)
			{
				audioManager.PlayCardAppearSfx();
				collectBtn.gameObject.SetActive(false);
				// Reset so the first scratch on a new ticket counts as a rise and plays a sound.
				previousProgress = 0f;
			}
			else
			{
				thisAnimator.Play("HideScratchGame");
			}
		}

		public void OnEraseProgress(float progress)
		{
			// The first rise hides the "scratch here" hint and reveals the result image, which
			// AssignTicketUI left at alpha 0.
			if (scratchClips.Length > 0 && progress > previousProgress)
			{
				if (scratchHereTxtObject.activeInHierarchy)
				{
					scratchHereTxtObject.SetActive(false);
				}

				if (scratchResultImg.canvasRenderer.GetAlpha() == 0F)
				{
					scratchResultImg.canvasRenderer.SetAlpha(1F);
				}

				var clip = scratchClips[Random.Range(0, scratchClips.Length)];
				audioManager.PlaySfx(clip);
			}

			// Updated even when no sound plays, so the next call compares against the latest
			// value.
			previousProgress = progress;

			// Progress 0.053 rounds to 5, which is not above 5; 0.056 rounds to 6 and shows the
			// button. The inactive check makes this happen once per ticket.
			if (Mathf.Round(progress * 100) > 5 && !collectBtn.gameObject.activeInHierarchy)
			{
				collectBtn.interactable = true;
				collectBtn.gameObject.SetActive(true);
			}
		}

		void IsHighlightingRewards(int isPlaying)
		{
			// A positive argument starts the highlight; zero or negative stops it, as handled
			// below.
			if (isPlaying > 0 && !alreadyHighLighted)
			{
				GameObject amountObj = amountTxts[rewardInd].gameObject;
				// Pulses to 1.1 scale three times, then snaps back to 1.
				amountBlinkTween = LeanTween.scale(amountObj, Vector3.one * 1.1f, 0.5f)
					.setLoopPingPong(3)
					.setOnComplete(() =>
					{
						amountObj.transform.localScale = Vector3.one;
					}).id;

				// The glow is reparented onto the winning item and keeps its local transform
				// because worldPositionStays is false.
				indicatorGlow.transform.SetParent(itemBgs[rewardInd].transform, false);
				indicatorGlow.SetActive(true);

				// Expects the winning item background to have a child named ItemIcon.
				var icon = itemBgs[rewardInd].transform.Find("ItemIcon").gameObject;
				highlightTween = LeanTween.scale(icon, new Vector3(0.28f, 0.28f, 0.25f), 0.5f)
					.setLoopPingPong(3)
					.setOnComplete(() =>
					{
						// The icon pulses toward 0.28 and is then set back to its resting 0.18
						// scale.
						icon.transform.localScale = new Vector3(0.18f, 0.18f, 0.18f);
					}).id;

				alreadyHighLighted = true;
			}

			// Hides the glow, clears the flag and cancels both pulse tweens, so a later positive
			// call can highlight again.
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
			// The reward highlight is stopped before the fireworks are switched on or off.
			IsHighlightingRewards(0);
			mGiftController.PlayEffectFirework(isPlaying > 0);
		}

		void DoTheFlyingCoinAnimation(int isPlaying)
		{
			// Negative cancels a flight; zero or positive starts one from the winning item.
			if (isPlaying < 0)
			{
				LeanTween.cancel(coinFlyingTweenId);
			}
			else
			{
				coinParticle.transform.SetParent(itemBgs[rewardInd].transform, false);
				coinParticle.SetActive(true);
				// Flies to the gift controller's anchor in one second, then resets the coin and
				// starts the balance update.
				coinFlyingTweenId = LeanTween.move(coinParticle, mGiftController.flyingCoinAnchor, 1F)
											 .setOnComplete(() =>
											 {
												 coinParticle.transform.localPosition = coinDefaultPos;
												 coinParticle.SetActive(false);
												 RunUpdatePlayerBalanceAnimation(1);
											 })
											 .id;
			}
		}

		void RunFinishAnimation()
		{
			mGiftController.PlayEffectFirework(false);
			indicatorGlow.SetActive(false);
			EndUpdatePlayerBalanceAnimation();
			gamePanel.GetComponent<Animator>().Play("HideScratchCardAnimation");
		}

		void PrepareForNextCard()
		{
			// With its default false argument, DisplayTicket plays the hide animation.
			DisplayTicket();
			OnCurrentQuestCompleted();
		}

		private void AnimateRewardWin()
		{
			collectBtn.interactable = false;
			// The button is disabled first so a second click can't request completion again.
			DoRequestCompleteGift(currentGiftRewardData);
			IsHighlightingRewards(1);
			thisAnimator.Play("CollectScratchCardAnimation");
		}

		/// <summary>
		/// The rarityIndex parameter shadows the field; the field is set only at the end.
		/// </summary>
		private void AssignTicketUI(int rarityIndex, int rewardIndex, double[] amountData)
		{
			scratchResultImg.overrideSprite = scratchResults[rewardIndex];
			scratchResultImg.canvasRenderer.SetAlpha(0F);

			ticketBackground.overrideSprite = backgroundTypes[rarityIndex];
			titleBackground.overrideSprite = titleBgTypes[rarityIndex];
			scratchBaseImg.overrideSprite = scratchBases[rarityIndex];
			scratchFrameImg.overrideSprite = scratchFrames[rarityIndex];
			ticketOverlay.color = overlayColors[rarityIndex];
			frameGlow.color = overlayColors[rarityIndex];

			// LOW and MID share titles[0]; HIGH uses titles[1].
			if (rarityIndex == LOW || rarityIndex == MID)
			{
				scratchTitle.overrideSprite = titles[LOW];
				scratchTitleCN.overrideSprite = titlesCN[LOW];
			}
			else
			{
				scratchTitle.overrideSprite = titles[MID];
				scratchTitleCN.overrideSprite = titlesCN[MID];
			}

			// amountTxts and amountData need at least as many entries as itemBgs.
			for (int i = 0; i < itemBgs.Length; ++i)
			{
				itemBgs[i].overrideSprite = itemBgSprites[rarityIndex];
				amountTxts[i].spriteAsset = fontDatas[rarityIndex];
				amountTxts[i].text = ValbeTia.Utils.CommonFunction.TranslateNumberToText(amountData[i]);
			}
			this.rarityIndex = rarityIndex;
		}

		private float RoundUpRatio(float ratio)
		{
			// Rounds to two decimals: 0.456 becomes 45.6, then 46, then 0.46.
			return Mathf.Round(ratio * 100) / 100;
		}

		private void StartReposition()
		{
			ticketOverlay.canvasRenderer.SetAlpha(1);

			Vector3 sourcePosition = scratchCardParentTransform.position;
			Vector2 colorBarSize = transitionStartRef.GetComponent<RectTransform>().sizeDelta;
			Vector2 cardSize = scratchCardParentTransform.GetComponent<RectTransform>().sizeDelta;

			// Scales the card so its width matches transitionStartRef's width, times 1.1: a
			// 200-wide bar and a 400-wide card give 0.5, so the scale is 0.55.
			float ratio = colorBarSize.x / cardSize.x;

			scratchCardParentTransform.localScale = new Vector3(ratio, ratio, 1) * 1.1f;
			// Converts the world position into the parent's local space.
			scratchCardParentTransform.localPosition = scratchCardParentTransform.parent.InverseTransformPoint(transitionStartRef.position);
		}

		private void StartFlippingAnimation()
		{
			// Undoes StartReposition over half a second, tweening back to unit scale at the local
			// origin.
			LeanTween.scale(scratchCardParentTransform.gameObject, Vector3.one, 0.5F).setEaseInCubic();
			LeanTween.moveLocal(scratchCardParentTransform.gameObject, Vector3.zero, 0.5F).setEaseInCubic();
		}

		protected override void OnQuestAvailable(List<GiftData> miniQuestDataList)
		{
			int expiryDuration = miniQuestDataList.Count > 0 ? miniQuestDataList[0].expireInMinutes : 0;
			bool isAvailable = miniQuestDataList.Count > 0;
			// The empty-state display shows only when no quest data is available.
			emptyDisplay.SetActive(!isAvailable);
		}

		protected override void OnQuestStarted(GiftRewardData questRewardData)
		{
			// A rarity outside these three leaves the ticket skin unchanged, but rewardInd and the
			// ticket display still update.
			switch (questRewardData.rarity)
			{
				case Rarity.Regular:
					AssignTicketUI(0, questRewardData.rewardIndex, questRewardData.rewardsPool);
					break;
				case Rarity.Uncommon:
					AssignTicketUI(1, questRewardData.rewardIndex, questRewardData.rewardsPool);
					break;
				case Rarity.Epic:
					AssignTicketUI(2, questRewardData.rewardIndex, questRewardData.rewardsPool);
					break;
			}

			rewardInd = questRewardData.rewardIndex;
			currentGiftRewardData = questRewardData;
			DisplayTicket(true);
		}

		protected override void OnQuestCompleted(double updatedPlayerBalance)
		{
		}

		protected override void Show(bool display = true)
		{
			// Cached the first time Show runs.
			if (scratchCardParentTransform == null)
			{
				scratchCardParentTransform = cgScratchCardParent.transform;
			}

			scratchCardList.SetActive(display);
			titleHolder.SetActive(display);
			CardManager.gameObject.SetActive(display);
			// Any running highlight is cleared on every show or hide.
			IsHighlightingRewards(0);
			DisplayTicket(display);

			if (display)
			{
				CardManager.Reset();
				thisAnimator.Play("ShowScratchCardAnimation");
			}
		}
	}
} //end of ns BriveMex.Lobby.Gift
