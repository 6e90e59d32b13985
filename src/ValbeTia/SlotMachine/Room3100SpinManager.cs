/*
 * Runs the spin cycle for this slot room on top of ReelSpinManagerV2: it stops the reels one by
 * one, shows wins, big wins and jackpots, and handles a free-spin mode whose type the player
 * picks. StopReelAnimation counts special icons per reel and decides whether the next reel gets a
 * climax effect. OnReelStopped waits for the reels to settle, then starts ResultPresentation,
 * which either finishes or hands control to the big-win, jackpot or free-spin paths. The player's
 * free-spin choice is stored in freeSpinType, written into each reel's free-spin icon pool and
 * sent with free-spin requests. Coroutine handles are kept so that a new spin request or an
 * instant stop can cancel animations still running from the last result.
 */
using SimpleJSON;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Net;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3100SpinManager : ReelSpinManagerV2
    {
        [Space(10)]
        public AudioClip bonusTransitionSfx;
        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;
        [Space(10)]

        public EasyFontTextMesh totalWinTxt;
        public Room3100ChooseFreeSpin freeSpinSelection;

        /// <summary>
        /// Returned by BigWinRatio, so this room reports a ratio of 10.
        /// </summary>
        private int room2700BigWinRatio = 10;

        public float expandRespinWaitTime = 6.0f;
        /// <summary>
        /// Base delay before each unlocked reel is stopped in StopReelAnimation.
        /// </summary>
        public float reelWaitTime = 0.3f;
        /// <summary>
        /// Subtracted from reelWaitTime on quick spin. With the defaults each reel waits 0.3 - 0.1
        /// = 0.2 s instead of 0.3 s.
        /// </summary>
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin. PreparingReelStop waits this long before the first
        /// reel starts stopping.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;

        /// <summary>
        /// Pause after the alert sound and before the big-win display starts in ResultPresentation.
        /// </summary>
        public float bigWinHoldTime = 1.5f;

        /// <summary>
        /// Returned by BonusTimeDelay.
        /// </summary>
        public float bonusTransitionWaitTime = 3.5f;

        /// <summary>
        /// Base delay before a retrigger banner hides and the next free spin is prepared. When the
        /// spin is not a big win, 0.5 s is added, so the default becomes 1.5 s.
        /// </summary>
        public float freespinRetriggerDelayTime = 1.0f;

        /// <summary>
        /// Pause before the looping win-symbol animation starts; the same value is passed as that
        /// animation's duration.
        /// </summary>
        float symbolAnimationTime = 2.0f;
        /// <summary>
        /// Handle to the delayed win-animation step started in OnBigWinFinish. GetSpinInfo and
        /// GetFreeSpinInfo stop it so a late callback cannot animate the next spin's symbols.
        /// </summary>
        Coroutine completeActionCO;
        /// <summary>
        /// Handle to OnReelStopped, kept so PrepareInstantStop can cancel result handling that is
        /// already under way.
        /// </summary>
        Coroutine onReelStoppedCo;

        /// <summary>
        /// Set to 0 in Start and returned by DelayForEnableSpinButton.
        /// </summary>
        private float delayEnableSpinTime;
        private int totalWinLeanTweenId;
        /// <summary>
        /// Chosen free-spin variant. 0 means none is chosen yet, which makes EnterFreeSpinEffect
        /// show the selection UI. Otherwise it holds choice + 5 from PlayerSideChoose, or FreeType
        /// from login data. It is sent as FreeType with free-spin requests and reset to 0 on exit.
        /// </summary>
        private int freeSpinType;
        private Room3100PlayController playController;
        /// <summary>
        /// One ReelManagerV3 per entry of slotReelsObject, filled in Start. Every per-reel loop in
        /// this class indexes it.
        /// </summary>
        private ReelManagerV3[] reelManager;

        /// <summary>
        /// Raised 5.5 s into DoJackpotTriggerEvent with the jackpot type, the amount and
        /// OnFinishPlayWinLineAnimation as the continuation. ResultPresentation only takes the
        /// jackpot path when this event has a subscriber.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom3100;

        /// <summary>
        /// Runs base setup first, then forces quick spin off and syncs the settings toggle to that
        /// state. It also builds the reel cache that later methods depend on.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0;
            playController = FindObjectOfType<Room3100PlayController>();

            IsQuickSpin = false;

            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            // The cache matches slotReelsObject in length and order, so column index i in
            // StopReelAnimation refers to the same reel in both arrays.
            reelManager = new ReelManagerV3[slotReelsObject.Length];

            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Subscribes to the free-spin side choice, big-win close and per-reel stop events.
        /// freeSpinSelection must be assigned before this runs.
        /// </summary>
        private void OnEnable()
        {
            freeSpinSelection.ChooseSide += PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        /// <summary>
        /// Removes exactly the handlers OnEnable added, so re-enabling the object does not register
        /// them twice.
        /// </summary>
        private void OnDisable()
        {
            freeSpinSelection.ChooseSide -= PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Win symbols are processed before the general spin result, which keeps that order for the
        /// data they read.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            ProcessWinSymbols(jsonData);
            ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// Reacts when the big-win display closes (isShow false); an opening display is ignored. A
        /// base-game win re-shows the wins and later either loops the symbol animation or finishes.
        /// Entering free spins only re-shows and dims the wins, since the free-spin flow continues
        /// elsewhere. A zero win outside free-spin mode does nothing.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow)
            {
                if (totalCoinsWin > 0 && !enterFreeSpinMode)
                {
                    if (currentSlotMachine is ICustomAudioV2)
                    {
                        (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                    }

                    // The 0.1 s delay lets the big-win close finish before the win lines are
                    // redrawn.
                    StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        ShowAllWins();

                        if (!inBigWin)
                        {
                            PlayHighSymbolSfx();
                        }

                        DimNotWinningIcon();

                        // After symbolAnimationTime, looping is chosen only when no free spins are
                        // pending; otherwise OnFinishPlayWinLineAnimation moves the flow on. The
                        // handle lets the next spin request cancel this step.
                        completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                        {
                            if (slotdata.freeSpinTotalCount == 0)
                            {
                                PlayWinSymbolAnimation(symbolAnimationTime);
                                return;
                            }
                            else
                            {
                                OnFinishPlayWinLineAnimation();
                            }
                        }));

                        // In this path the spin button is shown as soon as the wins are redrawn,
                        // without waiting for the delayed animation step.
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }));
                }

                // In free-spin entry no continuation is scheduled here, because
                // EnterFreeSpinEffect drives what happens next.
                if (enterFreeSpinMode)
                {
                    if (currentSlotMachine is ICustomAudioV2)
                    {
                        (currentSlotMachine as ICustomAudioV2).AllWinSfx();
                    }

                    StartCoroutine(OnCompleteAction(0.1f, () =>
                    {
                        ShowAllWins();

                        if (!inBigWin)
                        {
                            PlayHighSymbolSfx();
                        }

                        DimNotWinningIcon();


                    }));
                }
            }
        }

        /// <summary>
        /// Plays the wild animation sound at most once, and only when at least one cell on any reel
        /// holds icon 1 and that cell is marked as a winning symbol. After the first match the
        /// remaining cells are visited but not tested again.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            bool playEffect = false;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconInfo = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (playEffect == false)
                    {
                        //wild
                        if (1 == iconInfo.Icon && iconInfo.isWinningSymbol)
                        {
                            playEffect = true;
                        }
                    }
                }
            }

            if (playEffect)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Empty on purpose in effect: overriding the hook means no bonus icon animation runs from
        /// it in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Decides how a stopped spin's result is presented: jackpot first, then any win (big or
        /// normal), otherwise finishing at once. For a manual spin, a normal win waits
        /// symbolAnimationTime and then loops or finishes. A big win leaves the rest to
        /// OnBigWinFinish. Respins, auto spins and free spins finish right away.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // In free-spin mode with no variant chosen and the mode not yet entered, the total
            // count is forced to 1. Later checks then treat the spin as having free spins pending
            // and finish instead of looping the win animation.
            if (currentMode == 1 && freeSpinType == 0 && enterFreeSpinMode == false)
            {
                slotdata.freeSpinTotalCount = 1;
            }

            SpecialEventChecking(spinType);

            // All three conditions are needed: a subscriber, a valid jackpotType (not -1) and a
            // positive jackpot amount. Otherwise a win falls through to the normal win path.
            if (OnTriggerJackpotEventRoom3100 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx, null, false);
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0.0f));
                }

                float waitTime = 0.0f;
                // CheckFiveOfAKind returns how long its presentation lasts. When it is positive,
                // 0.5 s is added, so 2.0 becomes a 2.5 s wait. The five-of-a-kind sound call below
                // runs either way.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).FiveOfAKindSfx();
                }

                if (waitTime > 0.0f)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).GeneralWinSfx();
                }

                // On a big win the lines are not drawn here. OnBigWinFinish draws them once the
                // big-win display closes.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");

                    // totalWin is copied before the big-win event fires, so the big-win display
                    // reads this spin's amount.
                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Only a manual spin with no pending respin and no auto spin waits to animate
                // symbols. The spin button is re-shown early only in the base game with no free
                // spins awarded.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && IsAutoSpinAvailable() == false)
                {
                    if(currentMode == 0 && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);

                    if (!isItBigWin)
                    {
                        if (slotdata.freeSpinTotalCount > 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            PlayWinSymbolAnimation(symbolAnimationTime);
                        }
                    }
                   
                }
                else
                {
                    // Respins, auto spins and free spins skip the symbol loop and move straight to
                    // the next step.
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No jackpot and no coins won, so the spin finishes immediately.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Returns the duration reported by reelsLineManager for showing the winning symbols, after
        /// raising the all-win-lines update event.
        /// </summary>
        protected override float ShowAllWins()
        {
            Debug.Log("Show All Winning Symbols");
            SlotMachineEvent.DoUpdateAllWinLine();
            return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
        }

        /// <summary>
        /// Uses inChecking as a gate so only one check runs at a time; a second call waits frame by
        /// frame until the flag clears. A retrigger shows the "+ n" banner and returns, leaving
        /// ShowExtraFreeSpin's delayed call to start the next spin. Otherwise the next spin is
        /// prepared after a win or no-win pause, or immediately when remainingFreeSpin is negative.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking)
                yield return true;
            inChecking = true;
            if (addFreeSpins > 0)
            {
                // GameId is compared as a string here but parsed as an int elsewhere in this
                // class.
                if (GameId == "4")
                {
                    var pukeAnimationManager = FindObjectOfType<SM_PukeAnimationManager>();
                    StartCoroutine(pukeAnimationManager.PlayPukeAnimation());
                }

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
                    // Fades the background to half alpha over 1 s behind the retrigger banner.
                    LeanTween.alpha(FadeBackground(), 0.5f, 1.0f);
                }
                yield break;
            }
            else if (remainingFreeSpin >= 0)
            {
                // The pause length comes from the machine's custom options and depends on whether
                // this free spin won anything.
                if (slotdata.totalWin > 0)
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
                PrepareNextFreeSpin();
            }
            inChecking = false;
        }

        /// <summary>
        /// The free-spin button is shown only when free spins remain, the game is in free-spin mode
        /// and no retrigger is pending. A pending retrigger is left to ShowExtraFreeSpin, which
        /// prepares the next spin itself.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == 1 && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        protected override void PlayExtraFreeSpinIconAnimation()
        {
            CheckFreeSpinSymbolToHighlight();
        }

        /// <summary>
        /// Shows the retrigger object and schedules it to hide after freespinRetriggerDelayTime,
        /// plus 0.5 s unless the spin is a big win. Then the next free spin is prepared. The tween
        /// is bound to extraFreeSpin.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);

            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0.0f : 0.5f), () =>
            {
                HideExtraFreeSpin();
                PrepareNextFreeSpin();
            });
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }

        /// <summary>
        /// Runs two timers from the moment it is called. After 1 s, every cell whose icon id starts
        /// with the digit 5 in decimal (for example 5 or 51) is pulled to z -0.8, plays the jackpot
        /// icon sound and pops to 1.2 scale. It then plays "5-Animate" and scales back 2.5 s later.
        /// At 5.5 s the jackpot event is raised, independent of the first timer.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1, () =>
             {
                 DimNotWinningIcon();

                 for (int i = 0; i < reelManager.Length; i++)
                 {
                     for (int j = 0; j < currentSlotMachine.Rows(); j++)
                     {
                         SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                         int iconIndex = slotIcon.Icon;
                         bool isJp = iconIndex.ToString().StartsWith("5");
                         if (isJp)
                         {
                             if (slotIcon != null)
                             {
                                 slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                             }

                             // The sound is played once per matching cell, so several jackpot
                             // icons trigger it several times.
                             audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);

                             LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic)
                                 .setOnComplete(
                                 () =>
                                 {
                                     if (slotIcon != null)
                                     {
                                         slotIcon.GetSpriteAnimator().Play("5-Animate");
                                     }

                                     LeanTween.delayedCall(slotIcon.gameObject, 2.5f,
                                         () =>
                                         {
                                             if (slotIcon != null)
                                             {
                                                 LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f)
                                                     .setEase(LeanTweenType.easeOutElastic);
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
                // The event is invoked without a null check here; ResultPresentation checks for a
                // subscriber before calling this method.
                OnTriggerJackpotEventRoom3100(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        void StopIconAnimate()
        {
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

        /// <summary>
        /// Pushes the current quick-spin flag to the settings toggle and resets the play
        /// controller's buttons to their normal state, when each is present.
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

        public override int BigWinRatio()
        {
            return room2700BigWinRatio;
        }

        /// <summary>
        /// Resets the first reel's stats and any custom climax effect, and returns 0 so an instant
        /// stop adds no extra wait.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();

            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
            }
            return 0.0f;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears the win total and freeSpinType before the base exit, so the next free-spin
        /// trigger shows the side selection again. The cast requires audioMixerManager to be a
        /// Room3100AudioManager and throws otherwise.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            audioMixerManager.PlaySfx(((Room3100AudioManager)audioMixerManager).enterBasespinSfx, null, false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Builds the free-spin request with this room's FreeType. SlotId comes from
        /// int.Parse(GameId), which throws if GameId is not numeric.
        /// </summary>
        protected override ValbeTia.Net.SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            return new ValbeTia.Net.SlotFreeSpinConnector.FreeSpinRequestOcean
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeSpinType
            };
        }

        /// <summary>
        /// Kept as an IEnumerator rather than a Coroutine so PrepareInstantStop can stop the same
        /// instance that PreparingReelStop started.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Waits the quick-spin delay (also forcing quick spin when its rules apply), runs the reel
        /// stop sequence to completion, then starts result handling. The order keeps results from
        /// being shown while reels are still moving.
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
        /// Cancels the stop sequence, result handling and icon selection coroutines before the base
        /// instant stop. This keeps their later steps from running on top of the instantly stopped
        /// reels.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
                StopCoroutine(stopReelCo);

            if (onReelStoppedCo != null)
                StopCoroutine(onReelStoppedCo);

            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }


        /// <summary>
        /// Stops the reels left to right. isQuickSpin is captured once so the timing stays
        /// consistent even if the setting changes mid-sequence. The icon counters are rebuilt from
        /// the queued results of each unlocked reel. They decide after every reel except the last
        /// whether the next reel gets a climax effect.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            int reelClimaxStageIndex = 0;
            bool canDoReelClimaxEffect = false;
            float elapsedTime = 0.0f;

            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // A locked reel is not stopped or counted. When it is the last column, inSpinning
                // is cleared here, because no stop call for it will follow.
                if (reelManager[i].isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    float extraWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0.0f);
                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    elapsedTime = 0.0f;

                    // At i = 0 canDoReelClimaxEffect is still false, so the short-circuit keeps
                    // reelManager[i - 1] from being read. Time spent waiting for the previous reel
                    // is added to elapsedTime.
                    while (canDoReelClimaxEffect && reelManager[i - 1].isSpinning)
                    {
                        elapsedTime += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                    {
                        FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                    }

                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + ((currentSlotMachine is ICustomEffect) ? "true" : "false"));

                    if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                    {
                        if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }

                        // The climax sound length is added to this reel's delay. The stage index
                        // then cycles through the available sequences: with three it goes 0, 1, 2,
                        // 0.
                        extraWaitTime += PlayReelClimaxEffect(reelClimaxStageIndex, i);
                        reelClimaxStageIndex = (reelClimaxStageIndex + 1) % (audioMixerManager != null
                            ? audioMixerManager.clip.reelClimaxSequences.Length
                            : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                    }

                    // elapsedTime is subtracted so the time already spent waiting for the previous
                    // reel counts toward this reel's delay rather than adding to it.
                    yield return new WaitForSeconds(extraWaitTime - elapsedTime);

                    bool playEndOfSound = false;
                    if (i == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            // The spinning loop fades out over 0.1 s on quick spin, or 30% of its
                            // clip length otherwise, so a 2 s clip fades over 0.6 s.
                            float steadyWaitTime = isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f;

                            SoundManager.CrossOut(steadyWaitTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        playEndOfSound = true;
                    }
                    StopReelSpinning(i, playEndOfSound, true);
                    OnThisReelStop(slotReelsObject[i], i);
                }

                // Fired for every column, locked or not, before the climax decision for the next
                // reel.
                FireFirstReelStopEvent(i);
                if (i != currentSlotMachine.LastCol())
                {
                    // The assignment inside the log call is what updates canDoReelClimaxEffect.
                    // The last column is skipped because no reel follows it.
                    Debug.Log("canDoReelClimaxEffect: " + (canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)));
                }
            }
            yield return new WaitForSeconds(elapsedTime);

            // After all reels are done, the settings and help buttons come back, the custom climax
            // is reset and any climax audio still playing is stopped.
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }
        }



        /// <summary>
        /// Returns how long the next reel should wait for its climax. Machines without
        /// ICustomEffect get 0. When reel index 2 stops with three jackpot icons counted, the last
        /// sequence clip is used instead of the stage's clip. With a GameAudioManager the wait is
        /// 80% of the length it returns, so 2.0 s becomes 1.6 s.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float waitTime = 0.0f;

            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).PlayCustomReelClimax(reelIndex);

                AudioClip _sfx = (reelIndex == 2 && totalJackpotIcon == 3) ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1] : (currentSlotMachine as ICustomEffect).GetClimaxSoundSet(reelClimaxStageIndex);

                if (AudioManager.IsAvailable)
                {
                    GameAudioManager audioManager = FindObjectOfType<GameAudioManager>();
                    waitTime = audioManager.PlayClimaxSfx(_sfx) * 0.8f; //delay to reel wait time. Increase it if you wish
                }
                else
                {
                    audioSourceClimaxSfx = _sfx.PlaySfx(null, SoundDuckingSetting.DoNotDuck);
                    waitTime = DefineReelWaitTime(waitTime, _sfx);
                }
            }

            return waitTime;
        }

        /// <summary>
        /// Counts icons from each row's queued result, the icon the reel is set to land on, not
        /// from what is currently drawn. Icons 1 and 24 both count as free-spin icons, 5 as jackpot
        /// and 3 as bonus; any other id is ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                int result = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                switch (result)
                {
                    case 1:
                    case 24:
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
        /// Clears the previous win display, then waits until spinning has ended. For a base-game
        /// manual spin with no jackpot, inSpinning is cleared at once. It then waits for the last
        /// reel to stop, disables the spin controls and starts ResultPresentation. The handle is
        /// stored so the next spin request can cancel it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == -1 && currentMode == 0 && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning)
                yield return true;

            DispatchUpdateDisplayEvent();

            while (reelManager[currentSlotMachine.LastCol()].isSpinning)
                yield return new WaitForEndOfFrame();

            if (spinType == SpinManager.Type.Spin)
            {
               SM_PlayControllerManager.DisableSpinButton();
            }

            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Runs as each reel finishes, with that reel's index. Earlier reels are counted per reel,
        /// not per icon: a reel holding two jackpot icons adds 1. For example, at index 2 with
        /// jackpot icons on reels 0 and 1, the count reaches 3 when this reel also holds one. The
        /// symbol is zoomed only when CheckCanPlaySoundScheme accepts that count.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int fIconCount = 0;
            int jIconCount = 0;

            for (int i = 0; i < index; ++i)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    jIconCount++;
                }

                if (reelManager[i].IsReelContains(24) || reelManager[i].IsReelContains(1))
                {
                    fIconCount++;
                }
            }


            // Icon 1 is zoomed on every stopped reel, with no count check.
            reelManager[index].ZoomSymbolOfType(1);

            if (reelManager[index].IsReelContains(5))
            {
                jIconCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index,
                    jIconCount, 3, ReelPattern.R5_123, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(24))
            {
                fIconCount++;
                if (CommonFunction.CheckCanPlaySoundScheme(index,
                    fIconCount, 3, ReelPattern.R5_12345, true))
                {
                    reelManager[index].ZoomSymbolOfType(24);
                }
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Cancels win-line sounds, the delayed win animation, win-line drawing, symbol animations
        /// and any running result presentation before the base request. GetWaitTimeIfQuickSpin is
        /// called for its side effect of forcing quick spin; its return value is not used.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin,float delay = 0.0f)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            reelsLineManager.CancelWinLineCoroutine();

            StopWinSymbolAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            GetWaitTimeIfQuickSpin();

            yield return StartCoroutine(base.GetSpinInfo(spinType,delay));
        }

        /// <summary>
        /// Free-spin data is read first, so freeSpinType and the reel icon pools are set before the
        /// base login processing uses them.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessFreeSpinData(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        /// <summary>
        /// Clears the previous result's animations like GetSpinInfo and also hides the free-spin
        /// button. It then skips the request entirely if the reels are still spinning.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();
            StopWinSymbolAnimation();

            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);

            GetWaitTimeIfQuickSpin();

            if (inSpinning) yield break;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));

        }

        /// <summary>
        /// Forces quick spin on when free-spin mode is active, or when auto spin is running in a
        /// game whose numeric id is 400 or more. &amp;&amp; binds tighter than ||. Quick spin is
        /// never turned off here, and the fixed delay is returned in every case.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == 1)
            {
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
        /// Does nothing during a big win. Otherwise every cell gets the win highlight, and winning
        /// cells are moved to z -0.6; the jackpot and free-spin highlights use -0.8.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        void HighLightBonusSymbol()
        {
            SlotIconManager[] icons = FindObjectsOfType<SlotIconManager>();

            foreach (var i in icons)
            {
                i.transform.localPosition = i.OriginalPosition;

                Transform frame = i.transform.Find("WinFrame");

                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);

                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });

                        });
                    }
                }
            }
        }

        /// <summary>
        /// Pause in EnterFreeSpinEffect between the free-spin win sound and hiding the play
        /// controller.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 4.0f;
        }

        /// <summary>
        /// The count passed is currentReelIndex + 1, the number of reels stopped so far: after reel
        /// index 1 it is 2. Jackpot icons are tested against pattern R5_123 first, then free-spin
        /// icons against R5_12345. The bonus count does not affect the result.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123, false))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345, true))
            {
                return true;
            }
            return false;
        }

        protected override float BonusTimeDelay()
        {
            return bonusTransitionWaitTime;
        }

        /// <summary>
        /// Disables input and marks whether the entry came from login. A live trigger waits 3 s
        /// first so the reels can settle. Then free-spin symbols are highlighted, the win sound
        /// plays, and after FreeSpinTimeDelay the play controller hides and auto spin stops.
        /// Without a chosen variant the side selection opens and PlayerSideChoose continues the
        /// flow. A variant already known, as from login, goes straight to the pop-up.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            if (!callFromLogin)
            {
                yield return new WaitForSeconds(3.0f);
            }

            CheckFreeSpinSymbolToHighlight();

            if(currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            PlayFreeSpinWinSFX();

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterFreeSpinMode = true;

            if (freeSpinType == 0)
            {
                freeSpinSelection.OnSelectUI(true);
            }
            else
            {
                audioMixerManager.StopAudioSourceSFX();
                ShowFreePopUp();
                Debug.Log("freespin is active!");
            }
        }


        /// <summary>
        /// Runs only when the first reel holds icon 24. Reels are walked left to right, and each
        /// reel is animated only while every earlier reel had an icon 1 or 24. For example, if
        /// reels 0 and 1 have one, reel 2 does not and reel 3 does, only reels 0 and 1 animate.
        /// Every visited cell still gets the highlight call.
        /// </summary>
        void CheckFreeSpinSymbolToHighlight()
        {
            bool noFreeSpinSymbol = true;

            bool noBonusSymbol = false;

            if (reelManager[0].IsReelContains(24))
            {
                for (int i = 0; i < reelManager.Length; i++)
                {
                    noBonusSymbol = false;
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        slotIcon.HighLightWinAndSpecialSymbol();

                        if (noFreeSpinSymbol)
                        {
                            if (slotIcon.Icon == 24
                                || slotIcon.Icon == 1)
                            {
                                slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);

                                LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                                {
                                    LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                                    {
                                        // The animation name is built from the icon id, so icon 24
                                        // plays "24-Animate".
                                        slotIcon.GetSpriteAnimator().Play(slotIcon.Icon + "-Animate");
                                        LeanTween.delayedCall(slotIcon.gameObject, 2.0f, () =>
                                         {
                                             LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1.0f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                         });
                                    });

                                });

                                noBonusSymbol = true;
                            }
                        }

                    }
                    // Carries this reel's result forward. Once a reel has no free-spin icon, later
                    // reels are no longer animated.
                    noFreeSpinSymbol = noBonusSymbol;
                }
            }
        }

        /// <summary>
        /// Stores the chosen side as choice + 5, so choice 0 gives 5 and puts 196 + 5 = 201 into
        /// each reel's first free-spin pool slot. It then sets the free-spin counters to 1 of 6.
        /// After 3 s it hides the selection, plays the transition sound and presses the free-spin
        /// button to start the spins.
        /// </summary>
        private void PlayerSideChoose(int choice)
        {
            freeSpinType = choice + 5;

            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i].randomFSIconPool[0] = 196 + freeSpinType;
            }

            slotdata.freeSpinCurrentCount = 1;
            slotdata.freeSpinTotalCount = 6;

            CommonFunction.DelayCall(this, 3.0f, () =>
            {
                Debug.Log("<color=orange> Player Choice </color>" + choice);
                freeSpinSelection.OnSelectUI(false);
                audioMixerManager.PlaySfx(freespinTransitionSfx, null, false);
                PopUpManagerV1.GetInstance().PressFreeSpinButton();
            });
        }
        /// <summary>
        /// Stops any running sound effect, raises the enter-feature pop-up event with 1 and starts
        /// the free-spin pop-up.
        /// </summary>
        void ShowFreePopUp()
        {
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

        /// <summary>
        /// Reads FreeType from the login result and writes 196 + FreeType into every reel's first
        /// free-spin pool slot. A FreeType of 0 gives 196 and leaves EnterFreeSpinEffect showing
        /// the side selection.
        /// </summary>
        private void ProcessFreeSpinData(string rawJsonData)
        {
            freeSpinType = 0;
            JSONNode jSonNode = JSON.Parse(rawJsonData);
            freeSpinType = jSonNode["FreeType"].AsInt;

            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i].randomFSIconPool[0] = 196 + freeSpinType;
            }

            Debug.Log("<color=blue> Free Spin Type : </color>" + freeSpinType);
        }
    }
}
