/*
 * Extends the shared reel spin flow for room 5200. It presents results after the reels stop, runs
 * entry into and exit from free spin mode, and counts icons 25, 5 and 3 to trigger zoom and climax
 * effects. Each spin request through GetSpinInfo or GetFreeSpinInfo re-enables instant stop on
 * both play controllers, hides the multiplier glow and puts symbols back at depth 0.
 * ResultPresentation then disables instant stop again and moves symbols to -0.01. The free spin
 * multiplier label is refreshed after login data is restored and after the free spin entry popup.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// spin manager for room 5200
    /// </summary>
    public class Room5200SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Hidden when free spin mode starts, and skipped if unassigned.
        /// </summary>
        public GameObject preFreeSpin;
        private Room5200AudioManager room5200audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;
        /// <summary>
        /// Must carry a tk2dTextMesh, whose text SetFreeSpinMultiplier overwrites.
        /// </summary>
        public GameObject freeSpinMultiplierTxt;
        /// <summary>
        /// Shown only when a non-big win finishes outside a manual spin, and hidden again at the
        /// start of the next spin request.
        /// </summary>
        public GameObject multiplierGlowObject;

        /// <summary>
        /// FindObjectOfType returns null when no such object is in the scene, and all three
        /// references are dereferenced later without checks.
        /// </summary>
        protected override void Awake()
        {
            room5200audioManager = FindObjectOfType<Room5200AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            base.Awake();
        }

        /// <summary>
        /// 10. result presentation
        /// played based on current state of slot machine
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Instant stop stays off for the whole presentation and is turned back on only by the
            // next GetSpinInfo or GetFreeSpinInfo call.
            this.playControllerV5.disableInstantStop = true;
            this.freeSpinControllerV4.disableInstantStop = true;
            // Moves every symbol to z = -0.01; the next spin request resets it to 0.
            ShowSymbol(-0.01f);
            SpecialEventChecking(spinType);

            // A set jackpot type (anything but -1) together with a positive jackpot amount ends
            // the presentation here, so no win display, coin loop or line animation runs.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    // inBigWin suppresses the general win sound, ShowAllWins and the high symbol
                    // sound below; the big win path holds for bigWinHoldTime instead of starting a
                    // coin loop.
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
                    // A five-of-a-kind win gets the longer 2.5 second coin loop; other wins use
                    // the default duration.
                    if (slotdata.totalWinOfAKind == 5)
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    else
                        StartCoroutine(UpdateCoinLoop());
                }

                var waitTime = 0f;
                // A positive return is treated as five of a kind. Its sound plays only if the slot
                // machine implements ISupportCustomAudioV2, and the method then waits the returned
                // time plus 0.5 s (for example, 2 s becomes 2.5 s).
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                //on five
                var customAudio = currentSlotMachine as ISupportCustomAudioV2;
                if (waitTime > 0 && customAudio != null)
                {
                    customAudio.GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                //on general win
                if (customAudio != null && !inBigWin)
                {
                    customAudio.GetCustomAudioV2().GeneralWinSfx();
                }

                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                if (isItBigWin)
                {
                    // totalWin is set from this spin's total before the big win event is raised
                    // and the big win is shown.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // A manual spin with no respins left and no auto spin. The spin button comes back
                // only in normal mode with no free spins pending.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable()) //true spin
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (!isItBigWin)
                    {
                        // count down or skip line animation
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2f);
                            }

                            StopIconAnimate(); //stop animation
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // Free spin, auto spin or respin path. With no line wins it waits
                    // symbolAnimationTime; a non-big win then lights the multiplier glow and
                    // finishes at once without line animation.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isItBigWin)
                    {
                        ActiveMutilplierGlow(true);
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // A spin with no coins won finishes immediately.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// 11. enter free spin
        /// triggered from spin info event dispatcer
        /// trigger this effect if it is between first spin and last spin
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // A free spin restored at login skips the reel effects. It shows the selection popup
            // in bonus mode or the free spin popup otherwise, then hides the play controller and
            // ends.
            isFreeSpinFromLogin = callFromLogin;
            if (callFromLogin)
            {
                if (currentMode == SlotMachineCore.GameMode.BONUS)
                {
                    PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                    (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut(); //directly fade out bgm from here
                    SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
                }
                else
                {
                    PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
                }

                SM_PlayControllerManager.Show(false);
                yield break;
            }

            // For a live trigger: show the press effect, disable input, clear totalWin, wait
            // REEL_WAIT_TIME, then highlight and animate the free spin symbols for
            // FreeSpinTimeDelay before hiding controls and stopping auto spin.
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            ShowSymbol();

            //free spin pop up condition
            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                // Bonus mode opens the free spin selection with the bgm fade and panel sound; any
                // other mode gets the plain free spin popup.
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                (audioMixerManager as WinBgmGameAudioManager).PlayBGMFadeOut(); //directly fade out bgm from here
                room5200audioManager.PlayBonusPanelDownSfx();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            // The multiplier label is set only after the popup has been requested.
            SetFreeSpinMultiplier();

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// when enter free spin
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP053)currentSlotMachine).ToastMessageObject().transform.localScale = Vector3.zero;
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm);

            //disable normal multiplier glow
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            // Above, the toast was scaled to zero and the free win bgm swapped in;
            // ExitFreeSpinMode restores the toast to scale 1 and the normal win bgm.
            room5200audioManager.PlayBonusPanelUpSfx();
            base.EnterFreeSpinMode();
        }

        public override void ExitFreeSpinMode()
        {
            // Clears the win total and free type, stops icon animations and undoes dimming and
            // line drawing before handing over to the base exit.
            totalCoinsWin = 0;
            freeType = 0;
            StopIconAnimate();
            RestoreIconColor();
            ((SlotMachineP053)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            (audioMixerManager as WinBgmGameAudioManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm);
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// 9. process pre free spin data
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            // Reads the free spin total, current count and free type from the response, then shows
            // the free spin popup.
            var node = SimpleJSON.JSON.Parse(response);
            slotdata.freeSpinTotalCount = node["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = node["CurrentFreeSpins"].AsInt;
            freeType = node["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        /// <summary>
        /// 5.2 sum icon in this reel
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            // Counts every matching row, not every reel: a reel whose queued rows are 25, 7, 25
            // adds 2 to freespinIconCount. Icons other than 25, 5 and 3 are ignored.
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(row))
                {
                    case 25:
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
        /// 4.1 this is an addtional function to make the reel if stop with special icon, perform additional effect and sfx
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            // Earlier reels add at most one per icon type each, however many copies they hold.
            // Example: at index 2, if reel 0 and reel 2 contain icon 25 and reel 1 does not, the
            // free spin count passed on is 2.
            var currentFreeSpinIcon = 0;
            var currentJackpotIcon = 0;
            var currentBonusIcon = 0;

            for (var i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                    currentJackpotIcon++;

                if (reelManager[i].IsReelContains(25))
                    currentFreeSpinIcon++;

                if (reelManager[i].IsReelContains(3))
                    currentBonusIcon++;
            }

            // Icon 5 is checked first, so a reel holding both 5 and 25 only ever zooms icon 5.
            if (reelManager[index].IsReelContains(5))
            {
                currentJackpotIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, currentJackpotIcon, 2, ReelPattern.R5_15))
                {
                    reelManager[index].ZoomSymbolOfType(5);

                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                currentFreeSpinIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, currentFreeSpinIcon, 3, ReelPattern.R5_12345))
                {
                    reelManager[index].ZoomSymbolOfType(25);

                }
            }
        }

        /// <summary>
        /// 5.3.1 can do climax effect condition
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // The reel number is passed 1-based. Icon 5 is tested with count 2 and pattern R5_15,
            // and icon 25 with count 3 and pattern R5_12345; either match is enough.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R5_15))
            {
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// restore color
        /// </summary>
        protected void RestoreIconColor()
        {
            // Clears drawn lines and sets every symbol's tint back to opaque white, undoing both
            // win dimming and the 0.5 grey from HighLightFreeSpin.
            reelsLineManager.ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    var slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
                }
            }
        }

        /// <summary>
        /// show all win on big win finish
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            // Runs only when the big win is closing (isShow false) and coins were won. After 0.1 s
            // it shows all wins and dims the rest. After another symbolAnimationTime it plays line
            // animation if lines exist and auto spin is not available, and otherwise finishes
            // directly.
            if (!isShow && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () => //bug fix bgm play then overlap with all win sfx
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                    // The inner coroutine is kept in completeActionCO.
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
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

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0)
        {
            // Per-spin reset before the base request, which this coroutine waits on to completion.
            this.playControllerV5.disableInstantStop = false;
            this.freeSpinControllerV4.disableInstantStop = false;
            ActiveMutilplierGlow(false);
            ShowSymbol();
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            // Same per-spin reset as GetSpinInfo, applied before a free spin request.
            this.playControllerV5.disableInstantStop = false;
            this.freeSpinControllerV4.disableInstantStop = false;
            ActiveMutilplierGlow(false);
            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
            // Runs after the base has restored the last result, so the label reflects the restored
            // free spin type.
            SetFreeSpinMultiplier();
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // The base handles the data first; the same raw JSON is then passed to
            // ProcessFreeSpinType.
            base.ProcessServerSpinData(rawJsonData);

            ProcessFreeSpinType(rawJsonData);
        }

        /// <summary>
        /// Sets only the z of every reel and row symbol, with 0 by default and -0.01 during result
        /// presentation. Each row's icon manager is expected to be a Room5200SymbolManager.
        /// </summary>
        private void ShowSymbol(float posZ = 0f)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);

                    //set layer to back
                    (slotIcon as Room5200SymbolManager).SetLayerAndPosition(posZ);
                }
            }
        }

        private void ActiveMutilplierGlow(bool isActive = true) => multiplierGlowObject.SetActive(isActive);

        private void SetFreeSpinMultiplier()
        {
            // Free spin types 1 to 4 map to multipliers 2 to 5, so type 3 shows "x4". Any other
            // value yields -1 and the label reads "x-1".
            var multiplier = 0;
            switch (GetFreeSpinType())
            {
                case 1: //x2
                    multiplier = 2;
                    break;
                case 2://x3
                    multiplier = 3;
                    break;
                case 3://x4
                    multiplier = 4;
                    break;
                case 4://x5
                    multiplier = 5;
                    break;
                default:
                    multiplier = -1;
                    break;
            }

            freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + multiplier.ToString();
        }
    }
}
