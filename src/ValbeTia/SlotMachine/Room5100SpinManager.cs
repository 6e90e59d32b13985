/*
 * Runs the room 5100 spin cycle: once the reels stop, ResultPresentation sets symbol depth,
 * handles the overlay objects, plays win sounds, runs the big-win and line animations, and then
 * calls OnFinishPlayWinLineAnimation. During free spins, each reel cell that shows icon 61 turns
 * on the matching child under wildReels. Those children are kept in freeWildObj across spins,
 * scaled to zero while results are presented, and scaled back to 0.8 when the next free spin
 * starts; the list is replaced only in ExitFreeSpinMode. Instant stop is blocked on both
 * controllers during presentation and allowed again in GetSpinInfo and GetFreeSpinInfo. The
 * reel-stop hooks count icons 5, 25 and 3 to decide which symbols zoom and when the climax effect
 * runs.
 */
using System;

using System.Collections;

using System.Collections.Generic;

using UnityEngine;
using ValbeTia.Slot;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Game;

using ValbeTia.Utils;
using ValbeTia.Presenter;
namespace ValbeTia.SlotMachine
{
	public class Room5100SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Hidden by EnterFreeSpinMode when it is assigned.
		/// </summary>
		public GameObject preFreeSpin;
		private ValbeTia.SlotMachine.Sound.Room5100AudioManager room5100audioManager;
		/// <summary>
		/// Found once in Awake. ResultPresentation and GetSpinInfo use this field and
		/// freeSpinControllerV4 with no null check, so both must exist in the scene.
		/// </summary>
		private ValbeTia.SlotMachine.Controller.PlayControllerManagerV5 playControllerV5;
		private ValbeTia.SlotMachine.Controller.FreeSpinControllerV4 freeSpinControllerV4;
		/// <summary>
		/// Turned on by ShowAllWins and off at the start of every spin and on entering or leaving
		/// free spins. Awake uses it directly, so it must be assigned.
		/// </summary>
		public GameObject dimSymbolsLayer;
		/// <summary>
		/// Copied into playControllerV5 while the icon-61 overlays animate: true during the wait,
		/// false afterwards.
		/// </summary>
		private bool disableInstantStop;
		/// <summary>
		/// Holds one entry per reel, indexed like reelManager. Each entry needs at least four
		/// children, one per row, because ResetWildAnimation deactivates four.
		/// </summary>
		public GameObject[] wildReels;
		/// <summary>
		/// Overlay children turned on during free spins. They stay listed between free spins, and
		/// the list is replaced only by ResetStickyWild.
		/// </summary>
		private List<GameObject> freeWildObj = new List<GameObject>();
		private List<GameObject> wildObj = new List<GameObject>();
		/// <summary>
		/// When true, each GetSpinInfo call returns the audio mixer to its default through
		/// EnterDefault.
		/// </summary>
		public bool isRandomBgm = true;

		protected override void Awake()
		{
			dimSymbolsLayer.SetActive(false);
			room5100audioManager = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Sound.Room5100AudioManager>();
			playControllerV5 = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Controller.PlayControllerManagerV5>();
			freeSpinControllerV4 = GameObject.FindObjectOfType<ValbeTia.SlotMachine.Controller.FreeSpinControllerV4>();
			base.Awake();
		}

		protected override void Start()
		{
			base.Start();
			// Deactivates every overlay child after the base setup, so the room starts with none
			// visible.
			ResetWildAnimation();
		}

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			// Blocks instant stop for the whole presentation; GetSpinInfo and GetFreeSpinInfo
			// allow it again.
			playControllerV5.disableInstantStop = true;
			freeSpinControllerV4.disableInstantStop = true;
			// Moves every symbol object to z -0.01; ShowSymbol() in the next spin sets it back to
			// 0.
			ShowSymbol(-0.01f);
			// While enterFreeSpinMode is set, overlays stay active so earlier icon-61 cells stay
			// locked; otherwise all of them are deactivated.
			if (!enterFreeSpinMode)
			{
				ResetWildAnimation();
			}

			// Shrinks active overlays to zero scale so the reel symbols underneath are visible. In
			// free spins the newly activated ones are shrunk again after EnableWildAnimation.
			HideStickyWild();

			if (enterFreeSpinMode)
			{
				yield return StartCoroutine(EnableWildAnimation());
				HideStickyWild();
			}

			SpecialEventChecking(spinType);
			// If a jackpot type is set and slotdata has a positive jackpot amount, presentation
			// stops here with no coin update or win lines.
			if (jackpotType != -1 && slotdata.jackpotAmount > 0L)
			{
				yield break;
			}

