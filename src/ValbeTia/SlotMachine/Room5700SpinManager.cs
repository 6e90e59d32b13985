/*
 * Runs the spin cycle of a slot room and adds a server-driven respin chain on top of the inherited
 * spin manager. Spin replies go through ProcessSpinResultv2, which fills masterSymbolsList per
 * reel with symbols and hit flags. While nextRespin is above zero, the chain repeats:
 * StartBreakAnimation plays effects on the hit positions and hides the regular icons, then
 * GetRespinInfo requests the next result, and OnReSpinReelSpinning lays it onto the reels.
 * DoFirstInstantiate then instantiates replacement symbols for the rows that the previous snapshot
 * (cloneSymList) marked as hit, and takes a new snapshot. Wins are summed over the chain in
 * acuAmount, and the big-win check runs on that sum once a step pays nothing.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using static ValbeTia.Net.SlotSpinConnector;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;
using System.Collections;
using System;
using ValbeTia.Net;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5700SpinManager : ReelSpinManagerV3
    {
        /// <summary>
        /// Found with FindObjectOfType in Awake, so each of these must exist in the scene before
        /// this component wakes. Later code casts the two controllers to their Room5700 subclasses.
        /// </summary>
        private Room5700AudioManager room5700audioManager;
        private PlayControllerManagerV5 playControllerV5;
        private FreeSpinControllerV4 freeSpinControllerV4;
        
        /// <summary>
        /// Lit one by one from index 0 by ActiveIndicatorsLogin and switched off together by
        /// CleanUpIndicators.
        /// </summary>
        public GameObject[] indicatorLights;
        /// <summary>
        /// Indexed by reel (column), so it needs at least one entry per column for the instantiate
        /// and break calls.
        /// </summary>
        public Room5700CustomReelAnimation[] customReels;
        public GameObject enterFreeSpinEffect;

        /// <summary>
        /// Reel key of the last parsed "SpinResult" entry; it is only written, by
        /// ProcessSpinResultv2.
        /// </summary>
        [Space(10)] private int reelIndex;
        /// <summary>
        /// Win summed over a respin chain. It is reset at the start of each player spin, after a
        /// non-big-win presentation and in OnBigWinFinish.
        /// </summary>
        [SerializeField] private long acuAmount;
        private int lastSubFeatureType = 0;
        /// <summary>
        /// Set by OnReSpinReelSpinning, so the next ResultPresentation un-hides the icons that
        /// StartBreakAnimation hid; cleared in ResetSpinStatus.
        /// </summary>
        private bool isFromRespin = false;
        [SerializeField] private List<int> reSpinSymbolList = new List<int>(); // for snapshotting of symbols after respin
        /// <summary>
        /// Serialized per-reel symbol lists; nothing in this class reads or writes them.
        /// </summary>
        [SerializeField] private List<SymbolData> listReel1;
        [SerializeField] private List<SymbolData> listReel2;
        [SerializeField] private List<SymbolData> listReel3;
        [SerializeField] private List<SymbolData> listReel4;
        [SerializeField] private List<SymbolData> listReel5;

        //------------------ destroy and create with challenge/pass ------------------//
        public List<int> destroyList1;
        /// <summary>
        /// Refreshed in DoFirstInstantiate from the hit rows of the previous snapshot, one list per
        /// reel index 0 to 4.
        /// </summary>
        public List<int> destroyList2;
        public List<int> destroyList3;
        public List<int> destroyList4;
        public List<int> destroyList5;
        
        /// <summary>
        /// Minimum gap in seconds between two plays of the win voice-over; with 180, a second
        /// qualifying win within three minutes plays no voice-over.
        /// </summary>
        public float timeWaitVO = 180;
        private bool isTimeToPlay = true;
        /// <summary>
        /// Assigned the same dictionary object as masterSymbolsList (Dictionary is a reference
        /// type), so it always shows the current master data rather than a copy.
        /// </summary>
        public Dictionary<int, List<SymbolData>> fakeMasterSymbol = new Dictionary<int, List<SymbolData>>();
        /// <summary>
        /// Seconds that CheckRespinNextMove waits before the respin request, returned by
        /// DelayForReSpinTime.
        /// </summary>
        public float respinDelay = 1;

        /// <summary>
        /// Snapshot of masterSymbolsList taken at the end of each DoFirstInstantiate; the next call
        /// reads its hit flags to decide how many symbols each reel receives.
        /// </summary>
        private Dictionary<int, List<SymbolData>> cloneSymList = new Dictionary<int, List<SymbolData>>();

        /// <summary>
        /// Indicators are switched off before base.Awake runs, so no light from the scene setup
        /// stays visible.
        /// </summary>
        protected override void Awake()
        {
            CleanUpIndicators();
            room5700audioManager = FindObjectOfType<Room5700AudioManager>();
            playControllerV5 = FindObjectOfType<PlayControllerManagerV5>();
            freeSpinControllerV4 = FindObjectOfType<FreeSpinControllerV4>();
            base.Awake();
        }

        protected override void DoBonusIconAnimation()
        {
        }
        

        /// <summary>
        /// Routes control after a result by currentMode: 0 without auto spin prepares normal mode,
        /// 1 or 4 goes to free spin entry, 2 or 3 to the bonus entry, and the final branch covers
        /// auto spin or an idle spin button. A pending respin (nextRespin above zero) takes
        /// priority in most branches. The inChecking flag makes overlapping calls wait until the
        /// running one finishes.
        /// </summary>
        public override IEnumerator CheckNextMove(bool callFromLogin = false)
        {
            while (inChecking) yield return null;
            inChecking = true;
            
            //if in normal mode
            if (currentMode == 0 && !IsAutoSpinAvailable())
            {
                // Mode 0 also reaches the final else branch below, because that branch handles
                // every mode except 1 to 4.
                EnterNormalMode();
                yield return new WaitForSeconds(DelayForEnableSpinButton());
                if (nextRespin > 0)
                {
                    // Instant stop is turned off on both controllers for the respin, and
                    // GetSpinInfo or GetFreeSpinInfo turns it back on.
                    playControllerV5.disableInstantStop = true;
                    freeSpinControllerV4.disableInstantStop = true;
                    StartCoroutine(CheckRespinNextMove());
                }
                else
                {
                    if (SM_TopUIBarManager.Instance != null)
                    {
                        SM_TopUIBarManager.Instance.TopInfoIntegration(null, -9223372036854775807);
                    }
                    SM_PlayControllerManager.Show(true);
                }
                
            }
            
            // For Free Spin
            if (currentMode == 1 || currentMode == 4)
            {
                // After a login a pending respin is not started here; the free spin entry runs
                // instead, and FreeSpinTransition starts the respin later.
                if (nextRespin > 0 && !callFromLogin)
                {
                    StartCoroutine(CheckRespinNextMove());                
                }
                else
                {
                    StartCoroutine(EnterFreeSpinEffect(callFromLogin));
                }
            }
            
            // For Bonus Game
            else if (currentMode == 2 || currentMode == 3)
            {
                StartCoroutine(EnterBonusGameEffect());
            }
            else
            {
                inRespin = false;
                if (IsAutoSpinAvailable())
                {
                    SM_PlayControllerManager.Show(true);
                    if (nextRespin > 0 && !callFromLogin)
                    {
                        StartCoroutine(CheckRespinNextMove());                
                    }
                    else
                    {
                        // The wait before the next auto spin uses the win delay only when this
                        // result paid something.
                        if (slotdata.totalWin > 0)
                            yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitWin);
                        else
                            yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);

                        StartAutoSpinProcess();
                    }
                }
                else
                {
                    UnityEngine.Debug.Log("No other event, Available for another Spin");
                    // The spin button returns only when no respin is pending; otherwise the respin
                    // chain keeps input.
                    if (nextRespin == 0)
                    {
                        ((WinBgmGameAudioManager) audioMixerManager).PlayBGMFadeOut();
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    }
                }
            }

            inChecking = false;
            yield break;
        }
        
        /// <summary>
        /// Decides what follows a free spin result: a popup for extra free spins, a respin if one
        /// is pending, or the next free spin after a delay. The extra-free-spin branch returns
        /// early and leaves the continuation to ProceedExtraFreeSpinAnimation.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking) yield return true;
            inChecking = true;

            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();
                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();
                if (TextExtraFreeSpin() != null)
                {
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }
                ShowExtraFreeSpin();
                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }

                yield break;
            }

            // Both branches start a pending respin before the next free spin; they differ only in
            // the win-dependent wait before PrepareNextFreeSpin.
            if (remainingFreeSpin >= 0)
            {
                
                if(nextRespin > 0)
                {
                    StartCoroutine(CheckRespinNextMove());
                }
                else
                {
                    if (slotdata.totalWin > 0)
                        yield return new WaitForSeconds(NextFreeSpinWinDelay());
                    else
                        yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);

                    PrepareNextFreeSpin();
                }
            }
            else
            {
                if (nextRespin > 0)
                {
                    StartCoroutine(CheckRespinNextMove());
                }
                else PrepareNextFreeSpin();
            }

            inChecking = false;
            yield break;
        }
        
        /// <summary>
        /// Runs after the extra free spin popup: it hides the popup after the given time and one
        /// more second, then continues the respin chain or the free spin sequence.
        /// </summary>
        protected override IEnumerator ProceedExtraFreeSpinAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            HideExtraFreeSpin();
            yield return new WaitForSeconds(1);

            if (nextRespin > 0)
            {
                StartCoroutine(CheckRespinNextMove());
            }
            else PrepareNextFreeSpin();
        }

        /// <summary>
        /// Presents one spin or respin step. The step's win is added to acuAmount first. A paying
        /// step shows coins, sounds and win lines; a step with no pay tests the accumulated chain
        /// total for a big win. Example: a chain paying 200, then 150, then 0 evaluates IsBigWin on
        /// 350 at the third step and, if it qualifies, shows the big win with totalWin set to 350.
        /// </summary>
        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            playControllerV5.disableInstantStop = true;
            freeSpinControllerV4.disableInstantStop = true;

            acuAmount += totalCoinsWin;

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();
            // Input stays locked while another respin follows; ProcessServerSpinData unlocks it
            // when the reply arrives.
            if(nextRespin > 0)
                SlotMachineEvent.DoInputDisabled(true);

            if (isFromRespin)
            {
                // The one-second pause leaves time for the replacement symbol animation before the
                // hidden reel icons are shown again.
                yield return new WaitForSeconds(1);
                RestoreOriginalSymbol();
            }
            
            // The slight negative z offset is the same for every icon; the spin entry points set
            // it back to 0.
            ShowSymbol(-0.01f);
            SpecialEventChecking(spinType);

            // A jackpot result ends the presentation here, so no win lines, coin loop or big-win
            // check run for that step.
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                yield break;
            }

            if (totalCoinsWin > 0)
            {
                yield return new WaitForSeconds(0.2f);
                // A five-of-a-kind win starts the coin loop with a one-second argument, and any
                // other win with zero.
                if (slotdata.totalWinOfAKind == 5)
                {
                    StartCoroutine(UpdateCoinLoop(1f));

                }
                else
                {
                    StartCoroutine(UpdateCoinLoop(0f));
                }

                float waitTime = 0f;

                if(currentSlotMachine is ISupportCustomAudioV2)
                   ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().FiveOfAKindSfx();
                
                if (waitTime > 0)
                {
                    yield return new WaitForSeconds(waitTime + 0.5f);
                }
                if (currentSlotMachine is ISupportCustomAudioV2 && !inBigWin) {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();

                    // Plays the win voice-over one second after a win, at most once per timeWaitVO
                    // window; SpecialSfxTimeCountDown sets isTimeToPlay back to true.
                    if (isTimeToPlay)
                    {
                        isTimeToPlay = false;
                        StartCoroutine(PlaySpecialSfx(1));
                    }
                }
                
                if (!inBigWin)
                {
                    ShowAllWins();
                    PlayHighSymbolSfx();
                }

                DimNotWinningIcon();
                //If this is a basegame spin and player not in reSpin mode and not AutoSpin
                if (spinType == SpinManager.Type.Spin && reSpin <= 0 && !IsAutoSpinAvailable() && nextRespin == 0)
                {
                    if (currentMode == 0 && slotdata.freeSpinTotalCount == 0)
                        SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    
                    // Both branches wait two seconds; only the second stops icon animations before
                    // finishing, which happens when no free spins or bonus were awarded and at
                    // least one line won.
                    if (slotdata.freeSpinTotalCount > 0 || slotdata.bonusAmount > 0 || slotdata.winLineCount == 0)
                    {
                        yield return new WaitForSeconds(2);
                        OnFinishPlayWinLineAnimation();
                    }
                    else
                    {
                        yield return new WaitForSeconds(2);
                        StopIconAnimate();
                        OnFinishPlayWinLineAnimation();
                    }
                }
                else
                {
                    // Respin, free spin and auto spin steps hold the win display for
                    // symbolAnimationTime before moving on.
                    yield return new WaitForSeconds(symbolAnimationTime);
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                bool isItBigWin = IsBigWin(currentMode, acuAmount);
                if (isItBigWin)
                {
                    inBigWin = true;
                    yield return new WaitForSeconds(bigWinHoldTime);
                    slotdata.totalWin = acuAmount;
                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }
                else
                {
                    // No big win, so the chain total is discarded before the next step.
                    acuAmount = 0;

                    OnFinishPlayWinLineAnimation();
                }
            }
        }
        
        /// <summary>
        /// When a respin follows and subFeatureType is 0, a full three-row instantiation is made
        /// with isFirst set, and the master list is snapshotted for the next step.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            StopIconAnimate();
            if (nextRespin > 0 && subFeatureType==0)
            {
                DoFirstInstantiate(true);
            }

            base.OnFinishPlayWinLineAnimation();
        }

        private IEnumerator SpecialSfxTimeCountDown()
        {
            yield return new WaitForSeconds(timeWaitVO);
            isTimeToPlay = true;
        }
        
        /// <summary>
        /// Waits, plays the voice-over, then starts the cooldown that lets the next one play.
        /// </summary>
        private IEnumerator PlaySpecialSfx(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            room5700audioManager.PlaySfxWinVO();
            StartCoroutine(SpecialSfxTimeCountDown());
        }

        /// <summary>
        /// Shows winning lines unless a mode skips them. A null callback returns at once. Mode 4
        /// outside free spin entry calls the callback without any lines. In mode 1 the final free
        /// spin skips lines too: with freeSpinTotalCount 10, this happens when freeSpinCurrentCount
        /// is 9.
        /// </summary>
        protected override void PlayWinLineAnimation(ReelsLineManager.CallbackFunction callbackFunction)
        {
            if (callbackFunction == null)
            {
                return;
            }

            if(enterFreeSpinMode)
            {
                EnableFreeSpinButton();
            }
            else
            {
                if (IsAutoSpinAvailable())
                {
                    SM_PlayControllerManager.OnlyShowSpinButton();
                }
            }

            if (!enterFreeSpinMode && currentMode == 4)
            {
                callbackFunction.Invoke();
                return;
            }

            if (currentMode == 1 && slotdata.freeSpinCurrentCount + 1 == slotdata.freeSpinTotalCount)
            {
                callbackFunction.Invoke();
                return;
            }

            reelsLineManager.ShowWinLinesWithAnimation(winningLineList, true, callbackFunction);
        }
        
        // Enter the free spin mode
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
            // Order matters here: input is locked, the reels animate their free spin symbols,
            // controllers hide, auto spin stops, audio fades, and only then the feature popup
            // appears. Mode 4 goes straight to DoPreFreeSpin(0) instead of the free spin popup.
            isFreeSpinFromLogin = callFromLogin;
            StartCoroutine(SM_PlayControllerManager.Instance.TempPressEffect());
            SlotMachineEvent.DoInputDisabled(true);
            
            yield return new WaitForSeconds(REEL_WAIT_TIME);
            
            PlayFreeSpinWinSFX();

            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.FreeSpin);
            
            yield return new WaitForSeconds(FreeSpinTimeDelay());
            
            SM_PlayControllerManager.Show(false);

            AutoSpinStopFunction();

            audioMixerManager.StopAudioSourceSFX();
            
            ((WinBgmGameAudioManager) audioMixerManager).PlayBGMFadeOut();

            SlotMachineEvent.DoShowEnterFeaturePopUp(1);
            
            if (SM_TopUIBarManager.Instance != null)
            {
                SM_TopUIBarManager.Instance.TopInfoIntegration(null, -9223372036854775807); 
            }
            enterFreeSpinMode = true;
            if (currentMode == 4)//- if in RequestNoPicking mode
            {
                DoPreFreeSpin(0);
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup(false);
            }

            UnityEngine.Debug.Log("freespin is active!");
        }

        /// <summary>
        /// Sends the next respin request after clearing everything the previous step left running:
        /// win sounds, line and symbol animations, the presentation coroutine and the completion
        /// coroutine. Outside free spin mode a normal spin request is built from the current bet
        /// data and posted to the service URL with "Spin" appended. In free spin mode the free spin
        /// connector is used with FreeSpinRequestData.
        /// </summary>
        protected IEnumerator GetRespinInfo()
        {
            audioMixerManager.StopWinLineSFX();
            StopWinLineAnimation();
            // The coroutine handle is set in OnReSpinReelSpinning; stopping it keeps a previous
            // presentation from running after the new reels appear.
            if (coResultPresentation != null)
                StopCoroutine(coResultPresentation);
            if (isWaySlot)
            {
                StopWinSymbolAnimation();
            }
            else
            {
                reelsLineManager.CancelWinLineCoroutine();
            }
            if (completeActionCO != null)
                StopCoroutine(completeActionCO);
            
            GetWaitTimeIfQuickSpin();            
            currentSlotMachine.CancelCoinBgm();

            SM_TopUIBarManager.Instance.HideAllPopUp();
            PlayStartSpinSFX();
            
            if (!enterFreeSpinMode)
            {
                slotSpinConnector.SetUrl(DataManager.Instance.gameServiceURL + "Spin");
                SpinRequest spinRequest = new SpinRequest();
                spinRequest.ProtocolVersion = currentSlotMachine.protocolVersion;
                spinRequest.SessionId = sessionId;
                spinRequest.Client = (int) Configuration.ClientPlatform;
                spinRequest.SlotId = int.Parse(GameId);
                spinRequest.BetValue = slotdata.betValue;
                spinRequest.LineBet = slotdata.lineBet;
                spinRequest.TotalLines = slotdata.totalLines;
                slotSpinConnector.SetParam(spinRequest);

                yield return StartCoroutine(slotSpinConnector.Connect());

            }
            else
            {
                slotFreeSpinConnector.SetParam(FreeSpinRequestData());
                yield return StartCoroutine(slotFreeSpinConnector.Connect());
            }

            
        }
        
        // called from click button -- Spin Event ------------------>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0f)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ((Room5700PlayController) playControllerV5).ResetAccumulateAmount();
            ((Room5700FreeSpinController) freeSpinControllerV4).ResetAccumulateAmount();
            acuAmount = 0;
            RestoreOriginalSymbol();
            CleanUpBreakAnimation();
            ShowSymbol(0);
            
            CleanUpIndicators();

            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }
        
        
        
        // called from click button -- Free Event -- >
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {
            playControllerV5.disableInstantStop = false;
            freeSpinControllerV4.disableInstantStop = false;
            ((Room5700PlayController) playControllerV5).ResetAccumulateAmount();
            ((Room5700FreeSpinController) freeSpinControllerV4).ResetAccumulateAmount();
            acuAmount = 0;
            RestoreOriginalSymbol();
            CleanUpBreakAnimation();
            CleanUpIndicators();

            ShowSymbol(0);
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
            
        }

        

        /// <summary>
        /// A reply that arrives while a respin is pending is parsed step by step here instead of by
        /// the base class, and then laid onto the reels by ProcessReSpinDataFlow.
        /// ProcessServerNextRespin runs before the rest, so nextRespin reflects the new reply when
        /// later steps read it.
        /// </summary>
        public override void ProcessServerSpinData(string jsonData)
        {
            if (nextRespin > 0) // for ReSpin
            {
                LogBeautifiedResultFor(jsonData, "SpinResult");
                ProcessServerCommonData(jsonData);
                ProcessServerNextRespin(jsonData);    
                ProcessSubFeatureData(jsonData);
                ProcessWinningScatterData(jsonData);
                ProcessResult(jsonData);
                ProcessJackpotData(jsonData);
                // Input is re-enabled before the presentation starts, so that ResultPresentation
                // can disable it again when another respin follows.
                SlotMachineEvent.DoInputDisabled(false);
                ProcessReSpinDataFlow(sessionId, StatusConnection(), SpinManager.Type.Spin);
            }
            else
            {
                // nextRespin is read from this reply before the base processing, so code reached
                // through the base path already sees whether a respin follows.
                ProcessServerNextRespin(jsonData);
                base.ProcessServerSpinData(jsonData);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }
        
        /// <summary>
        /// Same flow as ProcessServerSpinData for free spin replies, without the jackpot step, and
        /// presented with the FreeSpin type.
        /// </summary>
        public override void ProcessServerFreeSpinData(string jsonData)
        {
            if (nextRespin > 0) // for ReSpin
            {
                LogBeautifiedResultFor(jsonData, "SpinResult");
                ProcessServerCommonData(jsonData);
                ProcessServerNextRespin(jsonData);
                ProcessSubFeatureData(jsonData);
                ProcessWinningScatterData(jsonData);
                ProcessResult(jsonData);
                SlotMachineEvent.DoInputDisabled(false);
                ProcessReSpinDataFlow(sessionId, StatusConnection(), SpinManager.Type.FreeSpin);
            }
            else
            {
                ProcessServerNextRespin(jsonData);
                base.ProcessServerFreeSpinData(jsonData);
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        /// <summary>
        /// Win data is read as ways or as lines depending on isWaySlot; the reel symbols always go
        /// through ProcessSpinResultv2.
        /// </summary>
        protected override void ProcessResult(string jsonData)
        {
            if (isWaySlot)
            {
                ProcessWinSymbols(jsonData);
            }
            else
            {
                ProcessWinLines(jsonData);
            }
            ProcessSpinResultv2(jsonData);
        }
        
        /// <summary>
        /// A status other than 200 is passed to the error manager and the step ends with no reel
        /// update or presentation. Otherwise the result is applied and the reels are updated.
        /// </summary>
        private void ProcessReSpinDataFlow(string inputSessionId, int _status, SpinManager.Type spinType)
        {
            sessionId = inputSessionId;

            if (_status != 200)
            {
                currentSlotMachine.GetErrorManager().ErrorCode(_status);
                return;
            }

            ProcessAndUpdateSpinResult(inputSessionId, _status, spinType);
            OnReSpinReelSpinning(spinType);
        }
        
        /// <summary>
        /// Writes the new master symbols to the reels and starts the step's presentation. The list
        /// is built row-major: with 3 rows and 5 reels, row 1 of reel 2 sits at 1 × 5 + 2 = 7. The
        /// second loop reads it with the same formula using slotReelsObject.Length, so that length
        /// must equal Cols().
        /// </summary>
        private void OnReSpinReelSpinning(SpinManager.Type spinType)
        {
            reSpinSymbolList = new List<int>();
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Cols(); j++)
                {
                    reSpinSymbolList.Add(masterSymbolsList[j][i].symbol);
                }
            }
            
            //Update IconQueue from server data
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                for (int j = 0; j < slotReelsObject.Length; j++)
                {
                    int idx = (i * slotReelsObject.Length) + j;
                    int symbolIdx = reSpinSymbolList[idx];
                    slotReelsObject[j].GetComponent<ReelManager>().QueueIconOnRow(i, symbolIdx);
                }
            }
            
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                reelManager[i].SetAllIconsFromTheQueue();
            }
            
            // Set before the presentation starts so ResultPresentation restores the icons hidden
            // by StartBreakAnimation.
            isFromRespin = true;
            
            // Runs with isFirst false, so each reel receives as many new symbols as the previous
            // snapshot had hit rows.
            DoFirstInstantiate();
            
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Overwrites subFeatureType with the reply's integer value; SimpleJSON gives 0 when the
        /// key is missing.
        /// </summary>
        protected override void ProcessSubFeatureData(string response)
        {
            JSONNode j = JSON.Parse(response); // parse json object to jsonnode...
            subFeatureType = j["SubFeatureType"].AsInt;
        }

        /// <summary>
        /// Rebuilds masterSymbolsList from "SpinResult", one entry per reel key, and counts bonus
        /// and free spin symbols across all reels. The hit flag of each symbol comes from the
        /// "Hits" array at the same index, so both arrays must have equal length. Reels missing
        /// from the reply keep their earlier lists.
        /// </summary>
        protected void ProcessSpinResultv2(string jsonData)
        {
            totalBonusCount = 0;
            totalFreeSpinIconCount = 0;
            JSONNode json = JSON.Parse(jsonData); // parse json data
            JSONArray jsonArray = json["SpinResult"].AsArray;
             

            foreach (JSONNode jsonNode in jsonArray)
            {
                reelIndex = jsonNode["Reel"].AsInt;
                JSONArray symbolArray = jsonNode["Symbols"].AsArray;
                List<SymbolData> symbolDataList = new List<SymbolData>();
                for (int i = 0; i < symbolArray.Count; i++)
                {
                    SymbolData _symbolData = new SymbolData();
                    int symbol = symbolArray[i].AsInt;
                    if (symbol == BONUS_SYM)
                    {
                        totalBonusCount = totalBonusCount + 1;
                    }
                    if (symbol == FREESPIN_SYM)
                    {
                        totalFreeSpinIconCount = totalFreeSpinIconCount + 1;
                    }

                    _symbolData.symbol = symbol;
                    _symbolData.hit = jsonNode["Hits"].AsArray[i].AsInt;
                    
                    symbolDataList.Add(_symbolData);
                }
               
                
                masterSymbolsList[reelIndex] = symbolDataList;
            }
            fakeMasterSymbol = masterSymbolsList;
        }
        
        /// <summary>
        /// Restores the reels after login from "LastSpinResult". If that is missing or empty, the
        /// predefined initial symbols are used, and with none of those the reels are left as they
        /// are. Unlike ProcessSpinResultv2, symbols go through PreprocessedSymbolValue. The reply's
        /// "LastSubFeatureType" replaces the value that ProcessSubFeatureData set just before.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            totalFreeSpinIconCount = 0;
            totalBonusCount = 0;
            
            JSONNode json = JSON.Parse(jsonData);

            if (json["LastSpinResult"] == null || json["LastSpinResult"].Count == 0)
            {
                UnityEngine.Debug.Log("nothing to process for login lastSpinResult"); // no result
                
                //Apply Initial symbols on Reel
                jsonData = currentSlotMachine.initialSymbolsPresenter.GetLastSpinResultJson();
                UnityEngine.Debug.Log($"json: {jsonData}");
                if (!string.IsNullOrEmpty(jsonData))
                {
                    json = JSON.Parse(jsonData);
                    UnityEngine.Debug.Log($"Oh! we have pre-defined initial symbols on reel to apply!");
                }
                else
                {
                    return;
                }
            }
            
            ProcessFreeSpinType(jsonData);
            ProcessSubFeatureData(jsonData);
            ProcessServerNextRespin(jsonData);
            LogBeautifiedResultFor(jsonData, "LastSpinResult");

            // This local hides the reelIndex field, so the field keeps its value here.
            int reelIndex = 0;
            JSONArray jsonArray = json["LastSpinResult"].AsArray;
            subFeatureType = json["LastSubFeatureType"].AsInt;

            foreach (JSONNode jsonNode in jsonArray)
            {
                reelIndex = jsonNode["Reel"].AsInt;
                JSONArray symbolArray = jsonNode["Symbols"].AsArray;
                List<SymbolData> symbolDataList = new List<SymbolData>();
                for (int i = 0; i < symbolArray.Count; i++)
                {
                    SymbolData _symbolData = new SymbolData();
                    int symbol = symbolArray[i].AsInt;
                    if (symbol == BONUS_SYM)
                    {
                        totalBonusCount = totalBonusCount + 1;
                    }
                    if (symbol == FREESPIN_SYM)
                    {
                        totalFreeSpinIconCount = totalFreeSpinIconCount + 1;
                    }

                    _symbolData.symbol = PreprocessedSymbolValue(symbol);
                    _symbolData.hit = jsonNode["Hits"].AsArray[i].AsInt;
                    
                    symbolDataList.Add(_symbolData);
                }
               
                masterSymbolsList[reelIndex] = symbolDataList;
            }

            // Modes 1 and 2 restored at login start with input locked.
            if (currentMode == 1)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            else if (currentMode == 2)
            {
                SlotMachineEvent.DoInputDisabled(true);

            }
            
            UnityEngine.Debug.Log("Setting the last spin result..");
            SetLastSpinResult();
        }
        
        /// <summary>
        /// Places the restored master symbols on the reels: a row-major list goes into the icon
        /// queues, and each reel takes its icons from the queue. With a respin pending, the first
        /// three-row instantiation is made so the chain can continue from this state.
        /// </summary>
        protected override void SetLastSpinResult()
        {
            List<int> symbols = new List<int>();
            
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Cols(); j++)
                {
                    symbols.Add(masterSymbolsList[j][i].symbol);
                }
            }
            
            SetIconSymbols(symbols, false);
            
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().SetAllIconsFromTheQueue();
            }
            
            if (nextRespin > 0)
            {
                DoFirstInstantiate(true);
            }
        }

        /// <summary>
        /// Empty override; the respin count in this room comes from ProcessServerNextRespin
        /// instead.
        /// </summary>
        protected override void SyncReSpinData(int respin)
        {
            
        }

        /// <summary>
        /// Starts the break effects as a side effect, so any caller of this delay also starts the
        /// visuals before the wait.
        /// </summary>
        protected override float DelayForReSpinTime()
        {
            StartBreakAnimation();
            return respinDelay;
        }

        /// <summary>
        /// Locks the spin and auto spin buttons and stops icon animation before the respin request,
        /// so the player cannot start another spin during it.
        /// </summary>
        protected override void DoReSpinFunc()
        {
            SM_PlayControllerManager.DisableSpinButton();
            SM_PlayControllerManager.DisableAutoSpinButton();
            StopIconAnimate();

            StartCoroutine(GetRespinInfo());
        }

        /// <summary>
        /// If a previous snapshot exists, the destroy lists are first rebuilt from its hit rows.
        /// Each reel then gets symbols instantiated: three with isFirst set, otherwise one per hit
        /// row in the snapshot. The snapshot is replaced last, so the next call compares with this
        /// step. Example: a reel whose snapshot has hits on rows 0 and 2 gets two new symbols,
        /// taken from rows 1 and 0 of the current master list.
        /// </summary>
        private void DoFirstInstantiate(bool isFirst = false)
        {
            if (cloneSymList != null && cloneSymList.Keys.Count > 0)
            {
                destroyList1 = InstantiateList(0);
                destroyList2 = InstantiateList(1);
                destroyList3 = InstantiateList(2);
                destroyList4 = InstantiateList(3);
                destroyList5 = InstantiateList(4);
            }
            
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                int totalLength = 3;
                if (!isFirst)
                {
                    totalLength = InstantiateList(i).Count;
                }
                DoInstantiate(i, SymbolIndex(i, isFirst, InstantiateList(i)), totalLength, isFirst);
            }
            
            
            cloneSymList =  CloneMasterSymbol(masterSymbolsList);
        }

        /// <summary>
        /// Lights the indicators for the current sub feature and plays break effects on every row
        /// flagged hit in the current master list. All regular icons are then hidden, leaving only
        /// the custom reel objects visible until RestoreOriginalSymbol runs. The drop sound is
        /// delayed 0.4 seconds after the effects start.
        /// </summary>
        private void StartBreakAnimation()
        {
            StartCoroutine(ActiveIndicatorsLogin(IdentifyTotalIndicator(subFeatureType)));
            LeanTween.delayedCall(gameObject, 0.4f, () =>
            {
                room5700audioManager.PlaySymbolDropSfx();
            });
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                DoBreakAnimation(i, DestroyIndex(i));

                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager reference = reelManager[i].GetSlotIconManagerOnRow(j);
                    // Icons of another type are skipped here, whereas ShowSymbol and
                    // StopIconAnimate cast directly and would throw on them.
                    if(reference is Room5700SymbolManager reference2)
                        reference2.HideSymbol(true);

                }
            }
        }

        private void RestoreOriginalSymbol()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager reference = reelManager[i].GetSlotIconManagerOnRow(j);
                    if(reference is Room5700SymbolManager reference2)
                        reference2.HideSymbol(false);

                }
            }
        }

        /// <summary>
        /// The reel stop sound plays only for respin instantiations, not for the full first fill.
        /// </summary>
        private void DoInstantiate(int reelIndex, int[] icon, int length, bool isFirst)
        {
            customReels[reelIndex].InstantiateIconObject(icon, length);
            if (!isFirst)
            {
                audioMixerManager.PlaySfx(audioMixerManager.clip.reelStopSfx[0]);
            }
        }
        
        private void DoBreakAnimation(int reelIndex, List<int> destroyIndex)
        {
            StartCoroutine(customReels[reelIndex].AnimateEffect(destroyIndex));
        }

        /// <summary>
        /// Returns the symbols to instantiate on one reel, in a fixed three-slot array. With
        /// isFirst set, rows 2, 1 and 0 are read in that order. Otherwise the count is the size of
        /// the given list, and the rows are the last entries of {2, 1, 0}: for a count of 2 these
        /// are rows 1 and 0, for 1 only row 0. A count of 0 returns null. Array.Copy needs the
        /// count to be no more than 3.
        /// </summary>
        private int[] SymbolIndex(int reelIndex, bool isFirst, List<int> symbolToinstantiate)
        {
            int[] symbolHolder = new int[3];

            int countRow = currentSlotMachine.Rows();
            int lastRow = currentSlotMachine.Rows() - 1;
            

            if (!isFirst)
            {
                countRow = symbolToinstantiate.Count;
            }

            if (countRow == 0)
            {
                return null;
            }

            int[] rows = new int[3] {2, 1, 0};
            int[] subArray = new int[countRow];
            Array.Copy(rows, rows.Length - countRow, subArray, 0, countRow);

            for (int i = 0; i < countRow; i++)
            {
                int index = subArray[i];

                if (!isFirst)
                {
                    symbolHolder[i] = masterSymbolsList[reelIndex][index].symbol;
                }
                else
                {
                    symbolHolder[i] = masterSymbolsList[reelIndex][lastRow - i].symbol;
                }
            }
            fakeMasterSymbol = masterSymbolsList;
            
            return symbolHolder;
        }

        /// <summary>
        /// Rows flagged hit in the snapshot for this reel. The list is empty when there is no
        /// snapshot or the reel key is absent, which gives zero new symbols.
        /// </summary>
        private List<int> InstantiateList(int reelIndex)
        {
            List<int> index = new List<int>();
            if (cloneSymList == null || cloneSymList.Keys.Count <= 0 || !cloneSymList.ContainsKey(reelIndex)) return index;

            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (cloneSymList[reelIndex][i].hit == 1)
                {
                    index.Add(i);
                }

            }

            return index;
        }

        /// <summary>
        /// Rows flagged hit in the current master list; these are the positions the break effect
        /// plays on.
        /// </summary>
        private List<int> DestroyIndex(int reelIndex)
        {
            List<int> index = new List<int>();
            for (int i = 0; i < currentSlotMachine.Rows(); i++)
            {
                if (masterSymbolsList[reelIndex][i].hit == 1)
                {
                    index.Add(i);
                }

            }

            return index;
        }

        private void CleanUpBreakAnimation()
        {
            for (int i = 0; i < customReels.Length; i++)
            {
                customReels[i].CleanUp();
                customReels[i].DestroyAllObject();
            }
        }

        /// <summary>
        /// Switches to the free spin music and clears the indicators before the base setup runs.
        /// </summary>
        public override void EnterFreeSpinMode()
        {
            ((Room5700AudioManager) audioMixerManager).ChangeWinBgm(audioMixerManager.clip.freeWinBgm, true);
            CleanUpIndicators();
            base.EnterFreeSpinMode();
        }

        // Show freespin for the first time
        public override void ChangeIntoFreeSpin()
        {
            enterFreeSpinEffect.SetActive(true);
            StartCoroutine(FreeSpinTransition());
        }

        /// <summary>
        /// The entry effect stays on for about five seconds, six when a respin is pending. When a
        /// respin is pending, the free spin buttons are hidden and the chain restarts one second
        /// after the panel appears. This covers the case that CheckNextMove skips after a login.
        /// </summary>
        private IEnumerator FreeSpinTransition()
        {
            yield return new WaitForSeconds(1);
            if (NormalBackground() != FreeSpinBackground())
            {
                UnityEngine.Debug.Log("Swapping Normal Spin to FreeSpin, due to different sceneries");
                EnableFreeSpinBG(true);
            }
            if (SM_FreeSpinControllerManager.Instance != null)
            {
                currentSlotMachine.freeSpinPlayController.ShowPanel(true);
            }
            
            if (nextRespin > 0)
            {
                currentSlotMachine.freeSpinPlayController.FreeSpinButton(false);
                currentSlotMachine.freeSpinPlayController.ShowStopBtn(true);
                currentSlotMachine.freeSpinPlayController.ShowSpinButton(false);
                yield return new WaitForSeconds(1);
                StartCoroutine(CheckRespinNextMove());
            }
            

            yield return new WaitForSeconds(4);
            enterFreeSpinEffect.SetActive(false);
        }

        /// <summary>
        /// The wait length comes from DelayForReSpinTime, which also starts the break effects, so
        /// they play during this wait.
        /// </summary>
        private IEnumerator CheckRespinNextMove()
        {
            yield return new WaitForSeconds(DelayForReSpinTime());
            DoReSpinFunc();
        }
        
        /// <summary>
        /// Empty override, so PlayWinLineAnimation enables no free spin button here.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
        }

        // In the play mode when go back to normal mode
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            freeType = 0;
            CleanUpIndicators();
            // Reset coin size for Free spin version----
            SM_PlayControllerManager.Instance.ResetCoinTxtSize();

            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            
            ((Room5700AudioManager) audioMixerManager).ChangeWinBgm(audioMixerManager.clip.normalWinBgm, true);
            
            base.ExitFreeSpinMode();
        }
        
        /// <summary>
        /// Counts each of the three special symbols by the queued result of every row, not by what
        /// is displayed on the reel.
        /// </summary>
        protected override void SumSymbolsInThisReel(GameObject currentReelObject, ref int bonusIconCount, ref int freespinIconCount, ref int jackpotIcon)
		{
			for (int j = 0; j < currentSlotMachine.Rows(); j++)
			{
				switch (currentReelObject.GetComponent<ReelManager>().GetQueuedIconResult(j))
				{
					case FREESPIN_SYM: // For Freespin icon
						freespinIconCount++;
						break;
					case JACKPOT_SYM:
						jackpotIcon++;
						break;
					case BONUS_SYM: // For Bonus Game icon
						bonusIconCount++;
						break;
				}
			}
		}

        /// <summary>
        /// Zooms special symbols as a reel stops. Counters include every earlier reel that contains
        /// the symbol, plus this one, and CommonFunction decides whether the count and reel
        /// position qualify. Example: reels 0 and 1 contain symbol 5, so reel 2 with a 5 gives a
        /// counter of 3. A reel containing both symbols is checked only for symbol 5, because of
        /// the else-if.
        /// </summary>
        protected override void ReelSpinCompleteAction(int index) 
	    {
	        int counterFreeSpin = 0;
	        int counterJackpot = 0;
	        for (int i = 0; i < index; i++)
	        {
	            if (reelManager[i].IsReelContains(5))
		            counterJackpot++;
	            if (reelManager[i].IsReelContains(2))
		            counterFreeSpin++;
	        }

	        if (reelManager[index].IsReelContains(5) )
	        {
	            counterJackpot++;
	            if (CommonFunction.CheckCanPlaySoundScheme(index, counterJackpot, 3, ReelPattern.R5_123))
	            {
	                reelManager[index].ZoomSymbolOfType(5);
	            }
	        }
	        else if (reelManager[index].IsReelContains(2))
	        {
	            counterFreeSpin++;
	            if (CommonFunction.CheckCanPlaySoundScheme(index, counterFreeSpin, 3, ReelPattern.R5_12345))
	            {
	                reelManager[index].ZoomSymbolOfType(2);
	            }
	        }
	    }
        
        /// <summary>
        /// Only the jackpot count decides the climax. The reel index is passed one-based: the third
        /// reel, index 2, is checked as 3.
        /// </summary>
        protected override bool CanDoClimaxEffectCondition(int totalBonusIcon, int totalFreeSpinIcon, int totalJackpotIcon, int currentReelIndex)
		{
			if (CommonFunction.CheckCanDoClimax(currentReelIndex + 1, totalJackpotIcon, 3, ReelPattern.R5_123))
		    {
		        return true;
		    }
		    return false;
		}
        
        /// <summary>
        /// Sets every icon's layer and z position. Each icon must be a Room5700SymbolManager, or
        /// the cast throws.
        /// </summary>
        private void ShowSymbol(float posZ = 0)
        {
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager reference = reelManager[i].GetSlotIconManagerOnRow(j);
                    Room5700SymbolManager reference2 = (Room5700SymbolManager) reference;
                    reference2.SetLayerAndPosition(posZ);
                }
            }
        }
        
        /// <summary>
        /// Clears this room's respin flags before the base reset, so a new spin does not restore
        /// hidden icons it never hid.
        /// </summary>
        public override void ResetSpinStatus()
        {
            lastSubFeatureType = 0;
            isFromRespin = false;
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Clears drawn lines, then stops every icon's animation and moves it back to its original
        /// local position, undoing any offset from win animations.
        /// </summary>
        protected override void StopIconAnimate()
        {
            ((Room5700LineManager)reelsLineManager).ClearLine();
            for (int i = 0; i < reelManager.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    SlotIconManager reference = reelManager[i].GetSlotIconManagerOnRow(j);
                    Room5700SymbolManager reference2 = (Room5700SymbolManager) reference;
                    reference2.StopAnimateIcon();
                    reference.transform.localPosition = reference.OriginalPosition;
                }
            }
        }

        /// <summary>
        /// When the big win closes outside free spin mode, the spin button returns after the 0.1
        /// second delay; in free spin mode only the win line finish runs. acuAmount is reset on
        /// every call, including when isShow is true.
        /// </summary>
        protected override void OnBigWinFinish(bool isShow)
        {
            if (!isShow && !enterFreeSpinMode)
            {
                StartCoroutine(OnCompleteAction(0.1f, () =>
                {
                    OnFinishPlayWinLineAnimation(); 
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
                
            }
            if (!isShow && enterFreeSpinMode)
            {
                StartCoroutine(OnCompleteAction(0.1f, () => OnFinishPlayWinLineAnimation()));
            }
            acuAmount = 0;
        }

        /// <summary>
        /// Builds a new dictionary with new lists, each entry produced by SymbolData.Clone. Because
        /// of that, ProcessSpinResultv2 replacing master lists leaves the snapshot unchanged.
        /// </summary>
        private Dictionary<int, List<SymbolData>> CloneMasterSymbol(Dictionary<int, List<SymbolData>> inputDictionary)
        {
            Dictionary<int, List<SymbolData>> cloneDictionary = new Dictionary<int, List<SymbolData>>();

            foreach (int key in inputDictionary.Keys)
            {
                List<SymbolData> originalList = inputDictionary[key];
                List<SymbolData> clonedList = new List<SymbolData>();

                foreach (SymbolData symbolData in originalList)
                {
                    SymbolData clonedSymbolData = (SymbolData)symbolData.Clone();
                    clonedList.Add(clonedSymbolData);
                }

                cloneDictionary[key] = clonedList;
            }

            return cloneDictionary;
        }
        
        /// <summary>
        /// Returns the live master dictionary itself, not a copy.
        /// </summary>
        public Dictionary<int, List<SymbolData>> SymData()
        {
            return masterSymbolsList;
        }

        public int GetNextRespin()
        {
            return nextRespin;
        }

        /// <summary>
        /// Returns subType + 1 while a respin is pending, otherwise 0. Example: subFeatureType 2
        /// with nextRespin 1 lights three indicators, and no pending respin lights none.
        /// </summary>
        private int IdentifyTotalIndicator(int subType)
        {
            int subSubtype = 0;
            if (nextRespin > 0)
            {
                return subSubtype + subType + 1;
            }

            return 0;
        }

        /// <summary>
        /// A count larger than the number of lights does nothing, not even the sound. Lights that
        /// are already on are skipped with no wait; each newly lit one waits REEL_WAIT_TIME.
        /// Example: with lights 0 and 1 already on and a count of 3, only light 2 turns on, after
        /// one wait.
        /// </summary>
        private IEnumerator ActiveIndicatorsLogin(int totalActive)
        {
            if (totalActive > indicatorLights.Length)
            {
                yield break;
            }
            room5700audioManager.PlayRespinCollectSfx();

            
            for (int i = 0; i < totalActive; i++)
            {
                if(!indicatorLights[i].activeInHierarchy)
                {
                    indicatorLights[i].SetActive(true);
                    yield return new WaitForSeconds(REEL_WAIT_TIME);
                }
            }
        }
        
        private void CleanUpIndicators()
        {
            for (int i = 0; i < indicatorLights.Length; i++)
            {
                indicatorLights[i].SetActive(false);
            }
        }
    }
}
