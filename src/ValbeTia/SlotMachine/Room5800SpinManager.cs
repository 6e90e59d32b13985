/*
 * Runs the result phase of this room's spins. It handles jackpot exits, big-win holds, the
 * five-of-a-kind wait, win sounds, showing all wins and scatters, and then either the looping
 * win-line animation or the finish callback. It reads the server's scatter JSON into lists that
 * PlayScatterWin later uses to pick which columns light up. It also controls free-spin entry and
 * exit (popups, the toast and a win-BGM swap) and the climax condition for jackpot icons.
 * ResultPresentation turns instant stop off, and GetSpinInfo or GetFreeSpinInfo turns it back on
 * for the next spin.
 */
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Config;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using static ValbeTia.SlotMachine.SpinManager;
using static ValbeTia.SlotMachine.Sound.GameAudioManager;

namespace ValbeTia.SlotMachine
{
    public class Room5800SpinManager : ReelSpinManagerV3
    {

        public GameObject preFreeSpin;
        /// <summary>
        /// Both are found before base.Awake, so they are set before the base class initialises.
        /// </summary>
        Room5800AudioManager room5800audioManager;

        PlayControllerManagerV5 playControllerV5;
        public GameObject freeSpinMultiplierTxt;

        public GameObject multiplierGlowObject;

        /// <summary>
        /// ProcessWinningScatterData adds one entry per scatter record. PlayScatterWin reads only
        /// the first symbol, and IsFromLeft needs exactly one direction.
        /// </summary>
        public List<int> scatterWinningSymbolList = new List<int>();
        public List<int> scatterDirectionList = new List<int>();

        protected override void Awake()
        {
            room5800audioManager = FindObjectOfType<Room5800AudioManager>();

            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();

            base.Awake();
        }

        /// <summary>
        /// Instant stop is turned off for the whole presentation. Symbols are set to z -0.01, and
        /// special events are checked before any win handling.
        /// </summary>
        protected override IEnumerator ResultPresentation(Type spinType)
        {

            playControllerV5.disableInstantStop = true;

            room5800audioManager.StopASInSpinBgm();

            ShowSymbol(-0.01f);

            SpecialEventChecking(spinType);

            // A jackpot type with a positive amount skips the rest of this presentation.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }
            else if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
                    // five of a Kind only run if(isItBigWin == false) based on server logic
                    if (slotdata.totalWinOfAKind == 5)
                    {
                       // The 2.5 argument is passed only when a five-of-a-kind animation follows.
                       StartCoroutine(UpdateCoinLoop(2.5f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop());
                    }
                }

                float waitTime = 0f;


                // A five-of-a-kind result normally returns 2, so the wait below is 2.5 s.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (waitTime > 0f && currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }


                if (waitTime > 0f)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }


                // for fix wild payout animation
                if (!inBigWin)
                {
                    ShowAllWins();

                    // display scatter animation
                    PlayScatterWin();

                    PlayHighSymbolSfx();
                }

                // Runs for big wins as well as normal wins.
                DimNotWinningIcon();

                if (isItBigWin)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);