			if (totalCoinsWin > 0L)
			{
				yield return new WaitForSeconds(0.2f);
				bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
				if (isItBigWin)
				{
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}
				else if (slotdata.totalWinOfAKind == 6)
				{
					StartCoroutine(UpdateCoinLoop(2.5f));
				}
				else
				{
					StartCoroutine(UpdateCoinLoop());
				}

				float waitTime = 0f;
				// CheckFiveOfAKind returns seconds to wait, or 0 if there is none. For example,
				// 1.5 plays the sound and then pauses 2 seconds.
				waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
				if (waitTime > 0 && currentSlotMachine as ValbeTia.SlotMachine.Sound.ISupportCustomAudioV2 != null)
				{
					(currentSlotMachine as ValbeTia.SlotMachine.Sound.ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();
				}

				if (waitTime > 0f)
				{
					yield return new WaitForSeconds(waitTime + 0.5f);
				}

				if (currentSlotMachine as ValbeTia.SlotMachine.Sound.ISupportCustomAudioV2 != null && !inBigWin)
				{
					(currentSlotMachine as ValbeTia.SlotMachine.Sound.ISupportCustomAudioV2).GetCustomAudioV2().GeneralWinSfx();
				}

				if (!inBigWin)
				{
					ShowAllWins();
					PlayHighSymbolSfx();
				}

				// Runs for big wins as well, after the hold time.
				DimNotWinningIcon();
				if (isItBigWin)
				{
					// Copied before the event because SlotMachineP052.ShowBigWin reads
					// slotdata.totalWin.
					slotdata.totalWin = totalCoinsWin;
					ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoBigWinEvent(true);
					// Waits the fixed 4 seconds that AnimateBigWinWildSymbols returns before the
					// big-win content appears.
					yield return new WaitForSeconds(AnimateBigWinWildSymbols());
					currentSlotMachine.ShowBigWin();
				}

				// Only a manual spin with no respins left and no auto spin takes the
				// line-animation path. Auto, free and respin results go to the else branch.
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && (!IsAutoSpinAvailable()))
				{
					if (currentMode == SpinManager.Mode.Normal && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					}

					if (!isItBigWin)
					{
						// Free spins, a bonus or zero win lines skip the line animation. Otherwise
						// it waits 2 seconds, then plays the lines with
						// OnFinishPlayWinLineAnimation as the callback.
						if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
						{
							OnFinishPlayWinLineAnimation();
						}
						else
						{
							if (slotdata.winLineCount > 0)
							{
								yield return new WaitForSeconds(2f);
							}

							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
					}
				}
				else
				{
					// With no win lines, waits symbolAnimationTime so the symbol animations can
					// play before finishing.
					if (slotdata.winLineCount == 0)
					{
						yield return new WaitForSeconds(symbolAnimationTime);
					}

					// Big wins are not finished here; OnBigWinFinish runs the show-and-finish
					// sequence when it is called with isShow false.
					if (!isItBigWin)
					{
						OnFinishPlayWinLineAnimation();
					}
				}
			}
			else
			{
				OnFinishPlayWinLineAnimation();
			}
		}

