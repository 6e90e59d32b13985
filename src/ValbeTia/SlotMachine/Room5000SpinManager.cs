/*
 * Runs this room's spin flow on top of ReelSpinManagerV3. It handles how results are shown,
 * entering and leaving free spin, and the reel-stop climax and zoom effects. Instant stop is
 * turned off on both play controllers during ResultPresentation and turned back on in
 * PreparingReelStop, GetSpinInfo and GetFreeSpinInfo. dimSymbolsLayer is shown whenever all wins
 * are displayed and hidden again at each new spin and each change of free-spin mode. On entering
 * free spin, freeType selects freeSpinReelList, which Room5000ReelManager reads to fill those
 * reels with icon 201. A run of reels whose visible rows are all FREE_SPIN, starting at reel 1,
 * decides which reels get the free-spin highlight, zoom and climax.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Network;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;
using SimpleJSON;

namespace ValbeTia.SlotMachine
{
    public class Room5000SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Filled by DetectHighReelSymbol when free spin starts and emptied in ExitFreeSpinMode.
        /// The reel managers read it through FreeSpinReel.
        /// </summary>
        [SerializeField]
        private List<int> freeSpinReelList;

        /// <summary>
        /// Reel indices that pass IsFreeSpinReel in an unbroken run from reel 1, rebuilt on each
        /// call to HighLightFreeSpinSymbol.
        /// </summary>
        [SerializeField]
        private List<int> Full201;

        /// <summary>
        /// Built by the same rule, but rebuilt on every ReelSpinCompleteAction.
        /// CanDoClimaxEffectCondition uses whichever version was built last.
        /// </summary>
        [SerializeField]
        private List<int> Full201_Climax;

        public GameObject preFreeSpin;

        private Room5000AudioManager room5000audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;

        public GameObject dimSymbolsLayer;

        private ShakeEffect shakeEffect;

        /// <summary>
        /// Collaborators are found by scene search before base.Awake runs, and each lookup takes
        /// the first object of that type it finds.
        /// </summary>
        protected override void Awake()
        {
            dimSymbolsLayer.SetActive(false);
            room5000audioManager = FindObjectOfType<Room5000AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();

            shakeEffect = FindObjectOfType<ShakeEffect>();
            base.Awake();
        }

        /// <summary>
        /// Presents the spin outcome. A jackpot with a positive amount ends the coroutine right
        /// after the special-event check. A big win holds for bigWinHoldTime and leaves showing the
        /// wins to OnBigWinFinish. Other wins count up coins, with a 2.5 s loop for a
        /// five-of-a-kind win, and show all wins straight away.
        /// </summary>
        protected override IEnumerator ResultPresentation(Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            // Moves the bottom visible symbol of each reel slightly forward; GetSpinInfo and
            // GetFreeSpinInfo put it back at z 0.
            ShowSymbol(posZ: -0.01f);
            SpecialEventChecking(spinType);

            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);
                if (isItBigWin == true)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                }
                else if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(2.5f)); // hard code
                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                float waitTime = 0.0f;
                // A positive time from CheckFiveOfAKind triggers the five-of-a-kind sound when
                // supported, then a wait of that time plus 0.5 s.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                if (currentSlotMachine is ISupportCustomAudioV2 && waitTime > 0.0f)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                }

                if (waitTime > 0.0f)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }

                if (currentSlotMachine is ISupportCustomAudioV2 && inBigWin == false)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                if (inBigWin == false)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }
                DimNotWinningIcon();

                // For a big win, totalWin is set and the big-win event is raised at once. The
                // shake stops and the big-win display opens 2 s later.
                if (isItBigWin == true)
                {
                    slotdata.totalWin = totalCoinsWin;
                    SlotMachineEvent.DoBigWinEvent(true);

                    PlayShakeEffect();
                    LeanTween.delayedCall(this.gameObject, 2, shakeEffect.Stop);
                    LeanTween.delayedCall(this.gameObject, 2, currentSlotMachine.ShowBigWin);
                }

                // This branch handles a manual spin with no respin left and no auto spin. The spin
                // button comes back only in normal mode with no free spins pending. Win-line
                // animation plays only when there are win lines and no free spin or bonus follows,
                // after a 2 s wait and with icon animation stopped. Otherwise the spin finishes at
                // once.
                if (spinType == Type.Spin && reSpin <= 0 && IsAutoSpinAvailable() == false)
                {
                    if (currentMode == SpinManager.Mode.Normal && slotdata.freeSpinTotalCount == 0)
					{
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (isItBigWin == false)
                    {
                        if (slotdata.freeSpinTotalCount > 0 ||
                            slotdata.bonusAmount > 0 ||
                            slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                            {
                                yield return new WaitForSeconds(2);
                            }
                            StopIconAnimate();

                            PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                        }
                    }
                }
                else
                {
                    // This branch covers free spins, respins and auto spins. It waits
                    // symbolAnimationTime only when there are no win lines, and it does not finish
                    // a big win here.
                    if (slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(symbolAnimationTime);
                    }

                    if (isItBigWin == false)
                    {
                        OnFinishPlayWinLineAnimation();
                    }
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
            }
        }

        protected override float ShowAllWins()
        {
            dimSymbolsLayer.SetActive(true);
            return base.ShowAllWins();
        }

        /// <summary>
        /// Re-enables instant stop, waits for the quick-spin delay, and runs the stop animation to
        /// completion. Only then does it start OnReelStopped, keeping both coroutine handles.
        /// </summary>
        protected override IEnumerator PreparingReelStop(Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
                       
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);

            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);

            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Resets the dim layer and symbol depth and re-enables instant stop before the base class
        /// fetches the next spin.
        /// </summary>
        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
        {
            // back to normal
            dimSymbolsLayer.SetActive(false);
            ShowSymbol(posZ: 0);

            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
        {
            // back to normal
            dimSymbolsLayer.SetActive(false);
            ShowSymbol(posZ: 0);

            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;

            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// For each reel, takes the symbol on the bottom visible row (Rows() - 1) and hands it the
        /// depth. The cast requires that symbol to be a Room5000SymbolManager, or an
        /// InvalidCastException is thrown.
        /// </summary>
        private void ShowSymbol(float posZ = 0f)
        {
            for (int i = 0; i < reelManager.Length; ++i)
            {
                int row = currentSlotMachine.Rows() - 1;
                SlotIconManager icon = reelManager[i].GetSlotIconManagerOnRow(row);
                ((Room5000SymbolManager)icon).SetLayerAndPosition(posZ);
            }
        }

        /// <summary>
        /// The screen shakes for 4 s while input is disabled and totalWin is cleared. After
        /// REEL_WAIT_TIME, the free-spin sound plays and the free-spin symbols are highlighted.
        /// After FreeSpinTimeDelay, the play controls are hidden, auto spin stops, the
        /// enter-feature pop-up event is raised and symbol depth is reset.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            PlayShakeEffect();
            LeanTween.delayedCall(this.gameObject, 4, shakeEffect.Stop);

            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            slotdata.totalWin = 0;
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            PlayFreeSpinWinSFX();
            StopIconAnimate();
            HighLightFreeSpinSymbol();

            yield return new WaitForSeconds(FreeSpinTimeDelay());
            SM_PlayControllerManager.Show(false);
            AutoSpinStopFunction();
            enterFreeSpinMode = true;
            audioMixerManager.StopAudioSourceSFX();
            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            ShowSymbol(posZ: 0);

            // In ScatterChoice mode the player gets a selection pop-up, the BGM fades and the mode
            // changes from NORMAL to BONUS. In any other mode the plain free-spin pop-up appears.
            if (currentMode == SpinManager.Mode.ScatterChoice)
			{
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();

				((WinBgmGameAudioManager)audioMixerManager).PlayBGMFadeOut();
                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }
           
            Debug.Log("freespin is active!");
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            // Runs on the same raw JSON before the base processing.
            ProcessFreeSpinType(rawJsonData);

            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// freeType 1 selects reels 1 and 2, type 2 adds reel 3, and type 3 adds reel 4. Any other
        /// value leaves the list empty. Reel 0 is never included.
        /// </summary>
        private void DetectHighReelSymbol()
        {
            freeSpinReelList = new List<int>();

            switch (freeType)
            {
                case 1:
                    freeSpinReelList.Add(1);
                    freeSpinReelList.Add(2); 
                    break;
                case 2:
                    freeSpinReelList.Add(1);
                    freeSpinReelList.Add(2);
                    freeSpinReelList.Add(3);
                    break;
                case 3:
                    freeSpinReelList.Add(1);
                    freeSpinReelList.Add(2);
                    freeSpinReelList.Add(3);
                    freeSpinReelList.Add(4);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// True only when every visible row's queued result is FREE_SPIN. The check uses queued
        /// results, so it works before the reel has visually stopped.
        /// </summary>
        bool IsFreeSpinReel(int reelIndex)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (reelManager[reelIndex].GetQueuedIconResult(i) != SymbolManager.FREE_SPIN)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Because preReel starts at 1 and advances only on a match, the list stops at the first
        /// reel that breaks the run. For example, if reels 1 and 2 are full, reel 3 is not and reel
        /// 4 is full, the list is {1, 2}. Jackpot icons on any reel are pushed to z -0.7. Every row
        /// of the listed reels then gets the free-spin highlight.
        /// </summary>
        protected override void HighLightFreeSpinSymbol()
        {
            float posZ = -0.6f;
            Full201 = new List<int>();

            dimSymbolsLayer.SetActive(false);

            int preReel = 1;   // prepare this full 201 reel after climax    

            for (int i = 0; i < slotReelsObject.Length; ++i)
            {     
                if (IsFreeSpinReel(i) == true && i == preReel)
                {
                    Full201.Add(i);
                    preReel++;
                }

                for (int j = 0; j < currentSlotMachine.Rows(); ++j)
                {
                    ReelManager rm = slotReelsObject[i].GetComponent<ReelManager>();
                    SlotIconManager icon = rm.GetSlotIconManagerOnRow(j);

                    if (icon.Icon == SymbolManager.JACKPOT_ICON_1)
                    {
                        posZ = -0.7f;
                        icon.transform.localPosition = new Vector3(icon.transform.localPosition.x,
                                                                   icon.transform.localPosition.y,
                                                                   posZ);
                    }
                }
            }

            for (int i = 0; i < Full201.Count; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); ++j)
                {                 
                    ReelManagerV3 rm = slotReelsObject[Full201[i]].GetComponent<ReelManagerV3>();
                    SlotIconManager icon = rm.GetSlotIconManagerOnRow(j);   

                    ((Room5000SymbolManager)icon).HighLightFreeSpin();
                }
            }            
            
        }

        /// <summary>
        /// Shrinks the toast object to zero scale, switches to the free-spin win BGM and hides the
        /// pre-free-spin object and dim layer. It builds freeSpinReelList before the base entry
        /// runs.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
			((SlotMachineP051)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);

            if (preFreeSpin != null)
			{
                preFreeSpin.SetActive(false);
            }

            dimSymbolsLayer.SetActive(false);
            DetectHighReelSymbol();
            base.EnterFreeSpinMode();
            
        }

        /// <summary>
        /// Callers get the same list instance the manager holds, not a copy.
        /// </summary>
        public List<int> FreeSpinReel()
        {
            return freeSpinReelList;
        }

        /// <summary>
        /// Undoes the free-spin setup before the base exit: it stops the shake, clears the win,
        /// freeType and reel list, restores the toast scale and normal win BGM, and hides the
        /// free-spin spin button.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            shakeEffect.Stop();
            totalCoinsWin = 0;
            freeType = 0;
            freeSpinReelList = new List<int>();

            ((SlotMachineP051)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);

            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            
            ((WinBgmGameAudioManager)audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            
            dimSymbolsLayer.SetActive(false);

            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Adds to the caller's running totals one count per visible row holding a free-spin,
        /// jackpot or bonus icon. Other icons are ignored.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int i = 0; i < currentSlotMachine.Rows(); ++i)
            {
                switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(i))
                {
                    case SymbolManager.FREE_SPIN:
                        freespinIconCount++;
                        break;
                    case SymbolManager.JACKPOT_ICON_1:
                        jackpotIcon++;
                        break;
                    case SymbolManager.BONUS_ICON:
                        bonusIconCount++;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds Full201_Climax from the queued results of all reels, including reels still
        /// spinning. It then counts how many earlier reels contain each symbol and looks at the
        /// reel that just stopped. A jackpot takes priority and zooms when the check accepts it.
        /// Otherwise a free-spin icon zooms only if this reel is in Full201_Climax. For example, at
        /// index 2 with free-spin icons on reels 0 and 1, scatterCounter reaches 3.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int scatterCounter = 0;
            int jackpotCounter = 0;
            int bonusCounter = 0;

            Full201_Climax = new List<int>();
            int preReel = 1;
            //prepare this full 201 reel after climax
            for (int i = 0; i < slotReelsObject.Length; ++i)
            {
                if (IsFreeSpinReel(i) == true && i == preReel)
                {
                    Full201_Climax.Add(i);
                    preReel++;
                }
            }           

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(SymbolManager.JACKPOT_ICON_1))
                {
                    jackpotCounter++;
                }

                if (reelManager[i].IsReelContains(SymbolManager.FREE_SPIN))
                {
                    scatterCounter++;
                }

                if (reelManager[i].IsReelContains(SymbolManager.BONUS_ICON))
                {
                    bonusCounter++;
                }
            }

            if (reelManager[index].IsReelContains(SymbolManager.JACKPOT_ICON_1) == true)
            {
                jackpotCounter++;
                if (CommonFunction.CheckCanPlaySoundScheme(index, jackpotCounter, 3, ReelPattern.R6_123, false))
                {
                    reelManager[index].ZoomSymbolOfType(SymbolManager.JACKPOT_ICON_1);
                }
            }
            else if (reelManager[index].IsReelContains(SymbolManager.FREE_SPIN))
            {
                scatterCounter++;               
                if (CommonFunction.CheckCanPlaySoundScheme(index, scatterCounter,4, ReelPattern.R6_2345, false))
                {                                      
                    for (int i = 0; i < Full201_Climax.Count; i++)
                    {
                        if (index == Full201_Climax[i])
                        {
                            reelManager[index].ZoomSymbolOfType(SymbolManager.FREE_SPIN);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The reel index is passed to CheckCanDoClimax plus one. A jackpot match alone is enough,
        /// while a free-spin match also needs this reel to be in Full201_Climax.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R6_123, false))
            {
                
                return true;
            }

            if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalFreeSpinIcon, 4, ReelPattern.R6_2345, false))
            {               
                for (int i = 0; i < Full201_Climax.Count; i++)
                {                    
                    if (currentReelIndex == Full201_Climax[i])
                    {                       
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Only starts the sound and the shake; each caller schedules shakeEffect.Stop itself.
        /// </summary>
        private void PlayShakeEffect()
        {           
            room5000audioManager.PlayScreenShakeSfx();

            shakeEffect.Play();
        }
       
        /// <summary>
        /// Runs only when the big-win display closes with a positive win. After 0.1 s it shows and
        /// dims the wins. After a further symbolAnimationTime, it plays win lines if there are any
        /// and auto spin is off, or else finishes. The inner coroutine is kept in completeActionCO.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (isShow == false && totalCoinsWin > 0)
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
                        if (slotdata.winLineCount != 0 && IsAutoSpinAvailable() == false)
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
    } // class
} // namespace
