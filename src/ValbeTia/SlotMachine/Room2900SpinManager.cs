/*
 * Runs spins for a five-reel slot room with sticky-wild respins, a running respin win counter, a
 * custom reel stop order, climax effects, jackpot presentation and a bonus-game entry. Server or
 * login JSON first sets nextRespin through ProcessNextRespinData; GetSpinInfo then locks every
 * icon 61 onto the Room2900StickySymbol overlay and records it in previousStickyWild. The spin
 * then runs PreparingReelStop, StopReelAnimation, OnReelStopped and ResultPresentation in turn,
 * and OnBigWinFinish resumes the presentation after a big-win display closes. nextRespin,
 * haveStickyWild, previousStickyWild and the newTotalWin/currentTotalWin pair are shared across
 * these coroutines and decide whether the next spin is a paid spin or a respin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.Utils;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using BriveMex;

using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Overrides the base spin manager's hooks. Reels stop in the order given by i &lt; 2 ? i : 6 -
    /// i, which with five columns is 0, 1, 4, 3, 2, so the middle reel always stops last.
    /// </summary>
    public class Room2900SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Held as an IEnumerator, not a Coroutine, so PrepareInstantStop can pass it to
        /// StopCoroutine and end the stop sequence early.
        /// </summary>
        protected IEnumerator stopReelCo;

        [Space(10f)] public SM_BaseBonusManager bonusGame;

        public AudioClip bonusTransitionSfx;

        public AudioClip alertSfx;

        [Space(10f)] public EasyFontTextMesh totalWinTxt;

        public AnimationCurve totalWinAnimationCurve;

        [Space(10f)] public GameObject enterBonusTransition;
        public GameObject respinEffect;

        /// <summary>
        /// The 2-second symbol-animation coroutine started in OnBigWinFinish; GetSpinInfo stops it
        /// so a new spin does not trigger the win-line cycle late.
        /// </summary>
        private Coroutine completeActionCO;
        /// <summary>
        /// Kept so PrepareInstantStop can end OnReelStopped before the base instant stop runs.
        /// </summary>
        private Coroutine onReelStoppedCo;
        /// <summary>
        /// Set to 0 in Start and returned unchanged by DelayForEnableSpinButton.
        /// </summary>
        private float delayEnableSpinTime;

        /// <summary>
        /// Respins still owed, read from the "NextRespin" JSON field. Above zero, the bet is not
        /// deducted, the total win counter stays shown and the next spin locks the current icon 61
        /// symbols.
        /// </summary>
        private int nextRespin;
        private int totalWinLeanTweenId;
        /// <summary>
        /// Whether the room's own total win text is showing; ShowTotalWinObject uses it to reset
        /// the counter only when the text switches from hidden to shown.
        /// </summary>
        private bool isShowTotalWin;
        /// <summary>
        /// Running total across a respin chain; UpdateTotalWin animates the displayed number from
        /// currentTotalWin to this value.
        /// </summary>
        private double newTotalWin;
        private double currentTotalWin;
        /// <summary>
        /// Set once a spin result has respins left (or on login with respins owed); it tells
        /// GetSpinInfo to lock icon 61 symbols and tells OnBigWinFinish to skip the win-line cycle.
        /// </summary>
        private bool haveStickyWild;
        /// <summary>
        /// When true, CleanPlayControllerCoin leaves the respin total win text visible instead of
        /// switching back to the control panel's text.
        /// </summary>
        private bool showTotalWinObject;
        /// <summary>
        /// One flag per reel cell, stored reel-major at reel * Rows + row, marking cells locked as
        /// sticky wilds before the current spin. With 3 rows, reel 2 covers indices 6 to 8.
        /// </summary>
        private bool[] previousStickyWild;
        private Room2900PlayController playController;
        private ReelManagerV3[] reelManager;
        private Room2900StickySymbol stickySymbol;

        /// <summary>
        /// Returned by BigWinRatio as this room's big-win multiplier.
        /// </summary>
        private int room2700BigWinRatio = 10;
        /// <summary>
        /// Wait before a respin when the previous spin won anything; a spin with no win waits 0.5
        /// seconds instead.
        /// </summary>
        public float expandRespinWaitTime = 6f;
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        public float bigWinHoldTime = 1.5f;
        [Space(10f)] public float wildTransitionDelay = 0.5f;
        public float wildTransitionAnimationTime = 1.2f;
        public float bonusTransitionWaitTime = 3.5f;

        /// <summary>
        /// Seconds winning symbols animate before StopIconAnimate and the win-line cycle take over.
        /// </summary>
        private float symbolAnimationTime = 2.0f;

        /// <summary>
        /// Raised by DoJackpotTriggerEvent with the jackpot type, amount and a completion callback;
        /// ResultPresentation only starts the jackpot path when it has a subscriber.
        /// </summary>
        public static event ReelSpinManagerV2.JackpotTriggerAction OnTriggerJackpotEventRoom2900;

        protected override void Start()
        {
            // The base Start runs first because settingManager, slotReelsObject and
            // currentSlotMachine are used below.
            base.Start();

            delayEnableSpinTime = 0;

            playController = FindObjectOfType<Room2900PlayController>();
            stickySymbol = GameObject.FindObjectOfType<Room2900StickySymbol>();
            // Quick spin starts off on every load; GetWaitTimeIfQuickSpin may switch it on later.
            IsQuickSpin = false;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            if (enterBonusTransition != null)
            {
                enterBonusTransition.SetActive(false);
            }

            // Cached once so the per-cell loops below do not call GetComponent on every pass.
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }

            // Sized reels × rows to match the reel * Rows + row indexing used in GetSpinInfo and
            // ReelSpinCompleteAction.
            previousStickyWild = new bool[slotReelsObject.Length * currentSlotMachine.Rows()];
            for (int i = 0; i < previousStickyWild.Length; i++)
            {
                previousStickyWild[i] = false;
            }

            // The respin effect is centered and hidden until GetSpinInfo shows it for 1.8 seconds
            // at the start of a respin.
            respinEffect.transform.localPosition = Vector3.zero;
            respinEffect.SetActive(false);
        }

        private void OnEnable()
        {
            // Subscriptions are paired with OnDisable so a disabled manager gets neither big-win
            // nor reel-stop callbacks.
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs when the big-win display changes state; only isShow == false, meaning the display
        /// has closed, does anything. Outside free spins with a win, it replays the win
        /// presentation and then chooses between the spin button and a locked panel; in free spins
        /// it only replays the highlights.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0 && !enterFreeSpinMode)
            {
                {
                    var i = currentSlotMachine as ICustomAudioV2;
                    if (i != null)
                    {
                        i.AllWinSfx();
                    }
                }
                // The 0.1-second delay lets the big-win display finish closing before the winning
                // symbols are shown again.
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    
                    {
                        if (!inBigWin)
                            PlayHighSymbolSfx();
                    }
                    
                    DimNotWinningIcon();
                    
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        StopIconAnimate();
                        // During a respin chain the win-line cycle is skipped and the spin
                        // finishes at once, so the respin can start.
                        if (haveStickyWild)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }));

                    // With respins still owed the panel stays disabled, because DoReSpinFunc
                    // starts the next spin without player input.
                    if (nextRespin == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    else
                    {
                        currentSlotMachine.playController.DoDisablePlayControlPanel(true);
                    }
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                {
                    var i = currentSlotMachine as ICustomAudioV2;
                    if (i != null)
                    {
                        i.AllWinSfx();
                    }
                }
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    
                    {
                        if (!inBigWin)
                            PlayHighSymbolSfx();
                    }
                    
                    DimNotWinningIcon();
                }));
            }
        }
        /// <summary>
        /// Scans every cell and plays the wild symbol sound once if any winning cell holds icon 1;
        /// the haveWild check keeps later matches from changing the result.
        /// </summary>
        void PlayHighSymbolSfx()
        {
            bool haveWild = false;
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    if (!haveWild && slotIcon.Icon == 1 && slotIcon.isWinningSymbol)
                    {
                        haveWild = true;
                    }
                }
            }
            if (haveWild)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }
        protected override void DoBonusIconAnimation()
        {
            // no bonus symbol animation, so disable the function
            return;
        }

        /// <summary>
        /// Presents one spin's outcome. It first sets up or clears respin state based on
        /// nextRespin, then picks a jackpot, big-win, plain-win or no-win path; each path ends in
        /// OnFinishPlayWinLineAnimation, directly or through a callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // If the respin music is still playing, the chain has just produced a result, so the
            // default background music is restored before presenting it.
            if (audioMixerManager.asBGMInSpin.clip == ((Room2900AudioManager)audioMixerManager).respinBgmClip)
            {
                audioMixerManager.asBGMInSpin.clip = audioMixerManager.clip.defaultBgm;
                audioMixerManager.asBGMInSpin.Play();
                audioMixerManager.PlayBGMFadeOut();
            }
            // A result that leaves respins owed marks the sticky state, keeps the panel disabled
            // and shows the running total, so GetSpinInfo locks the wilds on the next spin.
            if (nextRespin > 0)
            {
                yield return new WaitForSeconds(0.2f);
                haveStickyWild = true;
                showTotalWinObject = true;
                currentSlotMachine.playController.DoDisablePlayControlPanel(true);
                ShowTotalWinObject();
                bool haveWildTransition = false;
                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        if (reelManager[i].GetSymbol(j).Icon == 1)
                        {
                            // The wildTransitionDelay wait happens only before the first icon 1
                            // found; all later transitions start in the same frame.
                            if (!haveWildTransition)
                            {
                                yield return new WaitForSeconds(wildTransitionDelay);
                            }
                            ((Slot2900SymbolManager)reelManager[i].GetSymbol(j)).PlayWildTransitionAnimation();
                            haveWildTransition = true;
                        }
                    }
                }
                // The transform sound and animation wait run once in total, not once per
                // transformed symbol.
                if (haveWildTransition)
                {
                    audioMixerManager.PlaySfx(((Room2900AudioManager)audioMixerManager).snakeTransformSfx);
                    yield return new WaitForSeconds(wildTransitionAnimationTime);
                }
            }
            else
            {
                // With no respins left the chain is over, so input returns and every sticky flag
                // is cleared for the next paid spin.
                currentSlotMachine.playController.DoDisablePlayControlPanel(false);
                inRespin = false;
                for (int i = 0; i < previousStickyWild.Length; i++)
                {
                    previousStickyWild[i] = false;
                }
            }
            SpecialEventChecking(spinType);
            // The jackpot path needs a subscriber, a valid jackpot type and a positive amount; if
            // any of these fails, a win falls through to the normal win path.
            if (OnTriggerJackpotEventRoom2900 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // A big win holds for bigWinHoldTime and then hands control to the big-win
                // display; OnBigWinFinish continues the presentation when it closes.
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
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                // A positive return means five-of-a-kind effects are playing, so the highlights
                // wait that long plus 0.5 seconds.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                {
                    var i = currentSlotMachine as ICustomAudioV2;
                    if (i != null)
                    {
                        i.FiveOfAKindSfx();
                    }
                }
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                {
                    var i = currentSlotMachine as ICustomAudioV2;
                    if (i != null)
                    {
                        i.GeneralWinSfx();
                    }
                }
                ShowAllWins();

                
                {
                    if (!inBigWin)
                        PlayHighSymbolSfx();
                }
                
                DimNotWinningIcon();
                if (isItBigWin) // if big win
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable() && slotdata.bonusAmount == 0)
                {
                    // The spin button comes back early, before the 2-second symbol animation ends,
                    // only in the main game with no free spins awarded.
                    if (currentMode == SpinManager.PlayingMode.MainGame && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    yield return new WaitForSeconds(symbolAnimationTime);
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
        /// Swaps between the room's total win text and the control panel's text. Counters are
        /// zeroed only on a hidden-to-shown change, so repeated calls during a respin chain keep
        /// the running total.
        /// </summary>
        private void ShowTotalWinObject(bool isShow = true)
        {
            totalWinTxt.gameObject.SetActive(isShow);
            SM_PlayControllerManager.Instance.controlPanel.textTotalWin.SetActive(!isShow);
            if (isShowTotalWin != isShow)
            {
                isShowTotalWin = isShow;
                if (isShow)
                {
                    newTotalWin = 0;
                    currentTotalWin = 0;
                    totalWinTxt.Text = "0";
                }
            }
        }

        /// <summary>
        /// Animates the room's counter from the previous running total to that total plus this
        /// spin's win. With newTotalWin 100 and a win of 50, currentTotalWin becomes 100,
        /// newTotalWin 150, and halfway through the tween the text shows 125.
        /// </summary>
        public void UpdateTotalWin(float loopTime)
        {
            // Does nothing while the room counter is hidden, so wins outside a respin chain are
            // not added to newTotalWin.
            if (!isShowTotalWin)
                return;
            currentTotalWin = newTotalWin;
            newTotalWin += slotdata.totalWin;
            totalWinLeanTweenId = LeanTween.value(gameObject, 0, 1, loopTime).setOnUpdate((float modifier) =>
            {
                // The format adds thousand separators, and its final 0 makes a zero total show as
                // "0" rather than an empty string.
                totalWinTxt.Text = (currentTotalWin + (newTotalWin - currentTotalWin) * modifier).ToString("###,###,###,##0");
            }).id;
        }

        /// <summary>
        /// Cancels the count-up tween and snaps the text to the final running total.
        /// </summary>
        public void StopUpdateTotalWin()
        {
            LeanTween.cancel(totalWinLeanTweenId);
            totalWinTxt.Text = newTotalWin.ToString("###,###,###,##0");
        }
        
        protected override void UpdatePlayerBalanceAfterSpin()
        {
            // The bet is taken from the local balance only when the last parsed NextRespin is 0;
            // otherwise the balance is assigned to itself and stays the same.
            if (nextRespin == 0)
            {
                ValbeTiaGameManager.Instance.loginData.coinBalance -= slotdata.totalBet;
            }
            else
            {
                ValbeTiaGameManager.Instance.loginData.coinBalance = ValbeTiaGameManager.Instance.loginData.coinBalance;
            }
        }

        /// <summary>
        /// After 1 second, dims non-winning icons and raises every icon whose decimal number starts
        /// with "5" (5, 51 and 500 all match). Each one is pulled forward, scaled up to 1.2,
        /// animated with "5-Animate" and scaled back after 2.5 seconds. At 5.5 seconds the jackpot
        /// event is raised with OnFinishPlayWinLineAnimation as its completion callback.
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
                        //get each video slotIcon 
                        SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                        //check if that slotIcon contains the jackpot value
                        int jpValue = slotIcon.Icon;
                        String x = jpValue.ToString();
                        bool containsOpackageIcon = x.StartsWith("5");

                        //if yes
                        if (containsOpackageIcon)
                        {
                            if (slotIcon != null)
                            {
                                // A z of -0.8 draws the jackpot icon in front of its neighbours
                                // while it is scaled up.
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), .5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), .5f).setEase(LeanTweenType.easeOutElastic);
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

            // This 5.5-second timer is not tied to the per-icon tweens, so the jackpot event fires
            // on schedule even when no icon matched.
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom2900(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Stops every cell's animation and puts it back to its original position, undoing the z
        /// offsets used for highlights, and hides any "WinFrame" child it has.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.StopAnimateIcon();
                    // to make sure slot is on original position
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                    Transform foundWinFrame = slotIcon.transform.Find("WinFrame");
                    if (foundWinFrame != null)
                    {
                        foundWinFrame.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes the quick-spin toggle and resets the room play controller's buttons to their
        /// normal state; GetWaitTimeIfQuickSpin calls this after forcing quick spin on.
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
        /// Returns the icon shared by every row of the target reel's queued result, or -1. Results
        /// above 800000 have 800000 subtracted first, and any value below 200 or any mismatch
        /// returns -1. For example, rows 800205, 205, 205 return 205, while 205, 206, 205 return
        /// -1.
        /// </summary>
        int ValidateReelForColossal(ReelManager targetReel)
        {
            int currentResult = -1;
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                int iconResuilt = targetReel.GetQueuedIconResult(i) > 800000 ? targetReel.GetQueuedIconResult(i) - 800000 : targetReel.GetQueuedIconResult(i);
                if(iconResuilt < 200)
                {
                    return -1;
                }
                if (currentResult == -1)
                {
                    currentResult = iconResuilt;
                }
                else if (currentResult != iconResuilt)
                {
                    return -1;
                }
            }
            return currentResult;
        }

        /// <summary>
        /// An instant stop resets the first reel's stats and any custom climax effect, and asks for
        /// no extra stop delay.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            return 0;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }
        
        /// <summary>
        /// Starts the free-spin coin reset as a coroutine so it can wait before clearing the
        /// display.
        /// </summary>
        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// Clears the win total and owed respins before the base exit runs, so the main game does
        /// not carry respin state over.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            nextRespin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Waits the quick-spin time, runs the reel stop sequence to completion, then starts
        /// OnReelStopped and keeps its handle for PrepareInstantStop.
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
        /// All three of this room's stop-phase coroutines are stopped first so none of them can act
        /// on the reels after the base instant stop.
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
        /// Called as each reel stops, with the reel's index. It counts free-spin icons (5) and
        /// bonus icons (3) on reels that stopped earlier, adds the current reel, and zooms that
        /// icon type when CheckCanPlaySoundScheme allows it for this stop position.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int bonusIconReelNum = 0;
            int freeSpinIconReelNum = 0;
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // Walks stop positions in order and maps each to its reel, stopping at the current
                // reel. For index 2 (last to stop), reels 0, 1, 4 and 3 are counted first.
                int currentIndex = i < 2 ? i : 6 - i;
                if (currentIndex == index)
                {
                    break;
                }
                // A reel that holds both icon types counts only toward free spins, because of the
                // else-if.
                if (reelManager[currentIndex].IsReelContains(5))
                {
                    freeSpinIconReelNum++;
                }
                else if (reelManager[currentIndex].IsReelContains(3))
                {
                    bonusIconReelNum++;
                }
            }
            // With five columns this mapping is its own inverse, so it also turns a reel index
            // into its stop position: reel 4 stops third (position 2) and reel 2 stops fifth
            // (position 4).
            int trueIndex = index < 2 ? index : 6 - index;
            if (reelManager[index].IsReelContains(5))
            {
                freeSpinIconReelNum++;
                if (CommonFunction.CheckCanPlaySoundScheme(trueIndex, freeSpinIconReelNum, 3, ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(3))
            {
                bonusIconReelNum++;
                if (CommonFunction.CheckCanPlaySoundScheme(trueIndex, bonusIconReelNum, 3, ReelPattern.R5_135))
                {
                    reelManager[index].ZoomSymbolOfType(3);
                }
            }
            else if (index == 2)
            {
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    if (reelManager[index].GetSymbol(i).Icon == 61 && !previousStickyWild[i + index * currentSlotMachine.Rows()])
                    {
                        reelManager[index].ZoomSymbolInRow(i);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the reels one at a time in the custom order, waiting ReelWaitTime (less the
        /// quick-spin deduction) before each one. Locked reels are skipped. While a climax is
        /// active, each stop waits for the previous reel to finish, and that wait time is taken off
        /// the next delay.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool isQuickSpin = IsQuickSpin;
            int prevIconResult = 0;
            int currentIconResult = 0;
            bool canDoReelClimaxEffect = false;
            int climaxSequences = 0;
            float delay = 0;
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            // get wait time for next reel
            float delayTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
            // loop for total reels
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                prevIconResult = currentIconResult;
                // Despite its name, this holds the reel index being stopped, not an icon result.
                currentIconResult = i < 2 ? i : 6 - i;

                // if reel already locked, don't stop it again
                if (reelManager[currentIconResult].isReelLocked)
                {
                    if (currentIconResult == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    delayTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);

                    SumSymbolsInThisReel(slotReelsObject[currentIconResult], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);
                    delay = 0;
                    // Waits for the previous reel to stop while a climax is active; the time spent
                    // is counted in delay so the fixed wait below is shortened by the same amount.
                    while (canDoReelClimaxEffect && (reelManager[prevIconResult].isSpinning))
                    {
                        delay += Time.deltaTime;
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
                    Debug.Log("<color>Climax!:</color> can DoClimax:" + canDoReelClimaxEffect + " isSlotMachine implements ICustomEffect?: " + (currentSlotMachine is ICustomEffect ? "true" : "false"));
                    if (currentSlotMachine is ICustomEffect && canDoReelClimaxEffect)
                    {
                        if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                        {
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                        }
                        // The climax effect adds its own duration to this reel's wait.
                        // climaxSequences then moves to the next sequence and wraps at the length
                        // of the sequence list.
                        delayTime += PlayReelClimaxEffect(climaxSequences, currentIconResult);
                        climaxSequences = (climaxSequences + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                    }
                    // If the climax wait took longer than delayTime, this value is negative.
                    yield return new WaitForSeconds(delayTime - delay);

                    bool isLastReel = false;
                    if (currentIconResult == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            float endingTime = isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f;
                            SoundManager.CrossOut(endingTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                        }
                        isLastReel = true;
                    }
                    StopReelSpinning(currentIconResult, isLastReel);
                    OnThisReelStop(slotReelsObject[currentIconResult], currentIconResult);
                }

                FireFirstReelStopEvent(currentIconResult);

                // The climax check is skipped after the last-stopping reel because no reel follows
                // it; its loop index i is the number of reels already stopped minus one.
                if (currentIconResult != currentSlotMachine.LastCol())
                {
                    canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                    Debug.Log("canDoReelClimaxEffect: " + canDoReelClimaxEffect);
                }
            }
            yield return new WaitForSeconds(delay);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            // After the last reel, any active climax sound is stopped; with the audio manager
            // available, the respin end sound also plays.
            if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                audioMixerManager.PlaySfx(((Room2900AudioManager)audioMixerManager).respinEndSfx, ((Room2900AudioManager)audioMixerManager).asSymbol);
            }
        }

        /// <summary>
        /// Clears the previous win display, waits until the spin is no longer marked as spinning
        /// and the last-stopping reel has come to rest, then starts ResultPresentation and keeps
        /// its handle in coResultPresentation so the next spin can cancel it.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();
            // A main-game spin with no jackpot and no autospin clears inSpinning itself so the
            // loop below does not wait; in other cases the flag must be cleared elsewhere.
            if (jackpotType == -1 && currentMode == SpinManager.PlayingMode.MainGame && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }
            while (inSpinning)
            {
                yield return true;
            }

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
        /// The spin button is re-enabled with no extra delay.
        /// </summary>
        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        protected override void UpdateLastWinAmount()
        {
            // The running respin total is cast to long, which drops any fraction.
            long totalWin = (long)newTotalWin;
            currentSlotMachine.playController.CancelCoinTweenAnimation(totalWin);
        }

        /// <summary>
        /// Before a new spin, cancels any win-line, symbol-animation and presentation coroutines
        /// left from the last spin. During a respin chain it first plays the respin effect for 1.8
        /// seconds, then moves every icon 61 onto the sticky overlay and records the cell.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            
            // Called only for its side effect of forcing quick spin on; the returned wait time is
            // not used.
            GetWaitTimeIfQuickSpin();
            if (haveStickyWild)
            {
                audioMixerManager.asBGMInSpin.clip = ((Room2900AudioManager)audioMixerManager).respinBgmClip;
                audioMixerManager.asBGMInSpin.Play();
                showTotalWinObject = true;
                StopIconAnimate();
                respinEffect.SetActive(true);
                audioMixerManager.PlaySfx(audioMixerManager.clip.retriggerSfx);
                yield return new WaitForSeconds(1.8f);
                respinEffect.SetActive(false);
                for (int i = 0; i < reelManager.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        if (reelManager[i].GetSymbol(j).Icon == 61)
                        {
                            stickySymbol.ShowSymbol(i, j, true);
                            // Setting the reel's own symbol to 0 leaves the sticky overlay as the
                            // only visible wild in that cell. The cell is flagged so that, once
                            // the reels stop, ReelSpinCompleteAction and
                            // CanDoClimaxEffectCondition do not treat it as a newly landed wild.
                            reelManager[i].GetSymbol(j).Icon = 0;
                            previousStickyWild[i * currentSlotMachine.Rows() + j] = true;
                        }
                    }
                }
            }
            else
            {
                showTotalWinObject = false;
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Does the same cleanup as GetSpinInfo before a free spin, without the sticky-wild
        /// handling.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            GetWaitTimeIfQuickSpin();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Forces quick spin on in free-spin mode, or when autospin is running and the numeric
        /// GameId is 400 or more (&amp;&amp; binds before ||). int.Parse throws if GameId is not a
        /// number. The returned wait is getQuickSpinWaitTime whether or not quick spin changed.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SpinManager.PlayingMode.FreeSpin)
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
        /// Does nothing during a big win. Otherwise it applies the highlight state to every cell
        /// and pulls winning icons to z -1 so they draw in front.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
                    }
                }
            }
        }

        /// <summary>
        /// Clears win frames and positions on every SlotIconManager in the scene, not only those on
        /// the reels, then highlights each bonus icon (3). A bonus icon is pulled forward, waits
        /// 0.5 seconds, scales up to 1.2, and scales back 1.5 seconds after that scale finishes.
        /// </summary>
        private void HighLightBonusSymbol()
        {
            SlotIconManager[] allSlot = FindObjectsOfType<SlotIconManager>();

            foreach(SlotIconManager slot in allSlot)
            {
                slot.transform.localPosition = slot.OriginalPosition;
                Transform foundWinFrame = slot.transform.Find("WinFrame");
                if (foundWinFrame != null)
                {
                    foundWinFrame.gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon ==3) //bonus
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), .5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                            LeanTween.delayedCall(slotIcon.gameObject, 1.5f, () =>
                            {
                                if(slotIcon != null)
                                {
                                    LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), .5f).setEase(LeanTweenType.easeOutElastic);
                                }
                            });
                        });
                        });
                    }
                }
            }
        }

        protected override float FreeSpinTimeDelay()
        {
            return 4f;
        }

        /// <summary>
        /// Uses currentReelIndex + 1 as the number of reels already stopped. Jackpot or bonus icon
        /// counts can trigger a climax at any point, while the sticky-wild rule applies only when
        /// the next reel to stop is the middle one.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalBonusIcon, 3, ReelPattern.R5_135))
            {
                return true;
            }
            // With five columns this matches loop index 3, just before reel 2 stops. The climax
            // runs only if reel 2 already has one or two sticky wilds from earlier spins; zero or
            // three do not qualify.
            if (currentReelIndex + 2 == currentSlotMachine.Cols())
            {
                int stickyWildCount = 0;
                for (int i = 2 * currentSlotMachine.Rows(); i < 3 * currentSlotMachine.Rows(); i++)
                {
                    if (previousStickyWild[i])
                    {
                        stickyWildCount++;
                    }
                }
                return stickyWildCount > 0 && stickyWildCount < 3;
            }
            return false;
        }

        protected override float BonusTimeDelay()
        {
            return bonusTransitionWaitTime;
        }

        /// <summary>
        /// Delay, play effect and animation to get to inside bonus game
        /// </summary>
        /// <returns></returns>
        protected override IEnumerator EnterBonusGameEffect()
        {
            // Input is disabled before the sequence because the whole transition runs on timers
            // and cannot be skipped.
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            StopIconAnimate();
            yield return new WaitForSeconds(1.5f);

            // Highlight bonus symbol
            HighLightBonusSymbol();
            yield return new WaitForSeconds(0.5f);

            reelsLineManager.CancelWinLineCoroutine();


            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);
            yield return new WaitForSeconds(1.5f);
            enterBonusTransition.SetActive(true);
            audioMixerManager.PlaySfx(bonusTransitionSfx, null, false);

            // The transition object hides 1.5 seconds after the bonus game is entered. With the
            // default 3.5-second delay, it hides 5 seconds after it appears.
            CommonFunction.DelayCall(this, BonusTimeDelay() + 1.5f, () =>
            {
                enterBonusTransition.SetActive(false);
                audioMixerManager.EnterBonus();
            });

            yield return new WaitForSeconds(BonusTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterBonusMode = true;
            Debug.Log("bonus is active!");
            bonusGame.gameObject.SetActive(true);
            StartCoroutine(bonusGame.EnterBonusMode());
        }

        /// <summary>
        /// NextRespin is read before the base processing so reSpin and nextRespin already match
        /// this result when the base code runs.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessNextRespinData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// On resume, the last result is applied first. If respins are still owed, the spin button
        /// is disabled and haveStickyWild is set so the next spin locks the wilds shown.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessNextRespinData(jsonData);
            base.ProcessLoginLastResult(jsonData);
            if (nextRespin > 0)
            {
                SM_PlayControllerManager.DisableSpinButton();
                haveStickyWild = true;
            }

            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // Queued results are read in reverse row order: with 3 rows, row 0 takes
                    // queued index 2. A match restores icon 61 in the visible symbol so
                    // GetSpinInfo can lock it.
                    if (reelManager[i].GetQueuedIconResult(currentSlotMachine.Rows() - j - 1) == 61)
                    {
                        reelManager[i].GetSymbol(j).Icon = 61;
                    }
                }
            }
        }

        /// <summary>
        /// Parses the raw spin JSON and copies "NextRespin" into both nextRespin and the base
        /// reSpin count; if the field is missing, AsInt gives 0.
        /// </summary>
        private void ProcessNextRespinData(string rawJsonData)
        {
            JSONNode newData = JSON.Parse(rawJsonData);
            nextRespin = newData["NextRespin"].AsInt;
            reSpin = nextRespin;
        }

        private void ResetNextRespin()
        {
            nextRespin = 0;
        }

        /// <summary>
        /// Clears the sticky state and jackpot type before the base reset so a new paid spin starts
        /// without respin carry-over.
        /// </summary>
        public override void ResetSpinStatus()
        {
            haveStickyWild = false;
            jackpotType = -1;
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Waits 0.8 seconds before resetting the display. The room's total win text is hidden only
        /// outside a respin chain, so the running total stays on screen between respins.
        /// </summary>
        protected override IEnumerator CleanPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.8f);
            base.ResetDisplay();
            if (!showTotalWinObject)
                ShowTotalWinObject(false);
        }

        /// <summary>
        /// Starts the respin directly and disables both spin buttons so the player cannot start
        /// another spin on top of it.
        /// </summary>
        protected override void DoReSpinFunc()
        {
            StartCoroutine(GetSpinInfo());
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
        }

        /// <summary>
        /// The respin argument is ignored; the count always comes from nextRespin as last parsed.
        /// </summary>
        protected override void SyncReSpinData(int respin)
        {
            reSpin = nextRespin;
        }

        protected override float DelayForReSpinTime()
        {
            return totalCoinsWin > 0 ? expandRespinWaitTime : 0.5f;
        }

        /// <summary>
        /// Read-only access to the owed respin count parsed from the last server or login result.
        /// </summary>
        public int GetNextRespin()
        {
            return nextRespin;
        }
    }
}