		/// <summary>
		/// Plays symbol sound 8 and calls AnimateWildBigWinIcon on every cell, where only icons 1
		/// and 61 play a "-BigWin" clip. Every row manager must be a Room5100SymbolManager for the
		/// cast to work.
		/// </summary>
		private float AnimateBigWinWildSymbols()
		{
			Debug.LogWarning("GORILLA BIG WIN!!!");
			ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room5100AudioManager>().PlaySymbolSfx(8);
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					ReelManagerV3 reelManagerV = slotReelsObject[i].GetComponent<ReelManagerV3>();
					SlotIconManager slotIconManager = reelManagerV.GetSlotIconManagerOnRow(j);
					(slotIconManager as Room5100SymbolManager).AnimateWildBigWinIcon();
				}
			}

			return 4f;
		}

		/// <summary>
		/// Scans the queued results for icon 61 and records each matching overlay child that is
		/// inactive. After a 0.01 s frame gap, it activates the new ones with the locked clip and
		/// replays idle on those already shown. Instant stop stays blocked for the wait.
		/// </summary>
		private IEnumerator EnableWildAnimation()
		{
			float wildWait = 0f;
			bool isWild = false;
			bool isNewDisplay = false;

			for (int i = 0; i < reelManager.Length; i++)
			{
				if (reelManager[i].IsReelContains(61))
				{
					isWild = true;
				}

				for (int k = 0; k < currentSlotMachine.Rows(); k++)
				{
					// Rows are mapped bottom-up. With 4 rows, child 0 matches queued result 3 and
					// child 3 matches result 0.
					int newIcon = reelManager[i].GetQueuedIconResult(currentSlotMachine.Rows() - 1 - k);
					if (newIcon == 61)
					{
						// Skips children that are already active, so an overlay from an earlier
						// free spin is not added twice.
						if (!wildReels[i].transform.GetChild(k).gameObject.activeInHierarchy)
						{
							freeWildObj.Add(wildReels[i].transform.GetChild(k).gameObject);
						}
					}
				}
			}

			yield return new WaitForSeconds(0.01f);
			if (isWild)
			{
				disableInstantStop = true;
				if (playControllerV5 != null)
				{
					playControllerV5.disableInstantStop = disableInstantStop;
				}

				// Waits 2 seconds when a new overlay appeared. If every overlay was already
				// active, the wait drops to 0.
				wildWait = 2f;
				if (enterFreeSpinMode)
				{
					ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<ValbeTia.SlotMachine.Sound.Room5100AudioManager>().PlaySymbolSfx(9);
					for (int i = 0; i < freeWildObj.Count; i++)
					{
						if (!freeWildObj[i].gameObject.activeInHierarchy)
						{
							freeWildObj[i].gameObject.SetActive(value: true);
							freeWildObj[i].GetComponent<Animator>().Play("Room5100WildLocked");
							isNewDisplay = true;
						}
						else
						{
							freeWildObj[i].GetComponent<Animator>().Play("Room5100WildIdle");
						}
					}

					if (!isNewDisplay)
					{
						wildWait = 0f;
					}
				}

				yield return new WaitForSeconds(wildWait);

				disableInstantStop = false;
				if (playControllerV5 != null)
				{
					playControllerV5.disableInstantStop = disableInstantStop;
				}
			}
		}

		/// <summary>
		/// Deactivates children 0 to 3 of each wildReels entry but leaves freeWildObj unchanged;
		/// this matches the 4 rows of SlotMachineP052.
		/// </summary>
		protected void ResetWildAnimation()
		{
			for (int i = 0; i < wildReels.Length; i++)
			{
				for (int j = 0; j < 4; j++)
				{
					wildReels[i].transform.GetChild(j).transform.gameObject.SetActive(value: false);
				}
			}
		}

		/// <summary>
		/// isHide true sets scale (0,0,1) to hide the overlays; false sets (0.8,0.8,1). Inactive
		/// entries are left unchanged.
		/// </summary>
		private void HideStickyWild(bool isHide = true)
		{
			Vector3 value = new Vector3(0.8f, 0.8f, 1f);
			if (isHide)
			{
				value = new Vector3(0f, 0f, 1f);
			}
			for (int i = 0; i < freeWildObj.Count; i++)
			{
				if (freeWildObj[i].gameObject.activeInHierarchy)
				{
					freeWildObj[i].gameObject.transform.localScale = value;
				}
			}
		}

		private void ResetStickyWild()
		{
			freeWildObj = new List<GameObject>();
		}

		/// <summary>
		/// Turns the dim layer on before the base class shows the wins.
		/// </summary>
		protected override float ShowAllWins()
		{
			dimSymbolsLayer.SetActive(value: true);
			return base.ShowAllWins();
		}

		/// <summary>
		/// Before each regular spin: restores default audio if isRandomBgm, hides the dim layer,
		/// allows instant stop and returns symbols to z 0.
		/// </summary>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
			if (isRandomBgm)
			{
				audioMixerManager.EnterDefault();
			}
			dimSymbolsLayer.SetActive(value: false);
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			ShowSymbol();
			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			dimSymbolsLayer.SetActive(value: false);
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			ShowSymbol();
			// Shows the locked overlays at 0.8 scale again while the reels spin.
			HideStickyWild(isHide: false);
			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		/// <summary>
		/// Blocks input, waits REEL_WAIT_TIME, plays the free-spin highlight for FreeSpinTimeDelay
		/// seconds, then hides the play controls, stops auto spin, sets enterFreeSpinMode and opens
		/// the entry popup.
		/// </summary>
		protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
		{
			isFreeSpinFromLogin = callFromLogin;
			StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
			ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoInputDisabled(true);
			slotdata.totalWin = 0L;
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
			ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoShowEnterFeaturePopUp(1);
			ShowSymbol();
			// Bonus mode opens the selection popup, fades the music and reports a switch from
			// NORMAL to BONUS. Other modes open the plain free-spin popup.
			if (currentMode == SpinManager.Mode.Bonus)
			{
				PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
				(audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
				ValbeTia.SlotMachine.Controller.SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
			}
			else
			{
				PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
			}
			Debug.Log("freespin is active!");
		}

		/// <summary>
		/// Highlights every cell and pushes icon 5 cells to z -0.7.
		/// </summary>
		protected override void HighLightFreeSpinSymbol()
		{
			float posZ = -0.6f;
			for (int i = 0; i < slotReelsObject.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
					SlotIconManager slotIconManager = reelManager.GetSlotIconManagerOnRow(j);
					slotIconManager.HighLightFreeSpin();
					if (slotIconManager.Icon == 5)
					{
						posZ = -0.7f;
						slotIconManager.transform.localPosition = new Vector3(slotIconManager.transform.localPosition.x, slotIconManager.transform.localPosition.y, posZ);
					}
				}
			}
		}

		/// <summary>
		/// Needs currentSlotMachine to be a SlotMachineP052 and audioMixerManager to be a
		/// WinBgmGameAudioManager. It hides the toast with zero scale and switches to the free-spin
		/// win music.
		/// </summary>
		public override void EnterFreeSpinMode()
		{
			(currentSlotMachine as SlotMachineP052).ToastMessageObject().transform.localScale = new Vector3(0f, 0f, 0f);
			(audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm);
			if (preFreeSpin != null)
			{
				preFreeSpin.SetActive(value: false);
			}
			dimSymbolsLayer.SetActive(value: false);
			base.EnterFreeSpinMode();
		}

		public override void ExitFreeSpinMode()
		{
			totalCoinsWin = 0L;
			freeType = 0;
			// Restores overlay scale before ResetWildAnimation deactivates them, so objects reused
			// in a later round are not left at zero scale.
			HideStickyWild(isHide: false);
			(currentSlotMachine as SlotMachineP052).ToastMessageObject().transform.localScale = new Vector3(1f, 1f, 1f);
			SM_PlayControllerManager.Instance.ResetCoinTxtSize();
			SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
			(audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm);
			dimSymbolsLayer.SetActive(value: false);
			ResetWildAnimation();
			ResetStickyWild();
			base.ExitFreeSpinMode();
		}

		/// <summary>
		/// Counts cells, not reels, by checking each row's queued result: 25 adds to free spins, 5
		/// to jackpot, 3 to bonus.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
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

		/// <summary>
		/// Counts reels that contain each icon, from reel 0 up to and including index. For example,
		/// if reels 0 and 2 contain 5 and reel 3 stops with a 5, jackpotIcon becomes 3 before the
		/// check.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
			int freeSpinIconCount = 0;
			int jackpotIcon = 0;
			int bonusIconCount = 0;
			for (int i = 0; i < index; i++)
			{
				if (reelManager[i].IsReelContains(5))
				{
					jackpotIcon++;
				}

				if (reelManager[i].IsReelContains(25))
				{
					freeSpinIconCount++;
				}

				if (reelManager[i].IsReelContains(3))
				{
					bonusIconCount++;
				}
			}

			// Icon 5 is checked first, so a reel that holds both 5 and 25 zooms only the 5.
			if (reelManager[index].IsReelContains(5))
			{
				jackpotIcon++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotIcon, 3, ReelPattern.R6_123, false))
				{
					reelManager[index].ZoomSymbolOfType(5);
				}
			}
			else if (reelManager[index].IsReelContains(25))
			{
				freeSpinIconCount++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinIconCount, 3, ReelPattern.R6_123, false))
				{
					reelManager[index].ZoomSymbolOfType(25);
				}
			}
		}

		protected override void OnThisReelStop(GameObject slotReelObject, int index)
		{
			(reelManager[index] as Room5100ReelManager).PlayJackpotStopEffect(5);
		}

		/// <summary>
		/// Adds 1 to turn the zero-based reel index into a count of stopped reels. Only the jackpot
		/// and free-spin totals can start a climax.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R6_123, false))
			{
				return true;
			}

			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R6_123, false))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Sets only the local z of each symbol object, keeping x and y.
		/// </summary>
		private void ShowSymbol(float posZ = 0f)
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					(slotIconManager as Room5100SymbolManager).SetLayerAndPosition(posZ);
				}
			}
		}

		protected override void OnBigWinFinish(bool isShow)
		{
			// Runs only when the big win closes with coins won. After 0.1 s it shows the wins,
			// then after symbolAnimationTime it plays the lines if there are any and auto spin is
			// off; otherwise it finishes.
			if (!isShow && totalCoinsWin > 0L)
			{
				if (currentSlotMachine as ValbeTia.SlotMachine.Sound.ICustomAudioV2 != null)
				{
					(currentSlotMachine as ValbeTia.SlotMachine.Sound.ICustomAudioV2).AllWinSfx();
				}

				StartCoroutine(OnCompleteAction(0.1f, delegate
				{
					ShowAllWins();
					DimNotWinningIcon();
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, delegate
					{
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
	}
}