                    currentSlotMachine.ShowBigWin();
                }

                // Only a manual regular spin with no respin and no auto spin takes this branch.
                // For a non-big win, free spins, a bonus or no win lines finish at once. Otherwise
                // it waits 2 s, stops the scatter animation and loops the win lines.
                if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0)
                    { 
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (!isItBigWin)
                    {
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2);
                            }

                            // scatter animated stop
                            StopIconAnimate();
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // This path covers free spins, respins and auto spins. A scatter-only win
                    // replays the scatter and waits symbolAnimationTime. A big win leaves
                    // finishing to OnBigWinFinish.
                    if (slotdata.winLineCount == 0)
                    {
                        PlayScatterWin();
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isItBigWin)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                // No coins won: finish at once.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Clears winningLineList and both scatter lists, but not coinsWin, and then appends one
        /// coin entry per record. sCoinWin and numberOfScatterSymbolsInLine keep only the last
        /// record's values.
        /// </summary>
        protected override void ProcessWinningScatterData(string rawJsonData)
        {
            JSONNode jsonNode = JSON.Parse(rawJsonData);
            JSONArray winningScatterNode = jsonNode["WinningScatter"].AsArray;

            winningLineList.Clear();
            scatterWinningSymbolList.Clear();
            scatterDirectionList.Clear();

            foreach (JSONNode winningScatter in winningScatterNode)
            {
                scatterWinningSymbolList.Add(winningScatter["Symbol"].AsInt);
                scatterDirectionList.Add(winningScatter["Direction"].AsInt);

                sCoinWin = winningScatter["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = winningScatter["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }
        }

        /// <summary>
        /// Does nothing unless sCoinWin is positive. It lights icons matching the first record's
        /// symbol or WILD. With more than one record every column is scanned. With a single
        /// left-start record it scans the first N columns; otherwise it scans the last N. Every
        /// icon is cast to Room5800SymbolManager.
        /// </summary>
        private void PlayScatterWin()
        {

            if (sCoinWin > 0)
            {
                if (scatterWinningSymbolList.Count > 1)
                {

                    for (int col = 0; col < reelManager.Length; col++)
                    {
                        for (int row = 0; row < currentSlotMachine.Rows(); row++)
                        {
                            SlotIconManager icon = reelManager[col].GetSlotIconManagerOnRow(row);
                            if (icon.Icon == scatterWinningSymbolList[0] || icon.Icon == (int)ICON.WILD)
                            {
                                ((Room5800SymbolManager)icon).isWinningSymbol = true;
                                ((Room5800SymbolManager)icon).SetIconColorToWhite();

                                icon.AnimateIcon();

                                ((Room5800SymbolManager)icon).GetFrame().SetActive(true);
                            }
                        }
                    }

                }
                else if (IsFromLeft())
                {

                    for (int col = 0; col < numberOfScatterSymbolsInLine; col++)
                    {
                        for (int row = 0; row < currentSlotMachine.Rows(); row++)
                        {
                            SlotIconManager icon = reelManager[col].GetSlotIconManagerOnRow(row);
                            if (icon.Icon == scatterWinningSymbolList[0] || icon.Icon == (int)ICON.WILD)
                            {
                                ((Room5800SymbolManager) icon).isWinningSymbol = true;
                                ((Room5800SymbolManager)icon).SetIconColorToWhite();

                                icon.AnimateIcon();

                                ((Room5800SymbolManager)icon).GetFrame().SetActive(true);
                            }
                        }
                    }

                }
                else
                {

                    // Example: 5 reels and 3 symbols give firstCol 2, so columns 4, 3 and 2 are
                    // scanned.
                    for (int firstCol = reelManager.Length - numberOfScatterSymbolsInLine, col = reelManager.Length - 1; col >= firstCol; col--)
                    {
                        for (int row = 0; row < currentSlotMachine.Rows(); row++)
                        {
                            SlotIconManager icon = reelManager[col].GetSlotIconManagerOnRow(row);
                            if (icon.Icon == scatterWinningSymbolList[0] || icon.Icon == (int)ICON.WILD)
                            {
                                ((Room5800SymbolManager) icon).isWinningSymbol = true;
                                ((Room5800SymbolManager)icon).SetIconColorToWhite();

                                icon.AnimateIcon();

                                ((Room5800SymbolManager)icon).GetFrame().SetActive(true);
                            }
                        }
                    }

                }
            }

        }

        /// <summary>
        /// Returns true only for exactly one recorded direction equal to REEL_1; zero or several
        /// directions give false.
        /// </summary>
        private bool IsFromLeft()
        {
            bool isLeft = false;

            if (scatterDirectionList.Count == 1)
            {
                isLeft = scatterDirectionList[0] == (int)Direction.REEL_1 ? true : false;
            }

            return isLeft;
        }
        /// <summary>
        /// Clears totalWin, then waits REEL_WAIT_TIME. It plays the free-spin sound, highlights the
        /// symbols, waits FreeSpinTimeDelay, hides the controls and stops auto spin. It sets
        /// enterFreeSpinMode, which LineSlotAnimation reads to shorten its per-line wait, and then
        /// opens the popup that fits the mode.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);

            slotdata.totalWin = 0;

            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();

            StopIconAnimate();

            HighLightFreeSpinSymbol();

            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            enterFreeSpinMode = true;

            // do not mute the bgm for room 5800
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(1);

            ShowSymbol(0f);

            // In BONUS mode it shows the selection popup, fades the BGM and raises the mode update
            // with NORMAL and BONUS. Any other mode gets the plain free-spin popup.
            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();

                ((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();

                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            }

            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Scales the toast to zero and swaps in the free-spin win BGM before
        /// base.EnterFreeSpinMode runs. The cast needs the current machine to be a SlotMachineP053.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP053)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0f, 0f, 0f);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            if (preFreeSpin != null)
                preFreeSpin.SetActive(false);

            base.EnterFreeSpinMode();
        }

        /// <summary>
        /// Reverses the entry changes: the toast returns to scale 1 and the normal win BGM comes
        /// back. totalCoinsWin and freeType are cleared before the base exit runs.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;

            freeType = 0;

            ((SlotMachineP053)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1f, 1f, 1f);

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
        }


        /// <summary>
        /// Reads the free-spin totals and type from the response, then shows the free-spin popup
        /// with false.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode jsonNode = JSON.Parse(response);
            slotdata.freeSpinTotalCount = jsonNode["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = jsonNode["CurrentFreeSpins"].AsInt;
            freeType = jsonNode["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);

        }


        /// <summary>
        /// Counts the queued result of each visible row. FRAME_1 counts as a free-spin icon,
        /// JACKPOT_1 as jackpot and BONUS_1 as bonus, and other icons are ignored. A reel queued
        /// with FRAME_1, another icon and FRAME_1 adds 2 to freespinIconCount.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
                {

                    case (int)ICON.FRAME_1:
                        freespinIconCount++;
                        break;

                    case (int)ICON.JACKPOT_1:
                        jackpotIcon++;
                        break;

                    case (int)ICON.BONUS_1:
                        bonusIconCount++;
                        break;
                }
            }

        }

        protected override void ReelSpinCompleteAction(int index)
        {
            int specialSymbolCount = 0;
            int jackpotSymbolCount = 0;
            int scatterSymbolCount = 0;

            for (int i = 0; i < index; i++)
            { 
                if (reelManager[i].IsReelContains((int)ICON.JACKPOT_1))
                {
                    jackpotSymbolCount += 1;
                }
                if (reelManager[i].IsReelContains((int)ICON.FRAME_1))
                {
                    specialSymbolCount += 1;
                }
                if (reelManager[i].IsReelContains((int)ICON.BONUS_1))
                {
                    scatterSymbolCount += 1;
                }
            }

        }

        /// <summary>
        /// Only the jackpot total matters. The reel index is passed one-based with threshold 3 and
        /// pattern R5_135, and the bonus and free-spin totals are ignored.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_135))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Acts only when the big win closes with coins won. After 0.1 s it shows and dims the
        /// wins. After symbolAnimationTime more it loops the win lines, unless there are no lines
        /// or auto spin is available, in which case it finishes.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0)
            {
                
                if (currentSlotMachine is ICustomAudioV2)
                {
                    ((ICustomAudioV2)currentSlotMachine).AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();

                    DimNotWinningIcon();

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

        /// <summary>
        /// Turns instant stop back on after ResultPresentation turned it off, resets the audio and
        /// sets symbols to z 0 before the base request runs.
        /// </summary>
        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0)
        {
            playControllerV5.disableInstantStop = false;
            audioMixerManager.EnterDefault();

            ShowSymbol();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            ShowSymbol();

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Applies posZ to every visible icon through its layer and position setter;
        /// ResultPresentation passes -0.01, and spin start passes 0.
        /// </summary>
        private void ShowSymbol(float posZ = 0f)
        {
            for (int col = 0; col < reelManager.Length; col++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager icon = reelManager[col].GetSlotIconManagerOnRow(row);
                    ((Room5800SymbolManager)icon).SetLayerAndPosition(posZ);
                }
            }
        }

    }
}
