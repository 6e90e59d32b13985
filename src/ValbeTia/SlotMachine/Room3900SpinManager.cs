/*
 * Tracks free-spin retriggers for room 3900 on top of the base spin manager, and shows the pending
 * count as "x N" text. ProcessServerFreeSpinData compares the server's TotalRetrigger with the
 * held count and sets checkRetrigger when it rises. ResultPresentation then plays the
 * extra-free-spin icon animation, and CheckFreeSpinNextMove shows the extra free spin instead of
 * preparing the next spin. When the remaining spins reach zero, ContinueNextFreeSpin starts
 * another round if retriggers remain, otherwise it ends free spins. EnterFreeSpinEffect uses up
 * one retrigger per entry made during play, and inChecking keeps next-move checks from
 * overlapping.
 */
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room3900SpinManager : ReelSpinManagerV3 {
        /// <summary>
        /// Made visible by UpdateRetriggerObj whenever the count is nonzero; it is hidden only
        /// where the count is seen to reach zero.
        /// </summary>
        public GameObject retriggerTextObj;

        public tk2dTextMesh retriggerText;


        /// <summary>
        /// True when the latest free-spin data reported more retriggers than were held before; read
        /// by ResultPresentation and CheckFreeSpinNextMove.
        /// </summary>
        private bool checkRetrigger;
        /// <summary>
        /// Set when free spins run out while retriggers remain; EnterFreeSpinMode reads it once and
        /// clears it.
        /// </summary>
        private bool checkEnterWithRetrigger;

        public delegate void PreFreeSpinResponse(int freeType, int subType);

        public event PreFreeSpinResponse OnPreFreeSpinResponse;

        /// <summary>
        /// The base call fills freeType and subType first, so listeners receive the freshly parsed
        /// values.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response) {
            base.ProcessPreFreeSpinData(response);
            DoPreFreeSpinResponse(freeType, subType);
        }

        /// <summary>
        /// Raising the event with no subscribers does nothing.
        /// </summary>
        public void DoPreFreeSpinResponse(int freeType, int subType) {
            if (OnPreFreeSpinResponse != null)
                OnPreFreeSpinResponse(freeType, subType);
        }

        /// <summary>
        /// Restores the retrigger display from the count that the base login processing holds; a
        /// count of zero leaves the text as it is.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData) {
            base.ProcessLoginLastResult(jsonData);
            UpdateRetriggerObj(totalRetrigger);
        }

        /// <summary>
        /// freeType is cleared before the base exit runs, then the win BGM returns to the normal
        /// clip; the cast requires the audio manager to be a Room3900AudioManager.
        /// </summary>
        public override void ExitFreeSpinMode() {
            freeType = 0;
            base.ExitFreeSpinMode();
            ((Room3900AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
        }

        /// <summary>
        /// Yielding true waits one frame, so this polls until any earlier check clears inChecking.
        /// </summary>
        protected override System.Collections.IEnumerator CheckFreeSpinNextMove() {
            while (inChecking) {
                yield return true;
            }

            inChecking = true;

            // With a new retrigger pending, inChecking is left true and the coroutine ends here;
            // ContinueNextFreeSpin resets it after the extra-free-spin flow.
            if (totalRetrigger > 0 && checkRetrigger) {
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                ShowExtraFreeSpin();
                yield break;
            }
            else if (remainingFreeSpin >= 0) {
                if (slotdata.totalWin > 0) {
                    yield return new WaitForSeconds(NextFreeSpinWinDelay());
                }
                else {
                    yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                }
                PrepareNextFreeSpin();
            }
            else {
                PrepareNextFreeSpin();
            }

            inChecking = false;
        }

        /// <summary>
        /// Example: 1 held and 2 from the server sets checkRetrigger, and the text update is left
        /// to EnableRetriggerObj after the popup; 2 held and 2 reported updates the text at once.
        /// </summary>
        public override void ProcessServerFreeSpinData(string jsonData) {
            base.ProcessServerFreeSpinData(jsonData);
            var root = SimpleJSON.JSON.Parse(jsonData);

            if (totalRetrigger < root["TotalRetrigger"].AsInt) {
                checkRetrigger = true;
            }
            else {
                checkRetrigger = false;
            }

            totalRetrigger = root["TotalRetrigger"].AsInt;
            if (!checkRetrigger) {
                UpdateRetriggerObj(totalRetrigger);
            }


            // Needed because UpdateRetriggerObj only ever shows the text.
            if (totalRetrigger == 0) {
                retriggerTextObj.SetActive(false);
            }
        }

        /// <summary>
        /// Clearing inChecking reopens CheckFreeSpinNextMove; the count event receives
        /// FreeSpinRemains minus one.
        /// </summary>
        public override void ContinueNextFreeSpin() {
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);

            // A nonzero count, negative included, fetches the next free spin; zero with retriggers
            // starts another round through CheckNextMove with the BGM stopped; zero with none
            // returns to normal play and re-enables input.
            if (remainingFreeSpin != 0) {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0 && totalRetrigger > 0) {
                StartCoroutine(CheckNextMove(false));
                audioMixerManager.StopAudioSourceBGM();
                checkEnterWithRetrigger = true;
            }
            else if (remainingFreeSpin == 0 && totalRetrigger == 0) {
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
        /// Holds input for REEL_WAIT_TIME, plays the free-spin symbols, waits FreeSpinTimeDelay,
        /// then hides the play controls and stops auto spin before the popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin) {
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);

            if (totalRetrigger > 0) {
                // A login entry restores a count that has not been used yet, so only entries made
                // during play use one up; for example 1 becomes 0 and the text is hidden.
                if (!callFromLogin) {
                    totalRetrigger--;
                }

                if (totalRetrigger == 0) {
                    retriggerTextObj.SetActive(false);
                }
                UpdateRetriggerObj(totalRetrigger);
                SM_FreeSpinControllerManager.Instance.FreeSpinButton(true);
                SM_FreeSpinControllerManager.Instance.ShowStopBtn(false);
            }

            // Mode 4 opens the free-spin selection popup instead of the plain free-spin popup.
            if (currentMode == 4) {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            Debug.Log("freespin is active!");
        }

       public override void EnterFreeSpinMode()
        {
            base.EnterFreeSpinMode();
            ((Room3900AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            // Example: 1234567 coins shows as "1,234,567" under a comma-grouping culture, and the
            // trailing 0 in the format makes zero show as "0".
            if (checkEnterWithRetrigger)
            {
                SM_FreeSpinControllerManager.Instance.textFreeSpinTotalWin.GetComponent<EasyFontTextMesh>().Text = (SM_FreeSpinControllerManager.Instance.freeSpinsTotalCoinsWin).ToString("###,###,###,##0");
            }
            checkEnterWithRetrigger = false;
        }

        /// <summary>
        /// Schedules the delayed count refresh before the base shows the extra free spin.
        /// </summary>
        protected override void ShowExtraFreeSpin() {
            EnableRetriggerObj();
            base.ShowExtraFreeSpin();
        }

        /// <summary>
        /// The delay is 1.5 seconds and the callback reads totalRetrigger when it fires, not when
        /// it is scheduled.
        /// </summary>
        void EnableRetriggerObj() {
            LeanTween.delayedCall(retriggerTextObj, 1.5f, () => {
                UpdateRetriggerObj(totalRetrigger);
            });
        }

        /// <summary>
        /// Ends at once when a jackpot was won. A big win holds for bigWinHoldTime and skips the
        /// line display, and a five-of-a-kind lengthens the coin loop to 2.5. A result with no win
        /// still goes through the retrigger animation or the finish callback.
        /// </summary>
        protected override System.Collections.IEnumerator ResultPresentation(SpinManager.Type spinType) {
            SpecialEventChecking(spinType);
            if (jackpotType != -1 && slotdata.jackpotAmount > 0) {
                yield break;
            }

            if (totalCoinsWin > 0) {
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin) {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else {
                    if (slotdata.totalWinOfAKind == 5) {
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    }
                    else {
                        StartCoroutine(UpdateCoinLoop());
                    }
                }

                float waitTime = 0;
                // A positive value means five of a kind was found; it plays the matching sound and
                // waits that long.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2) {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (waitTime > 0) {
                    yield return new WaitForSeconds(waitTime);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin) {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }
                if (!inBigWin) {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();

                if (isItBigWin) {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // For a plain spin with no respin or auto spin, the spin button returns only in
                // normal mode with no free spins awarded. A free-spin award finishes directly
                // instead of playing the symbol animation.
                if (spinType == SpinManager.Type.NormalSpin && reSpin <= 0 && !IsAutoSpinAvailable()) {
                    if (currentMode == SpinManager.Mode.Normal && slotdata.freeSpinTotalCount == 0) {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    if (!isItBigWin) {//playwinline
                        if (slotdata.freeSpinTotalCount > 0) {
                            OnFinishPlayWinLineAnimation();
                        }
                        else {
                            PlayWinSymbolAnimation(symbolAnimationTime);
                        }
                    }
                }
                else {

                    if (checkRetrigger) {
                        StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                    }
                    else {
                        OnFinishPlayWinLineAnimation();
                    }
                }

            }
            else {
                if (checkRetrigger) {
                    StartCoroutine(AnimateExtraFreeSpinIconAnimation(OnFinishPlayWinLineAnimation));
                }
                else {
                    OnFinishPlayWinLineAnimation();
                }
            }
        }

        /// <summary>
        /// Animates every visible icon 2 or 20 to 29 and moves it to z -0.8. It always waits 2
        /// seconds before the callback, even when no such icon was found.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(System.Action callBackFunction) {
            bool checkSymbol = false;
            for (int i = 0; i < slotReelsObject.Length; i++) {
                for (int j = 0; j < currentSlotMachine.Rows(); j++) {
                    var symbol = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (symbol.Icon == 2 || (symbol.Icon >= 20 && symbol.Icon < 30)) {
                        symbol.GetSpriteAnimator().StopAndResetFrame();
                        symbol.AnimateIcon();
                        symbol.transform.localPosition = new Vector3(symbol.transform.localPosition.x, symbol.transform.localPosition.y, -0.8f);
                        checkSymbol = true;
                    }
                }
            }
            if (checkSymbol) {
                PlayExtraFreeSpinSFX();
                ((Room3900AudioManager)audioMixerManager).PlaySymbolSfx(6);
            }
            yield return new WaitForSeconds(2f);
            callBackFunction();
        }

        /// <summary>
        /// Reel indices are made 1-based. Jackpot icons need 3 on the first three reels, and
        /// free-spin icons need 3 across all five reels.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex) {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
                return true;
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 3, ReelPattern.R5_12345, true))
                return true;
            return false;
        }

        /// <summary>
        /// Earlier reels are counted for symbols 5 and 25, while the current reel also counts 2,
        /// and a reel holding 5 is scored only as jackpot. Example: 5 on reels 0, 1 and 2 gives a
        /// jackpotScore of 3 at index 2.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index) {
            int bonusScore = 0, jackpotScore = 0;
            for (int i = 0; i < index; ++i) {
                if (reelManager[i].IsReelContains(5)) {
                    ++jackpotScore;
                }
                if (reelManager[i].IsReelContains(25)) {
                    ++bonusScore;
                }
            }

            if (reelManager[index].IsReelContains(5)) {
                ++jackpotScore;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotScore, 3, ReelPattern.R5_123)) {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(2) || reelManager[index].IsReelContains(25)) {
                ++bonusScore;
                if (CommonFunction.CheckCanPlaySoundScheme(index, bonusScore, 3, ReelPattern.R5_12345, true)) {
                    reelManager[index].ZoomSymbolOfType(2);
                }
            }
        }

        /// <summary>
        /// Symbol 25 counts as a free-spin icon and 5 as a jackpot icon; bonusIconCount is never
        /// changed.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon) {
            for (int j = 0; j < currentSlotMachine.Rows(); j++) {
                var symbol = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j);
                switch (symbol) {
                    case 25:
                        freespinIconCount++;
                        break;
                    case 5:
                        jackpotIcon++;
                        break;
                }
            }
        }

        protected override void EnableFreeSpinButton() {
            // Do nothing
        }

        /// <summary>
        /// A count of zero leaves the object as it is; 3 shows "x3".
        /// </summary>
        void UpdateRetriggerObj(int _totalRetrigger) {
            if (_totalRetrigger != 0) {
                retriggerTextObj.SetActive(true);
                retriggerText.text = "x" + _totalRetrigger;
            }
        }
    }
}
