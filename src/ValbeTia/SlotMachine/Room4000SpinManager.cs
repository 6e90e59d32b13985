/*
 * Room-specific spin flow: after the reels stop it presents the result as a jackpot exit, a big
 * win, or ordinary wins with a coin count-up, an optional five-of-a-kind pause and a win-line
 * animation. No-win and non-big-win results end by calling OnFinishPlayWinLineAnimation or by
 * passing it as the win-line callback. EnterFreeSpinEffect hands off either to DoPreFreeSpin or to
 * the free-spin popup. freeType, read from the JSON response, picks two reels that turn into
 * jokers on the first free spin, and reel stop checks count jackpot and scatter reels to decide
 * zooms and climax effects.
 */
using UnityEngine;
using System.Collections;
using ValbeTia.SlotMachine.Model;
using System.Collections.Generic;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using UnityEngine.UI;
using SimpleJSON;
using UnityEngine.SceneManagement;
using static ValbeTia.SlotMachine.SpinManager;
using System;

namespace ValbeTia.SlotMachine
{
    public class Room4000SpinManager : ReelSpinManagerV3
    {
        [Space(10)]
        public GameObject controlPanelBG;
        public Sprite normalControlPanelBG;
        public Sprite freeSpinControlPanelBG;
        /// <summary>
        /// One overlay per reel, switched on for the two free-type reels and off for every reel on
        /// exit, so it needs at least as many entries as reelManager.
        /// </summary>
        public GameObject[] preFreeSpinReel;

        /// <summary>
        /// Left empty so the base bonus icon animation does not run in this room.
        /// </summary>
        protected override void DoBonusIconAnimation()
        {
        }

        protected override IEnumerator ResultPresentation(Type spinType)
        {
            SpecialEventChecking(spinType);
            // A jackpot with an amount ends the presentation here, before any win handling.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
                yield break;

            if (totalCoinsWin > 0)
            {
                // Big wins wait bigWinHoldTime; other wins start UpdateCoinLoop at once, given 2.5
                // for a five-of-a-kind total and 0 otherwise.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin == true)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else
                {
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
                // A positive time from CheckFiveOfAKind plays the five-of-a-kind sound and then
                // pauses for that long.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);

                if (waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();

                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && inBigWin == false)
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();

                if (inBigWin == false)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                if (isItBigWin == true)
                {
                    Debug.Log("BIG WIN");
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // Only a user-started spin with no respins left and no auto spin gets the win-line
                // animation, and the other cases finish at once; a big win inside this branch
                // calls neither path.
                if (spinType == SpinManager.Type.UserInitiated
                    && reSpin <= 0
                    && !IsAutoSpinAvailable())
                {
                    if (currentMode == (int)SpinManager.Mode.NormalMode
                      && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                    if (isItBigWin == false)
                    {
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                // A 2-second pause when win lines exist, before the animation
                                // starts.
                                yield return new WaitForSeconds(2f);
                            }
                            PlayWinLineAnimation(new ReelsLineManager.CallbackFunction(OnFinishPlayWinLineAnimation));
                        }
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

        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            // A null callback returns before any button state changes.
            if (callbackFunction == null)
            {
                return;
            }

            if (enterFreeSpinMode)
            {
                EnableFreeSpinButton();
            }
            else if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.OnlyShowSpinButton();
            }

            //jika di bonus pick atau freespin terakhir, tidak perlu nampilkan garis kemenangan
            if (!enterFreeSpinMode && currentMode == (int)SpinManager.Mode.BonusPick)
            {
                callbackFunction();
                return;
            }
            // With freeSpinTotalCount 10, the spin where freeSpinCurrentCount is 9 meets this test
            // and finishes without drawing lines.
            if (currentMode == (int)SpinManager.Mode.FreeSpinMode && slotdata.freeSpinCurrentCount + 1 == slotdata.freeSpinTotalCount)
            {
                callbackFunction();
                return;
            }

            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, false, callbackFunction);
        }

        //******************
        //FREESPIN FUNCTION
        //******************
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Order: grey the stop button, block input, wait REEL_WAIT_TIME, play the sound and
            // symbol animation, wait FreeSpinTimeDelay, then hide the panel and stop auto spin
            // before setting enterFreeSpinMode.
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());

            SlotMachineEvent.DoInputDisabled(true);
            yield return new WaitForSeconds(REEL_WAIT_TIME);

            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(ReelAnimation.FreeSpin);

            yield return new WaitForSeconds(FreeSpinTimeDelay());

            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();

            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp((int)GameFeatureCategory.FREESPIN);

            // Coming from bonus pick goes through DoPreFreeSpin(0); otherwise the popup is shown
            // directly, which ProcessPreFreeSpinData also does after reading its data.
            if (currentMode == (int)SpinManager.Mode.BonusPick)
                DoPreFreeSpin(0);
            else
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);

            Debug.Log("freespin is active!");
        }

        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode data = JSON.Parse(response);

            // These fields fill the free-spin counts and freeType, which ChangeIntoFreeSpin uses
            // on the first free spin.
            slotdata.freeSpinTotalCount = data["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = data["CurrentFreeSpins"].AsInt;
            freeType = data["FreeType"].AsInt;

            PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
        }

