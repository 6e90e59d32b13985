/*
 * Drives one room's slot spin cycle on top of ReelSpinManagerV2 by overriding its timing,
 * reel-stop and result hooks. A spin request cancels any running result presentation, then the
 * reels stop through PreparingReelStop or an instant stop, and OnReelStopped waits for inSpinning
 * to clear before starting ResultPresentation. Each result takes one of three paths: a jackpot
 * sequence handed to a static event subscriber, a win sequence with dimming, coin counting and
 * optional big win, or an immediate finish. Free-spin entry and exit swap the normal and free-spin
 * backgrounds and frames with opposing fades. Icon emphasis is done by moving winning or special
 * icons forward on the z axis.
 */
using UnityEngine;
using System.Collections;
using System;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;

namespace ValbeTia.SlotMachine
{
    public class Room1600SpinManager : ReelSpinManagerV2
    {
        /// <summary>
        /// Set to 0 in Start and returned by DelayForEnableSpinButton, so the spin button is
        /// re-enabled without extra delay.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// Holds the running StopReelAnimation coroutine so InstantReelStopTime can stop it
        /// mid-animation.
        /// </summary>
        protected IEnumerator stopReelCo;
        public GameObject freespinFrameBG, normalSpinFrameBG;
        /// <summary>
        /// Returned by BigWinRatio as the ratio the base class uses when judging a big win.
        /// </summary>
        private int _room1600BigWinRatio = 10;
        public float spinWaitTime = 0.6f;

        /// <summary>
        /// Raised with the jackpot type, the jackpot amount and OnFinishPlayWinLineAnimation as a
        /// continuation, so the subscriber resumes the spin flow when its presentation ends.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom1600;

        protected override void Start()
        {
            base.Start();
            delayEnableSpinTime = 0;
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            // The jackpot path needs a subscriber, a jackpot type other than -1 and a positive
            // amount; DoJackpotTriggerEvent raises the event later without checking it again.
            if (OnTriggerJackpotEventRoom1600 != null && jackpotType != -1 && slotdata.jackpotAmount > 0L)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                // Cleared whenever a spin pays.
                spinWaitTime = 0f;
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                ShowAllWins();
                DimNotWinningIcon();

                float winlinePlayTime = 0;
                if (currentSlotMachine is ValbeTia.SlotMachine.Sound.ICustomAudio) ((ValbeTia.SlotMachine.Sound.ICustomAudio)currentSlotMachine).WinLineSfx(out winlinePlayTime);
                // Starts the big win or coin count half a second before the five-of-a-kind wait
                // returned by CheckFiveOfAKind ends.
                yield return new WaitForSeconds(waitTime - .5f);
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    inBigWin = true;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else if (slotdata.totalWinOfAKind == 5) StartCoroutine(UpdateCoinLoop(1.5f));
                else StartCoroutine(UpdateCoinLoop(0f));

                // Only a manual spin with no respin left and no auto spin replays the win lines
                // after 3 seconds; free spins, respins and auto spins finish straight away so the
                // next spin can follow.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == ModeType.BaseGame && slotdata.freeSpinTotalCount == 0) SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    yield return new WaitForSeconds(3f);
                    StopIconAnimate();
                    this.PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                    OnFinishPlayWinLineAnimation();
            }
            else this.OnFinishPlayWinLineAnimation();
        }

