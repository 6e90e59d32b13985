/*
 * Runs the spin flow for room 5401. When each reel stops, it asks the ExpandableWild_5401 helper
 * whether that reel expands; if so, it locks the reel and records the expansion.
 * ResultPresentation then sets symbol depth, expands or hides icon 801301, and steps through
 * big-win, five-of-a-kind, line and scatter presentation before OnFinishPlayWinLineAnimation.
 * GetSpinInfo and GetFreeSpinInfo clear the per-spin state (reel locks, haveExpandableWild, hidden
 * symbols, wild tweens) before the base request. A win voice-over is rate-limited by isTimeToPlay,
 * which re-arms timeWaitVO seconds after each voice-over plays. Room5401SymbolManager supplies the
 * per-icon animation, tint, scale and depth calls these steps use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Component;
using ValbeTia.Common;
using ValbeTia.SlotMachine.Controller;
using System;
using ValbeTia.SlotMachine;
using ValbeTia.ReportToPortal;
using ValbeTia.GameCommon;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
	using SimpleJSON;

	public class Room5401SpinManager : ReelSpinManagerV3
	{
		/// <summary>
		/// Optional object hidden on entering free spins; a null reference is skipped.
		/// </summary>
		public GameObject preFreeSpin;
		/// <summary>
		/// Seconds after a win voice-over plays before another may play; with the default 180, wins
		/// within three minutes of the last voice-over get none.
		/// </summary>
		public float timeWaitVO = 180;

		/// <summary>
		/// Gate for the win voice-over: cleared when one is scheduled in ResultPresentation and set
		/// again by SpecialSfxTimeCountDown.
		/// </summary>
		private bool isTimeToPlay = true;

		private Room5401AudioManager room5401audioManager;
		private PlayControllerManagerV5 playControllerV5;
		private FreeSpinControllerV4 freeSpinControllerV4;

		/// <summary>
		/// Set by OnThisReelStop when a reel expands; it makes ResultPresentation wait one second,
		/// and ResetSymbolStatus clears it at each spin request.
		/// </summary>
		private bool haveExpandableWild = false;

		public GameObject freeSpinMultiplierTxt;
		public ExpandableWild_5401 expWild;

		[SerializeField]
		private int expandCount;
		[SerializeField]
		private List<GameObject> expandableReelList;
		[SerializeField]
		private List<GameObject> normalReelList;

		private bool isExpand = false;

		protected override void Awake()
		{
			// FindObjectOfType returns null when no active instance exists, and later calls on
			// these fields assume one does.
			room5401audioManager = FindObjectOfType<Room5401AudioManager>();
			playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
			freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();

			expWild.Init();

			base.Awake();
		}

		protected override void Start()
		{
			room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[0], room5401audioManager.asMultiSource[1]);
			base.Start();
		}

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
			// Instant stop stays off for the whole presentation on both controllers; GetSpinInfo
			// and GetFreeSpinInfo turn it back on for the next spin.
			playControllerV5.disableInstantStop = true;
			freeSpinControllerV4.disableInstantStop = true;

			// Moves every symbol sprite to z -0.01 for the presentation; PreparingReelStop and
			// EnterFreeSpinEffect reset it to 0.
			ShowSymbolPosZ(-0.01f);

            // Gives the expansion started in OnThisReelStop a second to play before wins are
            // shown.
            if (haveExpandableWild)
            {
				yield return new WaitForSeconds(1);
			}

			// Plays the expand clip on icon 801301 in row 1 of each reel and scales that icon to
			// zero in the other rows.
			for(int i = 0; i < reelManager.Length; i++)
            {
				HideNormalSym(i);
			}

			// SpecialEventChecking runs before the win branches; a jackpot with a positive amount
			// ends the routine here without calling OnFinishPlayWinLineAnimation.
			SpecialEventChecking(spinType);
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

			if (totalCoinsWin > 0)
			{
				yield return new WaitForSeconds(0.2f);
				expWild.CancelWildTween();
				// Big wins hold for bigWinHoldTime and start no coin counter; other wins start
				// UpdateCoinLoop, delayed 2.5 s when totalWinOfAKind is 5.
				bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
				if (isItBigWin)
				{
					inBigWin = true;
					yield return new WaitForSeconds(bigWinHoldTime);
				}
				else
				{
					if (slotdata.totalWinOfAKind == 5)
					{
						StartCoroutine(UpdateCoinLoop(2.5f));
					}
					else
					{
						StartCoroutine(UpdateCoinLoop(0f));
					}
				}
				float waitTime = 0f;
				// CheckFiveOfAKind returns a wait in seconds; when positive, the five-of-a-kind
				// sound plays and the routine waits that plus 0.5 s, so 2 s becomes 2.5 s.
				waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

				if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)
				{
					(currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().FiveOfAKindSfx();
				}

				if (waitTime > 0)
				{
					yield return new WaitForSeconds(waitTime + 0.5f);
				}
				if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
				{
					(currentSlotMachine as ISupportCustomAudioV2).GetCustomAudioV2().GeneralWinSfx();
				}

                // Schedules the voice-over 2.5 s out only when the gate is open and the win is not
                // big; closing the gate first stops later wins from queueing another before the
                // cooldown ends.
                if (isTimeToPlay && !isItBigWin)
                {
                    isTimeToPlay = false;
                    StartCoroutine(PlaySpecialSfx(2.5f));
                }

                if (!inBigWin)
				{
					ShowAllWins();
					PlayHighSymbolSfx();
				}
				DimNotWinningIcon();

				// Big wins copy totalCoinsWin into slotdata and raise the big-win event; the line
				// and scatter steps for that case run in OnBigWinFinish(false).
				if (isItBigWin)
				{
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}

				// normal spin
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					// Manual single spins with no respin or auto spin pending: in normal mode with
					// no free spins counted, the spin button returns after REEL_WAIT_TIME.
					if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					}
					if (!isItBigWin)
					{
						// Finishes at once when free spins, a bonus or no lines are present;
						// otherwise waits 2 s, resets icons and plays the line animation, which
						// calls the finish when done.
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
							CleanSymAnimation();
							PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
						}
					}
				}
				else
				{
					// Free, auto or respin spins: with no win lines the scatter animation plays
					// for symbolAnimationTime, with lines the routine waits 2 s, and non-big wins
					// then finish.
					if (slotdata.winLineCount == 0)
					{
						PlayScatterWin();
						yield return new WaitForSeconds(symbolAnimationTime);
					}
                    if (slotdata.winLineCount > 0)
                    { 
                        yield return new WaitForSeconds(2f);
                    }

					if (!isItBigWin)
					{
						OnFinishPlayWinLineAnimation();
					}

				}

			}
			else
			{
				// No coins won: finish straight away.
				OnFinishPlayWinLineAnimation();
			}
		}

        private IEnumerator SpecialSfxTimeCountDown()
        {
            yield return new WaitForSeconds(timeWaitVO);
            isTimeToPlay = true;
        }

        /// <summary>
        /// The cooldown starts only after the voice-over plays, so it is measured from playback,
        /// not from scheduling.
        /// </summary>
        private IEnumerator PlaySpecialSfx(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            room5401audioManager.PlaySfxWinVO();
            StartCoroutine(SpecialSfxTimeCountDown());
        }

        /// <summary>
        /// Any running wild tween is cancelled before the base instant-stop handling.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
		{
			expWild.CancelWildTween();
			base.PrepareInstantStop(spinType);
		}

		/// <summary>
		/// Clears drawn lines and stops every icon's animation except 801301. Each icon returns to
		/// OriginalPosition, undoing the z -0.6 set by DimNotWinningIcon, and any WinFrame child is
		/// hidden, ready for PlayWinLineAnimation.
		/// </summary>
		protected void CleanSymAnimation()
		{
			reelsLineManager.ClearLine();
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					if (slotIconManager.Icon != 801301)
						slotIconManager.StopAnimateIcon();

					slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;

					var slotFrame = slotIconManager.transform.Find("WinFrame");

					if (slotFrame != null)
						slotFrame.gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Resets every icon to white, then loops icon 801301 on its "-AnimateLoop" clip and runs
		/// the normal animation for the others; WinFrame shows on all but 801301. The cast assumes
		/// each icon is a Room5401SymbolManager.
		/// </summary>
		private void PlayScatterWin()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					var sym = slotIconManager as Room5401SymbolManager;
					sym.SetIconColorToWhite();
					if (slotIconManager.Icon == 801301)
					{
						slotIconManager.GetSpriteAnimator().Play(slotIconManager.Icon.ToString() + "-AnimateLoop");
					}
					else
					{
						slotIconManager.AnimateIcon();
					}

					var slotFrame = slotIconManager.transform.Find("WinFrame");

					if (slotFrame != null && slotIconManager.Icon != 801301)
						slotFrame.gameObject.SetActive(true);
				}
			}
		}

		/// <summary>
		/// Only icon 801301 is touched. In row 1 it plays "801301-Expand" and its sprite gets z =
		/// reelInd * -0.2 (reel 0 at 0, reel 3 at -0.6), giving each reel's expansion its own
		/// depth. In the other rows it is scaled to zero when isHide is true and back to one when
		/// false.
		/// </summary>
		private void HideNormalSym(int reelInd, bool isHide = true, bool isResult = true)
		{
			float expLayer = reelInd * -0.2f;
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				SlotIconManager slotIconManager = reelManager[reelInd].GetSlotIconManagerOnRow(i);
				if (slotIconManager.Icon == 801301)
				{
					var scatSym = slotIconManager as Room5401SymbolManager;
					if (i == 1)
					{
						scatSym.GetSpriteAnimator().Play("801301-Expand");
						scatSym.GetSymbolObject().transform.localPosition = new Vector3(scatSym.GetSymbolObject().transform.localPosition.x, scatSym.GetSymbolObject().transform.localPosition.y, expLayer);
					}
					if (i != 1)
					{
						scatSym.HideSym(isHide);
					}
				}
			}
		}

        protected override void PlayJackpotTriggerVO()
        {
            room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[1], room5401audioManager.asMultiSource[1]);
        }

        /// <summary>
        /// Disables input, zeroes totalWin and waits REEL_WAIT_TIME. It then highlights the
        /// free-spin symbols with sound and environment voice-over 3. After FreeSpinTimeDelay it
        /// hides the play controls, stops auto spin, resets symbol depth and raises the feature
        /// pop-up.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();

            room5401audioManager.PlaySfx(room5401audioManager.clip.environmentVoiceOvers[3], room5401audioManager.asMultiSource[1]);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            ShowSymbolPosZ();

            // In bonus mode a free-spin selection opens, the music fades and the mode changes from
            // BONUS back to NORMAL; otherwise the plain free-spin popup opens. The cast assumes a
            // WinBgmGameAudioManager.
            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Hides the toast by scaling it to zero and switches to the free-spin win music;
        /// ExitFreeSpinMode restores scale one and the normal music.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            (currentSlotMachine as SlotMachineP055).ToastMessageObject().transform.localScale = new Vector3(0f, 0f, 0f);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            if(preFreeSpin != null)
            {
				preFreeSpin.SetActive(false);
            }
            base.EnterFreeSpinMode();
        }

        public override void ExitFreeSpinMode()
        {
            // Win total and freeType are cleared before the base exit.
            totalCoinsWin = 0;
            freeType = 0;
            (currentSlotMachine as SlotMachineP055).ToastMessageObject().transform.localScale = new Vector3(1f, 1f, 1f);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Copies the total and current free-spin counts and FreeType from the response JSON, then
        /// shows the free-spin popup.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode N = JSON.Parse(response);

            slotdata.freeSpinTotalCount = N["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = N["CurrentFreeSpins"].AsInt;
            freeType = N["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        private bool IsExpendable()
        {
            for(int i=0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    if(masterSymbolsList[i][j].symbol == 801301)
                    {
                        isExpand = true;
                        break;
                    }
                }
            }
            return isExpand;
        }

        /// <summary>
        /// Resets symbol depth to 0 and waits for the reel stop animation. It clears the total win
        /// before starting OnReelStopped, whose handle is kept in onReelStoppedCo.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitTime = GetWaitTimeIfQuickSpin();

			ShowSymbolPosZ();

			stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            ResetTotalWin();
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

		/// <summary>
		/// When the helper reports the stopped reel as an expanding-wild reel, the reel is locked,
		/// the expand sound plays, haveExpandableWild is set and the expansion starts. The lock
		/// stays until ResetReelLock at the next spin request.
		/// </summary>
		protected override void OnThisReelStop(GameObject slotReelObject, int index)
		{
			if (expWild.IsThisExpandableWildReel(slotReelObject, index))
			{
				reelManager[index].isReelLocked = true;
				expWild.PlayExpandWildSFX();
				haveExpandableWild = true;
				expWild.CheckAndExpand(reelManager[index].gameObject, index);
			}
		}

		private void ResetReelLock()
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				reelManager[i].isReelLocked = false;
			}
		}

		/// <summary>
		/// Clears the expansion flag and cancels the wild tween. HideNormalSym with isHide false
		/// then scales icon 801301 in rows other than 1 back to one.
		/// </summary>
		private void ResetSymbolStatus()
		{
			haveExpandableWild = false;
			ResetExpandleWild();
            for (int i = 0; i < reelManager.Length; i++)
            {
				HideNormalSym(i, false, false);
			}
        }

		/// <summary>
		/// Adds each row's queued result icon to the caller's counter for its special type, on top
		/// of what was passed in; other icons are ignored.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				int queuedIcon = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i);
				
				switch (queuedIcon)
				{
					case (int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER:
						freespinIconCount++;
						break;
					case (int)SlotMachineCore.SpecialIconForSlotMachine.JACKPOT:
						jackpotIcon++;
						break;
					case (int)SlotMachineCore.SpecialIconForSlotMachine.BONUS_GAME:
						bonusIconCount++;
						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// Counts each earlier reel once per special type it contains, however many rows match,
		/// then adds the stopping reel. A jackpot there is checked against R5_135; only without one
		/// is a scatter checked against R5_12345; a passing check zooms that symbol. Example:
		/// scatters on reels 0 and 1, reel 2 stopping with one, gives tempFreeSpin 3.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
			int tempJackpot = default(int);
			int tempFreeSpin = default(int);
			int tempBonus = default(int);

			for (int i = 0; i < index; i++)
			{
				if (reelManager[i].IsReelContains((int)SlotMachineCore.SpecialIconForSlotMachine.JACKPOT))
				{
					tempJackpot++;
				}
				if (reelManager[i].IsReelContains((int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER))
				{
					tempFreeSpin++;
				}
				if (reelManager[i].IsReelContains((int)SlotMachineCore.SpecialIconForSlotMachine.BONUS_GAME))
				{
					tempBonus++;
				}
			}

			if (reelManager[index].IsReelContains((int)SlotMachineCore.SpecialIconForSlotMachine.JACKPOT))
			{
				tempJackpot++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, tempJackpot, 3, ReelPattern.R5_135))
				{
					reelManager[index].ZoomSymbolOfType((int)SlotMachineCore.SpecialIconForSlotMachine.JACKPOT);
				}
			}
			else if (reelManager[index].IsReelContains((int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER))
			{
				tempFreeSpin++;
				if (CommonFunction.CheckCanPlaySoundScheme(index, tempFreeSpin, 3, ReelPattern.R5_12345))
				{
					reelManager[index].ZoomSymbolOfType((int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER);
				}
			}
		}

		/// <summary>
		/// Passes the 1-based reel number to the climax check, trying jackpot icons with R5_135 and
		/// then free-spin icons with R5_12345; bonus icons are not checked. Example:
		/// currentReelIndex 2 is checked as reel 3.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135))
				return true;

			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
				return true;

			return false;
		}

		protected override void DimNotWinningIcon()
		{
			// Skipped during a big win or when numberOfScatterSymbolsInLine is 15; otherwise each
			// icon applies its highlight and winning icons move to z -0.6.
			if (numberOfScatterSymbolsInLine == 15 || inBigWin)
				return;
			
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					slotIconManager.HighLightWinAndSpecialSymbol();
					if (slotIconManager.isWinningSymbol)
						slotIconManager.transform.localPosition = new Vector3(slotIconManager.transform.localPosition.x, slotIconManager.transform.localPosition.y, -0.6f);
				}
			}
		}

		/// <summary>
		/// Acts only when the big win closes (isShow false) with coins won. After 0.1 s it shows
		/// wins and dims; after symbolAnimationTime it plays line animations when there are lines
		/// and no auto spin. Otherwise it plays the scatter win when sCoinWin is positive, then
		/// finishes.
		/// </summary>
		protected override void OnBigWinFinish(bool isShow)
		{
			if (!isShow && totalCoinsWin > 0)
			{
				if (currentSlotMachine is ICustomAudioV2)
				{
					(currentSlotMachine as ICustomAudioV2).AllWinSfx();
				}
				StartCoroutine(OnCompleteAction(0.1f, () =>
				{
					ShowAllWins();
					DimNotWinningIcon();
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
					{
						if (slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
						{
							PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
						}
						else
						{
							if (sCoinWin > 0)
							{
								PlayScatterWin();
							}
							OnFinishPlayWinLineAnimation();
						}
					}));
				}));
			}
		}

		/// <summary>
		/// Re-enables instant stop, unlocks reels and resets expansion and symbols before the base
		/// request; ResultPresentation and OnThisReelStop expect this starting state.
		/// </summary>
		protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;

			ResetReelLock();
			ResetSymbolStatus();

			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

		/// <summary>
		/// Same per-spin reset as GetSpinInfo, for free spins.
		/// </summary>
		public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
			
			ResetReelLock();
			ResetSymbolStatus();

			yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

		/// <summary>
		/// Base parsing runs first, then a second pass reads the same raw JSON.
		/// </summary>
		public override void ProcessServerSpinData(string rawJsonData)
		{
			base.ProcessServerSpinData(rawJsonData);

			//Parsing FreeSpinType
			ProcessFreeSpinType(rawJsonData);
		}

		/// <summary>
		/// Sets the z of each icon's sprite object, not the icon transform, to posZ; the cast
		/// assumes each icon is a Room5401SymbolManager.
		/// </summary>
		private void ShowSymbolPosZ(float posZ = 0f)
		{
			for (int i = 0; i < reelManager.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows(); j++)
				{
					SlotIconManager slotIconManager = reelManager[i].GetSlotIconManagerOnRow(j);
					(slotIconManager as Room5401SymbolManager).SetLayerAndPosition(posZ);
				}
			}
		}

		/// <summary>
		/// Called by ResetSymbolStatus at each spin request.
		/// </summary>
		public void ResetExpandleWild()
		{
			expWild.CancelWildTween();
		}
    }

    /// <summary>
    /// Per-icon behaviour for this room: WinFrame as the frame name, icon 801301 kept without a
    /// frame, and helpers for tint, scale and sprite depth.
    /// </summary>
    public class Room5401SymbolManager : SymbolManager
	{
		public override void Awake()
		{
			base.Awake();
			SYMBOL_FRAME = "WinFrame";

			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		/// <summary>
		/// With icon animation off, the icon stops and the finish callback gets null. Otherwise
		/// "-Animate" plays once: isAnimationPlayed blocks replays until StopAnimateIcon clears it,
		/// and repeat calls only report finish with null. Winning icons other than 801301 show
		/// their frame.
		/// </summary>
		public override void AnimateIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				OnFinishAnimateIcon(null);
				return;
			}

			if (!isAnimationPlayed)
			{
				spriteAnimator.StopAndResetFrame();

				spriteAnimator.Play(Icon + "-Animate");

				isAnimationPlayed = true;

				OnFinishAnimateIcon(spriteAnimator);
			}
			else
			{
				OnFinishAnimateIcon(null);
			}

			if (isWinningSymbol && Icon != 801301)
				GetFrame().SetActive(true);
		}

		public void AnimateDimIcon()
		{
			spriteAnimator.Play(Icon + "-Dim");
		}

		public void AnimateIdleIcon()
		{
			GetFrame().SetActive(true);
			spriteAnimator.Play((Icon).ToString());
		}

		/// <summary>
		/// Clears isAnimationPlayed so the next AnimateIcon plays again; a custom machine handler
		/// replaces the stop, idle clip and tween cancel. The frame is hidden either way.
		/// </summary>
		public override void StopAnimateIcon()
		{
			isAnimationPlayed = false;

			if (currentSlotMachine is ICustomIconAnimation)
			{
				(currentSlotMachine as ICustomIconAnimation).HandleIconCustomAnimation(gameObject, defaultPosition, false);
			}
			else
			{
				if (spriteAnimator != null)
				{
					spriteAnimator.Stop();
					spriteAnimator.Play((Icon).ToString());
				}
				LeanTween.cancel(gameObject);
			}

			if (GetFrame() != null)
			{
				GetFrame().SetActive(false);
			}
		}

		public void SetLayerAndPosition(float posZ = 0f)
        {
			GetSymbolObject().transform.localPosition = new Vector3(GetSymbolObject().transform.localPosition.x, GetSymbolObject().transform.localPosition.y, posZ);
		}

		/// <summary>
		/// Scatter icons return to their idle clip at full white; every other icon is tinted grey
		/// (0.5, 0.5, 0.5, 1).
		/// </summary>
		public override void HighLightFreeSpin()
		{
			if (Icon == (int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER)
			{
				spriteAnimator.Play((Icon).ToString());
			}
			Color color = new Color(1f, 1f, 1f, 1f);
			if (Icon == (int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER)
			{
				color = new Color(1f, 1f, 1f, 1f);
			}
			else
			{
				color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}

			GetSymbolObject().GetComponent<tk2dSprite>().color = color;
		}

		public void SetIconColorToWhite()
        {
            if (GetSymbolObject() != null)
            {
                GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
            }
        }

        /// <summary>
        /// Scale zero hides the sprite and scale one restores it; nothing happens without a symbol
        /// object.
        /// </summary>
        public void HideSym(bool isHide = true)
		{
			Vector3 isHideScale = Vector3.zero;
			if (GetSymbolObject() != null)
			{
				if (!isHide)
				{
					isHideScale = new Vector3(1f, 1f, 1f);
				}

				GetSymbolObject().transform.localScale = isHideScale;
			}
		}

		/// <summary>
		/// Only scatter icons animate here; with icon animation off the icon is stopped instead.
		/// </summary>
		public override void AnimateFreeSpinIcon()
		{
			if (!currentSlotMachine.customOption.playIconAnimation)
			{
				StopAnimateIcon();
				return;
			}

			if (Icon == (int)SlotMachineCore.SpecialIconForSlotMachine.SCATTER)
			{
				spriteAnimator.Play(Icon + "-Animate");
			}
		}
	}
}