        /// <summary>
        /// The cast requires audioMixerManager to be a Room4000AudioManager; the win music changes
        /// before base.EnterFreeSpinMode and the panel background after it.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((Room4000AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            base.EnterFreeSpinMode();
            controlPanelBG.GetComponent<Image>().sprite = freeSpinControlPanelBG;
        }

        public override void ChangeIntoFreeSpin()
        {
            float timeDelay = 0f;
            if (NormalBackground() != FreeSpinBackground())
            {
                Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }

            // Animation For FreeType 
            if (slotdata.freeSpinCurrentCount == 1)
            {
                // Only the first free spin runs the free-type animation, and the free-spin panel
                // then appears 1 second later instead of at once.
                timeDelay = 1;
                DetermineFreeTypeAnimation(freeType);
            }

            LeanTween.delayedCall(this.gameObject, timeDelay, () =>
            {
                if (SM_FreeSpinControllerManager.Instance != null)
                    SM_FreeSpinControllerManager.Instance.ShowPanel(true);
            });
        }

        /// <summary>
        /// Maps types 1 to 5 to zero-based reel pairs; any other value leaves both at 0, so only
        /// preFreeSpinReel[0] is switched on.
        /// </summary>
        private void DetermineFreeTypeAnimation(int freeType)
        {
            int reel1 = 0, reel2 = 0;
            switch (freeType)
            {
                case 1:
                    reel1 = 0; reel2 = 2; //Reel 1 & Reel 3
                    break;
                case 2:
                    reel1 = 1; reel2 = 3; //Reel 2 & Reel 4
                    break;
                case 3:
                    reel1 = 2; reel2 = 3; //Reel 3 & Reel 4
                    break;
                case 4:
                    reel1 = 2; reel2 = 4; //Reel 3 & Reel 5
                    break;
                case 5:
                    reel1 = 3; reel2 = 4; //Reel 4 & Reel 5
                    break;
            }

            preFreeSpinReel[reel1].SetActive(true);
            preFreeSpinReel[reel2].SetActive(true);

            // Every icon on five rows of every reel is dimmed to half brightness; on the two
            // chosen reels each one is then restored and made a K_Joker.
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    ReelManager reelByIndex = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reelByIndex.GetSlotIconManagerOnRow(j);
                    GameObject normalReelIconClone = slotIcon.GetSymbolObject();

                    normalReelIconClone.GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f, 1);

                    if (i == reel1 || i == reel2)
                        StartCoroutine(StartPreFreeSpinAnimation(j * 0.05f,
                            normalReelIconClone, slotIcon, j));
                }
            }
        }

        /// <summary>
        /// Rows 0 to 3 wait their delay plus 0.2 seconds, so row 3 waits 0.35; row 4 changes at
        /// once.
        /// </summary>
        IEnumerator StartPreFreeSpinAnimation(float time, GameObject symbol, SlotIconManager sloticon, int i)
        {
            if (i == 4) //last icon before changing the screen
            {
                symbol.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                sloticon.Icon = (int)Icon.K_Joker;
            }
            else
            {
                yield return new WaitForSeconds(time);
                yield return new WaitForSeconds(0.2f);
                symbol.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
                sloticon.Icon = (int)Icon.K_Joker;
            }
        }

        /// <summary>
        /// Defaulting isLock to false makes a one-argument call unlock the reel.
        /// </summary>
        void SetReelLock(ReelManagerV3 reelManager, bool isLock = false)
        {
            if (isLock)
                reelManager.isReelLocked = true;
            else
                reelManager.isReelLocked = false;
        }

        /// <summary>
        /// Left empty, so the call in PlayWinLineAnimation during free-spin entry changes no button
        /// here.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        /// <summary>
        /// Clears the running win and freeType, unlocks every reel and hides its overlay before the
        /// base exit, then restores the normal panel background.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            for (int i = 0; i < reelManager.Length; i++)
            {
                SetReelLock(reelManager[i]);
                preFreeSpinReel[i].SetActive(false);
            }
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);

            ((Room4000AudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            base.ExitFreeSpinMode();
            controlPanelBG.GetComponent<Image>().sprite = normalControlPanelBG;
        }

        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            // Tallies the queued results for every row of this reel through ref counters that the
            // caller carries across reels; symbols other than these three are ignored.
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case (int)Icon.FreeSpin:
                        freespinIconCount++;
                        break;
                    case (int)Icon.Jackpot:
                        jackpotIcon += 1;
                        break;
                    case (int)Icon.Bonus:
                        bonusIconCount++;
                        break;
                }
            }
        }

        protected override void ReelSpinCompleteAction(int index)
        {
            // Counts earlier reels containing each symbol, then adds this one, and a jackpot on
            // this reel takes priority over a free-spin icon. For example, at index 2 with
            // jackpots on reels 0 and 1, jackpotCount reaches 3 before CheckCanPlaySoundScheme
            // decides on the zoom.
            int scatterCount = 0, jackpotCount = 0, bonusCount = 0;
            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains((int)Icon.Jackpot))
                    jackpotCount += 1;
                if (reelManager[i].IsReelContains((int)Icon.FreeSpin))
                    scatterCount += 1;
                if(reelManager[i].IsReelContains((int)Icon.Bonus))
                    bonusCount += 1;
            }

            if (reelManager[index].IsReelContains((int)Icon.Jackpot))
            {
                jackpotCount += 1;

                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotCount, 3,
                    ReelPattern.R5_123, false))
                    reelManager[index].ZoomSymbolOfType((int)Icon.Jackpot);
            }
            else if (reelManager[index].IsReelContains((int)Icon.FreeSpin))
            {
                scatterCount += 1;
                if (CommonFunction.CheckCanPlaySoundScheme(index, scatterCount, 3,
                    ReelPattern.R5_12345 , false))
                    reelManager[index].ZoomSymbolOfType((int)Icon.FreeSpin);
            }
        }

        //this function will be called in SpinManager 

        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            // The reel index is passed one-based, and either the jackpot check or the free-spin
            // check succeeding is enough to return true.
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon,
                3, ReelPattern.R5_123, false))
                return true;
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon,
                3, ReelPattern.R5_12345, false))
                return true;

            return false;
        }
    }
}
