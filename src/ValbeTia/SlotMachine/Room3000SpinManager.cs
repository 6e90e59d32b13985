/*
 * Stops the reels of one slot room and then presents the result: a reel-by-reel stop with optional
 * climax suspense, an expansion of icon 801301 across row spans, jackpot highlighting with a
 * static jackpot event, big-win handling, coin counting and win-line animation. Control runs
 * PreparingReelStop, then StopReelAnimation, then OnReelStopped, then ResultPresentation. Each
 * stage's coroutine handle is kept so that GetSpinInfo, GetFreeSpinInfo, PrepareInstantStop and
 * InstantReelStopTime can cancel leftover work before a new spin. Server spin JSON first passes
 * through ProcessWinningScatterData, which fills scatter fields that ResetSpinStatus clears. After
 * a big win closes, OnBigWinFinish resumes the win presentation.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.Utils.CommonFunction;

namespace ValbeTia.SlotMachine
{
    public class Room3000SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Value returned by BigWinRatio, so the base big-win test uses 10 for this room.
        /// </summary>
        private int room2600BigWinRatio = 10;
        /// <summary>
        /// Seconds the all-wins icon animation runs in OnBigWinFinish before icons are stopped and
        /// win lines begin.
        /// </summary>
        private float symbolAnimationTime = 2.2f;
        /// <summary>
        /// Found once in Start; stays null if the scene has none, and UpdateQuickSpinState checks
        /// for that.
        /// </summary>
        private PlayControllerManagerV4 playController;

        public float freespinPopupDelay = 7f;
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float startReelTime = 0.1f;
        public float getQuickSpinWaitTime = 0.2f;
        public float bigWinOnHoldTime = 2.0f;
        /// <summary>
        /// Handle to the delayed icon-stop step started in OnBigWinFinish, kept so GetSpinInfo and
        /// GetFreeSpinInfo can stop it when a new spin begins.
        /// </summary>
        Coroutine completeActionCO = null;
        /// <summary>
        /// Handle to OnReelStopped, kept so PrepareInstantStop can stop it before the base instant
        /// stop runs.
        /// </summary>
        private Coroutine onReelStoppedCo;
        /// <summary>
        /// True only until the first SetIconSymbols call, so the first symbol set is passed through
        /// without the 801301 run trimming.
        /// </summary>
        private bool isFirstTime = true;

        //Variables for climax effect
        public float delayExpandAnim = 1f;
        public float delaySetExpandIcon = 1f;
        /// <summary>
        /// Set to 0 in Start and never changed here, so DelayForEnableSpinButton always reports no
        /// delay.
        /// </summary>
        private float delayEnableSpinTime;

        /// <summary>
        /// Holds the running StopReelAnimation enumerator so an instant stop can halt the staggered
        /// reel stop partway through.
        /// </summary>
        protected IEnumerator stopReelCo;
        /// <summary>
        /// These scatter fields are overwritten by each WinningScatter entry and zeroed by
        /// ResetSpinStatus; sCoinWin &gt; 0 is what turns on the scatter highlight in ShowAllWins
        /// and DimNotWinningIcon.
        /// </summary>
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        // Scatter coins win
        protected int sCoinWin;
        public AudioClip alertSfx;
        /// <summary>
        /// Upper value InstantReelStopTime can return; the other possible result is 0.
        /// </summary>
        public float maxTimeInstantStop;

        /// <summary>
        /// One ReelManagerV3 per reel object, filled in Start in column order;
        /// ReelSpinCompleteAction and OnReelStopped index it by column.
        /// </summary>
        private ReelManagerV3[] reelManager;

        /// <summary>
        /// Static event that takes over jackpot presentation. ResultPresentation only takes the
        /// jackpot branch while it has a subscriber, and DoJackpotTriggerEvent invokes it 5.5 s
        /// later with the jackpot type, the amount and OnFinishPlayWinLineAnimation as the
        /// callback.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom3000;

        /// <summary>
        /// Runs after the base Start. Quick spin is forced off and the settings toggle is synced to
        /// match, then the ReelManagerV3 components are cached.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            playController = FindObjectOfType<PlayControllerManagerV4>();
            IsQuickSpin = false;
            delayEnableSpinTime = 0;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; ++i)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();

            }
        }

        /// <summary>
        /// Subscriptions are paired with OnDisable so a disabled manager stops reacting to big-win
        /// and reel-complete events.
        /// </summary>
        private void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        private void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Resumes the win presentation when the big-win display reports it is hidden (isShow
        /// false), and only if this spin paid coins.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }
                // After a 0.1 s pause, all wins are shown and losing icons dimmed, then after
                // symbolAnimationTime the icon animation is stopped and win lines follow.
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                   {
                       StopIconAnimate();
                       // Win lines are skipped when there are none or auto spin is running;
                       // OnFinishPlayWinLineAnimation is then called directly so the flow still
                       // completes.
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

        /// <summary>
        /// Gives the base class the delay before the spin button is re-enabled, which is 0 here.
        /// </summary>
        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Runs after all reels stop. It plays the 801301 expansion first, then takes one of three
        /// paths: the jackpot event, the coin win path, or no win. Every path ends by calling
        /// OnFinishPlayWinLineAnimation, either directly or through a callback.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Climax effect
            bool isExpanded = false;
            // Each row is scanned left to right, and startExpand toggles on every 801301. Example
            // row [A, 801301, B, C, 801301, D]: both 801301 icons get layer "2", B and C get layer
            // "1", and A and D are left alone. A lone 801301 expands to the end of its row.
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                List<SlotIconManager> wildicon = new List<SlotIconManager>();
                bool startExpand = false;
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);

                    GameObject actualSymbol = slotIcon.transform.Find("symbol").gameObject;
                    if (slotIcon.Icon == 801301)
                    {
                        // Only the first 801301 of the whole grid adds the 0.5 s pause and
                        // schedules the expansion sound 1 s later; isExpanded blocks any repeats.
                        if (!startExpand && !isExpanded)
                        {
                            isExpanded = true;
                            yield return new WaitForSeconds(0.5f);
                            LeanTween.delayedCall(this.gameObject, 1f, () =>
                            {
                                GameAudioManager.GetInstance<Room3000AudioManager>().ExpandableWildSfx(GameAudioManager.GetInstance<Room3000AudioManager>().clip.showExpandedWild);
                            });
                        }
                        // Flipping the flag opens a span on the first 801301 and closes it on the
                        // next, so icons between a pair are covered.
                        startExpand = !startExpand;
                        wildicon.Add(slotIcon);

                        (slotIcon as Slot3000SymbolManager).SetExpandWildSymbol(801301);
                        GameAudioManager.GetInstance<Room3000AudioManager>().PlaySymbolSfx(5);
                        StartCoroutine(PlayWhiteLayer(actualSymbol, slotIcon, "2"));
                        // Moving icons to z -0.6 keeps the expanding icons drawn in front of the
                        // rest.
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }
                    else
                    {
                        if (startExpand)
                        {
                            wildicon.Add(slotIcon);
                            StartCoroutine(PlayWhiteLayer(actualSymbol, slotIcon, "1"));
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);

                        }
                    }
                }
            }
            // The 2.5 s wait lets the expansion animations started above play out before wins are
            // shown.
            if (isExpanded)
            {
                yield return new WaitForSeconds(2.5f);
            }

            SpecialEventChecking(spinType);
            HighLightJackpotSymbol();
            // The jackpot branch needs a listener on the static event, a jackpot type other than
            // the reset value -1, and a positive jackpot amount.
            if (OnTriggerJackpotEventRoom3000 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // On a big win, inBigWin is set here; this also makes DimNotWinningIcon return
                // early for the rest of this presentation.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(1);
                }
                else
                {
                    // When totalWinOfAKind is 6, the coin count-up is started with 2.5 as its
                    // argument; otherwise the base default is used.
                    if (slotdata.totalWinOfAKind == 6)
                    {
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop());
                    }
                }

                // check FIVE OR ABOVE OF A KIND sound
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).FiveOfAKindSfx();
                }
                // The five-of-a-kind wait reported by the line manager is extended by 0.5 s before
                // the general win sound plays.
                if (waitTime > 0f)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).GeneralWinSfx();
                }

                ShowAllWins();
                DimNotWinningIcon();
                // For a big win the total is copied into slotdata before the event fires, so the
                // big-win display reads this spin's coins. Win lines are then left to
                // OnBigWinFinish.
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Manual spins with no respin and no auto spin show the spin button first (normal
                // mode, no free spins pending), then hold the wins for 2 s before the win lines or
                // the finish callback.
                if (spinType == SpinManager.Type.Spin && (reSpin <= 0 && !IsAutoSpinAvailable()))
                {
                    if (currentMode == GlobalFunction.MODE_NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    yield return new WaitForSeconds(2.0f);
                    if (!isItBigWin && slotdata.winLineCount != 0)
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    }
                    else if (!isItBigWin)
                    {
                        OnFinishPlayWinLineAnimation();

                    }
                }
                else if (!isItBigWin && IsAutoSpinAvailable() && slotdata.freeSpinTotalCount == 0)
                {
                    // With auto spin outside free spins, win lines are skipped so the next spin is
                    // not delayed.
                    OnFinishPlayWinLineAnimation();
                }
                else if (!isItBigWin && slotdata.winLineCount != 0)
                {
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else if (!isItBigWin)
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
        /// Jackpot display timeline: at 1 s losing icons are dimmed and jackpot icons start a 0.5 s
        /// scale to 1.2, then "5-Animate" plays, then after 2.5 s they scale back. That ends near
        /// 4.5 s, before the 5.5 s call that hands control to the jackpot event.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                DimNotWinningIcon();
                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int row = 0; row < currentSlotMachine.Rows(); row++)
                    {
                        ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);
                        int symbol = slotIcon.Icon;
                        // Any icon whose code written in decimal starts with "5" counts here, e.g.
                        // 5 or 501.
                        bool isJackPot = symbol.ToString().StartsWith("5");
                        if (isJackPot)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                            // The scale tween and the "5-Animate" state are applied to every
                            // matching icon; the null checks guard against the icon object being
                            // destroyed before the tween callbacks fire.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });

                            });
                        }
                    }
                }
            });
            LeanTween.delayedCall(5.5f, () =>
            {
                OnTriggerJackpotEventRoom3000(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });

        }

        /// <summary>
        /// Stops the icon animation on every visible cell of every reel.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);
                    slotIcon.StopAnimateIcon();
                }
            }

        }

        /// <summary>
        /// Keeps the settings toggle and the play controller buttons in step with IsQuickSpin after
        /// it changes.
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

        /// <summary>
        /// Used by the base big-win check through IsBigWin.
        /// </summary>
        public override int BigWinRatio()
        {
            return room2600BigWinRatio;
        }

        /// <summary>
        /// Halts the staggered stop and the selected-icon processing, resets the first reel's stats
        /// and clears any climax effect. Random.Range with ints excludes the upper bound, so it
        /// returns 0 or 1, and the result is 0 s or maxTimeInstantStop with even odds.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            return UnityEngine.Random.Range(0, 2) == 0 ? 0f : maxTimeInstantStop;
        }

        /// <summary>
        /// Clears the play controller coin display through a coroutine, so the change lands over
        /// later frames.
        /// </summary>
        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        /// <summary>
        /// Same as ResetDisplay but for the free-spin controller's coin display.
        /// </summary>
        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// The win total is zeroed and the free-spin spin button hidden before the base class
        /// leaves free-spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Waits the quick-spin delay, runs the reel stop to completion, then starts result
        /// handling. The handles are stored so an instant stop can cancel either stage.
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
        /// Every coroutine of this class that could still stop reels or present results is stopped
        /// before the base instant stop takes over, so the two cannot run in parallel.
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
        /// Stops reels left to right with a gap between stops. A climax effect is allowed on a reel
        /// when the reels already stopped meet a jackpot or free-spin count. Bonus, jackpot and
        /// free-spin icon totals are rebuilt from zero as each reel stops.
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {

            // The quick-spin flag is read once, so a change mid-stop does not alter the timing of
            // this spin.
            bool isQuickSpin = IsQuickSpin;
            int climaxSoundIndex = 0; // play different climax sound each time
            bool reachLast = false, canDoReelClimaxEffect = false;
            float climaxTime = 0f;

            // Reset the first
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            // A locked reel is skipped; if it is the last column, inSpinning is cleared here
            // because no reel stop will do it.
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                // A locked reel is not stopped here
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol())
                    {
                        inSpinning = false;
                    }
                }
                else
                {
                    // Default gap per reel: 0.3 s, or 0.3 - 0.1 = 0.2 s with quick spin. The
                    // climax effect can add time to this.
                    float limitWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0);
                    SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                    // waiting for the previous reel to stop
                    climaxTime = 0;
                    // canDoReelClimaxEffect is only set at the end of a non-last column, so it is
                    // false at i = 0 and i - 1 is always a valid index. The time spent waiting for
                    // the previous reel is taken back off this reel's gap.
                    while (canDoReelClimaxEffect && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                    {
                        climaxTime += Time.deltaTime; // calculate total limit wait time
                        yield return new WaitForEndOfFrame();
                    }

                    if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () => audioSourceClimaxSfx.Stop());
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
                            SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () => audioSourceClimaxSfx.Stop());
                        }
                        // The climax effect's extra seconds are added to this reel's gap. The
                        // sound index then cycles through the climax clip sequence, e.g. with 3
                        // clips it goes 0, 1, 2, 0.
                        limitWaitTime += PlayReelClimaxEffect(climaxSoundIndex, i);

                        climaxSoundIndex = (climaxSoundIndex + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                    }
                    // Example: a 0.2 s gap with 0.05 s already spent waiting for the previous reel
                    // leaves a 0.15 s wait.
                    yield return new WaitForSeconds(limitWaitTime - climaxTime);

                    reachLast = false;
                    // Only the last reel fades out the spinning sound: over 0.1 s with quick spin,
                    // or over 30% of the clip length otherwise.
                    if (i == currentSlotMachine.LastCol())
                    {
                        if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                        {
                            float deductTime = isQuickSpin ? 0.1f : (audioSourceSpinningSfx.clip.length * 0.3f);
                            SoundManager.CrossOut(deductTime, audioSourceSpinningSfx, () => audioSourceSpinningSfx.Stop());
                        }
                        reachLast = true;
                    }

                    StopReelSpinning(i, reachLast, true);
                    OnThisReelStop(slotReelsObject[i], i);
                }

                // This runs for locked reels too, so every column index reaches the
                // first-reel-stop check.
                FireFirstReelStopEvent(i);

                // Evaluated after reel i has stopped, using totals that include it, to decide
                // whether reel i + 1 gets the climax effect.
                if (i != currentSlotMachine.LastCol())
                {
                    Debug.Log("canDoReelClimaxEffect: " + (canDoReelClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i)));
                }

            }
            // Waits once more for the climax wait time recorded on the last reel handled, before
            // the settings and help buttons come back.
            yield return new WaitForSeconds(climaxTime);
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            if (!AudioManager.IsAvailable && canDoReelClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, () => audioSourceClimaxSfx.Stop());
            }
            else if (AudioManager.IsAvailable && canDoReelClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }

        }

        /// <summary>
        /// Forces quick spin, with a 0.2 s wait, in free-spin mode or when the game id is 400 or
        /// higher with auto spin active; &amp;&amp; binds tighter than ||. int.Parse throws if
        /// GameId is not an integer string.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == GlobalFunction.MODE_FREESPIN)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;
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
        /// Locks input and clears the previous win display, then waits in two steps: first for
        /// inSpinning to clear, then for the last reel to finish spinning. Only then does it start
        /// ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            // The condition is true for 0 remaining free spins as well.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            audioMixerManager.StopAudioSourceSFX();
            // Only a normal-mode spin with no jackpot and no auto spin clears inSpinning here; in
            // other cases the loop below waits for it to be cleared elsewhere.
            if (jackpotType == -1 && currentMode == GlobalFunction.MODE_NORMAL && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            // Yielding a non-null value just resumes next frame, so this polls once per frame.
            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();
            while (reelManager[currentSlotMachine.LastCol()].isSpinning)
            {
                yield return new WaitForEndOfFrame(); //using this reach the end
            }
            // spinType is Normal Spin or Free Spin
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Stops leftover win-line sound, the delayed icon-stop step, win-line coroutines and the
        /// previous result presentation before the base starts a new spin request.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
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
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Same cleanup as GetSpinInfo, plus hiding the free-spin spin button, before the base
        /// requests free-spin data.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();
            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Moves icons whose code is exactly 5 forward to z -0.7, in front of other highlighted
        /// icons at -0.6.
        /// </summary>
        private void HighLightJackpotSymbol()
        {
            float specialIconZIndex = -0.6f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);

                    if (slotIcon.Icon == 5)
                    {
                        specialIconZIndex = -0.7f;
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, specialIconZIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Skipped while a big win is in progress. Otherwise every icon gets the base win/special
        /// highlight, winning icons move to z -0.6, and when a scatter coin win exists icon 2 is
        /// reset to full white.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin)
            {
                return;
            }
            float specialIconZIndex = -0.6f;
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 2 && sCoinWin > 0)
                    {
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                    }

                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, specialIconZIndex);
                    }
                }
            }
        }

        /// <summary>
        /// Free-spin entry sequence: input is locked, icon 2 is highlighted, and 0.5 s later the
        /// win sound and reel animation play. After freespinPopupDelay (7 s by default) the play
        /// controller is hidden, auto spin stopped and the free-spin popup shown.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            CheckFreeSpinSymbolToHighlight();
            if (currentSlotMachine is SlotMachineFrozen)
            {
                currentAudioCore.RestoreBGMStateAccordingly(true);
            }
            yield return new WaitForSeconds(0.5f);
            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(freespinPopupDelay);
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            SlotMachineEvent.DoShowEnterFeaturePopUp((int)PopUpManagerV1.FeatureType.FreeSpin);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Scans for icon 2 and, on the first one found, highlights them all once; the return keeps
        /// it to a single pass.
        /// </summary>
        private void CheckFreeSpinSymbolToHighlight()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);

                    if (slotIcon.Icon == 2)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }

                }
            }
        }

        /// <summary>
        /// Resets every icon's sprite animation and highlight. Each icon 2 moves to z -0.8, waits
        /// 0.5 s, scales to 1.2 over 0.5 s, holds 2.5 s and scales back.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                        LeanTween.delayedCall(slotIcon.gameObject, 0.5f, () =>
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });

                            });
                        });
                    }

                }
            }
        }

        /// <summary>
        /// Reels stopped = currentReelIndex + 1. Climax is allowed if that many reels hold enough
        /// jackpot icons (2, pattern R6_16) or free-spin icons (3, pattern R6_123456).
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // if the current reel is reach the condition to play climax
            if (CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R6_16))
            {
                return true;
            }
            if (CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R6_123456))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called as each reel finishes spinning. It counts the earlier reels that contain icon 5
        /// and icon 2, adds the current reel, and zooms the matching icon on this reel when the
        /// sound-scheme check passes.
        /// </summary>
        public void ReelSpinCompleteAction(int index)
        {
            int nJackpot = 0;
            int nExpandableWild = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    nJackpot++;
                }

                if (reelManager[i].IsReelContains(2))
                {
                    nExpandableWild++;
                }
            }

            // The else-if means a reel with both icons counts and zooms only icon 5 for this reel.
            if (reelManager[index].IsReelContains(5))
            {
                nJackpot++;
                if (CheckCanPlaySoundScheme(index, nJackpot, 2, ReelPattern.R6_16))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2))
            {
                nExpandableWild++;
                if (CheckCanPlaySoundScheme(index, nExpandableWild, 3, ReelPattern.R6_123456))
                {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }
        }

        /// <summary>
        /// Edits SymbolsList in place before the base applies it. In each row, an 801301 with
        /// another 801301 earlier in the row and one right after it is swapped for a random icon
        /// from iconsList.
        /// </summary>
        public override void SetIconSymbols(List<int> SymbolsList, bool isAutoSpin = false)
        {
            int[] iconsList = { 201, 202, 203, 204, 101, 102, 103, 104, 105 }; //so that expanding wild will not contained in this rows anymore if found,will be reset after spin
            if (!isFirstTime)
            {
                int previousExpandIconInRow;
                for (int i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    previousExpandIconInRow = 0;
                    for (int j = 0; j < slotReelsObject.Length; j++)
                    {
                        // The list is read row-major, so the cell at row i, column j sits at i *
                        // columns + j.
                        int index = i * slotReelsObject.Length + j;
                        bool nextIcon = false;
                        if (j < slotReelsObject.Length - 1)
                        {
                            nextIcon = SymbolsList[i * slotReelsObject.Length + (j + 1)] == 801301 ? true : false;
                        }

                        int key = SymbolsList[index];
                        if (key == 801301)
                        {
                            // Example row [801301, 801301, 801301, 5]: index 0 is kept as the
                            // first one, index 1 is replaced because one came before and one
                            // follows, and index 2 is kept because the next icon is 5. Only the
                            // ends of a run survive.
                            if (previousExpandIconInRow != 0 && nextIcon)
                            {
                                SymbolsList[index] = iconsList[UnityEngine.Random.Range(0, iconsList.Length)];
                            }
                            previousExpandIconInRow++;
                        }
                    }
                }
            }
            isFirstTime = false;
            base.SetIconSymbols(SymbolsList, isAutoSpin);
        }

        /// <summary>
        /// Timeline per icon: after delayExpandAnim it shows the "Expand" child and plays aniName;
        /// after delaySetExpandIcon the icon becomes 801301; 2 s later the layer is hidden. With
        /// defaults that is 1 s, 1 s and 2 s.
        /// </summary>
        private IEnumerator PlayWhiteLayer(GameObject actualSymbol, SlotIconManager slotIcon, string aniName)
        {
            yield return new WaitForSeconds(delayExpandAnim);

            GameObject expandAnim = slotIcon.transform.Find("Expand").gameObject;
            expandAnim.SetActive(true);
            expandAnim.GetComponent<Animator>().Play(aniName);

            yield return new WaitForSeconds(delaySetExpandIcon);
            slotIcon.Icon = 801301;
            yield return new WaitForSeconds(2f);
            expandAnim.SetActive(false);


        }

        /// <summary>
        /// Scatter data is read before the base parses the same JSON.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessWinningScatterData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Clears winningLineList, then reads each WinningScatter entry. Each entry overwrites the
        /// three scatter fields, so the last one wins, and its CoinsWin is appended to coinsWin. An
        /// empty array leaves the fields as ResetSpinStatus left them.
        /// </summary>
        private void ProcessWinningScatterData(string rawJsonData)
        {
            var jsonObject = JSON.Parse(rawJsonData);
            var jsonArray = jsonObject["WinningScatter"].AsArray;

            winningLineList.Clear();

            foreach (JSONNode jsonObj in jsonArray)
            {
                scatterSymbol = jsonObj["Symbol"].AsInt;
                sCoinWin = jsonObj["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = jsonObj["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }

        }

        private void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        /// <summary>
        /// Sets jackpotType back to -1, the value ResultPresentation and OnReelStopped treat as no
        /// jackpot, and clears the scatter fields before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();
        }
        /// <summary>
        /// When a scatter coin win exists, the scatter icons are animated before the base shows the
        /// other wins; the base's timing value is passed through unchanged.
        /// </summary>
        protected override float ShowAllWins()
        {
            if (sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }

            float time = base.ShowAllWins();

            return time;
        }

        /// <summary>
        /// Every icon 2 on the grid is moved to z -1, the front-most depth used here, and plays
        /// "2-Animate".
        /// </summary>
        private void DoScatterTriggerEvent()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    ReelManager reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(row);
                    int symbol = slotIcon.Icon;
                    switch (symbol)
                    {
                        case 2: // 3 in a column for freespin scatter symbol
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
                            slotIcon.GetSpriteAnimator().Play(2 + "-Animate");
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }
}
