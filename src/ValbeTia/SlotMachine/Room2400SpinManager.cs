/*
 * Drives one slot room's spin cycle on top of ReelSpinManagerV2. After a spin request,
 * PreparingReelStop runs StopReelAnimation to stop the reels left to right, with optional climax
 * effects. OnReelStopped then waits for the last reel and starts ResultPresentation, which plays
 * the jackpot, colossal-symbol, big-win and win-line presentations. The coroutine handles
 * stopReelCo, onReelStoppedCo, coResultPresentation and completeActionCO are kept so a new spin or
 * an instant stop can cancel the previous chain. A big win on a plain spin leaves the win lines to
 * OnBigWinFinish, which runs when the big-win event reports the popup hidden. Free spins go
 * through EnterFreeSpinEffect and a chooser that sets freeSpinType, which FreeSpinRequestData
 * later sends and which login data can preset so the chooser is skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;


namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Overrides the base timing hooks ReelWaitTime, DeductQuickSpinReelWaitTime, FreeSpinTimeDelay
    /// and BigWinRatio with this room's own values, so tuning those fields changes pacing without
    /// changing the flow.
    /// </summary>
    public class Room2400SpinManager : ReelSpinManagerV2
    {
        #region Override Variables or flag
        /// <summary>
        /// Found once in Start by searching the scene; UpdateQuickSpinState skips it when no
        /// instance was found.
        /// </summary>
        private Controller.Room2400PlayController playController;
        /// <summary>
        /// Also found in Start; EnterFreeSpinMode calls it without a null check, so the scene must
        /// contain one.
        /// </summary>
        private Sound.Room2400AudioManager audioManager;

        /// <summary>
        /// Must be assigned in the inspector: OnEnable subscribes to its ChooseSide event, and
        /// EnterFreeSpinEffect opens it when freeSpinType is 0.
        /// </summary>
        [SerializeField] private Room2400FsChooseUI chooseChar;
        /// <summary>
        /// Handle of the delayed win-line step started by OnBigWinFinish, kept so GetSpinInfo can
        /// stop it before a new spin.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// Handle of the OnReelStopped coroutine, kept so PrepareInstantStop can cancel it.
        /// </summary>
        private Coroutine onReelStoppedCo;
        /// <summary>
        /// Returned as-is by DelayForEnableSpinButton; Start resets it to 0.
        /// </summary>
        private float delayEnableSpinTime = 0f;
        /// <summary>
        /// Returned by BigWinRatio in place of the base value.
        /// </summary>
        private int room2400BigWinRatio = 10;

        [Space(10)]
        public AudioClip alertSfx;
        /// <summary>
        /// 0 means no free spin variant has been chosen yet. PlayerSideChoose or login data sets
        /// it, FreeSpinRequestData sends it as FreeType, and ExitFreeSpinMode clears it.
        /// </summary>
        private int freeSpinType = 0;
        /// <summary>
        /// Seconds the winning-icon animation runs before StopIconAnimate and the win-line sequence
        /// start, in both ResultPresentation and OnBigWinFinish.
        /// </summary>
        private float symbolAnimationTime = 3.2f; //animation Time

        /// <summary>
        /// Per-reel delay before each reel stops. Quick spin subtracts deductReelWaitTime, so with
        /// the defaults a reel waits 0.3 s normally and 0.2 s in quick spin.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        /// <summary>
        /// Returned by GetWaitTimeIfQuickSpin and waited in PreparingReelStop before the first reel
        /// stops, whether or not quick spin is on.
        /// </summary>
        public float getQuickSpinWaitTime = 0.2f;

        /// <summary>
        /// Kept as the enumerator itself because StopCoroutine must receive the same instance that
        /// was passed to StartCoroutine.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Plays the large merged symbol across several columns; used by CheckAndPlayColossalSymbol
        /// and by the free spin entry effect.
        /// </summary>
        public Room2400MegaSymbol megaSymbol;
        #endregion

        /// <summary>
        /// ResultPresentation takes the jackpot path only when something has subscribed.
        /// Subscribers receive the jackpot type, the amount and a callback that resumes the normal
        /// finish flow.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2400;
        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0f;

            playController = GameObject.FindObjectOfType<Room2400PlayController>();
            audioManager = GameObject.FindObjectOfType<Room2400AudioManager>();

            // Quick spin always starts off here, and the settings toggle is synced to match;
            // GetWaitTimeIfQuickSpin may force it back on later.
            IsQuickSpin = false;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        private void OnEnable()
        {
            // Each subscription here is mirrored in OnDisable, so a disabled manager gets no
            // chooser or big-win callbacks.
            chooseChar.ChooseSide += PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        private void OnDisable()
        {
            chooseChar.ChooseSide -= PlayerSideChoose;
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        /// <summary>
        /// Runs on every big-win event, but only isShow false (popup closed) does anything. In
        /// normal play with a win, it redraws the wins and, after symbolAnimationTime, starts the
        /// win lines that ResultPresentation skipped for the big win. In free spin mode it only
        /// redraws and dims.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

                // The outer 0.1 s step is not stored; only the inner step is kept in
                // completeActionCO.
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    // While inBigWin is set, this sfx is skipped and DimNotWinningIcon returns at
                    // once.
                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }

                    DimNotWinningIcon();
                    //show winning icon animation after the symbol animation time
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }));
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();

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
        /// <summary>
        /// Scans every visible cell and plays each of two sfx at most once per call, however many
        /// matching icons exist. A winning icon code 201 triggers HighPay1AnimationSfx and a
        /// winning icon code 1 triggers the wild sfx; cells without isWinningSymbol are ignored.
        /// </summary>
        private void PlayHighSymbolSfx()
        {
            bool playHighPay = false;
            bool playWild = false;
            for (int j = 0; j < slotReelsObject.Length; j++)
            {
                for (int k = 0; k < currentSlotMachine.Rows(); k++)
                {
                    ReelManager reelManager = slotReelsObject[j].GetComponent<ReelManager>();
                    SlotIconManager slotIconManagerOnRow = reelManager.GetSlotIconManagerOnRow(k);

                    if (!playHighPay)
                    {
                        if (slotIconManagerOnRow.Icon == 201 && slotIconManagerOnRow.isWinningSymbol)
                        {
                            playHighPay = true;
                        }
                    }

                    if (!playWild)
                    {
                        if (slotIconManagerOnRow.Icon == 1 && slotIconManagerOnRow.isWinningSymbol)
                        {
                            playWild = true;
                        }
                    }
                }
            }

            if (playHighPay)
            {
                playHighPay = false;
                audioMixerManager.HighPay1AnimationSfx();
            }

            if (playWild)
            {
                playWild = false;
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Picks one of three paths: jackpot, coin win or no win. The jackpot path finishes through
        /// the event callback, and the others call OnFinishPlayWinLineAnimation directly or as the
        /// win-line callback. The exception is a big win on a plain Spin, where nothing here
        /// finishes the round and the win lines are left to OnBigWinFinish.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            // A jackpot skips the coin-win presentation below entirely.
            if (OnTriggerJackpotEventRoom2400 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // Waits for any colossal symbol (its animation time plus the 1.5 s show delay)
                // plus REEL_WAIT_TIME. With no colossal symbol, only REEL_WAIT_TIME passes.
                yield return new WaitForSeconds(CheckAndPlayColossalSymbol(1.5f) + REEL_WAIT_TIME);

                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    // Set before the alert, so the symbol sfx and the dimming further down are
                    // skipped for this big win.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx, null, false);
                    yield return new WaitForSeconds(1.0f);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    // The coin counter starts 2.5 s late for a five-of-a-kind win and at once
                    // otherwise; big wins do not start it here.
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0.0f));
                }

                // Time the line manager needs for its five-of-a-kind display. 0 means none;
                // otherwise the flow waits that long plus 0.5 s.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();

                if (waitTime > 0)
                    yield return new WaitForSeconds(waitTime + 0.5f);

                if (currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();

                ShowAllWins();

                if (!inBigWin)
                {
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();


                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    // slotdata.totalWin is filled in before DoBigWinEvent and ShowBigWin are
                    // called.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Only a plain Spin with no respin pending and no auto spin plays the timed
                // win-line step. Respins, auto spins and other spin types go straight to
                // OnFinishPlayWinLineAnimation.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == 0 && slotdata.freeSpinTotalCount == 0)
                    {
                        // The spin button comes back early only in mode 0 when no free spins have
                        // been granted.
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    //show winning icon animation after the symbol animation time
                    yield return new WaitForSeconds(symbolAnimationTime);
                    // For a big win the wait above still runs, but the win lines are left to
                    // OnBigWinFinish after the popup closes.
                    if (!isItBigWin)
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }

                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Runs two independent timers. After 1 s, every cell whose icon code begins with the digit
        /// 5 (5, 50 or 500 all match) is pulled forward, scaled up and animated with its jackpot
        /// frame. After 5.5 s, the static jackpot event is raised with OnFinishPlayWinLineAnimation
        /// as the completion callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(this.gameObject, 1f, () =>
            {
                DimNotWinningIcon();
                for (int j = 0; j < slotReelsObject.Length; j++)
                {
                    for (int k = 0; k < currentSlotMachine.Rows(); k++)
                    {
                        ReelManager reelManager = slotReelsObject[j].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(k);
                        int currentIcon = slotIcon.Icon;

                        // The check works on the decimal text of the code, so it is a prefix test
                        // rather than a numeric range.
                        if (currentIcon.ToString().StartsWith("5"))
                        {
                            if (slotIcon != null)
                            {
                                // Moves the icon to z -0.8, the same depth HighLightFreeSpinSymbol
                                // uses for its highlighted icons.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            // The sfx plays once per matching cell, so several jackpot icons start
                            // the sound several times.
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);

                            // The icon scales to 1.2 over 0.5 s, then plays its animation and
                            // shows the frame; 2.5 s after that it scales back to 1.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    slotIcon.transform.Find("JackpotFrame").gameObject.SetActive(true);
                                }

                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () => { if (slotIcon != null) LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic); });
                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, () => { slotIcon.transform.Find("JackpotFrame").gameObject.SetActive(true); });
                            });
                        }
                    }
                }

            });

            // 5.5 s covers the 1 s start, the 0.5 s scale-up and the 2.5 s hold plus the 0.5 s
            // scale-back, which end at 4.5 s, before the jackpot handler takes over.
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom2400(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Stops the icon animation on every cell, winning or not.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int j = 0; j < slotReelsObject.Length; j++)
            {
                for (int k = 0; k < currentSlotMachine.Rows(); k++)
                {
                    ReelManager reelManager = slotReelsObject[j].GetComponent<ReelManager>();
                    SlotIconManager slotIconManagerOnRow = reelManager.GetSlotIconManagerOnRow(k);
                    slotIconManagerOnRow.StopAnimateIcon();
                }
            }
        }

        /// <summary>
        /// Called whenever IsQuickSpin is forced on, to keep the settings toggle and the play
        /// buttons in step with it.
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
            return room2400BigWinRatio;
        }

        /// <summary>
        /// Returns the symbol code shared by every row of the reel's queued result, or -1 when any
        /// row differs or has a code below 200. Codes above 800000 have 800000 removed first, so
        /// 800305 and 305 compare equal. Example: rows 305, 800305, 305 give 305, while rows 305,
        /// 1, 305 return -1 at row 1.
        /// </summary>
        private int ValidateReelForColossal(ReelManager targetReel)
        {
            int currentSymbol = -1;

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int queuedResult = targetReel.GetQueuedIconResult(i) > 800000 ? targetReel.GetQueuedIconResult(i) - 800000 : targetReel.GetQueuedIconResult(i);
                if (queuedResult < 200) //do not include wild and scatter icon
                {
                    return -1;
                }
                else
                {
                    if (currentSymbol == -1)
                    {
                        currentSymbol = queuedResult;
                    }
                    else if (currentSymbol != queuedResult)
                    {
                        return -1;
                    }
                }
            }

            return currentSymbol;
        }

        /// <summary>
        /// Finds a colossal symbol spanning three or more adjacent reels around the middle reel,
        /// schedules it after showDelay and returns how long the caller should wait. The middle
        /// reel (index 2) must be a full column of one symbol, and the win must be at least three
        /// of a kind. Matching columns are then counted outward, stopping at the first mismatch. It
        /// reads indices 0 to 4, so it expects five columns.
        /// </summary>
        private float CheckAndPlayColossalSymbol(float showDelay)
        {
            int[] symbolCode = new int[currentSlotMachine.Cols()];
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                symbolCode[i] = ValidateReelForColossal(slotReelsObject[i].GetComponent<ReelManager>());
            }

            if (symbolCode[2] == -1)
            {
                return 0;
            }
            else
            {
                if (slotdata.totalWinOfAKind < 3)
                    return 0;
            }

            // Example: codes [-1, 305, 305, 305, 305] give leftSymbolCount 1 (column 0 differs),
            // rightSymbolCount 2, startingIndex 1 and totalSymbolCol 4.
            int leftSymbolCount = symbolCode[1] == symbolCode[2] ? (symbolCode[0] == symbolCode[2] ? 2 : 1) : 0;
            int rightSymbolCount = symbolCode[3] == symbolCode[2] ? (symbolCode[4] == symbolCode[2] ? 2 : 1) : 0;

            int startingIndex = 2 - leftSymbolCount;
            int totalSymbolCol = 1 + leftSymbolCount + rightSymbolCount;

            // Just the middle column, or the middle plus one neighbour, never forms a colossal
            // symbol, even when the win qualifies.
            if (totalSymbolCol < 3) 
            {
                return 0;
            }

            // Pattern index: width 3 gives 3 + startingIndex (3, 4 or 5 for starts 0, 1, 2), width
            // 4 gives 1 + startingIndex (1 or 2), and width 5 gives 0. For the example above, 1 +
            // 1 selects pattern 2.
            CommonFunction.DelayCall(this, showDelay, () => { megaSymbol.PlayColossalSymbol(symbolCode[2], (Room2400MegaSymbol.MegaSymbolPattern)((totalSymbolCol == 3 ? 3 : 5 - totalSymbolCol) + startingIndex)); });
            // The returned wait counts from now, so it includes showDelay ahead of the animation.
            return megaSymbol.GetTotalAnimationTion(symbolCode[2]) + showDelay;
        }

        /// <summary>
        /// Returns 0, so an instant stop adds no extra reel delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            //Prevent Climax effect when instant stop
            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
            if (currentSlotMachine is ICustomEffect)
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

            return 0;
        }

        public override void ResetDisplay()
        {
            // Only starts the coroutine; the clearing happens over later frames.
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// freeSpinType goes back to 0 before the base exit, so the next free spin entry opens the
        /// chooser again. The coin text, free spin button and win music are also reset to normal
        /// play.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            WinBgmGameAudioManager.ChangeWinBgmWith(audioMixerManager, audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }

        #region Spin Flow V2
        /// <summary>
        /// Waits the quick-spin delay (which may also force quick spin on), runs StopReelAnimation
        /// to the end, then starts OnReelStopped. Both coroutines are stored so PrepareInstantStop
        /// can cut in at either stage.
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
        /// Stops this class's stop-sequence coroutines and the selected-icon coroutine before the
        /// base instant stop, so the delayed per-reel stops cannot act after the base has handled
        /// the stop.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }

            if (coProcessSlotSelectedIcon != null)
                StopCoroutine(coProcessSlotSelectedIcon);

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops the reels one by one from left to right. Quick spin is read once at the start, so
        /// toggling it mid-sequence does not change the timing. Bonus, free spin and jackpot counts
        /// are rebuilt from zero as each reel is reached. After every reel but the last, they
        /// decide whether the next reel gets a climax effect, which adds wait time and sound.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool quickSpin = IsQuickSpin;

            int quickPlayIndex = 0;
            bool canDoReelClimaxEffect = false;
            bool climaxSoundPlayed = false;
            float timestampElapsed = 0;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                // A locked reel is skipped with no wait and no stop call. If it is the last
                // column, inSpinning is cleared here because the loop reaches no stop for it.
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                    continue;
                }

                float reelWaitTime = ReelWaitTime() - (quickSpin ? DeductQuickSpinReelWaitTime() : 0);
                // The counts include this reel before it stops, and the climax check at the end of
                // this iteration uses them with index i to decide about reel i + 1.
                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                //Check requirement before doing reel climax
                if (canDoReelClimaxEffect && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                {
                    Debug.Log("<color>Help me climax!!!</color> slot: " + i);
                    // Time spent waiting on the still-spinning previous reel is added to
                    // timestampElapsed and subtracted from this reel's wait. timestampElapsed is
                    // not reset inside the loop, so it accumulates across reels and is waited once
                    // more after the loop. i - 1 is in range because the climax flag starts false
                    // and is set only after a reel has stopped.
                    while (canDoReelClimaxEffect && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                    {
                        timestampElapsed += Time.deltaTime;
                        yield return new WaitForEndOfFrame();
                    }
                }

                // The previous climax sound is faded over 0.2 s through SoundManager when no
                // AudioManager is available, and stopped through GameAudioManager otherwise.
                if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                {
                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }
                    // The climax effect lengthens this reel's wait by whatever
                    // PlayReelClimaxEffect returns.
                    reelWaitTime += PlayReelClimaxEffect(quickPlayIndex, i);
                    // Cycles through the climax sequences, so with three sequences consecutive
                    // climaxes use 0, 1, 2, 0. The count comes from audioMixerManager when present
                    // and from SoundBox otherwise.
                    quickPlayIndex = (quickPlayIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                }
                // The wait is reduced by the time already spent waiting on the previous reel.
                yield return new WaitForSeconds(reelWaitTime - timestampElapsed);

                climaxSoundPlayed = false;
                // Only the last column passes climaxSoundPlayed true to StopReelSpinning. Before
                // that, the spin loop fades over 0.1 s in quick spin or over 30% of its clip
                // otherwise; for a 2 s clip that is 0.6 s.
                if (i == currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                    {
                        float delayForStopTime = quickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f;
                        SoundManager.CrossOut(delayForStopTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                    }
                    climaxSoundPlayed = true;
                }

                StopReelSpinning(i, climaxSoundPlayed, true);
                OnThisReelStop(slotReelsObject[i], i);

                FireFirstReelStopEvent(i);

                // The assignment sits inside the Debug.Log argument, so deleting this log line
                // would also delete the climax decision for the next reel.
                if (i != currentSlotMachine.LastCol())
                    Debug.Log("canDoReelClimaxEffect: " + (canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)));
            }
            yield return new WaitForSeconds(timestampElapsed);

            //set back to normal.

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            // Once all reels have stopped, the custom climax is reset and any climax sound still
            // playing is faded or stopped, the same way as between reels.
            if (currentSlotMachine is ICustomEffect)
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();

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
        /// Clears the previous totals and the free spin coin display, then holds until inSpinning
        /// is false. In mode 0 with no jackpot and no auto spin, it is cleared right here;
        /// otherwise the loop waits for another part of the flow to clear it. It then waits for the
        /// last reel to finish spinning before disabling buttons and starting ResultPresentation,
        /// whose handle is kept so the next spin request can stop it.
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

            while (inSpinning) //Check jackpot trigger when spin
            {
                // Yielding a plain value that is not a yield instruction resumes on the next
                // frame.
                yield return true;
            }

            DispatchUpdateDisplayEvent();

            while (slotReelsObject[slotReelsObject.Length - 1].GetComponent<ReelManagerV3>().isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // The condition includes a remainingFreeSpin of 0, so the stop button is disabled on
            // the last free spin too.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before the base request, cancels everything still running from the last spin's
        /// presentation: the win-line sfx, the delayed win-line step, the win-line coroutine and
        /// the result presentation. GetWaitTimeIfQuickSpin is called only for its side effect of
        /// forcing quick spin, and its return value is discarded.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
            yield break;
        }

        /// <summary>
        /// Does the same cancellation for free spin requests and also hides the free spin button
        /// before the base request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
            yield break;
        }

        /// <summary>
        /// Forces quick spin on when the parsed GameId is at least 400 and auto spin is available
        /// (for example GameId "450" during auto spin), or whenever currentMode is 1. It never
        /// turns quick spin off and always returns getQuickSpinWaitTime. int.Parse throws if GameId
        /// is not a plain integer.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == 1)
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
        #endregion
        /// <summary>
        /// Does nothing during a big win. Otherwise each cell is highlighted by its own rules, and
        /// winning cells get a row-dependent z of -0.3 for row 0, -0.25 for row 1 and -0.2 for row
        /// 2, so winning icons in one column never share a depth.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
                return;

            for (int j = 0; j < slotReelsObject.Length; j++)
            {
                for (int k = 0; k < currentSlotMachine.Rows(); k++)
                {
                    ReelManager reelManager = slotReelsObject[j].GetComponent<ReelManager>();
                    SlotIconManager slotIconManagerOnRow = reelManager.GetSlotIconManagerOnRow(k);
                    slotIconManagerOnRow.HighLightWinAndSpecialSymbol();

                    if (slotIconManagerOnRow.isWinningSymbol)
                    {
                        slotIconManagerOnRow.transform.localPosition = new Vector3(slotIconManagerOnRow.transform.localPosition.x, slotIconManagerOnRow.transform.localPosition.y, -0.3f + (k * 0.05f));
                    }
                }
            }

        }
        #region FreeSpin

        /// <summary>
        /// Seconds EnterFreeSpinEffect waits after starting the free spin colossal symbol before
        /// hiding the play controller.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Resets every cell's animation and highlight. Cells with icon code 2 move to z -0.8 and,
        /// after 0.5 s, scale to 1.2 over 0.5 s, then return to 1 about 2.5 s later.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int j = 0; j < slotReelsObject.Length; j++)
            {
                for (int k = 0; k < currentSlotMachine.Rows(); k++)
                {
                    ReelManager reelManager = slotReelsObject[j].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(k);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);

                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () => { if (slotIcon != null) LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic); });
                            });
                        });
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Checked after each reel but the last, with currentReelIndex + 1 as the number of reels
        /// stopped so far. Jackpot icons are tested against pattern R5_123, and free spin icons
        /// after integer division by 4 (9 icons become 2) against R5_234. Either test passing turns
        /// on the climax for the next reel.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123, false))
                return true;
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon / 4, 3, ReelPattern.R5_234, false))
                return true;

            return false;
        }

        /// <summary>
        /// FreeType carries the player's chosen variant in the request, or 0 if none was made.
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
        /// Free spin data is parsed first, so freeSpinType already holds the login value while the
        /// base method runs.
        /// </summary>
        public override void ProcessLoginLastResult(string rawJsonData)
        {
            ProcessFreeSpinData(rawJsonData);
            base.ProcessLoginLastResult(rawJsonData);
        }

        public override void EnterFreeSpinMode()
        {
            // Stops this room's sfx before the base enters free spin mode.
            audioManager.StopAudioSourceSFX();
            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Disables input, plays the free spin sfx 0.5 s later, and 2 s after that starts a
        /// colossal icon 2 in the _4x3_Mid pattern. It then waits FreeSpinTimeDelay (4 s) before
        /// hiding the play controller and stopping auto spin, about 6.5 s in all. freeSpinType 0
        /// opens the chooser, whose ChooseSide event leads to PlayerSideChoose; any other value,
        /// such as one restored at login, shows the free spin popup directly.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);
            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            yield return new WaitForSeconds(0.5f);
            PlayFreeSpinWinSFX();
            yield return new WaitForSeconds(2f);
            megaSymbol.PlayColossalSymbol(2, Room2400MegaSymbol.MegaSymbolPattern._4x3_Mid);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            // Set before the chooser opens, so OnBigWinFinish already takes its free spin branch.
            enterFreeSpinMode = true;

            if (freeSpinType == 0)
            {
                chooseChar.OnSelectUI(true);
            }
            else
            {
                audioMixerManager.StopAudioSourceSFX();
                ShowFreePopUp();
                Debug.Log("freespin is active!");
            }
        }

        /// <summary>
        /// Stores the choice as freeSpinType and sets the spin count: 5 gives 5 spins, 6 gives 6, 7
        /// gives 8 and 8 gives 10. Any other value keeps the previous total but is still stored as
        /// freeSpinType. The current count restarts at 1 either way.
        /// </summary>
        private void PlayerSideChoose(int choice)
        {
            Debug.Log("<color=orange> Player Choice </color>" + choice);
            chooseChar.OnSelectUI(false); //disable the canvas
            freeSpinType = choice;

            slotdata.freeSpinCurrentCount = 1;
            switch(choice)
            {
                case 5:
                    slotdata.freeSpinTotalCount = 5;
                    break;
                case 6:
                    slotdata.freeSpinTotalCount = 6;
                    break;
                case 7:
                    slotdata.freeSpinTotalCount = 8;
                    break;
                case 8:
                    slotdata.freeSpinTotalCount = 10; //make free spin full 10 times at right side
                    break;
                default:
                    break;
            }
            //Allow play freespin after transitioning to normal spin mode when press button earlier
            PopUpManagerV1.GetInstance().PressFreeSpinButton();
        }

        private void ShowFreePopUp()
        {
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
        }

        /// <summary>
        /// Only FreeType is read from the login payload; the base handler processes the same raw
        /// text afterwards.
        /// </summary>
        private void ProcessFreeSpinData(string rawJsonData)
        {
            //init
            freeSpinType = 0;

            //get value
            SimpleJSON.JSONNode jsonObject = SimpleJSON.JSON.Parse(rawJsonData);

            freeSpinType = jsonObject["FreeType"].AsInt;
            
            Debug.Log("<color=blue> Free Spin Type : </color>" + freeSpinType);
        }

        /// <summary>
        /// Returns the current variant, which is 0 until a choice or a login value sets it.
        /// </summary>
        public int GetFreeSpinType()
        {
            return freeSpinType;
        }
    }
}