        protected override void DoJackpotTriggerEvent()
        {
            // Timeline: at 1 s icons are dimmed and each qualifying icon scales up over 0.5 s,
            // plays its animation, waits 2.5 s and scales back over 0.5 s, ending at 4.5 s, before
            // the event fires at 5.5 s.
            LeanTween.delayedCall(1f, () =>
            {
                DimNotWinningIcon();
                for (int cols = 0; cols < slotReelsObject.Length; cols++)
                {
                    for (int rows = 0; rows < currentSlotMachine.Rows(); rows++)
                    {
                        ReelManager reelManager = slotReelsObject[cols].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rows);
                        int iconIndex = slotIcon.Icon;
                        // Picks icons whose index text starts with "5", for example 5 or 51; these
                        // are brought forward to z -0.8 and animated.
                        bool isNoBorderIcon = iconIndex.ToString().StartsWith("5");
                        if (isNoBorderIcon)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                    slotIcon.transform.localPosition.y, -0.8f);
                            }
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx, null, false);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f, 1.2f, 1f), 0.5f)
                                .setEase(LeanTweenType.easeOutElastic)
                                .setOnComplete(() =>
                                {
                                    if (slotIcon != null)
                                    {
                                        slotIcon.GetSpriteAnimator().Play("5-Animate");
                                    }
                                    LeanTween.delayedCall(2.5f, () =>
                                    {
                                        if (slotIcon != null)
                                        {
                                            LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f, 1f), 0.5f)
                                                .setEase(LeanTweenType.easeOutElastic);
                                        }
                                    });
                                });
                        }
                    }
                }
            });

            // Scheduled from the moment this method is called, not from the end of the first
            // delayed call, so the 5.5 s is absolute.
            LeanTween.delayedCall(5.5f, () => 
            {
                OnTriggerJackpotEventRoom1600(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        protected override void Awake()
        {
            // Makes the free-spin background and frame fully transparent before base.Awake, so
            // they start hidden and EnableFreeSpinBG can fade them in from alpha 0.
            Transform freeSpinBG = FreeSpinBackground().transform.Find("Background");
            freeSpinBG.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            freespinFrameBG.GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
            base.Awake();
        }

        private void StopIconAnimate()
        {
            // Loops over every reel and every row of the current machine, using the same
            // column-then-row walk as the other icon loops here.
            for (int cols = 0; cols < slotReelsObject.Length; cols++)
            {
                for (int rows = 0; rows < currentSlotMachine.Rows(); rows++)
                {
                    ReelManager reelManager = slotReelsObject[cols].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rows);
                    slotIcon.StopAnimateIcon();
                }
            }
        }

        protected override void EnableFreeSpinBG(bool enable)
        {
            // The incoming background and frame are set to alpha 0 and faded to 1 over 0.5 s while
            // the outgoing ones fade to 0; the outgoing background is only deactivated in the
            // completion callback of the incoming fade, so both stay visible during the crossfade.
            SpriteUtility spriteUti = new SpriteUtility();
            Color color = new Color(1f, 1f, 1f, 0f);
            if (enable)
            {
                FreeSpinBackground().SetActive(enable);
                FreeSpinBackground().transform.Find("Background").GetComponent<SpriteRenderer>().color = color;
                freespinFrameBG.GetComponent<SpriteRenderer>().color = color;
                spriteUti.SetTransparency(FreeSpinBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 1f, 0.5f, () =>
                {
                    NormalBackground().SetActive(!enable);
                });
                spriteUti.SetTransparency(freespinFrameBG.GetComponent<SpriteRenderer>(), 1f, 0.5f, null);

                spriteUti.SetTransparency(NormalBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 0f, 0.5f, null);
                spriteUti.SetTransparency(normalSpinFrameBG.GetComponent<SpriteRenderer>(), 0f, 0.5f, null);
            }
            else
            {
                NormalBackground().SetActive(!enable);
                NormalBackground().transform.Find("Background").GetComponent<SpriteRenderer>().color = color;
                normalSpinFrameBG.GetComponent<SpriteRenderer>().color = color;
                spriteUti.SetTransparency(NormalBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 1f, 0.5f, () =>
                {
                    FreeSpinBackground().SetActive(enable);
                });
                spriteUti.SetTransparency(normalSpinFrameBG.GetComponent<SpriteRenderer>(), 1f, 0.5f, null);

                spriteUti.SetTransparency(FreeSpinBackground().transform.Find("Background").GetComponent<SpriteRenderer>(), 0f, 0.5f, null);
                spriteUti.SetTransparency(freespinFrameBG.GetComponent<SpriteRenderer>(), 0f, 0.5f, null);
            }
        }

        protected override float InstantReelStopTime()
        {
            // Stops the reel-stop animation and the selected-icon coroutine so they cannot keep
            // moving reels after the instant stop, then resets the first reel and any custom reel
            // climax effect; 0.05 s is returned as the stop time.
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (coProcessSlotSelectedIcon != null)
            {
                StopCoroutine(coProcessSlotSelectedIcon);
            }

            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();

            if (currentSlotMachine is ICustomEffect) ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
           
            return 0.05f;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }
        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0L;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            base.ExitFreeSpinMode();
        }

        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            float waitTime = this.GetWaitTimeIfQuickSpin();

            yield return new WaitForSeconds(waitTime);
            // Storing the coroutine before starting it lets InstantReelStopTime find and stop it.
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            // Result handling starts only after the stop animation coroutine has run to
            // completion.
            StartCoroutine(OnReelStopped(spinType));
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // && binds tighter than ||, so this reads (GameId >= 400 and auto spin) or free spin
            // mode; for example GameId "350" in free spin still forces quick spin and returns 0.2.
            // int.Parse throws if GameId is not numeric.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == ModeType.FreeSpin) //Free Spin Now Turbo Mode
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;

            }
            else
            {
                // Outside forced turbo, the wait is 0.2 s with quick spin on and 0.5 s otherwise.
                return IsQuickSpin ? 0.2f : 0.5f;
            }
        }

        protected override float ReelWaitTime()
        {
            return REEL_WAIT_TIME;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return 0.15f;
        }

        /// <summary>
        /// Stops all reels in one pass, firing the first-reel event on column 0 and flagging the
        /// column equal to LastCol as the last reel, then starts the normal OnReelStopped handling.
        /// </summary>
        void InstantStopReelsSpin(SpinManager.Type spinType)
        {
            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            for (int col = 0; col < currentSlotMachine.Cols(); col++)
            {
                if (col == 0)
                {
                    TriggerFirstReelStopEvent();
                }
                bool isLastReel = col == currentSlotMachine.LastCol();

                slotReelsObject[col].GetComponent<ReelManager>().StopSpinningReel(col, true, isLastReel, true);
                OnThisReelStop(slotReelsObject[col], col);
            }

            StartCoroutine(OnReelStopped(spinType));
        }

        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            // A remainingFreeSpin of 0 still disables the free-spin stop button, since the test is
            // >= 0.
            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            audioMixerManager.StopAudioSourceSFX();
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            // inSpinning is cleared here only for a base-game spin with no jackpot and no auto
            // spin; in every other case the loop below yields each frame until other code clears
            // it.
            if (jackpotType == -1 && currentMode == ModeType.BaseGame && !IsAutoSpinAvailable())
                inSpinning = false;

            while (inSpinning)
            {
                yield return true;
            }

            DispatchUpdateDisplayEvent();
            // The coroutine is stored so a later GetSpinInfo or GetFreeSpinInfo can stop an
            // unfinished presentation.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            // Cancels win-line playback and any running result presentation before asking for the
            // next spin, so two results never animate at once.
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }
            // If reels are still spinning, the free-spin request is dropped after the button is
            // hidden and the presentation is stopped.
            if (inSpinning) yield break;
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        protected override void DimNotWinningIcon()
        {
            // dim is not reset per icon: once a winning icon with index 201, 202, 203 or 1 is met,
            // that icon and every winning icon visited after it in column-then-row order get z
            // -0.7 instead of -0.6.
            float dim = -0.6f;
            for (int cols = 0; cols < this.slotReelsObject.Length; cols++)
            {
                for (int rows = 0; rows < currentSlotMachine.Rows(); rows++)
                {
                    ReelManager reelManager = this.slotReelsObject[cols].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rows);
                    if (slotIcon.isWinningSymbol && slotIcon.Icon == 201 || slotIcon.isWinningSymbol && slotIcon.Icon == 202 || slotIcon.isWinningSymbol && slotIcon.Icon == 203 || slotIcon.isWinningSymbol && slotIcon.Icon == 1)
                        dim = -0.7f;
                    // Called for every icon, winning or not; only winning icons are moved forward.
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.isWinningSymbol) slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                        slotIcon.transform.localPosition.y, dim);
                }
            }
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Runs before the base effect so icons with index 2 are already highlighted and in
            // front at z -0.8 when the free-spin entry effect plays.
            HighLightFreeSpinSymbol();
            return base.EnterFreeSpinEffect(callFromLogin);
        }

        private void HighLightFreeSpinSymbol()
        {
            for (int cols = 0; cols < this.slotReelsObject.Length; cols++)
            {
                for (int rows = 0; rows < currentSlotMachine.Rows(); rows++)
                {
                    ReelManager reelManager = this.slotReelsObject[cols].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManager.GetSlotIconManagerOnRow(rows);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2)
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                            slotIcon.transform.localPosition.y, -0.8f);
                }
            }
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Reads the next reel, so currentReelIndex must be below the last reel index, and that
            // reel must carry a ReelManagerV3; no climax is shown once the next reel has stopped.
            if (slotReelsObject[currentReelIndex + 1].GetComponent<ReelManagerV3>().isSpinning)
            {
                // Example: two jackpot icons with reel 1 just stopped and reel 2 spinning gives
                // true; the same count at reel 2 does not. Two or more free-spin icons qualify at
                // any reel index from 1 upward.
                if (totalJackpotIcon >= 2 && currentReelIndex == 1)
                {
                    return true;
                }
                else if (totalFreeSpinIcon >= 2 && currentReelIndex >= 1)
                {
                    return true;
                }
            }
            return false;
        }

        public override int BigWinRatio()
        {
            return _room1600BigWinRatio;
        }
    }
}
