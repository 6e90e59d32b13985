/*
 * Runs the spin cycle for this room's reels, from the server result to the next move.
 * ProcessResult reads the result. PreparingReelStop then plays a figure, sound and reel expansion
 * when any cell holds symbol 801301, stops the reels, and starts OnReelStopped. OnReelStopped
 * waits until inSpinning is false and then starts ResultPresentation, which plays scatter,
 * five-of-a-kind, big-win and win-line effects. Every path ends in OnFinishPlayWinLineAnimation,
 * which schedules PreparedCheckMove through a LeanTween delayed call. GetSpinInfo and
 * GetFreeSpinInfo undo the per-spin state before fetching the next result: the instant-stop flags,
 * that pending call, the reel locks and the wild tween.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.SlotMachineCore;

namespace ValbeTia.SlotMachine
{
	public class Room5402SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Hidden when free-spin mode is entered, if it is assigned.
		/// </summary>
		public GameObject preFreeSpin;

		/// <summary>
		/// Found in Awake by FindObjectOfType; a missing scene object leaves it null and the later
		/// calls on it throw.
		/// </summary>
		private Room5402AudioManager room5402audioManager;
		/// <summary>
		/// This controller and the next have disableInstantStop cleared before each spin fetch and
		/// set during expansion and result presentation.
		/// </summary>
		private PlayControllerManagerV5 playControllerV5 = null;
		private FreeSpinControllerV4 freeSpinControllerV4 = null;

		bool haveExpandableWild = false;
		/// <summary>
		/// Id of the delayed call scheduled in OnFinishPlayWinLineAnimation. Both spin-fetch
		/// methods cancel it, so a callback left over from the last spin cannot run
		/// PreparedCheckMove during the next one.
		/// </summary>
		private int ltOnFinishCall;
		public GameObject freeSpinMultiplierTxt;
		public ExpandableWild_5402 expWild;
		public GameObject buddhaObject;

		[SerializeField] int expandCount = 0;
		[SerializeField] List<GameObject> expandableReelList;
		[SerializeField] List<GameObject> normalReelList;

		public GameObject fullSymbolsWordingText;
		/// <summary>
		/// Indexed 0 to 8 by SetFullSymbolTextImage, so it needs at least nine sprites.
		/// </summary>
		public Sprite[] fullSymbolsWordingTextImg;
		protected override void Awake()
		{
			room5402audioManager = UnityEngine.Object.FindObjectOfType<ValbeTia.SlotMachine.Sound.Room5402AudioManager> ();
			playControllerV5 = GameObject.FindObjectOfType<PlayControllerManagerV5> ();
			freeSpinControllerV4 = GameObject.FindObjectOfType<FreeSpinControllerV4> ();
			// expWild must be assigned in the inspector, because Init is called on it without a
			// null check before base.Awake runs.
			expWild.Init ();
			base.Awake ();
		}

		protected override void SpecialEventChecking (SpinManager.Type spinType)
		{
			// A scatter count of exactly 15 disables input before the base checks run.
			if (numberOfScatterSymbolsInLine == 15)
			{
				SlotMachineEvent.DoInputDisabled(true);
			}

			base.SpecialEventChecking (spinType);
		}

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType = SpinManager.Type.Spin)
		{
			// Instant stop stays off for the whole presentation and is turned back on only when
			// the next spin is fetched.
			playControllerV5.disableInstantStop = true;
			freeSpinControllerV4.disableInstantStop = true;

			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					(iconManager as Room5402SymbolManager).SetLayerAndPosition (-0.01f);
					if (iconManager.Icon == 801301)
					{
						iconManager.GetSpriteAnimator().Play(iconManager.Icon.ToString());
					}
				}
			}
			expWild.CancelWildTween ();

			SpecialEventChecking(spinType);
			// When there is a jackpot with a positive amount, the presentation ends here and none
			// of the win steps below run.
			if (jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				yield break;
			}

			if (totalCoinsWin > 0)
			{
				yield return new WaitForSeconds(0.2f);
				float waitTime = 0;

				// Computed once and reused below. When true, the big-win hold time is waited
				// before any other effect.
				bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
				if (isItBigWin)
				{
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}

				// Flick full scatter symbols
				if (numberOfScatterSymbolsInLine == 15)
				{
					// Every cell is marked as winning, gets its WinFrame child shown, and plays
					// its "<icon>-Animate" clip. Find throws if that child is missing.
					int animateIcon = -1;
					for (int i = 0; i < slotReelsObject.Length; i++)
					{
						for (int j = 0; j < currentSlotMachine.Rows(); j++)
						{
							ReelManager R = slotReelsObject[i].GetComponent<ReelManager>();
							SlotIconManager iconManager = R.GetSlotIconManagerOnRow(j);
							animateIcon = iconManager.Icon;
							iconManager.transform.Find("WinFrame").gameObject.SetActive (true);
							iconManager.isWinningSymbol = true;
							iconManager.GetSpriteAnimator().Play(animateIcon + "-Animate");
						}
					}
					waitTime += PlayFullSymbolsInAllReels (scatterSymbol);
					yield return new WaitForSeconds(5);
				}
				// waitTime takes the value returned by CheckFiveOfAKind. For example, a return of
				// 1.5 plays the five-of-a-kind sound and waits 2.0 s.
				waitTime = reelsLineManager.CheckFiveOfAKind (winningSymbolsList);
				if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)
				{
					(currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx ();
				}
				if (waitTime > 0)
				{
					yield return new WaitForSeconds (waitTime + 0.5f);
				}

				if (!inBigWin)
				{
					PlayHighSymbolSfx();
				}

				// After a big win no line animation starts here; OnBigWinFinish starts it when the
				// big win closes.
				if (isItBigWin)
				{
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}

				// Covers a plain spin with no respin pending and no auto spin. The spin button
				// returns only in normal mode with no free spins counted.
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					if (currentMode == GameMode.NORMAL && slotdata.freeSpinTotalCount == 0 )
					{
						SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					}

					if (!isItBigWin)
					{
						// Both inner branches choose by winLineCount: when there are lines, they
						// are animated with the finish callback; with none, the finish runs at
						// once.
						if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
						{
							if (slotdata.winLineCount == 0)
							{
								OnFinishPlayWinLineAnimation();
							}
							else
							{
								PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
							}
						}
						else
						{
							if (slotdata.winLineCount > 0)
							{
								PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
							}
							else
							{
								OnFinishPlayWinLineAnimation();
							}
						}
					}
				}
				else
				{
					if (!isItBigWin)
					{
						if (slotdata.winLineCount > 0)
						{
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
						else
						{
							OnFinishPlayWinLineAnimation();
						}
					}
				}
			}
			else
			{
				// A spin with no win skips straight to the finish step.
				OnFinishPlayWinLineAnimation();
			}
		}

		protected override void  OnFinishPlayWinLineAnimation()
		{
			EnableFreeSpinButton();
			float waitTime = 0;
			// All wins are shown, and the coin count-up runs, only for a win with no scatter count
			// and no jackpot; that case delays the next move by 3.5 s, and every other case delays
			// it by 0.
			if (totalCoinsWin > 0 
					&& numberOfScatterSymbolsInLine == 0 
							&& jackpotType == -1)
			{
				ShowAllWins();

				if (!IsBigWin(currentMode, totalCoinsWin))
				{
					StartCoroutine(UpdateCoinLoop(0));
				}
				waitTime = 3.5f;
			}

			// currentSpinType is read when the callback fires, not when it is scheduled.
			ltOnFinishCall = LeanTween.delayedCall(this.gameObject, waitTime, () => {
				// Stop icon animation when show wins is over.
				StopIconAnimate();

				if (jackpotType != -1 && slotdata.jackpotAmount > 0)
				{
					DispatchUpdateDisplayEvent();
				}

				PreparedCheckMove(currentSpinType);
			}).id;
		}

		protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
		{
			// A null callback means nothing is shown at all, not even the lines.
			if (callbackFunction == null)
			{
				return;
			}

			reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
		}

		private void PlayScatterWin()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager icon = reelManager[i].GetSlotIconManagerOnRow(j);
					if (icon.Icon == 1
						|| icon.Icon == 801301 || icon.Icon == scatterSymbol)
					{
						(icon as Room5402SymbolManager).SetIconColorToWhite ();
						icon.AnimateIcon();
					}
				}
				if (reelManager[i].IsReelContains (801301))
				{
					expWild.PlayWinWildAnimation (i);
				}
			}
		}

		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
		{
			// Input is disabled and totalWin is zeroed first. After REEL_WAIT_TIME the free-spin
			// symbols are highlighted, and after FreeSpinTimeDelay the controls hide and auto spin
			// stops.
			isFreeSpinFromLogin = callFromLogin;
			StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
			SlotMachineEvent.DoInputDisabled(true);
			slotdata.totalWin = 0;
			yield return new WaitForSeconds(REEL_WAIT_TIME);
			PlayFreeSpinWinSFX();
			StopIconAnimate();
			HighLightFreeSpinSymbol();
			GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
			yield return new WaitForSeconds(FreeSpinTimeDelay());
			SM_PlayControllerManager.Show(false);
			AutoSpinStopFunction();
			enterFreeSpinMode = true;
			audioMixerManager.StopAudioSourceSFX();
			// Dispatch Event wait until frame effect show up, then start free spin.
			SlotMachineEvent.DoShowEnterFeaturePopUp(1);
			ShowSymbolPosZ ();
			// Bonus mode opens the selection popup, fades the music out and switches the game mode
			// from BONUS to NORMAL; any other mode shows the plain free-spin popup. The cast
			// throws if the audio manager is not a WinBgmGameAudioManager.
			if (currentMode == GameMode.BONUS) {
				PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
				((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut ();
				SlotMachineEvent.DoUpdateGameMode (GameMode.NORMAL, GameMode.BONUS);
			} else {
				PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
			}
			SetFreeSpinMultiplier ();
			Debug.Log("freespin is active!");
		}

		public override void EnterFreeSpinMode()
		{
			(currentSlotMachine as SlotMachineP055).ToastMessageObject ().transform.localScale = new Vector3 (0.0f, 0.0f, 0.0f);
			(audioMixerManager as ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
			if (preFreeSpin != null)
			{
				preFreeSpin.SetActive(false);
			}
			base.EnterFreeSpinMode();
		}

		public override void ExitFreeSpinMode()
		{
			// The win total and free type are cleared before the base exit runs.
			totalCoinsWin = 0;
			freeType = 0;
			(currentSlotMachine as SlotMachineP055).ToastMessageObject ().transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			(audioMixerManager as ValbeTia.SlotMachine.Sound.WinBgmGameAudioManager ).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
			StopIconAnimate();
			base.ExitFreeSpinMode();
		}

		protected override void ProcessPreFreeSpinData(string response)
		{
			var N = SimpleJSON.JSON.Parse(response);

			// The three counts are read from the top-level JSON keys before the popup is shown.
			slotdata.freeSpinTotalCount = N["TotalFreeSpins"].AsInt;
			slotdata.freeSpinCurrentCount = N["CurrentFreeSpins"].AsInt;
			freeType = N["FreeType"].AsInt;

			PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
		}

		/// <summary>
		/// Scans masterSymbolsList reel by reel and returns true at the first 801301 found. It
		/// returns false when there is none, or when there are no rows.
		/// </summary>
		bool IsExpendable()
		{
			bool isExpendable = false;
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					if (masterSymbolsList [i] [j].symbol == 801301)
					{
						isExpendable = true;
						return isExpendable;
					}
				}
			}

			return isExpendable;
		}

		void DoExpendable()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					// The break leaves only the row loop, so ShowExpandWild runs at most once per
					// reel. For example, 801301 on reels 1 and 3 gives the calls ShowExpandWild(1)
					// and ShowExpandWild(3).
					if (masterSymbolsList [i] [j].symbol == 801301) 
					{
						expWild.ShowExpandWild (i);
						break;
					}
				}
			}
		}

		protected override IEnumerator PreparingReelStop(SpinManager.Type spinType = SpinManager.Type.Spin)
		{
			Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
			float waitTime = GetWaitTimeIfQuickSpin();
			ShowSymbolPosZ ();
			// An expansion holds the reel stop for 4 s: the figure and voice, 2 s, the wild sound
			// and expansion, then 2 s more before the figure hides.
			if (IsExpendable()) {
				buddhaObject.SetActive (true);
				room5402audioManager.PlayBuddhaVO ();
				yield return new WaitForSeconds (2.0f);
				expWild.PlayShowWildSFX ();
				DoExpendable();
				yield return new WaitForSeconds (2.0f);
				buddhaObject.SetActive (false);
			}

			stopReelCo = StopReelAnimation();
			// The reels finish stopping before the win total is reset and OnReelStopped starts.
			// OnReelStopped is started, not awaited.
			yield return StartCoroutine(stopReelCo);

			ResetTotalWin();
			onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
		}

		protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
		{
			ResetTotalWin();
			audioMixerManager.StopAudioSourceSFX();

			// inSpinning is cleared here only for a normal-mode spin with no jackpot and no auto
			// spin; in any other case the loop below waits until something else clears it.
			if (jackpotType == -1 && currentMode == GameMode.NORMAL && !IsAutoSpinAvailable())
			{
				inSpinning = false;
			}

			if (IsAutoSpinAvailable())
			{
				SM_PlayControllerManager.DisableSpinButton();
			}

			while (inSpinning)
			{
				// Yields once per frame until spinning ends; the display updates before the
				// presentation starts.
				yield return true;
			}

			DispatchUpdateDisplayEvent();
			coResultPresentation = StartCoroutine(ResultPresentation(spinType));
		}

		override protected void OnThisReelStop(GameObject slotReelObject, int index)
		{
			// The lock set here lasts until ResetReelLock runs before the next spin fetch. The
			// base method is not called.
			if (expWild.IsThisExpandableWildReel (slotReelObject, index))
			{
				reelManager[index].isReelLocked = true;
				haveExpandableWild = true;
			}
		}

		void ResetReelLock()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				reelManager[i].isReelLocked = false;
			}
		}

		void ResetSymbolStatus ()
		{
			ResetExpandleWild ();
		}

		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int j = 0; j < currentSlotMachine.Rows(); j++)
			{
				// Adds to the caller's counts without resetting them. Code 25 counts as free-spin,
				// 5 as jackpot, 3 as bonus, and other codes are ignored; for example, a reel
				// queued 25, 3, 25 adds 2 free-spin and 1 bonus.
				switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
				{
					case 25:
						
						freespinIconCount++;
						break;
					
					case 5:
						jackpotIcon++;
						break;
					
					case 3:
						bonusIconCount++;
						break;
				}
			}
			
		}
		
		protected override void ReelSpinCompleteAction(int index)
		{
			int totalBonus = 0;
			int totalFreeSpin = 0;
			int totalJackpot = 0;
			// Counts the earlier reels that contain each code, once per reel and not per symbol.
			for (int i = 0; i < index; i++)
			{
				if (reelManager [i].IsReelContains(5))
				{
					totalJackpot++;
				}
				if (reelManager [i].IsReelContains(25))
				{
					totalFreeSpin++;
				}
				if (reelManager [i].IsReelContains(3))
				{
					totalBonus++;
				}
			}
			// Code 5 is checked first, so a reel that holds both 5 and 25 zooms only the 5. For
			// example, 5 on reels 0 and 2 with index 2 gives totalJackpot 2.
			if (reelManager [index].IsReelContains (5))
			{
				totalJackpot++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpot, 3, ReelPattern.R5_135))
				{
					reelManager[index].ZoomSymbolOfType(5);
				}
			}
			else
			if (reelManager [index].IsReelContains (25))
			{
				totalFreeSpin++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreeSpin, 3, ReelPattern.R5_12345))
				{
					reelManager[index].ZoomSymbolOfType(25);
				}
			}
		}

		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			// The index is passed plus one as the number of reels stopped. The jackpot pattern is
			// tested before the free-spin one.
			if (CommonFunction.CheckCanDoClimax (currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135))
			{
				return true;
			}

			if (CommonFunction.CheckCanDoClimax (currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
			{
				return true;
			}
			
			return false;
		}

		override protected void DimNotWinningIcon()
		{
			// Dimming is skipped at a scatter count of 15 so the full-scatter animations stay.
			// Otherwise every icon gets its "-Dim" clip, winners included.
			if (numberOfScatterSymbolsInLine == 15) {
				return;
			}

			for(int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					ReelManager R = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager iconManager = R.GetSlotIconManagerOnRow(j);
					(iconManager as Room5402SymbolManager).AnimateDimIcon ();
				}
			}
		}

		protected override void OnBigWinFinish(bool isShow)
		{
			if (!isShow && totalCoinsWin > 0)
			{
				// Runs only when the big win closes with a win: 0.1 s, then symbolAnimationTime,
				// then lines unless auto spin is on. completeActionCO keeps only the inner
				// coroutine.
				StartCoroutine(OnCompleteAction(0.1f, () => {
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime , () => {
						if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
						{
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
						else
						{
							OnFinishPlayWinLineAnimation();
						}
					}));
				}));
			}
		}

		protected override void ProcessResult(string jsonData)
		{
			// resulting number of winlines, spinlines, etc
			if (isWaySlot)
			{
				ProcessWinSymbols(jsonData);
			}
			else
			{
				ProcessWinLines(jsonData);
			}

			ProcessSpinResult(jsonData);
			// A result holding 801301 turns instant stop off before the reels stop, so the
			// expansion wait in PreparingReelStop keeps its length.
			if (IsExpendable ()) {
				playControllerV5.disableInstantStop = true;
				freeSpinControllerV4.disableInstantStop = true;
			}
		}

		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
		{
			// Clears the previous spin's state before the base fetch: instant stop back on, the
			// pending finish call cancelled, reels unlocked, the wild tween cancelled.
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			LeanTween.cancel (ltOnFinishCall);
			ResetReelLock ();
			ResetSymbolStatus ();
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			LeanTween.cancel (ltOnFinishCall);
			ResetReelLock ();
			ResetSymbolStatus ();
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}
		public override void ProcessLoginLastResult(string jsonData)
		{
			base.ProcessLoginLastResult(jsonData);

			SetFreeSpinMultiplier();
		}
		
		public override void ProcessServerSpinData(string rawJsonData)
		{
			base.ProcessServerSpinData(rawJsonData);
			// The free-spin type is read after the base has processed the same data.
			ProcessFreeSpinType(rawJsonData);
		}

		/// <summary>
		/// The default z of 0 puts symbols back; ResultPresentation uses -0.01 instead.
		/// </summary>
		private void ShowSymbolPosZ(float posZ = 0)
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					(iconManager as Room5402SymbolManager).SetLayerAndPosition (posZ);
				}
			}
		}

		public void ResetExpandleWild()
		{
			expWild.CancelWildTween ();
		}

		private float PlayFullSymbolsInAllReels(int symbol)
		{
			float waitTime = 2.0f;
			Debug.LogWarning (symbol);
			// Symbol 1 gets its own sound. The wording animation starts either way, and the wait
			// returned is always 2.0 s.
			if (symbol == 1)
			{
				room5402audioManager.PlayFullWildReelSymSfx ();
			}
			else
			{
				room5402audioManager.PlayFullReelSymSfx ();
			}
			SetFullSymbolTextImage (symbol);
			fullSymbolsWordingText.GetComponent<Animator> ().Play ("Animate");
			return waitTime;
		}
		
		private void StopFullSymbolsInAllReels()
		{
			fullSymbolsWordingText.GetComponent<Animator> ().Play ("Idle");
		}

		private void SetFullSymbolTextImage(int symbolCode)
		{
			switch(symbolCode)
			{
			// Symbol 1 and any unlisted code use sprite 0; the Image set is the first one found in
			// the children.
			case 1:
			default:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [0];
				break;
			case 101:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [1];
				break;
			case 102:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [2];
				break;
			case 103:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [3];
				break;
			case 104:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [4];
				break;
			case 201:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [5];
				break;
			case 202:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [6];
				break;
			case 203:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [7];
				break;
			case 204:
				fullSymbolsWordingText.GetComponentInChildren <UnityEngine.UI.Image> ().sprite = fullSymbolsWordingTextImg [8];
				break;
			}
		}
		private void SetFreeSpinMultiplier()
		{
			int multiplier = 0;
			switch (GetFreeSpinType()) {
			case 1:
				multiplier = 2;
				break;
			case 2:
				multiplier = 3;
				break;
			case 3:
				multiplier = 4;
				break;
			case 4:
				multiplier = 5;
				break;
			default:
				multiplier = -1;
				break;
			}
		}
	}
}
