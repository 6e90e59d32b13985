/*
 * Runs a spin round for the slot room, including respins and free spins. Server data is parsed
 * with nextRespin read first. As reels stop, WildHit plays hit animations for codes 8201 and 8211,
 * and ResultPresentation then orders the win display: jackpot exit, coin counting or big win,
 * five-of-a-kind wait, lines and the finish call. When nextRespin is above zero, DoReSpinFunc runs
 * RunBonusSpinAnimation, which starts GetSpinInfo for the next spin. Instant stop is switched off
 * in ResultPresentation and back on when the next spin or free spin info is requested.
 */
using SimpleJSON;
using System.Collections;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using BriveMex;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6100SpinManager : ReelSpinManagerV3
    {
        public GameObject preFreeSpin;

        private Room6100AudioManager room6100audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private Room6100CustomReelManager customReelManager;
        
        public GameObject freeSpinMultiplierTxt;
        public GameObject multiplierGlowObject;
        
        /// <summary>
        /// References are looked up in the scene before base.Awake runs; if an object is missing,
        /// its field stays null.
        /// </summary>
        protected override void Awake()
        {
            room6100audioManager = FindObjectOfType<Room6100AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            customReelManager = FindObjectOfType<Room6100CustomReelManager>();
            base.Awake();
        }

        /// <summary>
        /// Silences the respin reel-spin sound before the base stop begins.
        /// </summary>
        public override void PrepareInstantStop( Type spinType)
        {
            room6100audioManager.StopRespinReelSpinSfx();
            base.PrepareInstantStop(spinType);
        }
        
        protected override void PlayJackpotTriggerVO()
        {
            room6100audioManager.PlaySfx( room6100audioManager.jackpotVO);
        }

        /// <summary>
        /// Turns instant stop off for the whole presentation, clears respin wilds and moves every
        /// symbol to z -0.01.
        /// </summary>
        protected override IEnumerator ResultPresentation(Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            
            //Respin
            customReelManager.CleanRespinWild();
            ShowSymbol(-0.01f);
            
            SpecialEventChecking(spinType);

            // check for jackpot
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                // A jackpot with a positive amount ends the coroutine here, skipping coin counting
                // and the line display.
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);

                // A big win sets inBigWin, which holds back the line display and general win sound
                // below, and waits bigWinHoldTime. Otherwise coin counting runs in the background,
                // with 2.5 passed for a five-of-a-kind result.
                bool isItBigWin = IsBigWin(currentMode, totalCoinsWin);

                if (isItBigWin)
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
                        StartCoroutine(UpdateCoinLoop());
                    }
                }

                //display lines second? or wins second?
                float waitTime = 0f;
                // CheckFiveOfAKind returns the banner time or 0; the extra 0.5 s turns a 2 s
                // banner into a 2.5 s wait.
                waitTime = reelsLineManager.CheckFiveOfAKind(winningSymbolsList);
                
                if(waitTime > 0 && currentSlotMachine is ISupportCustomAudioV2)
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                
                if (waitTime > 0)
                    yield return new WaitForSeconds(waitTime + 0.5f);
                
                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin)
                {
                    ((ISupportCustomAudioV2) currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
                }

                // Skipped during a big win; the lines then wait for OnBigWinFinish.
                if (!inBigWin)
                {
                    //Delay before line animations show
                    //Time delay must be same as spinManager, ReelManager.cs
                    yield return new WaitForSeconds(REEL_WAIT_TIME);
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();

                if (isItBigWin)
                {
                    // slotdata.totalWin is set before the big win event fires.
                    slotdata.totalWin = totalCoinsWin; // this is need n order to display correct winline.
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
            
                // A normal spin with no respin left and no auto spin available.
                if (spinType == Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    // The spin button returns only in normal mode with no free spins and no respin
                    // queued.
                    if (currentMode == SlotMachineCore.GameMode.NORMAL && slotdata.freeSpinTotalCount == 0 && nextRespin == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }

                    if (isItBigWin == false)
                    {
                        // With free spins, a bonus or no win lines the round finishes at once;
                        // otherwise the lines get 2 s first.
                        if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                        else
                        {
                            if (slotdata.winLineCount > 0)
                                yield return new WaitForSeconds(2f);

                            OnFinishPlayWinLineAnimation();
                        }
                    }

                }
                else
                {
                    // Auto, free and respin rounds land here. With no win lines the symbols get
                    // symbolAnimationTime before finishing, while a big win finishes through
                    // OnBigWinFinish instead.
                    if (slotdata.winLineCount == 0)
                        yield return new WaitForSeconds(symbolAnimationTime);

                    if (isItBigWin == false)
                        OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                // No coins won, so the round finishes at once.
                OnFinishPlayWinLineAnimation();
            }
        }

        /// <summary>
        /// Moves into free spins. Input is locked and the free spin symbols are highlighted and
        /// animated. After FreeSpinTimeDelay the play controls hide, auto spin stops and
        /// enterFreeSpinMode is set. BONUS mode shows the selection popup and sends the game mode
        /// event with NORMAL and BONUS; any other mode shows the plain free spin popup.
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
            
            audioMixerManager.StopAudioSourceSFX();

            SlotMachineEvent.DoShowEnterFeaturePopUp(1);   
            ShowSymbol();

            if (currentMode == SlotMachineCore.GameMode.BONUS)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();

                ((WinBgmGameAudioManager) audioMixerManager).PlayBGMFadeOut();

                SlotMachineEvent.DoUpdateGameMode(SlotMachineCore.GameMode.NORMAL, SlotMachineCore.GameMode.BONUS);
            }
            else
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            
            Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Hides the toast by scaling it to zero and switches the win BGM to the free spin track
        /// before base handling; ExitFreeSpinMode undoes both.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((SlotMachineP062) currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(0, 0, 0);
            ((WinBgmGameAudioManager) audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm , true);
            if (preFreeSpin != null)
            {
                preFreeSpin.SetActive(false);
            }
            
            base.EnterFreeSpinMode();
        }

        public override void ExitFreeSpinMode()
        {
            // Totals and freeType are zeroed so the next normal round starts from zero.
            totalCoinsWin = 0;
            freeType = 0;

            ((SlotMachineP062)currentSlotMachine).ToastMessageObject().transform.localScale = new Vector3(1, 1, 1);
            
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            ((WinBgmGameAudioManager) audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm , true);
            
            base.ExitFreeSpinMode();
        }

        /// <summary>
        /// Reads the free spin counts and type from the login response, then shows the free spin
        /// popup.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            JSONNode loginNode = JSON.Parse(response);
            slotdata.freeSpinTotalCount = loginNode["TotalFreeSpins"].AsInt;
            slotdata.freeSpinCurrentCount = loginNode["CurrentFreeSpins"].AsInt;
            freeType = loginNode["FreeType"].AsInt;
            PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
        }

        /// <summary>
        /// Counts this reel's queued results row by row: 25 for free spin, 5 for jackpot, 3 for
        /// bonus. The counters are passed by ref, so calls across reels add up.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
        {
            for (int row = 0; row < currentSlotMachine.Rows(); row++)
            {
                int symbol = currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(row);
               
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

        /// <summary>
        /// Each reel stop runs the wild hit check for that reel alone.
        /// </summary>
        protected override void OnThisReelStop(GameObject slotReelObject, int index)
        {
            WildHit(index);
        }
        
        /// <summary>
        /// Counts earlier reels holding codes 5 and 25 (a reel counts once however many it holds),
        /// then adds the current reel. Code 5 is tested first, so a reel holding both only zooms
        /// code 5. Example: reels 0 and 2 hold 5 and index is 2, giving jpSnd 2, which
        /// CheckCanPlaySoundScheme gets with 2 and R5_15.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index)
        {
            int freeSpinSnd = 0 ;
            int jpSnd = 0 ;
            int BonusSnd = 0 ;

            for ( int indexReel = 0 ;  indexReel < index  ; indexReel++ )
            {
                if ( reelManager[indexReel].IsReelContains(5) )
                    jpSnd++ ;

                if (reelManager[indexReel].IsReelContains(25) )
                    freeSpinSnd++ ;
                    
                    if (reelManager[ indexReel ].IsReelContains(3))
                        BonusSnd++;
            }

            if ( reelManager[index].IsReelContains(5) )
            {
                jpSnd++ ;

                if (CommonFunction.CheckCanPlaySoundScheme(index, jpSnd, 2, ReelPattern.R5_15))
                    reelManager[index].ZoomSymbolOfType(5);
            }
            else if ( reelManager[index].IsReelContains(25) )
            {
                freeSpinSnd ++ ;

                if (CommonFunction.CheckCanPlaySoundScheme(index, freeSpinSnd, 3, ReelPattern.R5_12345))
                    reelManager[index].ZoomSymbolOfType(25);
            }
        }
        
        /// <summary>
        /// The reel index is passed 1-based. The jackpot count is tested before the free spin
        /// count, and either one can return true.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
        {
            if ( CommonFunction.CheckCanDoClimax( currentReelIndex + 1 , totalJackpotIcon , 3, ReelPattern.R5_234) )
            { return true ;  }

            if ( CommonFunction.CheckCanDoClimax( currentReelIndex + 1 , totalFreeSpinIcon , 3 , ReelPattern.R5_12345) )
            { return true ;  }

            return false ;
        }

        /// <summary>
        /// When the big win display closes with coins won, the all-win sound plays and the lines
        /// show after 0.1 s. The finish call follows after symbolAnimationTime, and that inner
        /// coroutine is kept in completeActionCO.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            //Show all winlines
            if (!isShow && totalCoinsWin > 0)
            {
                if(currentSlotMachine is ICustomAudioV2)
                    ((ICustomAudioV2) currentSlotMachine).AllWinSfx();
                
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    ShowAllWins();
                    DimNotWinningIcon();
                    
                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, () =>
                    {
                        OnFinishPlayWinLineAnimation();
                    }));
                }));
           }
        }
        
        /// <summary>
        /// Locks the spin and auto spin buttons for the respin sequence.
        /// </summary>
        protected override void DoReSpinFunc()
        {
            //update UI status
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
            StopIconAnimate();
            
            StartCoroutine(RunBonusSpinAnimation());
        }

        /// <summary>
        /// Respin lead-in on fixed timings. Respin symbols get their respin object and all icons
        /// return to normal color, followed by a 2 s hold and the 2.7 s respin banner. GetSpinInfo
        /// then starts without being awaited, coin tweening is cancelled, and the reel spin sound
        /// starts 0.5 s later.
        /// </summary>
        protected override IEnumerator RunBonusSpinAnimation()
        {
            customReelManager.CleanWildAnimation();
            
            //36R: R1~R5: Bonus symbols freeze with 1.5s light-up effect and shaking
            for (int reel = 0; reel < reelManager.Length; reel++)
            {
                for (int row = 0; row < currentSlotMachine.Rows(); row++)
                {
                    SlotIconManager iconManager = reelManager[reel].GetSlotIconManagerOnRow(row);

                    if (iconManager.Icon == 8201 || iconManager.Icon == 8211)
                    {
                        customReelManager.ActiveRespinObject(iconManager.gameObject);
                    }
                    
                    ((Room6100SymbolManager)iconManager).SetNormalColor();
                    
                }
            }
            
            room6100audioManager.PlaySymbolSfx(0);
            
            yield return new WaitForSeconds(2f);
            
            //36R: "Respin" big font, white line-up scale changing animation, 2.7s
            room6100audioManager.PlayRespinAlertSfxSfx();
            respinObject.SetActive(true);
            
            yield return new WaitForSeconds(2.7f);
            
            respinObject.SetActive(false);
            
            //36R: R1~R5: one reel Steeper shaking and faller slowly
            room6100audioManager.PlayRespinStartSfx();
            
            StartCoroutine(GetSpinInfo());
            
            //Cancel coin counting andother animations
            playControllerV5.CancelCoinTweenAnimation(totalCoinsWin);
            
            yield return new WaitForSeconds(0.5f);
            room6100audioManager.PlayRespinReelSpinSfx();
        }

        /// <summary>
        /// The bet comes off the local balance only when nextRespin is 0; while a respin is queued,
        /// the balance is left as is.
        /// </summary>
        protected override void UpdatePlayerBalanceAfterSpin()
        {
            if (nextRespin == 0)
            {
                ValbeTiaGameManager.Instance.loginData.coinBalance -= slotdata.totalBet;
            }
        }

        /// <summary>
        /// Prepares the reels before the base request: instant stop back on, wild animation and hit
        /// markers cleared, symbols back at z 0.
        /// </summary>
        protected override IEnumerator GetSpinInfo(Type spinType = Type.Spin, float delay = 0f)
        {
            playControllerV5.disableInstantStop = false;
            
            customReelManager.CleanWildAnimation();
            ResetWildHitFire();
            ShowSymbol();
            
            yield return StartCoroutine( base.GetSpinInfo( spinType, delay ) );
        }

        /// <summary>
        /// The same reset for free spins, minus the wild cleanup.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(Type spinType = Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            
            ShowSymbol();
            yield return StartCoroutine(base.GetFreeSpinInfo( spinType ));
        }

        /// <summary>
        /// nextRespin is read before the base parse here, and before the base login handling below,
        /// so both paths leave it updated for CheckRespin and UpdatePlayerBalanceAfterSpin.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessServerNextRespin(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }
        
        /// <summary>
        /// A respin follows whenever the server reported one or more.
        /// </summary>
        protected override bool CheckRespin()
        {
            return nextRespin > 0;
        }

        public override void ProcessLoginLastResult(string jsonData)
        {
            ProcessServerNextRespin(jsonData);
            base.ProcessLoginLastResult(jsonData);
        }

        //Wild icon with Left-Bubbles mask, below mask 
        private void ShowSymbol(float posZ = 0)
        {
            // Sets layer and z for every icon; each must be a Room6100SymbolManager, or the cast
            // throws InvalidCastException.
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j ++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    ((Room6100SymbolManager)iconManager).SetLayerAndPosition(posZ);
                }
            }
        }
        
        public int WildMultiplier()
        {
            return slotdata.multiplier;
        }
        
        /// <summary>
        /// For codes 8201 and 8211 on the stopped reel, an icon plays its "-Hit" clip (8211 plays
        /// "8211-Hit") and turns on its HitHolder child. Icons that already have a respin object or
        /// an active HitHolder are skipped, so each icon fires once per spin. Each sound plays at
        /// most once per call, however many icons hit.
        /// </summary>
        private void WildHit(int reelNumber)
        {
            bool triggerVoR = false;
            bool triggerVo = false;
            for (int j = 0; j < currentSlotMachine.Rows(); j++)
            {
                SlotIconManager iconManager = reelManager[reelNumber].GetSlotIconManagerOnRow(j);
                if (iconManager.Icon == 8211 || iconManager.Icon == 8201)
                {
                    if (customReelManager.CheckRespinObjectStatus(iconManager.gameObject) == false &&
                        iconManager.transform.Find("HitHolder").gameObject.activeInHierarchy == false)
                    {
                        iconManager.GetSpriteAnimator().Play((iconManager.Icon + "-Hit"));
                        iconManager.transform.Find("HitHolder").gameObject.SetActive(true);
                        if (iconManager.Icon == 8211)
                        {
                            triggerVoR = true;
                        }
                        if (iconManager.Icon == 8201)
                        {
                            triggerVo = true;
                        }
                    }
                }
            }

            if (triggerVoR)
            {
                room6100audioManager.PlayRespinWildSymHitSfx();
            }

            if (triggerVo)
            {
                room6100audioManager.PlayWildSymHitSfx();
            }
        }

        /// <summary>
        /// Walks Cols() reels by Rows() rows and hides every HitHolder, which lets WildHit fire
        /// again on the next spin.
        /// </summary>
        private void ResetWildHitFire()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager iconManager = reelManager[i].GetSlotIconManagerOnRow(j);
                    iconManager.transform.Find("HitHolder").gameObject.SetActive(false);
                }
            }
        }

        private void ActiveMutilplierGlow(bool isActive = true)
        {
            multiplierGlowObject.SetActive(isActive);
        }

        /// <summary>
        /// Free spin type 1 to 4 maps to x2 to x5; any other type writes "x-1".
        /// </summary>
        private void SetFreeSpinMultiplier()
        {
            int multiplier = 0;
            switch (GetFreeSpinType())
            {
                case 1:
                    multiplier = 2;
                    break;
                case 2:
                    multiplier = 3;
                    break;
                case 3:
                    multiplier = 4;
                    break;
                case 4:
                    multiplier = 5;
                    break;
                default:
                    multiplier = -1;
                    break;
            }
            
            freeSpinMultiplierTxt.GetComponent<tk2dTextMesh>().text = "x" + multiplier;
        }
    }
}
