/*
 * Runs one slot room's spin cycle by overriding ReelSpinManagerV2 hooks. StopReelAnimation stops
 * the reels one column at a time, OnReelStopped waits for the last column, and ResultPresentation
 * then picks the jackpot, big win, line win or no-win path. Each path reaches
 * OnFinishPlayWinLineAnimation, either directly or at the end of a timed animation. Running
 * coroutines are kept in fields so that GetSpinInfo, GetFreeSpinInfo and PrepareInstantStop can
 * halt an earlier presentation before the next spin starts. freeSpinType is shared state: it is
 * set from the login result or the player's pick, sent in the free spin request, and reset to 0 on
 * exit so the next trigger shows the selection popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LocalizationPlugin;
using TMPro;
using System;
using ValbeTia.Net;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
	public class Room3500SpinManager : ReelSpinManagerV2
	{
		/// <summary>
		/// Handle to the running StopReelAnimation, kept so PrepareInstantStop can halt the
		/// column-by-column stop partway through.
		/// </summary>
		protected IEnumerator stopReelCo;

        [Space(10)]
		public SM_BaseBonusManager bonusGame;
		public AudioClip bonusTransitionSfx;
		public AudioClip freespinTransitionSfx;
		public AudioClip alertSfx;

        [Space(10)]
		public EasyFontTextMesh totalWinTxt;

		/// <summary>
		/// The value this room returns from BigWinRatio.
		/// </summary>
		private const int room3500BigWinRatio = 10;

		/// <summary>
		/// Raised only from DoJackpotTriggerEvent. ResultPresentation takes the jackpot path only
		/// when this event has at least one subscriber.
		/// </summary>
		public static event JackpotTriggerAction OnTriggerJackpotEventRoom3500;

		/// <summary>
		/// Holds the delayed win-line step started in OnBigWinFinish. GetSpinInfo and
		/// GetFreeSpinInfo stop it so it cannot fire once the next spin has begun.
		/// </summary>
		private Coroutine completeActionCO;
		/// <summary>
		/// Kept so PrepareInstantStop can cancel the post-stop wait before it starts
		/// ResultPresentation.
		/// </summary>
		private Coroutine onReelStoppedCo;
		/// <summary>
		/// Kept so GetFreeSpinInfo can stop the extra free spin animation before its callback runs.
		/// </summary>
		private Coroutine onAnimateExtraFreeSpinCo;
        /// <summary>
        /// Set to 0 in Start and only read, by DelayForEnableSpinButton, in this class.
        /// </summary>
        private float delayEnableSpinTime = 0f;

        public float expandRespinWaitTime = 6f;
		public float reelWaitTime = 0.3f;
		public float deductReelWaitTime = 0.1f;
		public float getQuickSpinWaitTime = 0.2f;
		/// <summary>
		/// Pause before win lines start, used by OnBigWinFinish and by the plain-spin path of
		/// ResultPresentation.
		/// </summary>
		private float symbolAnimationTime = 2f;
		public float bigWinHoldTime = 1.5f;
		public float bonusTransitionWaitTime = 3.5f;
		public float freespinRetriggerDelayTime = 1f;

		private int totalWinLeanTweenId;
        /// <summary>
        /// 0 means no free spin kind is known yet. PlayerSideChoose stores choice + 5,
        /// ProcessFreeSpinType copies the server's FreeType, and ExitFreeSpinMode resets it to 0.
        /// </summary>
        private int freeSpinType;

        private Controller.Room3500PlayController playController;
        public Room3500ChooseFreeSpin freeSpinSelection;

        /// <summary>
        /// One ReelManagerV3 per column, in the same order as slotReelsObject. Every loop below
        /// that indexes it by column relies on that match.
        /// </summary>
        private ReelManagerV3[] reelManager;

        protected override void Start()
        {
            base.Start();

            delayEnableSpinTime = 0.0f;
            // Null when the scene has no such controller; UpdateQuickSpinState checks for that.
            playController = FindObjectOfType<Controller.Room3500PlayController>();
            // Quick spin starts off. GetWaitTimeIfQuickSpin can switch it on later, and nothing in
            // this class switches it back off.
            IsQuickSpin = false;

            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }
            
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            
            // 3500 special
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            // Filled once here and never refreshed, so the reel objects must not be replaced after
            // Start.
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        private void OnEnable()
        {
            // freeSpinSelection is dereferenced without a check, so it must be assigned before
            // this object is enabled.
            freeSpinSelection.SelectFreeSpin += PlayerSideChoose;
            
            // Each += here has a matching -= in OnDisable, so a disabled manager receives no big
            // win or reel-stop events.
            Controller.SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            Controller.SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            freeSpinSelection.SelectFreeSpin -= PlayerSideChoose;
            
            Controller.SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            Controller.SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Acts only when isShow is false. Outside free spin entry with a positive win, it shows
        /// all wins after 0.1 s and then, after symbolAnimationTime, plays win lines only when
        /// freeSpinTotalCount is 0. When entering free spins it only shows and dims the wins.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, () => {
                    ShowAllWins();

                    if (!inBigWin) {
                        PlayHighSymbolSfx();
                    }
                        
                    DimNotWinningIcon();
                    // Stored in completeActionCO so a new spin can cancel it before the win lines
                    // start.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () => {
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));

                    // Runs at the same time as the symbolAnimationTime wait above, not after it.
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

                StartCoroutine(OnCompleteAction(0.1f, () => {
                    ShowAllWins();

                    if (!inBigWin) {
                        PlayHighSymbolSfx();
                    }
                        
                    DimNotWinningIcon();
                }));
            }
        }
        
        /// <summary>
        /// Plays the wild sound at most once, if any winning icon on the grid has value 1. For
        /// example, two winning icons of value 1 on reels 0 and 3 still give a single
        /// WildSymbolAnimationSfx call.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            bool isWildPlay = false;
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!isWildPlay && slotIcon.Icon == 1 && slotIcon.isWinningSymbol)
                    {
                        isWildPlay = true;
                    }
                }
            }

            if (isWildPlay)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

		/// <summary>
		/// Empty, so nothing animates at this hook. Bonus highlighting is done inside
		/// EnterBonusGameEffect instead.
		/// </summary>
		protected override void DoBonusIconAnimation() { }

		protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
		{
            // In mode 1, with no free spin kind chosen and free spins not being entered,
            // freeSpinTotalCount is forced to 1. That makes later freeSpinTotalCount > 0 checks,
            // such as the one in EnableFreeSpinButton, take the free spin side.
            if (currentMode == 1 && freeSpinType == 0 && !enterFreeSpinMode)
            {
                slotdata.freeSpinTotalCount = 1;
            }

            SpecialEventChecking (spinType);

			// The jackpot path needs a subscriber, a jackpotType other than -1 and a positive
			// jackpotAmount; otherwise the win checks below run.
			if (OnTriggerJackpotEventRoom3500 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
			{
				Controller.SlotMachineEvent.DoJackpotEvent(true);
				DoJackpotTriggerEvent();
			}
			else if (totalCoinsWin > 0)
			{
				// A big win sets inBigWin, plays the alert and holds for bigWinHoldTime (1.5 s by
				// default). It starts no coin loop here.
				bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
				{
					inBigWin = true;
					audioMixerManager.PlaySfx(alertSfx);
					yield return new WaitForSeconds(bigWinHoldTime);

				}
                else if (slotdata.totalWinOfAKind == 5)
				{
					// Five of a kind passes 2.5 to the coin loop; other non-big wins pass 0.
					StartCoroutine(UpdateCoinLoop(2.5f));
				}
				else
				{
					StartCoroutine(UpdateCoinLoop(0f));
				}

                float fiveOfAKindWaitTime = 0f;

                // When CheckFiveOfAKind returns a positive time, the coroutine waits that long
                // plus 0.5 s; a return of 2 s gives a 2.5 s wait.
                fiveOfAKindWaitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                // Called on every win, whatever CheckFiveOfAKind returned.
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                
                if (fiveOfAKindWaitTime > 0)
                {
                    yield return new WaitForSeconds(fiveOfAKindWaitTime + 0.5f);
                }

				if (currentSlotMachine is ICustomAudioV2 && !inBigWin)
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();

				if (!inBigWin) {
					ShowAllWins();
                    PlayHighSymbolSfx();
                }
					
				// Runs for big wins as well, but DimNotWinningIcon returns at once while inBigWin
				// is set.
				DimNotWinningIcon();

				if (isItBigWin)
				{
					Debug.Log("BIG WIN");
					// totalWin is filled from totalCoinsWin before the big win event is raised and
					// the display is shown.
					slotdata.totalWin = totalCoinsWin;
					Controller.SlotMachineEvent.DoBigWinEvent(true);
					currentSlotMachine.ShowBigWin();
				}

				// normal spin case
				if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
				{
					// This branch is only for a plain spin with no respins left and no auto spin.
					// The spin button shows early only in mode 0 with no free spins counted.
					if(currentMode == 0 && slotdata.freeSpinTotalCount == 0)
					{
						SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
					}

                    yield return new WaitForSeconds(symbolAnimationTime);

					// Big wins skip win lines here. OnBigWinFinish plays them once the big win
					// display closes.
					if (!isItBigWin)
					{
						// Counted free spins or a bonus amount skip the win-line loop and go
						// straight to OnFinishPlayWinLineAnimation.
						if(slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
						{
							OnFinishPlayWinLineAnimation();
						}
						else
						{
							PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
						}
					}
				}
				// free spin case
				else
				{
                    // This else also covers respins and auto spins, not only free spins. A
                    // retrigger after a line win waits 2 s before the extra free spin animation;
                    // with no line win the animation starts at once.
                    if (addFreeSpins > 0 && slotdata.totalWin > 0)
                    {
                        yield return new WaitForSeconds(2f);
                        onAnimateExtraFreeSpinCo = StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                    }
                    else if (addFreeSpins > 0 && slotdata.totalWin == 0)
                    {
                        onAnimateExtraFreeSpinCo = StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                    }
                    else
                    {
                        OnFinishPlayWinLineAnimation();
                    }
				}
			}
			else
			{
				// No coins won: finish immediately, with no animation.
				OnFinishPlayWinLineAnimation();
			}
		}

		protected override IEnumerator CheckFreeSpinNextMove()
		{
			// Yields a frame at a time while another check is running, so two checks never
			// interleave their steps.
			while(inChecking)
			{
				yield return true;
			}
		
			inChecking = true;
			// The retrigger path returns with inChecking still true. ContinueNextFreeSpin clears
			// it, and the delayed call in ShowExtraFreeSpin runs PrepareNextFreeSpin.
			if(addFreeSpins > 0)
			{
                PlayExtraFreeSpinSFX();
				inChecking = true;
				SM_TopUIBarManager.Instance.HideAllPopUp();

                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                
                ShowExtraFreeSpin();
                if (FadeBackground() != null)
                {
                    // Fades the background to alpha 0.5 over 1 s behind the extra spins banner.
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }
                yield break;
			}
			else if(remainingFreeSpin >= 0)
			{
				// The pause length depends on whether the last spin won, using the machine's
				// customOption timings.
				if(slotdata.totalWin > 0)
				{
					yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
				}
				else
				{
					yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
				}

				PrepareNextFreeSpin();
			}
			else
			{
				// A negative remainingFreeSpin moves on with no pause.
				PrepareNextFreeSpin();
			}

			inChecking = false;
		}
        
        // special cases
        public override void ContinueNextFreeSpin()
        {
            // Clears the flag that the retrigger path of CheckFreeSpinNextMove leaves set.
            inChecking = false;

            // change for background remaining FS
            Controller.SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            // Any nonzero count, including a negative one, requests the next free spin; only
            // exactly 0 ends the mode.
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            {
                // Ends free spins: clears the spinning and entry flags, sets exitFreeSpinMode,
                // shows the spin button and end popup, and turns input back on.
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;

                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                Controller.SlotMachineEvent.DoInputDisabled(false);
            }
        }

        #region CustomMethod_START

        protected override void EnableFreeSpinButton()
        {
            // The free spin button shows only in mode 1, with spins counted and no retrigger
            // pending.
            if(slotdata.freeSpinTotalCount > 0 && currentMode == 1 && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Highlights every FirstFreeSpin icon and raises it to winingLayer2. It plays the sound
        /// once after the loop, then waits 2.2 s before calling back; the callback is skipped if
        /// GetFreeSpinInfo stops the coroutine first.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            for (int reelIndex = 0; reelIndex < slotReelsObject.Length; reelIndex++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager thisIconItem = slotReelsObject[reelIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    if (thisIconItem.Icon == (int)ReelIconType.FirstFreeSpin)
                    {
                        thisIconItem.GetSpriteAnimator().StopAndResetFrame();
                        thisIconItem.AnimateFreeSpinIcon();
                        thisIconItem.HighLightWinAndSpecialSymbol();
                        thisIconItem.transform.localPosition = new Vector3(thisIconItem.transform.localPosition.x, thisIconItem.transform.localPosition.y, winingLayer2);
                    }
                }
            }

            PlayFreeSpinWinSFX();

            yield return new WaitForSeconds(2.2f);

            callBackFunction();
        }

        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive (true);
			// The delay is freespinRetriggerDelayTime, plus 0.5 s unless the win counts as big.
			// With the default of 1 s, that is 1.5 s normally and 1 s on a big win.
			LeanTween.delayedCall (extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0 : 0.5f), () => 
				{
					HideExtraFreeSpin();
					PrepareNextFreeSpin();
				});
        }

        protected override void HideExtraFreeSpin()
        {
			extraFreeSpin.SetActive (false);
        }

        /// <summary>
        /// After 1 s, dims the grid and pops every jackpot icon. A separate 5.5 s timer, started at
        /// call time, raises the jackpot event, so the event fires 4.5 s after the icon animation
        /// begins.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1f, () =>
            {
                DimNotWinningIcon();

                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        var m = slotIcon.Icon;
                        // An icon counts when its decimal value starts with "5"; for example, 5
                        // and 52 match but 15 does not.
                        bool isJackpotType = m.ToString().StartsWith("5");

                        if (isJackpotType)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, winingLayer2);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            // For each matching icon: a 0.5 s elastic scale to 1.2, then
                            // "5-Animate" plays, and 2.5 s later a 0.5 s scale back to 1.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });

                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () =>
                                {
                                });
                            });
                        }
                    }
                }
            });
            
            LeanTween.delayedCall(5.5f, () =>
            {
                // Hands OnFinishPlayWinLineAnimation to the listener together with the jackpot
                // type and amount.
                OnTriggerJackpotEventRoom3500.Invoke(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });

        }
        
        /// <summary>
        /// Clears lines and resets every icon to its stored position with its WinFrame hidden. The
        /// cast fails with InvalidCastException unless reelsLineManager is a Room3500LineManager.
        /// </summary>
        private void StopIconAnimate()
        {
            ((Room3500LineManager)reelsLineManager).ClearLine();
            
            // 3500 special
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                    Transform frame = slotIcon.transform.Find("WinFrame");
                    if (frame != null)
                    {
                        frame.gameObject.SetActive(false);
                    }
                }
            }
        }

        #endregion CustomMethod_END
        
        #region Extended methods

        /// <summary>
        /// Refreshes the settings toggle and the play controller buttons so both match IsQuickSpin.
        /// </summary>
        protected override void UpdateQuickSpinState()
        {
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (playController != null)
            {
                playController.NormalStateButton();
            }
        }

        public override int BigWinRatio() {
            return room3500BigWinRatio;
        }

        /// <summary>
        /// Switches the win music to the free spin track before the base entry logic runs;
        /// ExitFreeSpinMode switches it back.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((Room3500AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Resets only the first column's stats and the custom climax effect, then returns 0 so an
        /// instant stop adds no delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            // 3500 special
            reelManager[0].ResetStats();

            if(currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            return 0.0f;
        }
        
        /// <summary>
        /// Replaces the base behaviour entirely with the coin-clearing coroutine; the base method
        /// is not called.
        /// </summary>
        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Resetting freeSpinType to 0 makes the next trigger show the selection popup in
        /// EnterFreeSpinEffect. All resets happen before the base exit logic runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton (false);
            ((Room3500AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// GameId must parse as an int, or int.Parse throws FormatException. FreeType carries the
        /// current freeSpinType to the server.
        /// </summary>
        protected override SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
			return new SlotFreeSpinConnector.FreeSpinRequestOcean() 
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
			};
        }
        
        /// <summary>
        /// Waits the quick-spin wait (0.2 s by default), runs the stop sequence to the end, then
        /// starts OnReelStopped. Both coroutines are stored so PrepareInstantStop can cancel them.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitTime = GetWaitTimeIfQuickSpin();
        
            yield return new WaitForSeconds(waitTime);
        
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops the stored stop, post-stop and icon coroutines before the base instant stop, so
        /// they cannot act on reels the base code has already stopped.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if(stopReelCo != null) { StopCoroutine(stopReelCo); }
            if(onReelStoppedCo != null) { StopCoroutine(onReelStoppedCo); }

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            base.PrepareInstantStop(spinType);
        }

        protected override IEnumerator StopReelAnimation()
        {
            // Read once, so toggling quick spin during the sequence does not change the per-reel
            // waits.
            bool isInstantStop = IsQuickSpin;
            int climaxIndex = 0;
            bool canDoClimax = false;

            bool isClimax = false;
            float currentWaitTime = 0;
            float elapsedWaitTime = 0f;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            
            // reelManager is indexed by column here, so Cols() must not exceed the number of reel
            // objects.
            for (int currentReelIndex = 0; currentReelIndex < currentSlotMachine.Cols(); currentReelIndex++)
            {
                // A locked reel gets no wait and no stop call. Only when it is the last column
                // does it clear inSpinning.
                if (reelManager[currentReelIndex].isReelLocked)
                {
                    if (currentReelIndex == currentSlotMachine.LastCol()) {
                        inSpinning = false;
                    }
                }
                else
                {
                    // With the defaults, a reel waits 0.3 s, or 0.3 − 0.1 = 0.2 s in quick spin.
                    currentWaitTime = ReelWaitTime() - (isInstantStop ? DeductQuickSpinReelWaitTime() : 0f);

                    // The counts are passed by ref and reset before the loop, so they build up
                    // across reels.
                    SumSymbolsInThisReel (slotReelsObject[currentReelIndex], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    elapsedWaitTime = 0f;

                    // canDoClimax is false on the first reel, so index − 1 is never read as −1.
                    // During a climax, it waits for the previous reel to finish and adds the frame
                    // time to elapsedWaitTime.
                    while (canDoClimax && reelManager[currentReelIndex - 1].isSpinning)
                    {
                        elapsedWaitTime = elapsedWaitTime + Time.deltaTime;
                        yield return new WaitForEndOfFrame ();
                    }

                    // Stops the previous climax sound, through SoundManager when AudioManager is
                    // not available and through GameAudioManager when it is.
                    if(!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
                    }
                    else if (AudioManager.IsAvailable && canDoClimax)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + 
                        canDoClimax + " isSlotMachine implements ICustomEffect?: " + 
                        (currentSlotMachine is ICustomEffect? "true" : "false"));

                    if (currentSlotMachine is ICustomEffect && canDoClimax)
                    {
                        if(!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
                        }

                        // The climax adds its effect time to the wait. climaxIndex wraps around,
                        // so with three sequences it goes 0, 1, 2, 0.
                        currentWaitTime = currentWaitTime + PlayReelClimaxEffect(climaxIndex, currentReelIndex);
                        if (audioMixerManager != null) {
                            climaxIndex = (climaxIndex + 1) % audioMixerManager.clip.reelClimaxSequences.Length;
                        } else {
                            climaxIndex = (climaxIndex + 1) % SoundBox.Instance.reelClimaxSequences.Length;
                        }
                    }

                    // Time already spent waiting for the previous reel is subtracted. For example,
                    // 0.2 s plus a 1.6 s climax, minus 0.5 s already waited, gives 1.3 s.
                    yield return new WaitForSeconds(currentWaitTime - elapsedWaitTime);

                    isClimax = false;
                    if (currentReelIndex == currentSlotMachine.LastCol()) {
                        if(!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            // The spin loop fades over 0.1 s in quick spin, or over 30% of its
                            // clip length otherwise.
                            float stopSfxTime = (isInstantStop ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f);
                            SoundManager.CrossOut(stopSfxTime, audioSourceSpinningSfx, new SoundManager.SongCallBack(audioSourceSpinningSfx.Stop));
                        }
                        
                        // isClimax is true only for the last column, and StopReelSpinning receives
                        // it.
                        isClimax = true;
                    }

                    StopReelSpinning (currentReelIndex, isClimax);
                    
                    OnThisReelStop(slotReelsObject[currentReelIndex], currentReelIndex);
                }

                // Fires for every column, locked or not.
                FireFirstReelStopEvent (currentReelIndex);
                
                if(currentReelIndex != currentSlotMachine.LastCol())
                {
                    // canDoClimax is assigned inside this Debug.Log argument; deleting the log
                    // call would also remove the climax check for the next reel.
                    Debug.Log("canDoReelClimaxEffect: " + 
                              (canDoClimax = CanDoClimaxEffectCondition(totalBonusIcon, 
                                                                        totalFreeSpinIcon, 
                                                                        totalJackpotIcon, 
                                                                        currentReelIndex)));
                }
            }
            
            // A final wait equal to the last elapsedWaitTime measured in the loop.
            yield return new WaitForSeconds(elapsedWaitTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if(currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if(!AudioManager.IsAvailable && canDoClimax && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, new SoundManager.SongCallBack(audioSourceClimaxSfx.Stop));
            }
            else if (AudioManager.IsAvailable && canDoClimax)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }

        /// <summary>
        /// Returns 0 and plays nothing unless the machine implements ICustomEffect.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float currentWaitTime = 0;

            if(currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).PlayCustomReelClimax(reelIndex);

                AudioClip climaxSound = null;

                // On the third column (index 2), with three jackpot icons counted so far, the last
                // clip of the sequence plays instead of the staged one.
                if (reelIndex == 2 && totalJackpotIcon == 3) {
                    climaxSound = audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1];
                } else {
                    climaxSound = ((ICustomEffect)currentSlotMachine).GetClimaxSoundSet(reelClimaxStageIndex);
                }

                if (AudioManager.IsAvailable) {
                    GameAudioManager gameAudioManager = FindObjectOfType<GameAudioManager>();
                    // Waits 80% of the time PlayClimaxSfx returns; 2.5 s becomes 2 s.
                    currentWaitTime = gameAudioManager.PlayClimaxSfx(climaxSound) * 0.8f;
                } else {
                    // Keeps the audio source so later code can fade it out. DefineReelWaitTime
                    // derives the wait from the clip.
                    audioSourceClimaxSfx = climaxSound.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    currentWaitTime = DefineReelWaitTime(currentWaitTime, climaxSound);
                }
            }
            return currentWaitTime;
        }

        /// <summary>
        /// Counts queued results, that is, what each row will land on: 2 adds to the free spin
        /// count, 5 to jackpot and 3 to bonus. Other values are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int iconPos = 0; iconPos < currentSlotMachine.Rows(); iconPos++)
            {
                int iconType = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(iconPos);
                switch (iconType)
                {
                    case 2:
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

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            // Win totals and the free spin coin display are cleared before anything waits.
            ResetTotalWin();

            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();

            // In mode 0 with no jackpot and no auto spin, it clears inSpinning itself. Otherwise
            // it waits for StopReelAnimation to clear it at the last column.
            if (jackpotType == -1 && currentMode == 0 && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            
            while (inSpinning) {
                yield return true;
            }
            
            DispatchUpdateDisplayEvent();
            
            // Then waits for the last column's reel to stop moving.
            while (reelManager[currentSlotMachine.LastCol()].isSpinning) {
                yield return new WaitForEndOfFrame();
            }
            
            if(spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            
            // A remainingFreeSpin of 0 or more also disables the free spin stop button.
            if(remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }
            
            // Stored in coResultPresentation so GetSpinInfo and GetFreeSpinInfo can stop it.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }
        
        public void ReelSpinCompleteAction(int index)
        {
            int totalFS = 0;
            int totalB = 0;
            int totalJ = 0;
            
            // Counts reels, not icons: each earlier reel adds at most 1 per type, however many
            // matching rows it has.
            for(int i = 0; i < index; i++)
            {
                if(reelManager[i].IsReelContains((int)ReelIconType.Jackpot)) totalJ += 1;
                if(reelManager[i].IsReelContains((int)ReelIconType.FirstFreeSpin)) totalFS += 1;
                if(reelManager[i].IsReelContains((int)ReelIconType.Bonus)) totalB += 1;
            }
            
            // Only one type is checked on the stopping reel, in the order jackpot, free spin,
            // bonus. For example, at index 2 with jackpots on reels 0 and 1, totalJ becomes 3
            // before the R5_123 check.
            if(reelManager[index].IsReelContains((int)ReelIconType.Jackpot))
            {
                totalJ += 1;
                if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(index, totalJ, REQUIRED_MIN_OF_SAME_ICON_TYPE_PER_REEL,
                    ReelPattern.R5_123, false))
                {
                    reelManager[index].ZoomSymbolOfType((int)ReelIconType.Jackpot);
                }
            }
            else if(reelManager[index].IsReelContains((int)ReelIconType.FirstFreeSpin))
            {
                totalFS += 1;
                if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(index, totalFS, REQUIRED_MIN_OF_SAME_ICON_TYPE_PER_REEL,
                    ReelPattern.R5_123, false))
                {
                    reelManager[index].ZoomSymbolOfType((int)ReelIconType.FirstFreeSpin);
                }
            }
            else if(reelManager[index].IsReelContains((int)ReelIconType.Bonus))
            {
                totalB += 1;
                if(ValbeTia.Utils.CommonFunction.CheckCanPlaySoundScheme(index, totalB, REQUIRED_MIN_OF_SAME_ICON_TYPE_PER_REEL,
                    ReelPattern.R5_12345, false))
                {
                    reelManager[index].ZoomSymbolOfType((int)ReelIconType.Bonus);
                }
            }
        }

        /// <summary>
        /// Returns delayEnableSpinTime, which Start sets to 0.
        /// </summary>
        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }
        
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
		{
            // Cancels every part of the previous presentation (sounds, delayed step, lines, coin
            // music, result coroutine) before the base request.
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();
            ((SlotRoom3500Mulan)currentSlotMachine).CancelCoinBgm();
			if (coResultPresentation != null) { StopCoroutine (coResultPresentation); }

			// The return value is discarded; the call is made for its side effect of forcing quick
			// spin.
			GetWaitTimeIfQuickSpin ();

			yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
		}

        public override void ProcessLoginLastResult(string jsonData)
        {
            // FreeType is read before the base method handles the result, so freeSpinType is
            // already set while it runs.
            ProcessFreeSpinType(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }


        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
		{
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

			// Hides the free spin button for the whole request; the same cancellations as
			// GetSpinInfo follow, plus the extra free spin animation.
			SM_FreeSpinControllerManager.Instance.ShowSpinButton (false);
            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            if (onAnimateExtraFreeSpinCo != null)
            {
                StopCoroutine(onAnimateExtraFreeSpinCo);
            }
            ((SlotRoom3500Mulan)currentSlotMachine).CancelCoinBgm();

			if (coResultPresentation != null) { StopCoroutine (coResultPresentation); }

			GetWaitTimeIfQuickSpin ();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
		}

        protected override float GetWaitTimeIfQuickSpin()
        {
			// Forces quick spin when GameId is at least 400 with auto spin active, or when in free
			// spin mode. For example, GameId "401" with auto spin turns it on, while "399" only
			// does so in free spins. The return is always getQuickSpinWaitTime (0.2 s by default).
			if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == (int)SpinMode.FreeSpin) { 
				IsQuickSpin = true;
				UpdateQuickSpinState();
			}

			return getQuickSpinWaitTime;
        }
        
        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Does nothing while inBigWin. Otherwise it highlights every icon and brings winning icons
        /// forward to winingLayer.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            // special 3500 setter
            if(inBigWin) { return; }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if(slotIcon.isWinningSymbol) 
                    {
                        slotIcon.transform.localPosition = new Vector3(
                            slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, winingLayer);
                    }
                }
            }
        }

        private void HighLightBonusSymbol()
        {
            // Resets every SlotIconManager in the scene, not only the icons on this machine's
            // reels.
            SlotIconManager[] allSlotIcons = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager thisIconItem in allSlotIcons)
            {
                thisIconItem.transform.localPosition = thisIconItem.OriginalPosition;
                Transform frame = thisIconItem.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
            
            // 3500 special
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    // Each icon of value 3 waits 0.5 s, scales up over 0.5 s, holds 1.5 s and
                    // scales back over 0.5 s, 3 s in all.
                    if(slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, winingLayer2);
                        LeanTween.delayedCall (slotIcon.gameObject, 0.5f, () => {
                            LeanTween.scale (slotIcon.gameObject, new Vector3 (1.2f, 1.2f, 1f), 0.5f).setEase (LeanTweenType.easeOutElastic).setOnComplete (() => {
                                LeanTween.delayedCall (slotIcon.gameObject, 1.5f, () => { 
                                    // Skips the scale-back if the icon has been destroyed by then.
                                    if(slotIcon != null)
                                    {
                                        LeanTween.scale (slotIcon.gameObject, new Vector3 (1f, 1f, 1f), 0.5f).setEase (LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// A fixed 4 s, waited in EnterFreeSpinEffect before the popups.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            // special case 3500
            return 4f;
        }
        
        /// <summary>
        /// currentReelIndex + 1 is passed as the number of reels stopped so far. Jackpot and free
        /// spin use R5_123, bonus uses R5_12345, and the first type that passes returns true.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (ValbeTia.Utils.CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon,
                REQUIRED_MIN_OF_SAME_ICON_TYPE_PER_REEL, ReelPattern.R5_123))
            {
                return true;
            }
            
            if (ValbeTia.Utils.CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon,
                REQUIRED_MIN_OF_SAME_ICON_TYPE_PER_REEL, ReelPattern.R5_123))
            {
                return true;
            }
            
            if (ValbeTia.Utils.CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon,
                REQUIRED_MIN_OF_SAME_ICON_TYPE_PER_REEL, ReelPattern.R5_12345))
            {
                return true;
            }

            return false;
        }
        #endregion Extended methods END

        #region Bonus & Freespin method
        protected override float BonusTimeDelay()
        {
            // Returns bonusTransitionWaitTime, 3.5 s by default.
            return bonusTransitionWaitTime;
        }
        
        /// <summary>
        /// Input goes off first. Then: clear icon animations, 1.5 s, highlight bonus icons, 0.5 s,
        /// cancel lines and play the bonus sound and animation, 1.5 s. Only after that do auto spin
        /// stop and enterBonusMode get set, 3.5 s in all.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            Controller.SlotMachineEvent.DoInputDisabled(true);
            StopIconAnimate();
            yield return new WaitForSeconds(1.5f);
            HighLightBonusSymbol();
            yield return new WaitForSeconds(0.5f);
            
            reelsLineManager.CancelWinLineCoroutine();

            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

            yield return new WaitForSeconds(1.5f);
            AutoSpinStopFunction();

            enterBonusMode = true;

            audioMixerManager.EnterBonus();
            PopUpManagerV2.GetInstance().PlayBonusPopup(false);
        
            Debug.Log("bonus is active!");
        }
        
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            Controller.SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            // Highlights only if a FirstFreeSpin icon is on the grid.
            CheckFreeSpinSymbolToHighlight();
            
            if(currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }
            
            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            // The free spin animation runs for FreeSpinTimeDelay (4 s) before the play controller
            // hides and auto spin stops.
            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();
            Controller.SlotMachineEvent.DoShowEnterFeaturePopUp((int)SpinMode.FreeSpin);

            // A freeSpinType of 0 shows the kind selection, whose answer reaches PlayerSideChoose;
            // any other value goes straight to the free spin popup.
            if(freeSpinType == 0)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Returns at the first FirstFreeSpin icon found, so HighLightFreeSpinSymbol runs at most
        /// once however many such icons there are.
        /// </summary>
        private void CheckFreeSpinSymbolToHighlight()
        {
            for (int reelIndex = 0; reelIndex < slotReelsObject.Length; reelIndex++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager thisIconItem = slotReelsObject[reelIndex].GetComponent<ReelManager>().GetSlotIconManagerOnRow(row);
                    if (thisIconItem.Icon == (int)ReelIconType.FirstFreeSpin)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Resets and highlights every icon, then brings icons of value 2 forward to winingLayer2.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            // special 3500 stopper
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel3500 = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel3500.GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if(slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(
                            slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, winingLayer2);
                    }
                }
            }
        }
        #endregion Bonus & Freespin method END

        public int GetFreeSpinType()
        {
            return freeSpinType;
        }

        public void ProcessFreeSpinType(string jsonData)
        {
            SimpleJSON.JSONNode resultNode = SimpleJSON.JSON.Parse(jsonData);
            // Overwrites freeSpinType with the FreeType field of the login result.
            freeSpinType = resultNode["FreeType"].AsInt;
        }

        private void PlayerSideChoose(int choice)
        {
            // A choice of 0, 1 or 2 gives freeSpinType 5, 6 or 7 and a total of 12, 8 or 5 spins;
            // for example, choice 1 gives type 6 and 8 spins. Any other choice throws
            // IndexOutOfRangeException at the array lookup.
            freeSpinType = choice + 5;
            int[]currentFreeSpin = { 12,8,5 };
            slotdata.freeSpinCurrentCount = 1;
            slotdata.freeSpinTotalCount = currentFreeSpin[choice];
        }
	}
}
