/*
 * Drives the spin flow for one slot room on top of ReelSpinManagerV3. Before the reels stop it
 * reveals wild overlays, and after they stop it sequences win sounds, voice lines, the big-win
 * hand-off and the win-line animation. It also switches music, toast and wild state when free
 * spins start and end. Wild overlays come from wildReels, where each reel has one parent with one
 * child per row. wildObj holds the overlays found for the current spin and is replaced at each
 * GetSpinInfo, while freeWildObj keeps sticky free-spin overlays across spins until
 * ExitFreeSpinMode drops it. The disableInstantStop flags on the two controllers are lowered when
 * a spin request starts and raised during result presentation and the wild reveal.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6300SpinManager : ReelSpinManagerV3
    {
        public GameObject preFreeSpin;
        /// <summary>
        /// One parent per reel, indexed like reelManager. Child j is the overlay for row j, so each
        /// parent needs at least Rows() children because ResetWildAnimation and EnableWildAnimation
        /// index children by row.
        /// </summary>
        public GameObject[] wildReels;
        public bool isRandomBgm = true;

        private Room6300AudioManager room6300audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;        
        /// <summary>
        /// Overlays collected from icon 61 during free spins. Entries stay in the list across spins
        /// and are dropped only when ExitFreeSpinMode replaces the list.
        /// </summary>
        private List<GameObject> freeWildObj = new List<GameObject>();
        /// <summary>
        /// Overlays collected from icon 1 on the current spin. The list is replaced at GetSpinInfo
        /// and EnterFreeSpinMode, so overlays from earlier spins are not shown again.
        /// </summary>
        private List<GameObject> wildObj = new List<GameObject>();
        /// <summary>
        /// True only while EnableWildAnimation waits on the wild reveal, and PrepareInstantStop
        /// does nothing during that window.
        /// </summary>
        private bool disableInstantStop = false;

        /// <summary>
        /// Cooldown in seconds after a normal-mode win voice line before another one can play.
        /// timeWaitVO_FreeSpin is the free-spin counterpart.
        /// </summary>
        public float timeWaitVO_Normal = 120f;
        public float timeWaitVO_FreeSpin = 60f;
        /// <summary>
        /// Cooldown gate for win voice lines. It is cleared when a voice line is scheduled and set
        /// again by SpecialSfxTimeCountDown, so at most one voice line plays per cooldown window.
        /// </summary>
        private bool isTimeToPlay = true;

        /// <summary>
        /// Delay in seconds between hiding the main controller and showing the free-spin panel in
        /// ChangeIntoFreeSpin.
        /// </summary>
        public float showFreeSpinPanelTime = 5f;

        protected override void Awake()
        {
            // Scene lookups by type. Each reference is null if the scene holds no such object.
            room6300audioManager = FindObjectOfType<Room6300AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            // The room starts with every wild overlay inactive.
            ResetWildAnimation();
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            // Instant stop is blocked on both controllers for the rest of the result presentation.
            // GetSpinInfo and GetFreeSpinInfo lower it again.
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            if (!enterFreeSpinMode)
            {
                // In normal play the overlays are cleared after each spin. In free spins they are
                // kept, so sticky wilds persist.
                ResetWildAnimation();
            }
            // Sticky wilds are shrunk while wins are shown, and GetFreeSpinInfo restores them
            // before the next free spin.
            HideStickyWild();
            SpecialEventChecking(spinType);

			// A jackpot win ends the presentation here, with no win display and no call to
			// OnFinishPlayWinLineAnimation.
			if (jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				yield break;
			}
			if (totalCoinsWin > 0)
			{
                yield return new WaitForSeconds(0.2f);
                // A big win holds for bigWinHoldTime and skips the coin loop. The rest of its
                // presentation resumes in OnBigWinFinish.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
                    // A five-of-a-kind win starts the coin loop with 2.5 instead of 0.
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
				// A positive value means a five-of-a-kind animation runs. Its sound is played and
				// the presentation waits that long plus 0.5 seconds, so a value of 2 becomes a
				// 2.5-second pause.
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

                    // wait some time and play normal/freespin win vo
                    if (isTimeToPlay)
                    {
                        // Example: a normal win at time 0 plays the voice line at 1 second and
                        // reopens the gate at 121 seconds with the default 120-second cooldown.
                        // Wins in between get only the general win sound.
                        isTimeToPlay = false;
                        StartCoroutine(PlaySpecialSfx(1f));
                    }
                }

                // For big wins this display is deferred to OnBigWinFinish.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

				DimNotWinningIcon();

				if (isItBigWin)
				{
					// totalWin is set before the event and ShowBigWin, because ShowBigWin in
					// SlotRoom6300DiegoZ reads slotdata.totalWin.
					slotdata.totalWin = totalCoinsWin;
					SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}
				// Manual spin with no respin and no auto spin pending. The spin button returns
				// only in mode 0 with no free spins.
				if(spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					if(currentMode == 0 && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton (REEL_WAIT_TIME);
					}
                    if (!isItBigWin)
                    {
                        // Free spins, a bonus, or a win without win lines skip the line animation
                        // and finish at once. Otherwise a 2-second pause comes before the line
                        // animation, which calls OnFinishPlayWinLineAnimation when it ends.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                                yield return new WaitForSeconds(2f);

                            PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
                        }
                    }
				}
				else
				{
					// Covers free-spin types, respins and pending auto spins, which finish without
					// a line animation. With no win lines it first waits symbolAnimationTime.
					if(slotdata.winLineCount == 0)
						yield return new WaitForSeconds(symbolAnimationTime);
                    if (!isItBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
				}
			}
			else
			{
				// With no coin win the presentation finishes immediately.
				OnFinishPlayWinLineAnimation();
			}
		}

        /// <summary>
        /// Input is disabled and the intro voice line plays. After REEL_WAIT_TIME the triggering
        /// symbols are highlighted and animated. After FreeSpinTimeDelay auto spin stops,
        /// enterFreeSpinMode is set and the entry popup shows.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
		{
			isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
			SlotMachineEvent.DoInputDisabled(true);
			// Clears the running win total before free spins begin.
			slotdata.totalWin = 0;
			room6300audioManager.PlaySfxFreeSpinIntroVO ();
			yield return new WaitForSeconds(REEL_WAIT_TIME);
			PlayFreeSpinWinSFX();
			StopIconAnimate();
			HighLightFreeSpinSymbol();
			GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);
			yield return new WaitForSeconds(FreeSpinTimeDelay ());
			AutoSpinStopFunction();
			enterFreeSpinMode = true;
			
			SlotMachineEvent.DoShowEnterFeaturePopUp(1);

			// Mode 4 opens the free-spin selection popup and switches the game mode from NORMAL to
			// BONUS. Any other mode fades the background music and shows the free-spin popup
			// directly.
			if(currentMode == 4)
			{
				PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
				SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
			}
			else
			{
				(audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut();
				PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
			}
			Debug.Log("freespin is active!");
		}
		/// <summary>
		/// Hides the toast by setting its scale to zero and switches to the free-spin win music. It
		/// also clears the wild overlays left from the triggering spin before the base handling
		/// runs. ExitFreeSpinMode restores the toast scale.
		/// </summary>
		public override void EnterFreeSpinMode()
		{
            (currentSlotMachine as SlotRoom6300DiegoZ).ToastMessageObject().transform.localScale = new Vector3 (0, 0, 0);
			(audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            wildObj = new List<GameObject> ();
            ResetWildAnimation();
			if(preFreeSpin != null)
			{
				preFreeSpin.SetActive(false);
			}
			base.EnterFreeSpinMode();
		}
		/// <summary>
		/// Swaps the background only when the normal and free-spin backgrounds differ. It then
		/// hides the main controller and shows the free-spin panel after showFreeSpinPanelTime
		/// seconds through a LeanTween delayed call.
		/// </summary>
		public override void ChangeIntoFreeSpin()
		{
			if(NormalBackground()!=FreeSpinBackground())
			{
				Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
				EnableFreeSpinBG(true);
			}
            SM_PlayControllerManager.Show(false);
            if (currentSlotMachine.freeSpinPlayController)
            {
                LeanTween.delayedCall(showFreeSpinPanelTime, () => {
                    currentSlotMachine.freeSpinPlayController.ShowPanel(true);
                });
            }
		}
		/// <summary>
		/// The sticky-wild teardown runs in order. Restoring the scale first means overlays
		/// reactivated in a later round are not left at zero scale. ResetWildAnimation then
		/// deactivates every overlay, and ResetStickyWild drops the list.
		/// </summary>
		public override void ExitFreeSpinMode()
		{
			// freeType is the value read in ProcessPreFreeSpinData and is reset to 0 here.
			totalCoinsWin = 0;
			freeType = 0;
            HideStickyWild(false);
            (currentSlotMachine as SlotRoom6300DiegoZ).ToastMessageObject().transform.localScale = new Vector3 (1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            ResetWildAnimation();
            ResetStickyWild();
			base.ExitFreeSpinMode();
		}

		#region Charging Icon Events
		/// <summary>
		/// Counts the queued result of each row in one reel: icon 2 adds to the free-spin count, 5
		/// to the jackpot count and 3 to the bonus count. Other icons are ignored, and the ref
		/// counters keep accumulating across calls.
		/// </summary>
		protected override void SumSymbolsInThisReel(GameObject currentReelObject,
			ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int i = 0; i < currentSlotMachine.Rows(); i++)
			{
				switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
				{
				case 2:
					freespinIconCount += 1;
					break;
				case 5:
					jackpotIcon += 1;
					break;
				case 3:
					bonusIconCount += 1;
					break;
				}
			}
		}
		/// <summary>
		/// Decides whether a reel that just stopped plays a hit animation. Counts from the earlier
		/// reels (0 to index - 1) plus this reel go to CheckCanPlaySoundScheme. Jackpot, with
		/// pattern R5_135, is checked before free spins, with R5_12345, so a reel holding both
		/// plays only the jackpot hit.
		/// </summary>
		protected override void ReelSpinCompleteAction(int index)
		{
            int freeIcons = 0;
            int jpIcons = 0;
            int bonusIcon = 0;
            // Each earlier reel counts once per icon kind, however many of its rows hold that
            // icon.
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains((int)ReelManager.Icon.Jackpot))
                    jpIcons++;
                if (reelManager[i].IsReelContains((int)ReelManager.Icon.FreeSpins))
                    freeIcons++;
                if (reelManager[i].IsReelContains((int)ReelManager.Icon.Bonus))
                    bonusIcon++;
            }

            if (reelManager[index].IsReelContains((int)ReelManager.Icon.Jackpot))
            {
                jpIcons++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jpIcons,
                    3, ReelPattern.R5_135, false))
                {
                    PlaySymHit(index, 5);
                }
            }
            else if (reelManager[index].IsReelContains((int)ReelManager.Icon.FreeSpins))
            {
                freeIcons++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, freeIcons,
                    3, ReelPattern.R5_12345, false))
                {
                    PlaySymHit(index, 2);
                }
            }
		}
        #endregion

        /// <summary>
        /// The voice line is free-spin or normal depending on enterFreeSpinMode when the coroutine
        /// starts. After it plays, the cooldown that reopens isTimeToPlay begins.
        /// </summary>
        private IEnumerator PlaySpecialSfx(float waitTime)
        {
            if (enterFreeSpinMode)
            {
                yield return new WaitForSeconds(waitTime);
                room6300audioManager.PlaySfxFreeSpinWinVO();
            }
            else
            {
                yield return new WaitForSeconds(waitTime);
                room6300audioManager.PlaySfxNormalWinVO();
            }

            StartCoroutine(SpecialSfxTimeCountDown());
        }

        /// <summary>
        /// The cooldown length is chosen by enterFreeSpinMode when the countdown starts. A voice
        /// line played in free spins reopens after timeWaitVO_FreeSpin even if free spins end
        /// meanwhile.
        /// </summary>
        private IEnumerator SpecialSfxTimeCountDown()
        {
            if (enterFreeSpinMode)
            {
                yield return new WaitForSeconds(timeWaitVO_FreeSpin);
            }
            else
            {
                yield return new WaitForSeconds(timeWaitVO_Normal);
            }
            isTimeToPlay = true;
        }

        /// <summary>
        /// Plays the "&lt;symIndex&gt;-Hit" clip on each row of the reel whose icon equals
        /// symIndex. For example, symIndex 5 plays "5-Hit".
        /// </summary>
        private void PlaySymHit(int reelIndex, int symIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (reelManager[reelIndex].GetSymbol(i).Icon == symIndex)
                {
                    reelManager[reelIndex].GetSymbol(i).GetSpriteAnimator().Play(symIndex.ToString() + "-Hit");
                }
            }
        }

		/// <summary>
		/// Allows a climax when either the jackpot count with R5_135 or the free-spin count with
		/// R5_12345 passes CheckCanDoClimax. The reel position is passed as currentReelIndex + 1.
		/// </summary>
		protected override bool CanDoClimaxEffectCondition(int totalBonusIcon,
			int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{			
            if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalJackpotIcon,
                3, ReelPattern.R5_135, false))
            {
                return true;
            }
            if (CommonFunction.CheckCanDoClimax((currentReelIndex + 1), totalFreeSpinIcon,
                3, ReelPattern.R5_12345, false))
            {
                return true;
            }
			return false;
		}

		public override void ProcessServerSpinData (string rawJsonData)
		{
			base.ProcessServerSpinData (rawJsonData);
            // Spin data goes to the base first, then the free-spin type is read from the same
            // JSON.
            ProcessFreeSpinType(rawJsonData);
		}

		public override void ProcessServerFreeSpinData (string jsonData)
		{
            // For free spins the winning scatter data is processed before the base handling.
            ProcessWinningScatterData(jsonData);
			base.ProcessServerFreeSpinData (jsonData);
		}

		/// <summary>
		/// Restores the free-spin counters and freeType from the pre-free-spin response, then opens
		/// the free-spin popup.
		/// </summary>
		protected override void ProcessPreFreeSpinData (string response)
		{
			SimpleJSON.JSONNode spinData = SimpleJSON.JSON.Parse(response);
			slotdata.freeSpinTotalCount = spinData ["TotalFreeSpins"].AsInt;
			slotdata.freeSpinCurrentCount = spinData ["CurrentFreeSpins"].AsInt;
			freeType = spinData ["FreeType"].AsInt;
			PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
		}

		protected override IEnumerator GetSpinInfo (Type spinType = Type.Spin, float delay = 0.0F)
		{
			// A new spin request lowers the instant-stop block set in ResultPresentation and
			// starts an empty wild list for this spin.
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
            wildObj = new List<GameObject>();
            if (isRandomBgm)
            {
                audioMixerManager.EnterDefault();
            }
            yield return StartCoroutine (base.GetSpinInfo (spinType, delay));
		}

		public override IEnumerator GetFreeSpinInfo (Type spinType = Type.FreeSpin)
		{
			playControllerV5.disableInstantStop = false;
			freeSpinControllerV4.disableInstantStop = false;
            // Restores the scale of sticky wilds shrunk during the previous result before the next
            // free spin runs.
            HideStickyWild(false);
			yield return StartCoroutine (base.GetFreeSpinInfo (spinType));
		}

		/// <summary>
		/// Runs only when called with isShow false and coins were won. After 0.1 seconds all wins
		/// show and the other icons dim. After symbolAnimationTime icons stop and win lines play,
		/// unless there are none or auto spin is pending. The inner coroutine is kept in
		/// completeActionCO.
		/// </summary>
		protected override void OnBigWinFinish(bool isShow)
		{
			if(!isShow && totalCoinsWin > 0)
			{
				if(currentSlotMachine is ICustomAudioV2)
                {
					(currentSlotMachine as ICustomAudioV2).AllWinSfx();
				}
				StartCoroutine(OnCompleteAction(0.1f, () => {
					ShowAllWins();
					DimNotWinningIcon();
					completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
						StopIconAnimate();
						if(slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
						{
							PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
						}
						else
						{
							OnFinishPlayWinLineAnimation();
						}
					}));
				}));
			}
		}

		public override void PrepareInstantStop(Type spinType)
		{
			// Ignored while the wild reveal runs.
			if(disableInstantStop)
				return;
			base.PrepareInstantStop(spinType);
		}

		/// <summary>
		/// The reels stop only after the wild reveal and then the quick-spin wait. The stop and
		/// stopped coroutines are kept in stopReelCo and onReelStoppedCo.
		/// </summary>
		protected override IEnumerator PreparingReelStop(Type spinType)
		{
			Debug.Log ("<color=cyan>Prepare Reel Stop!</color>");
			yield return StartCoroutine (EnableWildAnimation ());

			float waitTime = GetWaitTimeIfQuickSpin();
			yield return new WaitForSeconds(waitTime);
			stopReelCo = StopReelAnimation();
			yield return StartCoroutine(stopReelCo);
			onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
		}

		/// <summary>
		/// Reveals wild overlays from the queued results before the reels stop, and blocks instant
		/// stop for the wait.
		/// </summary>
		IEnumerator EnableWildAnimation()
		{
			float wildWait = 0;
			bool isWild = false;
            bool isNewDisplay = false;
			for (int i = 0; i < reelManager.Length; i++)
			{
				// Any reel holding icon 1 or 61 makes this a wild spin, even if no overlay turns
				// out to be new.
				if (reelManager [i].IsReelContains(1) || reelManager [i].IsReelContains(61))
				{
					isWild = true;
				}
				for (int j = 0; j < currentSlotMachine.Rows (); j++)
				{
					// Rows are read in reverse, so child j matches queued row Rows() - 1 - j. With
					// 3 rows, child 0 takes row 2 and child 2 takes row 0.
					int iconResult = reelManager [i].GetQueuedIconResult(currentSlotMachine.Rows () - 1 - j);
					if (iconResult == 1)
					{
                        wildObj.Add (wildReels [i].transform.GetChild (j).gameObject);
					}
					if(iconResult == 61)
					{
						// An overlay that is already active is not added again, which keeps sticky
						// wilds from being listed twice across free spins.
						if(!wildReels[i].transform.GetChild(j).gameObject.activeInHierarchy)
							freeWildObj.Add(wildReels[i].transform.GetChild(j).gameObject);
					}
				}
			}
            if (isWild)
			{
				disableInstantStop = true;
				if (playControllerV5 != null)
				{
					playControllerV5.disableInstantStop = disableInstantStop;
				}
				if (freeSpinControllerV4 != null)
				{
					freeSpinControllerV4.disableInstantStop = disableInstantStop;
				}
				// Default 2-second pause for the appear animation.
				wildWait = 2f;

				if(enterFreeSpinMode)
				{
					for(int i = 0; i < freeWildObj.Count; i++)
					{
						// Inactive entries are newly revealed and play the appear animation, while
						// active ones replay idle. If nothing is new the pause drops to 0, so a
						// spin that lands only on existing sticky wilds does not delay the stop.
						if(!freeWildObj[i].gameObject.activeInHierarchy)
						{
							freeWildObj[i].gameObject.SetActive(true);
							freeWildObj[i].GetComponent<Animator>().Play ("Room6300WildAppear");
                            isNewDisplay = true;
						}
						else
						{
							freeWildObj[i].GetComponent<Animator>().Play("Room6300WildIdle");
						}
					}
                    if (!isNewDisplay)
                    {
                        wildWait = 0f;
                    }
				}
				else
				{
					// Outside free spins, every overlay found on this spin is shown with the
					// appear animation.
					for(int i = 0; i < wildObj.Count; i++)
					{
						wildObj[i].SetActive(true);
						wildObj[i].GetComponent<Animator>().Play ("Room6300WildAppear");
                        isNewDisplay = true;
					}
				}

                // The appear sound plays once per spin, and only when at least one overlay played
                // the appear animation.
                if (isNewDisplay)
                {
                    audioMixerManager.PlaySfx(room6300audioManager.wildAppearSfx, null, false);
                }

				yield return new WaitForSeconds(wildWait);
				// Instant stop is allowed again after the wait.
				disableInstantStop = false;
				if (playControllerV5 != null)
				{
					playControllerV5.disableInstantStop = disableInstantStop;
				}
				if (freeSpinControllerV4 != null)
				{
					freeSpinControllerV4.disableInstantStop = disableInstantStop;
				}
			}
		}

        /// <summary>
        /// Deactivates the first Rows() children of every wild reel parent. freeWildObj is left as
        /// is, so its entries stay listed but inactive.
        /// </summary>
        protected void ResetWildAnimation()
		{
			for (int i = 0; i < wildReels.Length; i++)
			{
				for (int j = 0; j < currentSlotMachine.Rows (); j++)
				{
                    wildReels [i].transform.GetChild (j).transform.gameObject.SetActive (false);
				}
			}
		}

		/// <summary>
		/// A scale of (0, 0, 1) makes active sticky overlays invisible while keeping them active,
		/// so EnableWildAnimation still treats them as already shown. Passing false restores scale
		/// one, and only active entries are touched.
		/// </summary>
		private void HideStickyWild(bool isHide = true)
		{
			Vector3 scale = Vector3.one;
			if(isHide)
				scale = new Vector3(0, 0, 1);
			for(int i = 0; i < freeWildObj.Count; i++)
				{
                if (freeWildObj[i].gameObject.activeInHierarchy)
                    {
					    freeWildObj[i].gameObject.transform.localScale  = scale;
				    }
            }
		}

		private void ResetStickyWild()
		{
			// Replaces the list instead of clearing it and leaves the overlay objects unchanged.
			freeWildObj = new List<GameObject>();
		}
	}
}
