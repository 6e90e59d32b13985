/*
 * Drives one slot room's spin cycle on top of ReelSpinManagerV2: it times the reel stop, then
 * presents the result in priority order (jackpot, then big win, then an ordinary win, else
 * straight to finish), and runs the free-spin entry and per-spin message panels. Server spin JSON
 * is read for scatter wins before the base parser runs, and ResetSpinStatus clears those scatter
 * fields and the jackpot marker between spins. Presentation is spread over coroutines and
 * LeanTween delayed calls, and their handles (stopReelCo, completeActionCO, coResultPresentation)
 * are stopped when a new spin is requested, so old animations do not overlap the next result. The
 * static big-win event and a language registration tie the manager to popups and locale switching.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room2300SpinManager : ReelSpinManagerV2, ILanguageManager
    {
        /// <summary>
        /// Found by type in Start and may stay null if the scene has none, which is why
        /// UpdateQuickSpinState checks it.
        /// </summary>
        private Room2300PlayController playController;
        /// <summary>
        /// Holds the second, 2.2 s delayed step of the post-big-win sequence so GetSpinInfo can
        /// cancel it when the player spins again.
        /// </summary>
        private Coroutine completeActionCO;
        
        public AudioClip alertSfx;

        public GameObject freespinMsgParentObj;
        public GameObject freespinMsgNormalObj;
        public GameObject freespinMsgFinalObj;
        public GameObject freespinMsgYouwonText;
        public GameObject[] freespinMsgRemainSpinText;
        
        /// <summary>
        /// Returned from BigWinRatio, where the base class can read it.
        /// </summary>
        readonly int bigwinRatio = 10;
        /// <summary>
        /// Seconds that winning symbols animate before the win-line animation replaces them, in
        /// both ResultPresentation and OnBigWinFinish.
        /// </summary>
        readonly float symbolAnimationTime = 2.2f;
        public float freespinRetriggerDelayTime = 1.5f;
        public float freespinMsgDelayTime = 1f;
        /// <summary>
        /// Kept at zero in Start and returned by DelayForEnableSpinButton, so no extra delay is
        /// added before the spin button is re-enabled.
        /// </summary>
        private float delayEnableSpinTime = 0.0f;

        /// <summary>
        /// Set by PreparingReelStop to the running stop animation so InstantReelStopTime can stop
        /// it mid-way.
        /// </summary>
        protected IEnumerator stopReelCo;
        
        /// <summary>
        /// Raised by DoJackpotTriggerEvent 5.5 s after a jackpot with the jackpot type, the amount
        /// and OnFinishPlayWinLineAnimation as the callback to run when the jackpot display ends;
        /// ResultPresentation only takes the jackpot path while it has a subscriber.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventRoom2300;

        protected override void Start()
        {
            // Registering before base.Start lets this manager receive ChangeLanguage calls through
            // ILanguageManager.
            LanguageManager.Register(this);
            base.Start();

            playController = FindObjectOfType<Room2300PlayController>();
            delayEnableSpinTime = 0.0f;
            // Quick spin starts off on every load and the settings toggle is redrawn to match.
            IsQuickSpin = false;
            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }
        }

        void OnEnable()
        {
            // The subscription is removed in OnDisable, so a disabled manager does not react to
            // big-win popups.
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
        }

        /// <summary>
        /// Called when the big-win popup shows or hides; only the hide (isShow false) does
        /// anything, resuming the win presentation that ResultPresentation held back for a big win.
        /// </summary>
        private void OnBigWinFinish(bool isShow)
        {
            // Normal-play branch: after 0.1 s all wins are shown and losers dimmed, then after
            // symbolAnimationTime (2.2 s) icon animation stops and win lines play.
            if (isShow == false && totalCoinsWin > 0 && enterFreeSpinMode == false)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2) currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, (() =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, (() =>
                    {
                        StopIconAnimate();
                        PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                    })));
                })));
            }
            // In free-spin mode only the static win display is restored; the win-line step is left
            // to the free-spin flow.
            if (isShow == false && enterFreeSpinMode == true)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2) currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, (() =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                })));
            }
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        /// <summary>
        /// Chooses one path per spin: a jackpot needs a subscriber, jackpotType other than -1 and a
        /// positive jackpotAmount; otherwise any positive totalCoinsWin is presented; otherwise the
        /// spin finishes at once.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            if (Room2300SpinManager.OnTriggerJackpotEventRoom2300 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
            else if (totalCoinsWin > 0)
            {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin)
                {
                    // Marking the big win here makes DimNotWinningIcon skip dimming, and the 1 s
                    // wait lets the alert sound play before anything else shows.
                    inBigWin = true;
                    audioMixerManager.PlaySfx(alertSfx);
                    yield return new WaitForSeconds(1f);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f));
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                // CheckFiveOfAKind returns how long its effect runs; for example a return of 2
                // makes the routine wait 2.5 s before showing the wins.
                float waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2) currentSlotMachine).FiveOfAKindSfx();
                }

                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }
                
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2) currentSlotMachine).GeneralWinSfx();
                }

                ShowAllWins();
                DimNotWinningIcon();
                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Win lines are animated here only for a manual Spin with no respin pending and
                // auto spin off; auto, free and re-spins skip to OnFinishPlayWinLineAnimation so
                // the next spin can start.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button comes back early only in normal mode with no free spins
                    // awarded.
                    if(currentMode == SpinManager.Mode.NormalSpin && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    yield return new WaitForSeconds(symbolAnimationTime);
                    // For a big win the win-line step is left to OnBigWinFinish, which runs once
                    // the big-win popup closes.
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
        /// Timeline: at 1 s jackpot icons are raised, grown to 1.2 over 0.5 s and animated, shrunk
        /// back 2.5 s after that (ending near 4.5 s), and at 5.5 s the room's jackpot event is
        /// raised.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {
            LeanTween.delayedCall(1f, delegate
            {
                DimNotWinningIcon();

                for (int reel = 0; reel < slotReelsObject.Length; ++reel)
                {
                    for (int row = 0; row < currentSlotMachine.Rows(); ++row)
                    {
                        ReelManager reelManagerRef = slotReelsObject[reel].GetComponent<ReelManager>();
                        SlotIconManager slotIcon = reelManagerRef.GetSlotIconManagerOnRow(row);
                        int icon = slotIcon.Icon;
                        // Matches any icon code whose decimal text starts with 5, so codes such as
                        // 5, 51 or 500 all count as jackpot icons.
                        bool isJackpotIcon = icon.ToString().StartsWith("5");
                        if (isJackpotIcon)
                        {
                            // A z of -0.8 moves the jackpot icon in front of the other symbols
                            // while it is scaled up.
                            if (slotIcon != null) slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                            audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2f,1.2f,1f), 0.5f).setEase(LeanTweenType.easeOutElastic).setOnComplete(delegate
                            {

                                if (slotIcon != null)
                                    slotIcon.GetSpriteAnimator().Play("5-Animate");

                                LeanTween.delayedCall(2.5f, delegate
                                {
                                    if (slotIcon != null)
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1f, 1f,1f), 0.5f).setEase(LeanTweenType.easeOutElastic);
                                });
                            });
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5f, delegate
            {
                OnTriggerJackpotEventRoom2300(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        protected override void DoBonusIconAnimation()
        {

        }

        /// <summary>
        /// Visits every reel and row, asking each symbol to stop its win animation before the line
        /// animation takes over.
        /// </summary>
        private void StopIconAnimate()
        {
            for (int reel = 0; reel < slotReelsObject.Length; ++reel)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); ++row)
                {
                    ReelManager reelManagerRef = slotReelsObject[reel].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManagerRef.GetSlotIconManagerOnRow(row);
                    slotIcon.StopAnimateIcon();
                }
            }
        }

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
            return bigwinRatio;
        }

        /// <summary>
        /// Cancels the running stop animation and selected-icon coroutine, resets the first reel's
        /// stats and any custom climax effect, and reports zero wait so the reels stop instantly.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            if (stopReelCo != null) StopCoroutine(stopReelCo);
            if (coProcessSlotSelectedIcon != null) StopCoroutine(coProcessSlotSelectedIcon);

            slotReelsObject[0].GetComponent<ReelManager>().ResetStats();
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

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
        }

        /// <summary>
        /// The running win total is cleared and the coin text restored before the base exits
        /// free-spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Waits 0.2 s (quick spin) or 0.5 s, runs the stop animation through stopReelCo so it can
        /// be interrupted, then starts OnReelStopped.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");

            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            StartCoroutine(OnReelStopped(spinType));
        }

        protected override float GetWaitTimeIfQuickSpin()
        {
            // The && binds first: quick spin is forced when GameId parses to 400 or more while
            // auto spin runs, or in free-spin mode whatever the GameId; for example a GameId of
            // "450" with auto spin off in normal mode falls through to the player's setting.
            if (int.Parse(GameId) >= 400 && IsAutoSpinAvailable() || currentMode == SpinManager.Mode.FreeSpin)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
                return 0.2f;
            }

            return IsQuickSpin ? 0.2f : 0.5f;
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
        /// Disables the spin controls, silences sound effects and clears old win totals before
        /// waiting for spinning to end and starting ResultPresentation.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            if (spinType == SpinManager.Type.Spin)
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            if (remainingFreeSpin >= 0)
            {
                SM_FreeSpinControllerManager.Instance.DisableStopSpinBtn();
            }

            audioMixerManager.StopAudioSourceSFX();
            
            ResetTotalWin();
            SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();

            // Only a normal, manual, non-jackpot spin clears inSpinning here; in the other cases
            // the loop below yields once per frame until inSpinning is cleared elsewhere.
            if (jackpotType == -1 && currentMode == SpinManager.Mode.NormalSpin && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            while (inSpinning)
                yield return true;

            DispatchUpdateDisplayEvent();

            // The handle is kept so GetSpinInfo and GetFreeSpinInfo can stop an unfinished
            // presentation before the next spin.
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Stops win-line sound, the delayed post-big-win step, win-line coroutines and the current
        /// presentation before the base requests the next spin, so none of them run over the new
        /// result.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            audioMixerManager.StopWinLineSFX();

            if (completeActionCO != null)
                StopCoroutine(completeActionCO);

            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null) StopCoroutine(coResultPresentation);

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Same clean-up as GetSpinInfo for free spins, also hiding the free-spin button while the
        /// request is made.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            audioMixerManager.StopWinLineSFX();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            reelsLineManager.CancelWinLineCoroutine();
            if (coResultPresentation != null) StopCoroutine(coResultPresentation);

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// During a big win nothing is dimmed; otherwise each symbol is highlighted or dimmed, and
        /// scatters (icon 2) are forced back to full white while a scatter win is paid.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) return;

            for (int reel = 0; reel < slotReelsObject.Length; ++reel)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); ++row)
                {
                    ReelManager reelManagerRef = slotReelsObject[reel].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManagerRef.GetSlotIconManagerOnRow(row);

                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2 && sCoinWin > 0)
                    {
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                    }
                    if (slotIcon.isWinningSymbol)
                    {
                        // Winning symbols move forward by row: row 0 goes to z -0.3, row 1 to
                        // -0.25, row 2 to -0.2, so each row sits at its own depth.
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.3f + (row * (0.05f)));
                    }

                }
            }
        }

        /// <summary>
        /// Sequence: 0.5 s, highlight scatters and lock input, 0.5 s, free-spin sound and reel
        /// animation, FreeSpinTimeDelay, then hide the normal controls, stop auto spin and open the
        /// free-spin popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Add some delay for Checking Scatter
            yield return new WaitForSeconds(0.5f);

            // Icon 2 is the scatter code, the same one DoScatterTriggerEvent reacts to.
            CheckSpecialSymbolToHighlight(2);

            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(currentSlotMachine.playController.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);

            yield return new WaitForSeconds(0.5f);
            
            PlayFreeSpinWinSFX();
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
        /// Resets every symbol's sprite animation, reapplies highlighting and pulls scatters (icon
        /// 2) to z -0.8 in front of the others.
        /// </summary>
        private void HighLightFreeSpinSymbol()
        {
            for (int reel = 0; reel < slotReelsObject.Length; ++reel)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); ++row)
                {
                    ReelManager reelManagerRef = slotReelsObject[reel].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManagerRef.GetSlotIconManagerOnRow(row);

                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.Icon == 2)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                    }
                }
            }
        }

        /// <summary>
        /// currentReelIndex is zero-based while CheckCanDoClimax takes a one-based reel number; the
        /// climax fires for 3 jackpot icons under ReelPattern.R5_234 or 3 free-spin icons under
        /// ReelPattern.R5_12345.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_234)) return true;
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345)) return true;

            return false;
        }

        public override void ChangeIntoFreeSpin()
        {
            float delay = 0;
            // The free-spin background is switched on only when it differs from the normal one.
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }

            // Bound to this gameObject; the free-spin panel is shown only if its manager instance
            // exists.
            LeanTween.delayedCall(this.gameObject, delay, delegate ()
            {
                if (SM_FreeSpinControllerManager.Instance != null) SM_FreeSpinControllerManager.Instance.ShowPanel(true);
            });
        }

        protected override void EnableFreeSpinButton()
        {
        }

        /// <summary>
        /// Stops at the first matching symbol and highlights the whole board once, so
        /// HighLightFreeSpinSymbol runs at most once per call and not at all if no symbol has the
        /// code.
        /// </summary>
        private void CheckSpecialSymbolToHighlight(int iconCode)
        {
            for (int reel = 0; reel < slotReelsObject.Length; ++reel)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); ++row)
                {
                    ReelManager reelManagerRef = slotReelsObject[reel].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManagerRef.GetSlotIconManagerOnRow(row);

                    if (slotIcon.Icon == iconCode)
                    {
                        HighLightFreeSpinSymbol();
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// The retrigger banner stays up for freespinRetriggerDelayTime (1.5 s by default) and then
        /// hands off to PrepareNextFreeSpin.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            LeanTween.delayedCall(extraFreeSpin, freespinRetriggerDelayTime, delegate ()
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
        /// Set when the last-spin message has been shown so the next call skips the message, goes
        /// straight to the base and clears the flag.
        /// </summary>
        private bool checkLastFreeSpin = false;
        protected override void PrepareNextFreeSpin()
        {
            // Example: with 3 spins left the normal panel shows "3"; with 1 left the final panel
            // shows and the flag is set; either way the base runs after freespinMsgDelayTime.
            if (slotdata.FreeSpinRemains != 0 && checkLastFreeSpin == false)
            {
                freespinMsgParentObj.SetActive(true);
                freespinMsgYouwonText.transform.parent.gameObject.SetActive(false);

                if (slotdata.FreeSpinRemains == 1) // Last FreeSpin
                {
                    freespinMsgNormalObj.SetActive(false);
                    freespinMsgFinalObj.SetActive(true);
                    checkLastFreeSpin = true;
                }
                else
                {
                    freespinMsgNormalObj.SetActive(true);
                    freespinMsgFinalObj.SetActive(false);
                    foreach (var txt in freespinMsgRemainSpinText)
                    {
                        if (txt.GetComponentInChildren<tk2dTextMesh>() != null)
                        {
                            txt.GetComponentInChildren<tk2dTextMesh>().text = slotdata.FreeSpinRemains.ToString();
                        }
                    }
                }

                if (slotdata.totalWin > 0)
                {
                    freespinMsgYouwonText.transform.parent.gameObject.SetActive(true);
                    if (freespinMsgYouwonText.GetComponentInChildren<tk2dTextMesh>() != null)
                    {
                        // The format inserts group separators, so 1234567 is shown as 1,234,567.
                        freespinMsgYouwonText.GetComponentInChildren<tk2dTextMesh>().text = slotdata.totalWin.ToString("###,###,###,##0");
                    }
                }

                LeanTween.delayedCall(gameObject, freespinMsgDelayTime, (() =>
                {
                    freespinMsgParentObj.SetActive(false);
                    base.PrepareNextFreeSpin();
                }));
            }
            else
            {
                base.PrepareNextFreeSpin();
                checkLastFreeSpin = false;
            }
        }

        /// <summary>
        /// Before the base displays all wins, a paid scatter win (sCoinWin above zero) adds the
        /// scatter pulse.
        /// </summary>
        protected override float ShowAllWins()
        {
            if (sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }
            return base.ShowAllWins();
        }

        private void DoScatterTriggerEvent()
        {
            for (int reel = 0; reel < slotReelsObject.Length; ++reel)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); ++row)
                {
                    ReelManager reelManagerRef = slotReelsObject[reel].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelManagerRef.GetSlotIconManagerOnRow(row);
                    int icon = slotIcon.Icon;


                    switch (icon)
                    {
                        case 2:// Scatter Symbol
                            slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -1f);
                            // Scatters are brought to z -1 and scaled to 1.3 and back with a
                            // ping-pong loop of 2, each leg taking 0.5 s.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.3f, 1.3f, 1.3f), 0.5f).setLoopPingPong(2);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// English shows the EN objects and hides the CN ones, Chinese does the reverse; any other
        /// locale code leaves both arrays as they were.
        /// </summary>
        public virtual void ChangeLanguage(LanguageData data)
        {
            switch (data.localeCode)
            {
                case LocaleCode.EN:
                    foreach (var obj in freespinMsgEN)
                    {
                        obj.SetActive(true);
                    }
                    
                    foreach (var obj in freespinMsgCN)
                    {
                        obj.SetActive(false);
                    }
                    
                    break;
                case LocaleCode.CN:
                    foreach (var obj in freespinMsgEN)
                    {
                        obj.SetActive(false);
                    }

                    foreach (var obj in freespinMsgCN)
                    {
                        obj.SetActive(true);
                    }
                    break;
            }
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Scatter data must be read before the base parser runs.
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Filled from the last WinningScatter entry of the latest server reply and zeroed by
        /// ResetWinningScatter.
        /// </summary>
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;

        private void ProcessWinningScatterData(string rawJsonData)
        {
            var rawData = SimpleJSON.JSON.Parse(rawJsonData);

            var arrayWinningScatter = rawData["WinningScatter"].AsArray;

            // winningLineList is emptied here, before base.ProcessServerSpinData runs on the same
            // JSON.
            winningLineList.Clear();

            // Each entry overwrites the three scatter fields, so only the last entry's values
            // remain, while every entry's CoinsWin is appended to coinsWin; an empty array changes
            // neither.
            foreach (SimpleJSON.JSONNode winningScatter in arrayWinningScatter)
            {
                scatterSymbol = winningScatter["Symbol"].AsInt;
                sCoinWin = winningScatter["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningScatter["NumberOfSymbol"].AsInt;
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
        /// jackpotType -1 means no jackpot, which ResultPresentation and OnReelStopped test for;
        /// scatter fields are cleared before the base reset.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Objects switched on for one language and off for the other by ChangeLanguage.
        /// </summary>
        public GameObject[] freespinMsgEN;
        public GameObject[] freespinMsgCN;
    }
}
