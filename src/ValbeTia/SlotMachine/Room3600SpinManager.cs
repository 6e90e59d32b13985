/*
 * Drives the spin cycle of one slot machine room on top of ReelSpinManagerV2. It stops the reels
 * one by one with optional climax effects, waits for them to settle, then presents the result as a
 * jackpot sequence, a big win or ordinary win lines. Server spin data is first scanned for scatter
 * wins, and the fields it fills later decide scatter animation and highlighting. During free spins
 * any reel showing symbol 61 is locked and remembered, so the next result presentation animates it
 * first, and every lock is cleared when free spin mode ends. Several coroutines are kept in fields
 * so a new spin or an instant stop can cancel the stopping, result and win-line phases of the
 * previous spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room3600SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Holds the enumerator started by PreparingReelStop, so PrepareInstantStop can cancel the
        /// staggered reel stop partway through.
        /// </summary>
        protected IEnumerator stopReelCo;

        /// <summary>
        /// Static, so subscribers are shared across instances. ResultPresentation takes the jackpot
        /// path only when at least one handler is attached. DoJackpotTriggerEvent invokes it with
        /// the jackpot type, the amount and a finish callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3600;

        public AudioClip freespinTransitionSfx;
        public AudioClip alertSfx;
        [Space(10)]
        public EasyFontTextMesh totalWinTxt;
        public GameObject[] StickyWildAnimation;

        /// <summary>
        /// Handles kept so that a new spin or an instant stop can cancel the delayed win-line start
        /// and the post-stop result coroutine.
        /// </summary>
        private Coroutine completeActionCO, onReelStoppedCo;
        /// <summary>
        /// Set to 0 and returned by DelayForEnableSpinButton, so the spin button comes back without
        /// an extra delay.
        /// </summary>
        private float delayEnableSpinTime = 0f;
        /// <summary>
        /// freeSpinType is sent as FreeType in every free spin request and is reset to 0 when free
        /// spin mode ends.
        /// </summary>
        private int totalWinLeanTweenId, freeSpinType = 0;

        private Room3300PlayController playController;
        /// <summary>
        /// Runs parallel to slotReelsObject: entry i is the ReelManagerV3 of reel i, filled in
        /// Start.
        /// </summary>
        private ReelManagerV3[] reelManager;

        /// <summary>
        /// These three are filled from the last WinningScatter entry of each server result and
        /// cleared by ResetSpinStatus. sCoinWin above 0 turns on scatter animation and
        /// full-brightness symbol 2 icons.
        /// </summary>
        protected int scatterSymbol = 0;
        protected int numberOfScatterSymbolsInLine = 0;
        protected int sCoinWin = 0;

        private int room2700BigWinRatio = 10;   // set room2700 big win utils.ratio = 10x
        public float expandRespinWaitTime = 6f;
        /// <summary>
        /// With the defaults each reel waits 0.3 s after the previous reel stops, or 0.2 s in quick
        /// spin (0.3 minus 0.1). getQuickSpinWaitTime is the pause before stopping begins.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Pause after the big win alert sound, before the five-of-a-kind check and the big win
        /// popup.
        /// </summary>
        public float bigWinHoldTime = 1.5f;
        public float bonusTransitionWaitTime = 3.5f;
        /// <summary>
        /// Base delay before a retrigger banner hides. ShowExtraFreeSpin adds 0.5 s to it when the
        /// win is not big.
        /// </summary>
        public float freespinRetriggerDelayTime = 1f;

        /// <summary>
        /// How long win symbols animate before the win-line loop or the finish step runs.
        /// </summary>
        private float symbolAnimationTime = 2f;

        /// <summary>
        /// Index of a reel locked this spin because it showed 61 in free spins, or -1 when there is
        /// none. It is set in ReelSpinCompleteAction and reset after ResultPresentation animates
        /// that reel.
        /// </summary>
        private int hasWildReel = -1;

        protected override void Start()
        {
            base.Start();

            delayEnableSpinTime = 0f;


            // Stays null if the scene has no such controller; UpdateQuickSpinState checks for
            // that.
            playController = FindObjectOfType<Room3300PlayController>();


            // Reset quick spin flags.
            IsQuickSpin = false;

            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            // Every slot reel object must carry a ReelManagerV3. A missing one leaves a null
            // entry, which the per-reel loops later dereference.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Subscribes to static events. OnDisable removes the same handlers so a disabled or
        /// destroyed manager is not called back.
        /// </summary>
        void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Acts only when isShow is false. It then replays the win presentation that
        /// ResultPresentation skipped while inBigWin was set. Outside free spin entry it also shows
        /// the spin button and, after symbolAnimationTime (2 s), either loops win lines when no
        /// free spins are awarded or finishes straight away. When entering free spins it only shows
        /// wins and dims the rest.
        /// </summary>
        void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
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

                    // Stored in completeActionCO so GetSpinInfo and GetFreeSpinInfo can cancel the
                    // pending win-line start if the player spins again within the 2 s.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));

                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }

            if (!isShow && enterFreeSpinMode)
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

        /// <summary>
        /// Plays the wild symbol sound once when at least one winning icon has value 1, however
        /// many such icons there are.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            bool hasPlaySfx = false;

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager siManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!hasPlaySfx && siManager.Icon == 1 && siManager.isWinningSymbol)
                    {
                        hasPlaySfx = true;
                    }
                }
            }

            if (hasPlaySfx)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Left empty, so no bonus icon animation runs for this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Presents one spin's outcome in order: first the pending wild reel animation, then
        /// special events, then one of the jackpot, win or no-win paths. The no-win path and most
        /// win paths call OnFinishPlayWinLineAnimation here. Jackpots pass that step to the event
        /// handlers, and big wins on manual spins leave it to OnBigWinFinish.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Animates the wild reel locked by ReelSpinCompleteAction row by row with a symbol
            // sound. The 2 s wait lets this play before any wins are shown.
            if (hasWildReel >= 0)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    GameAudioManager.GetInstance<Room3600AudioManager>().PlaySymbolSfx(4);
                    (reelManager[hasWildReel].GetSymbol(j) as Slot3600SymbolManager).AnimateIconWithoutFrame();
                }
                yield return new WaitForSeconds(2);
                hasWildReel = -1;
            }

            SpecialEventChecking(spinType);

            // The jackpot path needs a subscriber, a jackpot type other than -1 and a positive
            // amount. Otherwise a positive totalCoinsWin takes the win path.
            if (OnTriggerJackpotEventRoom3600 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                
                if (isItBigWin)
                {
                    // While inBigWin is set, ShowAllWins, the high symbol sound and dimming are
                    // skipped here; OnBigWinFinish does them after the popup.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    // A five-of-a-kind win uses a 2.5 s coin count-up, and other wins use the
                    // default duration.
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop());
                }

                // CheckFiveOfAKind returns how long its presentation lasts. A positive value is
                // waited on plus 0.5 s, so 3 s becomes 3.5 s.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).FiveOfAKindSfx();
                }

                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2)
                {
                    (currentSlotMachine as ICustomAudioV2).GeneralWinSfx();
                }

                if (!inBigWin)
                {
                    ShowAllWins();

                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Only a manual spin with no respin left and no auto spin waits for the win-line
                // loop. Free spins, respins and auto spins finish at once, so the next spin is not
                // held up.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button returns early only in base mode with no free spins awarded.
                    if (currentMode == Room3600MachineMode.BASE && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);

                    // Big wins skip this because OnBigWinFinish starts the loop after the popup.
                    // Pending free spins or bonus skip the loop so the feature can start.
                    if (!isItBigWin)
                    {
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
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
        /// Serializes free spin follow-up through inChecking: a second caller waits frame by frame
        /// until the first one finishes.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking)
            {
                yield return true;
            }

            inChecking = true;            

            // On a retrigger the banner shows "+ N" and the background fades to half alpha over 1
            // s. The coroutine then exits with inChecking still true. ShowExtraFreeSpin's delayed
            // call prepares the next spin, and ContinueNextFreeSpin clears the flag.
            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();

                inChecking = true;

                SM_TopUIBarManager.Instance.HideAllPopUp();

                // Update the amount of free spin now to make sure we don't have some side effect if the player spam the spin button.
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }

                ShowExtraFreeSpin();

                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), .5f, 1f);
                }
                yield break;
            }
            else if (remainingFreeSpin >= 0)
            { // Check more winning in the free spin mode.

                // Pauses for resultWaitWin after a winning free spin and for resultWaitNormal
                // after a losing one, then prepares the next spin.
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
        /// Announces the count after this spin (FreeSpinRemains - 1). Any nonzero
        /// remainingFreeSpin, including a negative one, requests another free spin. Zero leaves
        /// free spin mode, restores the spin button, shows the end popup and re-enables input.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            // This situation only apply for Blackjack so far.
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            { // We check freespin counter at END of each spin not before spinning start.

                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;

                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);

                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        /// <summary>
        /// Shows the free spin button only in FREESPIN mode, with free spins awarded and no
        /// retrigger banner pending.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == Room3600MachineMode.FREESPIN && addFreeSpins == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            
            // Hides the banner and prepares the next free spin after freespinRetriggerDelayTime,
            // plus 0.5 s unless the win is big. With the default of 1 s that gives 1.5 s.
            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0 : 0.5f), () =>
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
        /// Starting 1 s in, each visible icon whose value starts with "5" in decimal (5, 51 or 500
        /// alike) is moved to z -0.8 and scaled to 1.2. It then plays "5-Animate" and scales back
        /// 2.5 s later, so the tweens end about 4.5 s in. The handlers are invoked at 5.5 s without
        /// a null check, which relies on ResultPresentation having checked for a subscriber.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(gameObject, 1, delegate
            {
                DimNotWinningIcon();

                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                        int iconIndex = slotIcon.Icon;
                        bool isValidNumber = iconIndex.ToString().StartsWith("5");

                        if (isValidNumber)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }

                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(delegate
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, delegate
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                                LeanTween.delayedCall(slotIcon.gameObject, 3.5f, delegate
                                {

                                });
                            }
                            );
                        }
                    }
                }

            });

            LeanTween.delayedCall(gameObject, 5.5f, delegate
            {
                OnTriggerJackpotEventRoom3600.Invoke(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Returns every icon to its original position, stops its animation and hides its WinFrame
        /// child. reelsLineManager must be a Room3500LineManager, or the cast yields null and
        /// ClearLine throws.
        /// </summary>
        void StopIconAnimate()
        {
            (reelsLineManager as Room3500LineManager).ClearLine();

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager siManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    siManager.StopAnimateIcon();
                    siManager.transform.localPosition = siManager.OriginalPosition;

                    Transform winFrame = siManager.transform.Find("WinFrame");

                    if (winFrame != null)
                    {
                        winFrame.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the settings toggle and the play controller buttons in step with IsQuickSpin after
        /// it is forced on.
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
        /// Returns the queued result shared by every row of the reel, after subtracting 800000 from
        /// values above it. It returns -1 if any row is below 200 or the rows differ. For example,
        /// 800205, 205, 205 gives 205; 205, 206, 205 gives -1; a 150 in any row gives -1.
        /// </summary>
        int ValidateReelForColossal(ReelManager targetReel)
        {
            int checkNumber = -1;

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int checkResult = targetReel.GetQueuedIconResult(i) > 800000 ? targetReel.GetQueuedIconResult(i) - 800000 : targetReel.GetQueuedIconResult(i);
                if (checkResult < 200)
                {
                    // Not trigger colossal
                    return -1;
                }

                if (checkNumber == -1)
                {
                    checkNumber = checkResult;
                }
                else if (checkNumber != checkResult)
                {
                    return -1;
                }
            }

            return checkNumber;
        }

        /// <summary>
        /// Clears the first reel's stats and any custom climax state, and returns 0 so an instant
        /// stop adds no wait.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).ResetCustomReelClimax();
            }

            return 0;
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
        /// Clears totals and unlocks every reel before the base exit, so no wild reel stays locked
        /// in base mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeSpinType = 0;

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            for (int i = 0; i < reelManager.Length; i++)
            {
                SetReelLock(reelManager[i]);
            }

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// SlotId comes from int.Parse(GameId), so a non-numeric GameId throws FormatException.
        /// </summary>
        protected override Net.SlotFreeSpinConnector.FreeSpinRequest FreeSpinRequestData()
        {
            return new Net.SlotFreeSpinConnector.FreeSpinRequestOcean
            {
                // Core Data.
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),

                FreeType = freeSpinType
            };
        }

        /// <summary>
        /// Waits the quick spin delay, and that call may also force quick spin on. It then runs the
        /// staggered stop to completion and starts OnReelStopped, keeping both coroutines for
        /// PrepareInstantStop.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitTime = GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(waitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo); // This will ask for reel spining info.i

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Cancels the stored stop, post-stop and icon selection coroutines before the base instant
        /// stop, so they stop acting on the reels or presenting results.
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
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops reels from left to right. Each unlocked reel waits for the previous reel to stop
        /// and then for the rest of its own wait time. Whether it gets a climax effect was decided
        /// after the previous reel. Locked reels are skipped and keep spinning. Counts of symbols
        /// 2, 3 and 5 build up reel by reel for that decision.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            // Read once, so toggling quick spin mid-stop does not change the timing of later
            // reels.
            bool isQuickSpin = IsQuickSpin;
            int reelClimaxStageIndex = 0;
            bool canDoReelClimaxEffect = false;
            bool lastReelStopCalled = false;

            float requireWaitTime = 0;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            float elapsedTime = 0;
            for (int reelSlotIndex = 0; reelSlotIndex < currentSlotMachine.Cols(); reelSlotIndex++)
            {
                // Reel can be locked? Yes but it won't stop spinning.
                if (reelManager[reelSlotIndex].isReelLocked)
                {
                    Debug.Log(" Reel " + reelSlotIndex + " is locked. Total win count for now: " + (reelSlotIndex + 1) + ". Wild reels count: " + totalWildIcon + "");

                    // When the last reel is locked there is no stop to wait for. So after 1 s the
                    // climax sound ends and inSpinning is cleared here.
                    if (reelSlotIndex == currentSlotMachine.LastCol())
                    {
                        yield return new WaitForSeconds(1);
                        if (AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }
                        else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                        {
                            FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                        }

                        inSpinning = false;
                    }
                    continue;
                }

                // Calculate when the particular reel needs to stop.
                requireWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);

                // Loop though the current slot reel to find out total number of the bonus icon, freespin icon or even jackpot icon.
                SumSymbolsInThisReel(slotReelsObject[reelSlotIndex], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                
                // elapsedTime measures how long the previous reel took to stop and is subtracted
                // from this reel's wait. With quick spin the wait is 0.3 - 0.1 = 0.2 s, so if the
                // previous reel needed 0.15 s this reel waits 0.05 s more. Reel 0 skips the loop.
                elapsedTime = 0;
                while (reelSlotIndex > 0 && reelManager[reelSlotIndex - 1].isSpinning)
                {
                    elapsedTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                // If this is the last reel not require effect!
                if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                // A climax runs only if the counts after the previous reel allowed it. At reel 2
                // with three jackpot icons already counted, an extra anticipation object is
                // spawned and destroyed after 1 s.
                if ((currentSlotMachine is ICustomEffect) && canDoReelClimaxEffect)
                {
                    if(reelSlotIndex == 2 && totalJackpotIcon == 3)
                    {

                        GameObject StickyWildAnticipation = Instantiate(StickyWildAnimation[2]);
                        LeanTween.delayedCall(StickyWildAnticipation, 1, delegate
                         {
                             Destroy(StickyWildAnticipation);
                         }
                        );
                    }
                    
                    // The climax sound length is added to this reel's wait, and the stage index
                    // cycles through the sequence list: with 3 sequences it goes 0, 1, 2, 0.
                    requireWaitTime += PlayReelClimaxEffect(reelClimaxStageIndex, reelSlotIndex);
                    reelClimaxStageIndex = (++reelClimaxStageIndex) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : UtilityBox.Singleton<SoundBox>.Instance.reelClimaxSequences.Length);
                }

                yield return new WaitForSeconds(requireWaitTime - elapsedTime);

                lastReelStopCalled = false;
                if (reelSlotIndex == currentSlotMachine.LastCol())
                {
                    lastReelStopCalled = true;
                }// Make sure last reel will call this.
                
                // Only the last column stops with lastReelStopCalled set to true.
                StopReelSpinning(reelSlotIndex, lastReelStopCalled, true);
                OnThisReelStop(slotReelsObject[reelSlotIndex], reelSlotIndex);

                FireFirstReelStopEvent(reelSlotIndex);

                // Can do reel climax effect for next reel?
                if (reelSlotIndex != currentSlotMachine.LastCol())
                {
                    // The assignment sits inside the Debug.Log argument, so removing this log line
                    // would also stop climax effects from being enabled. It is skipped after the
                    // last reel.
                    Debug.Log("canDoReelClimaxEffect: " + (canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, reelSlotIndex)));
                }
            }

            // Waits once more for the last measured elapsedTime, then re-enables the settings and
            // help buttons and ends any climax.
            yield return new WaitForSeconds(elapsedTime);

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
        /// Clears inSpinning for a locked last column in free spin mode, where OnReelStopped would
        /// otherwise keep polling the flag.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (index == currentSlotMachine.LastCol() && reelManager[index].isReelLocked && enterFreeSpinMode)
            {
                inSpinning = false;
            }
        }

        /// <summary>
        /// Starts the machine's custom climax for the reel and returns how long to hold the reel.
        /// That is 80% of the length reported by GameAudioManager, or the base DefineReelWaitTime
        /// result when no AudioManager is available. At reel 2 with three jackpot icons, the last
        /// climax clip replaces the stage clip. Without ICustomEffect it returns 0.
        /// </summary>
        protected override float PlayReelClimaxEffect(int reelClimaxStageIndex, int reelIndex)
        {
            float waitTime = 0;

            if (currentSlotMachine is ICustomEffect)
            {
                (currentSlotMachine as ICustomEffect).PlayCustomReelClimax(reelIndex);

                AudioClip audioToPlay = (reelIndex == 2 && totalJackpotIcon == 3) ? audioMixerManager.clip.reelClimaxSequences[audioMixerManager.clip.reelClimaxSequences.Length - 1] : (currentSlotMachine as ICustomEffect).GetClimaxSoundSet(reelClimaxStageIndex);
                if (AudioManager.IsAvailable)
                {
                    GameAudioManager gameSound = FindObjectOfType<GameAudioManager>();
                    waitTime = gameSound.PlayClimaxSfx(audioToPlay) * 0.8f;
                }
                else
                {
                    audioSourceClimaxSfx = audioToPlay.PlaySfx();
                    waitTime = DefineReelWaitTime(waitTime, audioToPlay);
                }
            }

            return waitTime;
        }

        /// <summary>
        /// Adds queued results equal to 2, 5 and 3 to the freespin, jackpot and bonus totals. Other
        /// values, such as 61, are ignored, and the totals are not reset here.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
            {
                int iconResult = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(rowIndex);

                switch (iconResult)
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

        /// <summary>
        /// After the stop sequence it clears the win display and waits for inSpinning to clear. In
        /// base mode with no jackpot and no auto spin the flag is cleared up front, so the result
        /// is not held. It then waits for the last reel, disables the spin and stop buttons, and
        /// starts ResultPresentation in coResultPresentation so it can be cancelled.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();

            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            // Force stop all animation, and go to the result which is waiting.
            audioMixerManager.StopAudioSourceSFX();

            // Can run the after-game-action but coin still updating.
            if (jackpotType == -1 && currentMode == Room3600MachineMode.BASE && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            // yield return true resumes on the next frame, so this polls once per frame.
            while (inSpinning) { yield return true; }

            // Update the PlayController data.
            DispatchUpdateDisplayEvent();

            while (reelManager[currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame();
            }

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
        /// Runs for each reel that finishes spinning. It counts reels up to and including index
        /// that show 5, or else 2, and zooms that symbol when CheckCanPlaySoundScheme accepts the
        /// count for pattern R5_234 with threshold 3. On a single reel, 5 takes precedence over 2.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int countR5 = 0, countR2 = 0;

            // Earlier reels are rescanned on every call, so the counts come from the reels'
            // current contents and not from stored state.
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5)) countR5++;
                if (reelManager[i].IsReelContains(2)) countR2++;
            }

            if (reelManager[index].IsReelContains(5))
            {
                countR5++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, countR5, 3, ReelPattern.R5_234))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                countR2++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, countR2, 3, ReelPattern.R5_234))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }

            // The isReelLocked check keeps a reel that is already locked from being recorded and
            // animated again.
            if (enterFreeSpinMode && reelManager[index].IsReelContains(61) && !reelManager[index].isReelLocked)
            {
                hasWildReel = index;
                SetReelLock(reelManager[index], true);
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Before the base request it cancels the pending win-line start, the win-line coroutine
        /// and animation, and any running result presentation, so none of them runs over the new
        /// spin. GetWaitTimeIfQuickSpin is called only for its side effect of forcing quick spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }
            reelsLineManager.CancelWinLineCoroutine();

            StopWinLineAnimation();

            // A terrible behavior about coroutine.
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Does the same cancellation as GetSpinInfo, and also restores colors on locked reels and
        /// hides the free spin button before the base request.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            ResetReelSymbolColor();
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            reelsLineManager.CancelWinLineCoroutine();
            StopWinLineAnimation();

            // A terrible behavior about coroutine.
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Resets the tint of every symbol on locked reels to white.
        /// </summary>
        void ResetWildReelSymbol()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager siManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (reelManager[i].isReelLocked)
                    {
                        siManager.GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                    }
                }
            }

        }

        /// <summary>
        /// Forces quick spin on in free spin mode, or during auto spin when GameId parses to 400 or
        /// more. It never turns quick spin off. GameId is parsed first, so it must be numeric.
        /// Returns getQuickSpinWaitTime (0.2 s by default) either way.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable())
                || currentMode == Room3600MachineMode.FREESPIN)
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
        /// Does nothing during a big win. Otherwise every icon is highlighted, symbol 2 is forced
        /// to full white when a scatter paid, and winning icons move to z -0.6.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) return;
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager siManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    siManager.HighLightWinAndSpecialSymbol();

                    if (siManager.Icon == 2 && sCoinWin > 0)
                    {
                        siManager.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    }
                    
                    if (siManager.isWinningSymbol)
                    {
                        siManager.transform.localPosition = new Vector3(siManager.transform.localPosition.x, siManager.transform.localPosition.y, -.6f);
                    }
                }
            }
        }

        /// <summary>
        /// Seconds that EnterFreeSpinEffect lets the free spin symbol animation play before the
        /// feature popup.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Receives the number of reels stopped so far (index + 1). Returns true when the jackpot
        /// or freespin symbol count meets CheckCanDoClimax for three symbols on pattern R5_234. The
        /// bonus count is not consulted.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_234))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Locks every reel showing 61 before free spins begin and disables input. After
        /// REEL_WAIT_TIME it plays the free spin sound and symbol animation. Four seconds later it
        /// hides the play controller, stops auto spin, sets enterFreeSpinMode and shows the feature
        /// popups.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].IsReelContains(61))
                {
                    SetReelLock(reelManager[i], true);
                }
            }

            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            // Start BGM of free spin music when slotmachine is frozen again when free spin mode.
            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            
            SlotMachineEvent.DoShowEnterFeaturePopUp(Room3600MachineMode.FREESPIN);
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            Debug.Log("freespin is active!");
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Scatter data is parsed before the base processing runs.
            ProcessWinningScatterData(rawJsonData);

            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Clears winningLineList. For each WinningScatter entry it then appends CoinsWin to
        /// coinsWin and overwrites the scatter fields. With two entries paying 50 and 20, both are
        /// appended but sCoinWin ends at 20.
        /// </summary>
        private void ProcessWinningScatterData(string rawJsonData)
        {
            SimpleJSON.JSONNode jsonNode = SimpleJSON.JSON.Parse(rawJsonData);
            SimpleJSON.JSONArray jsonArr = jsonNode["WinningScatter"].AsArray;

            winningLineList.Clear();

            foreach (SimpleJSON.JSONNode winningLineData in jsonArr)
            {
                scatterSymbol = winningLineData["Symbol"].AsInt;
                sCoinWin = winningLineData["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningLineData["NumberOfSymbol"].AsInt;

                coinsWin.Add(sCoinWin);
            }
        }

        void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        public override void ResetSpinStatus()
        {
            // Clears the jackpot type and scatter fields before the base reset, so no scatter
            // state carries into the next spin.
            jackpotType = -1;

            ResetWinningScatter();
            base.ResetSpinStatus();
        }

        protected override float ShowAllWins()
        {
            // Adds scatter symbol animation when the scatter paid, and returns the base result
            // unchanged.
            if(sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }

            return base.ShowAllWins();
        }

        /// <summary>
        /// Animates every visible icon with value 2, reading ReelManager straight from each reel
        /// object.
        /// </summary>
        void DoScatterTriggerEvent()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager siManager = reelManager.GetSlotIconManagerOnRow(j);
                    int iconIndex = siManager.Icon;

                    switch (iconIndex)
                    {
                        case 2:

                            siManager.AnimateIcon();

                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Leaving out isLock unlocks the reel.
        /// </summary>
        private void SetReelLock(ReelManagerV3 reelManager, bool isLock = false)
        {
            if (isLock)
            {
                reelManager.isReelLocked = true;
            }
            else
            {
                reelManager.isReelLocked = false;
            }
        }

        /// <summary>
        /// Restores white to every symbol on locked reels before a free spin request, clearing any
        /// tint from the previous result.
        /// </summary>
        void ResetReelSymbolColor()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                if (reelManager[i].isReelLocked)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        reelManager[i].GetSymbol(j).GetSymbolObject().GetComponent<tk2dSprite>().color = Color.white;
                    }
                }
            }
        }
    }
}
