/*
 * Runs the result and free-spin flow for room 4100 on top of ReelSpinManagerV3. After a spin,
 * ResultPresentation sequences several steps: coin counting, five-of-a-kind and win sounds, icon
 * highlighting, then either the big-win popup or the win-line and free-spin-icon animations. Every
 * path except a jackpot or a big win hands control to OnFinishPlayWinLineAnimation, and big wins
 * continue in OnBigWinFinish. Server JSON handlers fill scatterWinningSymbolList, sCoinWin and
 * coinsWin, and DoScatterTriggerEvent and DimNotWinningIcon read that list to pick scatter icons.
 * Reel-stop hooks count symbols 5, 25 and 3 to zoom symbols and decide on the climax effect, and
 * the free-spin entry and exit overrides switch music, popups and the multiplier labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LordaVex;
using OneSAPI;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Sound.Reel;
using ValbeTia.Utils;
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// The casts to Room4100AudioManager below require audioMixerManager to be of that type
    /// whenever the scatter, free-spin-icon or BONUS entry paths run.
    /// </summary>
    public class Room4100SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Labels that SetFreeSpinMultiplier overwrites, each one, with the current free-spin
        /// multiplier.
        /// </summary>
        public tk2dTextMesh[] multiplierTxt;
        /// <summary>
        /// Optional object hidden when free-spin mode starts; a null reference is skipped.
        /// </summary>
        public GameObject preFreeSpin;

        /// <summary>
        /// Symbol ids of the scatters that won in the last parsed free-spin result; rebuilt by
        /// ProcessWinningScatterData and read through CheckIsWinningScatter.
        /// </summary>
        public List<int> scatterWinningSymbolList;
        /// <summary>
        /// When true, GetSpinInfo puts the mixer back in its default state before each spin
        /// request; also returned by IsRandomBgm.
        /// </summary>
        public bool isRandomBgm = true;

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            SpecialEventChecking(spinType);

            // A triggered jackpot (type other than -1 with a positive amount) ends the
            // presentation here, after the special-event check, with no coin count, win sounds or
            // line animations, and without calling OnFinishPlayWinLineAnimation.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                // A big win sets inBigWin and holds for bigWinHoldTime without starting the coin
                // loop here; otherwise the coin loop is started as a separate coroutine and runs
                // alongside the rest of this one.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }else{
                    // A win recorded as five of a kind passes 2.5 to UpdateCoinLoop instead of 0.
                    if (slotdata.totalWinOfAKind == 5)
                    {
                        StartCoroutine(UpdateCoinLoop(2.5f));
                    }
                    else
                    {
                        StartCoroutine(UpdateCoinLoop(0));
                    }
                }

                float waitTime = 0f;
                // CheckFiveOfAKind returns how long its effect needs, 0 when there is none. A
                // positive value plays the custom five-of-a-kind sound and pauses for that time
                // plus half a second, e.g. 2.0 gives a 2.5 second wait before the general win
                // sound.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                // During a big win the per-symbol wins and the high-symbol sound are held back;
                // OnBigWinFinish shows them after the popup closes.
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                // Dimming runs for big wins too, so the grid is already highlighted beneath the
                // popup.
                DimNotWinningIcon();

                if (isItBigWin)
                {
                    Debug.Log("BIG WIN");

                    // totalWin is set before ShowBigWin, because the room's ShowBigWin reads
                    // slotdata.totalWin for the amount it displays.
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Manual spins only (no re-spin pending, auto spin unavailable). The spin button
                // is shown again after REEL_WAIT_TIME only in normal mode with no free spins
                // awarded.
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == (int)FreeSpinType.NORMAL && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (!isItBigWin)
                    {
                        // Awarded free spins, a bonus, or no win lines skip the line cycle and go
                        // to the free-spin icon animation, which calls the finish handler at once
                        // when no extra spins were added. Otherwise a two second pause keeps the
                        // all-wins display up before PlayWinLineAnimation starts.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            StartCoroutine(AnimateExtraFreeSpinIconAnimation(delegate ()
                            {
                                OnFinishPlayWinLineAnimation();
                            }));
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2f);
                            }
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }

                }
                else
                {
                    // Auto spins, re-spins and other spin types never play the line cycle; with no
                    // win lines they first wait symbolAnimationTime.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (!isItBigWin)
                    {
                        StartCoroutine(AnimateExtraFreeSpinIconAnimation(delegate ()
                        {
                            OnFinishPlayWinLineAnimation();
                        }));
                    }
                }
            }
            else
            {
                // No coins won: hand over to the finish handler immediately.
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            // The mixer is reset before the base request, and the base coroutine is yielded, so
            // this one completes only when the base spin-info step does.
            if (isRandomBgm)
            {
                audioMixerManager.EnterDefault();
            }
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            isFreeSpinFromLogin = callFromLogin;

            // Entry runs in a fixed order: press effect and input lock, totalWin cleared,
            // REEL_WAIT_TIME pause, free-spin sound and reel symbol animation, then a
            // FreeSpinTimeDelay pause. After that the play controls are hidden and auto spin
            // stopped before any popup appears.
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            // Flag set only after auto spin is stopped and before the feature popup is raised.
            enterFreeSpinMode = true;

            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            // BONUS mode fades the room music, opens the free-spin selection and switches audio
            // and game mode from NORMAL to BONUS; every other mode shows the plain free-spin
            // popup.
            if (currentMode == (int)FreeSpinType.BONUS)
            {
                ((Room4100AudioManager)audioMixerManager).PlayBGMFadeOut();
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
                audioMixerManager.EnterBonus();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
            // Multiplier labels are refreshed last, from whatever GetFreeSpinType reports at this
            // point.
            SetFreeSpinMultiplier();
            Debug.Log("freespin is active!");
        }
        public override void EnterFreeSpinMode()
        {
            // Win-BGM rooms switch to the free-spin win music before the base class enters the
            // mode.
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.ChangeWinBgmWith((WinBgmGameAudioManager)audioMixerManager, audioMixerManager.clip.freeWinBgm, true);
            }
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            base.EnterFreeSpinMode();
        }
        /// <summary>
        /// Empty override: the base class's free-spin button enabling does nothing in this room.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        public override void ExitFreeSpinMode()
        {
            // Restores the normal win music and clears totalCoinsWin, freeType, coin text size and
            // the free-spin button before calling the base exit.
            if (currentSlotMachine.IsWinBgm())
            {
                WinBgmGameAudioManager.ChangeWinBgmWith((WinBgmGameAudioManager)audioMixerManager, audioMixerManager.clip.normalWinBgm, true);
            }
            totalCoinsWin = 0;
            freeType = (int)FreeSpinType.NORMAL;
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            base.ExitFreeSpinMode();
        }
        /// <summary>
        /// Counts special symbols in the reel's queued result row by row: 25 adds a free-spin icon,
        /// 5 a jackpot icon, 3 a bonus icon, anything else nothing. Counts arrive by ref and are
        /// added to, not reset, e.g. a queued column 25, 8, 3 raises the free-spin and bonus counts
        /// by one each.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int index = 0; index < currentSlotMachine.Rows(); index++)
            {

                int symbol = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(index);
                switch (symbol)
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
                    default:
                        break;
                }
            }
        }

        protected override void ReelSpinCompleteAction(int index)
        {
            int totalFreeSpinIcon = 0;
            int totalJackpotIcon = 0;
            int totalBonusIcon = 0;

            // Counts reels, not icons, among those before the stopped reel; a reel holding two 25
            // symbols still adds one.
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    totalJackpotIcon++;
                }
                if (reelManager[i].IsReelContains(25))
                {
                    totalFreeSpinIcon++;
                }
                if (reelManager[i].IsReelContains(3))
                {
                    totalBonusIcon++;
                }
            }
            // For the reel that just stopped, 5 takes precedence: if present only the jackpot
            // count is checked and zoomed, and 25 is looked at only when 5 is absent. E.g. reels 0
            // and 1 hold 25 and reel 2 stops with 25, so the shared check gets index 2 and count
            // 3.
            if (reelManager[index].IsReelContains(5))
            {
                totalJackpotIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalJackpotIcon, 2, ReelPattern.R5_15))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(25))
            {
                totalFreeSpinIcon++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, totalFreeSpinIcon, 2, ReelPattern.R5_15))
                {
                    reelManager[index].ZoomSymbolOfType(25);
                }
            }
        }

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // Passes the reel number (index plus one) with the jackpot count, then with the
            // free-spin count, to the shared climax check; either one passing is enough, and the
            // bonus count plays no part.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 2, ReelPattern.R5_15))
            {
                return true;
            }
            else if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 2, ReelPattern.R5_15))
            {
                return true;
            }
            return false;
        }

        protected override float ShowAllWins()
        {
            // Scatter icons are animated before the base shows the other wins, and only when the
            // last parsed scatter result paid coins.
            if (sCoinWin > 0)
            {
                DoScatterTriggerEvent();
            }

            return base.ShowAllWins();
        }

        protected override void DoScatterTriggerEvent()
        {
            int count = 0;

            // Animates each icon on every reel and row whose symbol is a winning scatter, counting
            // them. The scatter win sound plays only for three or more, e.g. two matches animate
            // but stay silent.
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    ReelManager reel = slotReelsObject[i].GetComponent<ReelManager>();

                    SlotIconManager winningIconManager = reel.GetSlotIconManagerOnRow(j);

                    int icon = winningIconManager.Icon;
                    if (CheckIsWinningScatter(icon))
                    {
                        winningIconManager.AnimateIcon();
                        ++count;
                    }
                }
            }
            if (count >= 3)
            {
                audioMixerManager.PlaySfx(((Room4100AudioManager)audioMixerManager).symbolSfx[(int)Room4100AudioManager.SymbolSfxType.SCATTER_WINNING], null);
            }
        }

        protected override void DimNotWinningIcon()
        {
            // Each icon first applies its own win highlight; winning symbols then get local z
            // -0.6, as do winning scatters while scatter coins are won, and those scatters are
            // also set to opaque white.
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = reelManager[i].GetSlotIconManagerOnRow(j);
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (CheckIsWinningScatter(slotIcon.Icon) && sCoinWin > 0)
                    {
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = new UnityEngine.Color(1f, 1f, 1f, 1f);
                        slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }

                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    }
                }
            }
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            // Multiplier labels are set after the base parses the login result, so a free-spin
            // session restored at login shows its multiplier.
            base.ProcessLoginLastResult(jsonData);
            SetFreeSpinMultiplier();
        }
        public override void ProcessServerSpinData(string rawJsonData)
        {
            // The free-spin type is read from the same raw JSON after the base has processed it.
            base.ProcessServerSpinData(rawJsonData);
            ProcessFreeSpinType(rawJsonData);
        }
        private void SetFreeSpinMultiplier()
        {
            // Maps the free-spin type to its label value: BONUS 2, REGULAR 4, SCATTER 6, ULTIMATE
            // 8; any other type, NORMAL included, leaves 0.
            int multiplierValue = 0;
            switch (GetFreeSpinType())
            {
                case (int) FreeSpinType.BONUS:
                    multiplierValue = 2;
                    break;
                case (int)FreeSpinType.REGULAR:
                    multiplierValue = 4;
                    break;
                case (int)FreeSpinType.SCATTER:
                    multiplierValue = 6;
                    break;
                case (int)FreeSpinType.ULTIMATE:
                    multiplierValue = 8;
                    break;
            }
            for (int i = 0; i < multiplierTxt.Length; i++)
            {
                multiplierTxt[i].text = multiplierValue.ToString();
            }
        }

        protected override void OnBigWinFinish(bool isShow)
        {
            // Acts only when the popup closes with coins won. After 0.1 s it shows all wins and
            // dims the grid. After symbolAnimationTime more it stops icon animation, then plays
            // the win lines if there are any and auto spin is unavailable, or the free-spin icon
            // animation otherwise; both routes end in OnFinishPlayWinLineAnimation.
            if (isShow == false && totalCoinsWin > 0)
            {
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, delegate ()
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, delegate ()
                    {
                        StopIconAnimate();

                        if(slotdata.winLineCount != 0 && !IsAutoSpinAvailable())
                        {
                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }else{
                            StartCoroutine(AnimateExtraFreeSpinIconAnimation(delegate (){
                                OnFinishPlayWinLineAnimation();
                            }));
                        }
                    }));
                }));
            }
        }

        public bool IsRandomBgm()
        {
            return isRandomBgm;
        }
        
        /// <summary>
        /// Calls callBackFunction exactly once, at once when no free spins were added. Otherwise
        /// each visible 25 symbol is reset, animated, highlighted, set to white and moved to z -0.8
        /// rather than the -0.6 used for other wins; the free-spin sound then plays and two seconds
        /// pass before the callback.
        /// </summary>
        protected IEnumerator AnimateExtraFreeSpinIconAnimation(Action callBackFunction)
        {
            if(addFreeSpins <= 0)
            {
                callBackFunction();
                yield break;
            }

            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager slotIcon = slotReelsObject[i].GetComponent<ReelManager>().GetSlotIconManagerOnRow(j);
                    if (slotIcon.Icon == 25)
                    {
                        slotIcon.GetSpriteAnimator().StopAndResetFrame();

                        slotIcon.AnimateFreeSpinIcon();
                        slotIcon.HighLightWinAndSpecialSymbol();
                        slotIcon.GetSymbolObject().GetComponent<tk2dSprite>().color = UnityEngine.Color.white;
                        slotIcon.transform.localPosition = new UnityEngine.Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8f);
                    }
                }
            }
            audioMixerManager.PlaySfx(((Room4100AudioManager)audioMixerManager).symbolSfx[(int)Room4100AudioManager.SymbolSfxType.FREESPIN_WINNING], null);
            yield return new WaitForSeconds(2.0f);
            callBackFunction();
        }
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            // Scatter data is parsed before the base handler, so scatterWinningSymbolList and
            // sCoinWin are current when the base runs.
            ProcessWinningScatterData(jsonData);
            base.ProcessServerFreeSpinData(jsonData);
        }
        protected override void ProcessWinningScatterData(string rawJsonData)
        {
            // Clears winningLineList and the scatter list, then each WinningScatter entry appends
            // its symbol to scatterWinningSymbolList and its coins to coinsWin. sCoinWin and
            // numberOfScatterSymbolsInLine are overwritten per entry, so the last entry's values
            // remain. An empty array leaves both lists empty and sCoinWin unchanged.
            var json = SimpleJSON.JSON.Parse(rawJsonData);
            var winningData = json["WinningScatter"].AsArray;
            winningLineList.Clear();
            scatterWinningSymbolList.Clear();
            foreach (JSONNode node in winningData)
            {
                scatterWinningSymbolList.Add(node["Symbol"].AsInt);
                sCoinWin = node["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = node["NumberOfSymbol"].AsInt;
                coinsWin.Add(sCoinWin);
            }

        }

        /// <summary>
        /// Linear membership test against scatterWinningSymbolList; false when the list is empty.
        /// </summary>
        private bool CheckIsWinningScatter(int symbol)
        {
            for (int i = 0; i < scatterWinningSymbolList.Count; i++)
            {
                if (symbol == scatterWinningSymbolList[i])
                {
                    return true;
                }
            }
            return false;
        }
    }
}
