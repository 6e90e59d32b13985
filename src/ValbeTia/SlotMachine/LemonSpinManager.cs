/*
 * Runs one slot machine's spin cycle on top of ReelSpinManagerV2. As each reel stops,
 * OnThisReelStop records expandable-wild columns. OnReelStopped then expands those columns, plays
 * the sticky-wild animation on reel index 2 during free spins, and waits until inSpinning is false
 * before starting ResultPresentation. ResultPresentation takes one of three branches: the jackpot
 * event, the win display with its big-win check, or a direct call to OnFinishPlayWinLineAnimation.
 * EnterFreeSpinMode locks reel index 2 and raises a start-button blocker for
 * delayFreeSpinStartTime seconds, and ExitFreeSpinMode undoes both. Per-spin state
 * (haveExpandableWild, expandableColumnIndexes, jackpotType) is cleared in ResetSpinStatus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class LemonSpinManager : ReelSpinManagerV2
    {
        [Header("ExpandableWild")]
        bool haveExpandableWild;
        public ValbeTia.SlotMachine.Component.ExpandableWild expWild;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;

        //custom property usage
        public ValbeTia.SlotMachine.Component.StickyWild lockedIconManager;

        [Header("Custom Properties")]
        public float delayFreeSpinStartTime = 0f;
        public GameObject startButtonBlocker;
        /// <summary>
        /// True from EnterFreeSpinMode until ExitFreeSpinMode; OnReelStopped checks it before
        /// playing the sticky-wild animation.
        /// </summary>
        private bool isInFreeSpin;
        /// <summary>
        /// LeanTween id of the delayed call that hides the blocker, kept so OnDisable can cancel
        /// it.
        /// </summary>
        private int enterFreeSpinTween;

        /// <summary>
        /// ResultPresentation only takes the jackpot branch when at least one handler is attached;
        /// the handler gets OnFinishPlayWinLineAnimation as its callback to resume the flow.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1000;

        /// <summary>
        /// Indexes of the reels found to hold an expandable wild this spin, in stop order;
        /// ResetSpinStatus empties the list.
        /// </summary>
        private List<int> expandableColumnIndexes = new List<int>();
        /// <summary>
        /// Returned unchanged by BigWinRatio.
        /// </summary>
        private int bigWinRatioCaiShenDao = 10;
        /// <summary>
        /// Both components are initialized before base.Awake runs.
        /// </summary>
        protected override void Awake()
        {
            expWild.Init();
            lockedIconManager.Init();
            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            startButtonBlocker.SetActive(false);
            // Starts the voice-over loop, which keeps itself going by restarting every 180
            // seconds.
            StartCoroutine(SpecialSfxTimeCountDown());
        }

        private void OnDisable()
        {
            
            // Stops the pending blocker-hide call so it cannot fire while the object is disabled.
            LeanTween.cancel(enterFreeSpinTween);
        }

        /// <summary>
        /// Plays a random environment voice-over only in Default mode, then waits 180 s and starts
        /// a fresh copy of itself. The clip array must be non-empty, since Random.Range(0, 0)
        /// returns 0.
        /// </summary>
        IEnumerator SpecialSfxTimeCountDown()
        {
            if (currentMode == Mode.Default)
            {
                audioMixerManager.EnvironmentSfx(audioMixerManager.clip.environmentVoiceOvers[Random.Range(0, audioMixerManager.clip.environmentVoiceOvers.Length)]);
            }
            yield return new WaitForSeconds(180f);
            StartCoroutine(SpecialSfxTimeCountDown());
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Special events are checked and sticky-wild frames reapplied before any win or
            // jackpot display.
            SpecialEventChecking(spinType);
            TransformStickWildSymbol();

            // Jackpot requires a subscriber, a jackpotType other than -1 and a positive
            // jackpotAmount; otherwise any positive win goes to the win display.
            if (OnTriggerJackpotEventRoom1000 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                Controller.SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // Play Animation
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins();
                DimNotWinningIcon();
                float winlinePlayTime = 0;
                // Only machines that implement ICustomAudio play a win-line sound here.
                if (currentSlotMachine is Sound.ICustomAudio)
                {
                    ((Sound.ICustomAudio)currentSlotMachine).WinLineSfx(out winlinePlayTime);
                }
                yield return new WaitForSeconds(waitTime);
                // Big wins hand off to the machine's big-win screen after copying totalCoinsWin
                // into slotdata.totalWin. Other wins start the coin count-up, with argument 1 for
                // a five-of-a-kind and 0 otherwise.
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;
                    slotdata.totalWin = totalCoinsWin;
                    Controller.SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else
                {
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(UpdateCoinLoop(1));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop(0));
                    }
                }

                // The looping win-line animation runs only after a manual Spin with no respin left
                // and no auto spin. Every other case finishes straight away.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button returns early only in Default mode with no free spins
                    // awarded.
                    if (currentMode == Mode.Default && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    // A 2-second pause before the win-line loop whenever there is at least one win
                    // line.
                    if (slotdata.winLineCount > 0)
                    {
                        yield return new WaitForSeconds(2);
                    }
                    //***** OJO!!!! WINLINE ANIMATION
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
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
        /// Instead of dimming, every icon on every reel is told to highlight itself as a win or
        /// special symbol.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reelManager = slotReelsObject[i].GetComponent<ReelManager>();

                    var slotIcon = reelManager.GetSlotIconManagerOnRow(j);

                    slotIcon.HighLightWinAndSpecialSymbol();
                }
            }
        }

        /// <summary>
        /// Moves the "frame" child of winning icons with id 801301 to z = -1; ResetSymbolFramePos
        /// puts it back to 0.
        /// </summary>
        private void HighlightExpandableWild()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    Debug.Log("slotIcon.isWinningSymbol: " + slotIcon.isWinningSymbol + "\nslotIcon.Icon: " + slotIcon.Icon);

                    if (slotIcon.isWinningSymbol && slotIcon.Icon == 801301) // Frame Position Check
                    {
                        Debug.Log("why u dont work!");
                        slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x, slotIcon.transform.Find("frame").transform.localPosition.y, -1f);
                    }

                }
            }
        }

        /// <summary>
        /// Resets every icon's "frame" child to z = 0, undoing HighlightExpandableWild; called from
        /// ResetSpinStatus, so each icon needs a child named "frame".
        /// </summary>
        private void ResetSymbolFramePos()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    slotIcon.transform.Find("frame").transform.localPosition = new Vector3(slotIcon.transform.Find("frame").transform.localPosition.x, slotIcon.transform.Find("frame").transform.localPosition.y, 0f);
                }
            }
        }

        /// <summary>
        /// Empty override: no bonus icon animation plays on this machine.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        /// <summary>
        /// Instant reel stop uses a zero stop time.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            //Reel Instant Stop - 
            return 0;
        }

        /// <summary>
        /// Entering normal mode only reapplies the sticky-wild frames.
        /// </summary>
        protected override void EnterNormalMode()
        {
            TransformStickWildSymbol();
        }

        /// <summary>
        /// Timeline: input is disabled, then wild icons are highlighted (or only their frames are
        /// reapplied when resuming from login). After 0.5 s the sound and reel animation play; at
        /// 4.5 s the play controller hides; at 6.5 s EnterFreespinMode runs.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            Controller.SlotMachineEvent.DoInputDisabled(true);

            if (!callFromLogin)
            {
                HighLightFreeSpinSymbol();
            }
            else
            {
                TransformStickWildSymbol();
            }
            yield return new WaitForSeconds(0.5f);
            // Play Free Spin SFX
            PlayFreeSpinWinSFX();
            // Reel Animation
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(4f);
            SM_PlayControllerManager.Show(false);
            // Enter Free Spin Room
            yield return new WaitForSeconds(2f);
            EnterFreespinMode();
        }

        /// <summary>
        /// Differs from the public EnterFreeSpinMode override only in letter case. It stops auto
        /// spin, sets enterFreeSpinMode, raises the feature pop-up event and starts the free-spin
        /// pop-up coroutine.
        /// </summary>
        private void EnterFreespinMode()
        {
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;

            Controller.SlotMachineEvent.DoShowEnterFeaturePopUp((int)PopUpManagerV1.FeatureType.FreeSpin);
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            print("freespin is active!");
        }

        /// <summary>
        /// After 1 s, icons whose id text starts with "5" are brought forward, scaled to 1.2 over
        /// 0.5 s, animated, and scaled back 2.5 s later, finishing at 4.5 s; all other icons are
        /// tinted to half brightness. At 5.5 s the room event fires with
        /// OnFinishPlayWinLineAnimation as its callback.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, () =>
            {
                // Play an SFX
                audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);

                for (int i = 0; i < slotReelsObject.Length; i++)
                {
                    for (int j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                        var slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                        var iconIndex = slotIcon.Icon;
                        // Tests the decimal text: 5 and 512 both match, 45 does not.
                        var isKoi = iconIndex.ToString().StartsWith("5");
                        // Play Animation

                        if (isKoi)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                            }
                            // The jackpot sound plays once before the loop and once more for each
                            // matching icon.
                            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.jackpotIconSfx);
                            // Play Animation
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");
                                }
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f);
                                    }
                                        
                                });
                            });
                        } else
                        {
                            slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, () =>
            {
                print("in jackpot room 1000!!!!");
                OnTriggerJackpotEventRoom1000(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Dims every icon, then pulses each icon with id 2. The pulse brings the icon to z = -0.6,
        /// scales it to 1.2, plays "2-Animate" and scales it back 2.5 s later. The icon's colour is
        /// reset to white at once, undoing the dim before the tween starts.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIcon = reelManager.GetSlotIconManagerOnRow(j);
                    var iconIndex = slotIcon.Icon;
                    var isWild = iconIndex.Equals(2);
                    slotIcon.DimNotWinIcon();
                    if (isWild)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                        {
                            slotIcon.GetSpriteAnimator().Play("2-Animate");
                            LeanTween.delayedCall(2.5f, () =>
                            {
                                LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5f).setOnComplete(() =>
                                {
                                }).setEase(LeanTweenType.easeOutElastic);
                            });
                        });
                        slotIcon.transform.Find("symbol").GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                    }
                }
            }
        }

        /// <summary>
        /// Waits the quick-spin delay and disables the spin button for manual spins. The stop
        /// button is disabled whenever remainingFreeSpin is 0 or more. After StopReelAnimation
        /// finishes, OnReelStopped is started without being awaited.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }
            yield return StartCoroutine(StopReelAnimation());
            StartCoroutine(OnReelStopped(spinType));
        }

        public override void EnterFreeSpinMode()
        {
            print("the blocker is here!");
            startButtonBlocker.SetActive(true);            
            // The tween id is stored so OnDisable can cancel the call that hides the blocker.
            enterFreeSpinTween = LeanTween.delayedCall(delayFreeSpinStartTime, () =>
             {
                 print("the blocker is gone!");
                 startButtonBlocker.SetActive(false);

             }).id;
            base.EnterFreeSpinMode();
            // Reel index 2 is shown as the wild reel and flagged locked for the whole free-spin
            // session.
            lockedIconManager.ShowWildReel(2);
            slotReelsObject[2].GetComponent<ReelManager>().isReelLocked = true;
            isInFreeSpin = true;
        }

        /// <summary>
        /// Clears the win total and free-spin flag, resets and unlocks the wild reel, and reapplies
        /// frames before base.ExitFreeSpinMode runs last.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            isInFreeSpin = false;
            lockedIconManager.ResetWildReel();
            UnlockedAllIconsAndReels();
            TransformStickWildSymbol();
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Only icons with id 61 on reel index 2 change. Row 2 plays "611", row 1 plays "1", and
        /// every other row plays "613".
        /// </summary>
        private void TransformStickWildSymbol()
        {
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reelManager = slotReelsObject[i].GetComponent<ReelManager>();
                    var slotIcon = reelManager.GetSlotIconManagerOnRow(j);

                    //Is Sticky Wild?
                    if (i == 2 && slotIcon.Icon == 61)
                    {
                        if (j == 2)
                        {
                            slotIcon.GetSpriteAnimator().Play("611");
                        }
                        else if (j == 1)
                        {
                            slotIcon.GetSpriteAnimator().Play("1");
                        }
                        else
                        {
                            slotIcon.GetSpriteAnimator().Play("613");
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Order matters: the win total is reset first, then wild columns expand and the sticky
        /// wild animates. The loop waits for inSpinning to become false before the display update
        /// and result presentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            // expandable Wild
            if (haveExpandableWild)
            {
                foreach (var reelIndex in expandableColumnIndexes)
                {
                    expWild.CheckAndExpand(slotReelsObject[reelIndex], reelIndex);
                }
            }

            // inSpinning is cleared here only with no jackpot, Default mode and no auto spin;
            // otherwise the loop below yields until it turns false.
            if (jackpotType == -1 && currentMode == Mode.Default && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (isInFreeSpin)
            {
                // Sticky wilds animate only during a free spin with a nonzero current count or in
                // FreeSpin mode.
                if ((slotdata.freeSpinCurrentCount != 0 || currentMode == Mode.FreeSpin))
                {
                    // Sticky Wild Symbol
                    lockedIconManager.CheckAndPlayStickyWildAnimation(2);// Reel index 2 is the 3rd reel
                    
                }
            }
            while (inSpinning)
            {
                // Yields one frame per pass.
                yield return true;
            }

            DispatchUpdateDisplayEvent();
            // The handle is kept so GetSpinInfo can stop this presentation when the next spin
            // starts.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
            
        }

        /// <summary>
        /// Called for each reel as it stops; qualifying reels show their expanded wild at once and
        /// are queued for CheckAndExpand in OnReelStopped.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
            {
                haveExpandableWild = true;
                expWild.ShowExpandWild(index);
                expandableColumnIndexes.Add(index);
            }
        }

        /// <summary>
        /// Cancels the running win-line coroutine and the previous result presentation before
        /// requesting a new spin, so the old display cannot overlap the new one.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override void ResetDisplay()
        {
            // The base display reset runs 0.5 s later.
            LeanTween.delayedCall(0.5f, () =>
            {
                base.ResetDisplay();
            });
        }

        /// <summary>
        /// If reel 2 was fully locked, the mode's music restarts: FreeSpin mode enters free-spin
        /// audio, any other mode enters default audio. Then all symbols are unlocked and
        /// isReelLocked is cleared on every reel.
        /// </summary>
        private void UnlockedAllIconsAndReels()
        {
            if (lockedIconManager.isReelWithAllLockedSymbols(2))
            {
                if (currentMode == Mode.FreeSpin)
                {
                    audioMixerManager.EnterFreeSpin();
                }
                else
                {
                    audioMixerManager.EnterDefault();
                }
            }
            lockedIconManager.UnlockedAllSymbol();

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().isReelLocked = false;
            }
        }

        /// <summary>
        /// Clears per-spin state before the base reset; -1 is the no-jackpot value that
        /// ResultPresentation and OnReelStopped test.
        /// </summary>
        public override void ResetSpinStatus()
        {
            haveExpandableWild = false;
            jackpotType = -1;
            expWild.CancelWildTween();
            expandableColumnIndexes.Clear();
            ResetSymbolFramePos();
            base.ResetSpinStatus();
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// During free spins the stop sound is suppressed for reels whose symbols are all locked
        /// and forced on for the rest. Outside free spins the caller's value passes through.
        /// </summary>
        protected override void StopReelSpinning(int reelIndex, bool isLast, bool playStopReelSfx)
        {

            if ((slotdata.freeSpinCurrentCount != 0 || currentMode == Mode.FreeSpin))
            {
                // Sticky Wild Symbol
                if (lockedIconManager.isReelWithAllLockedSymbols(reelIndex))
                {
                    playStopReelSfx = false;
                }
                else
                {
                    playStopReelSfx = true;
                }
            }
            base.StopReelSpinning(reelIndex, isLast, playStopReelSfx);
        }

        /// <summary>
        /// True for two or more jackpot icons only when the reel index is exactly 3, or for two or
        /// more free-spin icons at reel index 1 or later. totalBonusIcon is not used. Example: two
        /// free-spin icons at reel 1 give true; two jackpot icons at reel 4 with fewer than two
        /// free-spin icons give false.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (totalJackpotIcon >= 2 && currentReelIndex == 3)
            {
                return true;
            }

            if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
            {
                return true;
            }

            return false;
        }

        public override int BigWinRatio()
        {
            return bigWinRatioCaiShenDao;
        }
    }
}
