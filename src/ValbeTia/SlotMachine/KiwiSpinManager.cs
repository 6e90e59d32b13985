/*
 * Presents the outcome of each spin for this machine and runs its feature entry effects.
 * ResultPresentation picks one of three paths: a jackpot sequence, a win display, or an immediate
 * finish. The jackpot sequence highlights icons on a timer and then hands control to the static
 * jackpot event. The win display shows wins, an optional five-of-a-kind pause, the big win screen
 * and the win-line animation. Reel stops feed the expandable wild component, which sets a per-spin
 * flag that ResultPresentation reads and ResetSpinStatus clears together with jackpotType.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;

namespace ValbeTia.SlotMachine
{
    public class KiwiSpinManager : ReelSpinManagerV2
    {
        private int bonusCoinsWin = 0;
        /// <summary>
        /// Set by OnThisReelStop once any stopped reel is an expandable wild reel and stays true
        /// until ResetSpinStatus clears it; ResultPresentation reads it to add a 2-second pause
        /// before showing wins.
        /// </summary>
        private bool haveExpandableWild = false;
        /// <summary>
        /// Looked up in the scene in Awake; only used for how long the big win screen is held.
        /// </summary>
        private CustomBigWinRoom900 bigWinRoom900;
        /// <summary>
        /// Returned by the BigWinRatio override in place of the base ratio.
        /// </summary>
        private int bigWinRatioKabuki = 10;

        public Component.ExpandableWild expWild;
        /// <summary>
        /// Static, so one subscriber list is shared by every instance; ResultPresentation takes the
        /// jackpot path only when a handler is attached, and that handler receives
        /// OnFinishPlayWinLineAnimation so it can end the spin.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom900;

        [Header("Sound Clip")]
        public AudioClip bellRingSfx;
        
        /// <summary>
        /// The wild component is initialised and the big win room found before the base setup runs.
        /// </summary>
        protected override void Awake()
        {
            expWild.Init();
            bigWinRoom900 = FindObjectOfType<CustomBigWinRoom900>();
            base.Awake();
        }

        /// <summary>
        /// Every path ends by calling OnFinishPlayWinLineAnimation, either directly, as the
        /// win-line animation callback, or through the jackpot event handler.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);
            
            Debug.Log("jackpot type: " + jackpotType);

            // Jackpot needs a subscriber, a jackpotType other than the -1 reset value and a
            // positive jackpotAmount; if any is missing, a spin with coins won falls through to
            // the normal win display.
            if (OnTriggerJackpotEventRoom900 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);

                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                if (haveExpandableWild)
                    yield return new WaitForSeconds(2.0f);

                // Delay the line manager wants for a five-of-a-kind display; it is waited out only
                // after all wins are shown and the audio cue plays.
                var waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                ShowAllWins();

                DimNotWinningIcon();
                
                SM_AudioManager.Instance.WinLineSfx();

                yield return new WaitForSeconds(waitTime);

                // Update text for total win player get in the spin
                SM_PlayControllerManager.Instance.UpdateTotalWinTxt(totalCoinsWin);

                // Check if the spin need will be display big win rolling effect
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;

                    // Stored on slotdata before the big win event is raised.
                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);

                    // Activate big win message on big win screen
                    currentSlotMachine.ShowBigWin();
                    
                    // Holds the coroutine for the room's display time so the next steps wait until
                    // the big win screen has run.
                    yield return new WaitForSeconds(bigWinRoom900.BigWinDisplayTime());
                }

                // Only for a normal spin with reSpin = 0 and no auto spin.
                if (spinType == SpinManager.Type.Spin &&
                    reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button comes back only in normal mode with no free spins counted;
                    // otherwise it stays hidden while lines play.
                    if (currentMode == Mode.Normal &&
                        slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    // Extra 1.5 seconds before cycling win lines when there is at least one
                    // winning line.
                    if (slotdata.winLineCount > 0)
                        yield return new WaitForSeconds(1.5f);
                    
                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                {
                    // Free spins, respins and auto spin skip the per-line animation and finish at
                    // once.
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// A positive bonus amount skips the line animation entirely and runs the callback right
        /// away, so the bonus flow is not delayed.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (slotdata.bonusAmount > 0)
            {
                callbackFunction();
            }
            else
            {
                base.PlayWinLineAnimation(callbackFunction);
            }
        }

        /// <summary>
        /// Stops the previous spin's sounds, win-line coroutine and any still-running result
        /// presentation before the base fetch, so the old presentation cannot keep acting on the
        /// new spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            // Stop All Sound Effects
            SoundManager.StopSFX();
            // Stop WinLine Animation if any is playing
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Empty override, so no bonus icon animation plays on this machine.
        /// </summary>
        protected override void DoBonusIconAnimation() { }

        /// <summary>
        /// Timeline: at 1s icons are dimmed and jackpot icons highlighted; each scales up for 0.5s,
        /// waits 2.5s and scales back for 0.5s (done at 4.5s), then plays "5-Animate"; at 5.5s the
        /// jackpot event fires.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1.0f, () =>
            {
                DimNotWinningIcon();
                
                for (var k = 0; k < slotReelsObject.Length; k++)
                {
                    for (var j = 0; j < currentSlotMachine.Rows(); j++)
                    {
                        var reel = slotReelsObject[k].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(j);
                        var icon = slotIcon.Icon;

                        var iconName = icon.ToString();
                        // Matches on the text form of the icon value, so any value whose digits
                        // start with 5 qualifies, for example 5 or 512.
                        var check = iconName.StartsWith("5");
                        if (check)
                        {
                            if (slotIcon != null)//Ensure that Slot Icon 5.png is on top of all other icons
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.6f);
                            SoundManager.PlaySFX(SM_AudioManager.Instance.jackpotIconSfx);

                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1.0f), 0.5f).setEase(LeanTweenType.easeInCirc).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(2.5f, () =>
                                {
                                    // Guards against the icon object being destroyed during the
                                    // 2.5-second wait.
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1.0f, 1.0f, 1.0f), 0.5f).setOnComplete(() =>
                                        {
                                            slotIcon.GetSpriteAnimator().Play("5-Animate");
                                        }).setEase(LeanTweenType.easeInCirc);
                                    }
                                });
                            });
                        }
                    }
                }
            });
            
            LeanTween.delayedCall(5.5f, () =>
            {
                // Invoked without a null check, relying on ResultPresentation having confirmed a
                // subscriber before starting this sequence.
                OnTriggerJackpotEventRoom900(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        /// <summary>
        /// Visits every reel and row and lets each icon decide whether it stays highlighted;
        /// nothing is dimmed here directly.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            for (int k = 0; k < slotReelsObject.Length; k++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var reel = slotReelsObject[k].GetComponent<ReelManager>();
                    var icon = reel.GetSlotIconManagerOnRow(j);

                    icon.HighLightWinAndSpecialSymbol();
                }
            }
        }

        /// <summary>
        /// After the quick-spin wait it locks the buttons, waits for the stop animation to
        /// complete, then starts OnReelStopped without waiting for it.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            yield return new WaitForSeconds(GetWaitTimeIfQuickSpin());

            if (spinType == SpinManager.Type.Spin)
                SM_PlayControllerManager.DisableSpinButton();
            // The stop button is disabled whenever remainingFreeSpin is zero or more.
            if (remainingFreeSpin >= 0)
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            yield return StartCoroutine(StopReelAnimation());

            StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Called per stopped reel; the flag is recorded before CheckAndExpand runs on that reel.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            if (expWild.IsThisExpandableWildReel(slotReelObject, index))
                haveExpandableWild = true;

            expWild.CheckAndExpand(slotReelObject, index);
        }

        public override void ResetSpinStatus()
        {
            haveExpandableWild = false;
            // -1 is the no-jackpot value ResultPresentation tests, so a stale jackpot cannot carry
            // into the next spin.
            jackpotType = -1;
            expWild.CancelWildTween();

            base.ResetSpinStatus();
        }

        protected override void CleanFreeSpinCoinWin()
        {
            // Deferred by 0.5 seconds before the free spin screen's coin win is cleared.
            LeanTween.delayedCall(0.5f, () =>
            {
                // Set free spin screen coin win to display previously
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            });
        }

        public override void ResetDisplay()
        {
            LeanTween.delayedCall(0.5f, () =>
            {
                // The base reset runs 0.5 seconds later, not immediately.
                base.ResetDisplay();
            });
        }

        /// <summary>
        /// Free spin entry: lock input, celebrate the symbols, wait for the sound, hide controls,
        /// stop auto spin, set the mode flag and open the popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            if (currentSlotMachine is SlotMachineFrozen)
                currentAudioCore.RestoreBGMStateAccordingly(true);

            // When resumed from login there is no finished spin on the reels to highlight, so
            // dimming is skipped.
            if (!callFromLogin)
                DimNotWinningIcon();

            yield return new WaitForSeconds(0.5f);

            currentAudioCore.FreeSpinWinSfx();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            
            StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
            
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Bonus entry follows the same order as free spin entry but always restores background
        /// music and waits a fixed 4 seconds.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            currentAudioCore.RestoreBGMStateAccordingly(true);

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            DimNotWinningIcon();

            yield return new WaitForSeconds(0.5f);

            SoundManager.PlaySFX(SM_AudioManager.Instance.bonusSlotSfx);

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);

            yield return new WaitForSeconds(4.0f);

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterBonusMode = true;
            
            PopUpManagerV1.GetInstance().ShowBonus();

            Debug.Log("bonus is active!");
            
            SlotMachineEvent.DoShowEnterFeaturePopUp(2);
        }

        /// <summary>
        /// One second shorter than the free spin clip; a 4-second clip gives a 3-second wait.
        /// </summary>
        protected override float FreeSpinTimeDelay()
        {
            return SM_AudioManager.Instance.freeSpinSlotSfx.length - 1.0f;
        }

        /// <summary>
        /// Jackpot or bonus pairs trigger only at reel index 1, free spin pairs at index 1 or
        /// later; two free spin icons at reel 3 return true, two jackpot icons there return false.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (totalJackpotIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }
            if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
            {
                return true;
            }
            if (totalBonusIcon >= 2 && currentReelIndex == 1)
            {
                return true;
            }

            return false;
        }

        public override int BigWinRatio() => bigWinRatioKabuki;
    }
}
