/*
 * Drives a slot machine's spin cycle on top of ReelSpinManagerV2: it parses server spin, free-spin
 * and login results into win, scatter, sub-feature and mode fields, then stops the reels one by
 * one with optional climax effects and runs the win, bonus, free-spin and jackpot presentations. A
 * spin request runs GetSpinInfo, then PreparingReelStop, which runs StopReelAnimation, then
 * OnReelStopped, which waits for inSpinning to clear before starting ResultPresentation. The
 * isWaySlot flag switches every step between per-symbol wins and win lines. The coroutine handles
 * stopReelCo, onReelStoppedCo, completeActionCO and coResultPresentation are kept so that a new
 * spin or an instant stop can cancel presentations still running. Free-spin flow is serialized
 * through the inChecking flag, which CheckFreeSpinNextMove sets and ContinueNextFreeSpin clears.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;
using System.Collections;
using TMPro;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

using ValbeTia.SlotMachine.Extra;
using ValbeTia.SlotMachine.Sound;

using static ValbeTia.Net.SlotFreeSpinConnector;
using ValbeTia.Net;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Extends the V2 manager with way-slot support, sub-feature and scatter parsing, a staggered
    /// reel stop with climax effects, and timed jackpot, bonus and free-spin presentations. Most
    /// timings are public fields, so they can be tuned per machine in the inspector.
    /// </summary>
    public class ReelSpinManagerV3 : ReelSpinManagerV2
    {
        /// <summary>
        /// Found once in Start with FindObjectOfType; it may stay null, so UpdateQuickSpinState
        /// checks it before use.
        /// </summary>
        private PlayControllerManagerV4 playController;
        /// <summary>
        /// Set to 0 in Start and returned unchanged by DelayForEnableSpinButton, so the spin button
        /// is re-enabled with no extra delay.
        /// </summary>
        private float delayEnableSpinTime;
        /// <summary>
        /// When true, results are read from "WinningSymbols" and shown per symbol; when false, they
        /// are read and shown as win lines.
        /// </summary>
        public bool isWaySlot;
        /// <summary>
        /// These three fields keep the values of the last entry in the server's "WinningScatter"
        /// array, and ResetSpinStatus sets them back to 0.
        /// </summary>
        protected int scatterSymbol;
        protected int numberOfScatterSymbolsInLine;
        protected int sCoinWin;
        /// <summary>
        /// Filled from "SubFeatureType" and "SubFeatureSymbol" on spin, free-spin and login
        /// results, and zeroed by ResetSpinStatus.
        /// </summary>
        [SerializeField]
        protected int subFeatureType;
        [SerializeField]
        protected int subFeatureSymbol;
        /// <summary>
        /// Set by ProcessServerNextRespin, which copies the same value into reSpin.
        /// </summary>
        [SerializeField]
        protected int nextRespin;
        /// <summary>
        /// Stored as an IEnumerator rather than a Coroutine, so PrepareInstantStop can pass this
        /// same enumerator to StopCoroutine.
        /// </summary>
        protected IEnumerator stopReelCo;
        protected Coroutine onReelStoppedCo;
        /// <summary>
        /// Holds only the inner delayed action that OnBigWinFinish starts, so a new spin can cancel
        /// a pending win-line or symbol animation.
        /// </summary>
        protected Coroutine completeActionCO;
        /// <summary>
        /// bigWinRatio is returned by BigWinRatio; megaWinRatio is returned by IsMegaWinRatio.
        /// </summary>
        public int bigWinRatio = 10;
        public int megaWinRatio = 20;
        public float getQuickSpinWaitTime = 0.2f;
        /// <summary>
        /// Base delay before each reel stops. In quick spin deductReelWaitTime is subtracted, so
        /// the defaults give 0.3 - 0.1 = 0.2 s per reel.
        /// </summary>
        public float reelWaitTime = 0.3f;
        public float deductReelWaitTime = 0.1f;
        public float bigWinHoldTime = 1.5f;
        public float timeDelayEnterFreeSpin = 4F;
        public float freespinRetriggerDelayTime = 2F;
        public float bonusTransitionWaitTime = 3.5F;
        /// <summary>
        /// Delay used by OnBigWinFinish before the win animations start; it is also the duration
        /// passed to PlayWinSymbolAnimation.
        /// </summary>
        protected float symbolAnimationTime = 2F;
        /// <summary>
        /// Same order as slotReelsObject, because Start fills it index by index;
        /// ReelSpinCompleteAction and the icon loops rely on that order when they index it by reel.
        /// </summary>
        protected ReelManagerV3[] reelManager;

        /// <summary>
        /// Raised 5.5 s after DoJackpotTriggerEvent starts. SpecialEventChecking only starts that
        /// sequence when this event has subscribers.
        /// </summary>
        public static event JackpotTriggerAction OnTriggerJackpotEventV2;

        /// <summary>
        /// Subscriptions are paired with OnDisable, so a disabled manager no longer reacts to
        /// big-win or reel-complete events.
        /// </summary>
        protected virtual void OnEnable()
        {
            SlotMachineEvent.OnBigWinEvent += OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete += ReelSpinCompleteAction;
        }

        protected virtual void OnDisable()
        {
            SlotMachineEvent.OnBigWinEvent -= OnBigWinFinish;
            SlotMachineEvent.OnReelSpinComplete -= ReelSpinCompleteAction;
        }

        /// <summary>
        /// Runs base.Start first, then clears quick spin and updates the settings toggle to match.
        /// It also caches the ReelManagerV3 component of each reel object so that later loops do
        /// not have to call GetComponent.
        /// </summary>
        protected override void Start()
        {
            base.Start();
            IsQuickSpin = false;
            delayEnableSpinTime = 0.0F;
            playController = FindObjectOfType<PlayControllerManagerV4>();

            if (extraFreeSpin != null)
            {
                extraFreeSpin.SetActive(false);
            }

            if (settingManager != null)
            {
                settingManager.UpdateToggleButton(IsQuickSpin, settingManager.toggleQuickSpinObject);
            }

            reelManager = new ReelManagerV3[slotReelsObject.Length];
            for (int i = 0; i < reelManager.Length; i++)
            {
                reelManager[i] = slotReelsObject[i].GetComponent<ReelManagerV3>();
            }
        }

        /// <summary>
        /// Called when the big-win display changes. With isShow false and a positive win outside
        /// free-spin entry, it shows all wins after 0.1 s and dims non-winners. After a further
        /// symbolAnimationTime (2 s by default), it starts the per-symbol or per-line animation, or
        /// it calls OnFinishPlayWinLineAnimation directly. When free-spin entry is pending, it only
        /// shows and dims the wins and leaves the rest of the flow to the free-spin sequence.
        /// </summary>
        protected virtual void OnBigWinFinish(bool isShow)
        {
            if (!isShow && totalCoinsWin > 0L && !enterFreeSpinMode)
            {
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, delegate
                {
                    ShowAllWins();

                    if (!inBigWin)
                    {
                        //play high symbol sfx
                        PlayHighSymbolSfx();
                    }

                    DimNotWinningIcon();

                    completeActionCO = StartCoroutine(OnCompleteAction(symbolAnimationTime, delegate
                    {
                        // The win animations play only when no free spins are counted; otherwise
                        // the finish callback runs at once so that the flow goes on.
                        if (slotdata.freeSpinTotalCount == 0)
                        {
                            if (isWaySlot)
                            {
                                PlayWinSymbolAnimation(symbolAnimationTime);
                            }
                            else
                            {
                                // With zero win lines there is nothing to animate, so the finish
                                // callback is called directly to keep the flow moving.
                                if (slotdata.winLineCount != 0)
                                {
                                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                                }
                                else
                                {
                                    OnFinishPlayWinLineAnimation();
                                }
                            }
                        }
                        else
                        {
                            OnFinishPlayWinLineAnimation();
                        }
                    }));

                    // Runs right after the delayed animation has been scheduled, so the spin
                    // button comes back while the animation is still waiting to start.
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                }));
            }
            else if (!isShow && enterFreeSpinMode)
            {
                if (currentSlotMachine is ISupportCustomAudioV2)
                {
                    ((ISupportCustomAudioV2)currentSlotMachine).GetCustomAudioV2().AllWinSfx();
                }

                StartCoroutine(OnCompleteAction(0.1f, delegate
                {
                    ShowAllWins();

                    if (!inBigWin)
                    {
                        PlayHighSymbolSfx();
                    }

                    DimNotWinningIcon();
                }));
            }
        }

        /// <summary>
        /// Win details are parsed before ProcessSpinResult. ProcessWinSymbols only adds entries
        /// when totalCoinsWin is already positive at that point.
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

            ProcessSpinResult(jsonData);
        }

        /// <summary>
        /// Extends the base login restore with the free-spin type, retrigger count, current mode
        /// and sub-feature state saved on the server.
        /// </summary>
        public override void ProcessLoginLastResult(string jsonData)
        {
            base.ProcessLoginLastResult(jsonData);
            ProcessFreeSpinType(jsonData);
            ProcessSubFeatureData(jsonData);
        }

        public void ProcessFreeSpinType(string jsonData)
        {
            JSONNode jsonResult = JSON.Parse(jsonData);
            freeType = jsonResult["FreeType"].AsInt;
            totalRetrigger = jsonResult["TotalRetrigger"].AsInt;
            currentMode = jsonResult["CurrentMode"].AsInt;
        }

        /// <summary>
        /// Sub-feature and scatter data are parsed before the base spin data. This clears
        /// winningLineList before the base call runs.
        /// </summary>
        public override void ProcessServerSpinData(string rawJsonData)
        {
            ProcessSubFeatureData(rawJsonData);
            ProcessWinningScatterData(rawJsonData);
            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Keeps nextRespin and reSpin equal, so both show the server's "NextRespin" value.
        /// </summary>
        protected virtual void ProcessServerNextRespin(string jsonData)
        {
            JSONNode jsonResult = JSON.Parse(jsonData);
            nextRespin = jsonResult["NextRespin"].AsInt;
            reSpin = nextRespin;
        }

        public override void ProcessServerFreeSpinData(string jsonData)
        {
            ProcessSubFeatureData(jsonData);

            base.ProcessServerFreeSpinData(jsonData);
        }

        /// <summary>
        /// Clears winningLineList, then appends each scatter's CoinsWin to coinsWin. The three
        /// scatter fields are overwritten on each entry, so only the last entry's values remain; an
        /// empty array leaves them unchanged.
        /// </summary>
        protected virtual void ProcessWinningScatterData(string rawJsonData)
        {
            JSONNode jsonResult = JSON.Parse(rawJsonData);
            JSONArray systemWinningScatterArray = jsonResult["WinningScatter"].AsArray;
            winningLineList.Clear();
            foreach (JSONNode node in systemWinningScatterArray)
            {
                scatterSymbol = node["Symbol"].AsInt;
                sCoinWin = node["CoinsWin"].AsInt;
                numberOfScatterSymbolsInLine = node["NumberOfSymbol"].AsInt;

                coinsWin.Add(sCoinWin);
            }
        }

        /// <summary>
        /// Runs the base parsing first, then overwrites mode, free-spin counts, free type and sub
        /// type with the values from this response.
        /// </summary>
        protected override void ProcessPreFreeSpinData(string response)
        {
            base.ProcessPreFreeSpinData(response);
            JSONNode jsonResult = JSON.Parse(response);
            currentMode = jsonResult["CurrentMode"].AsInt;
            slotdata.freeSpinCurrentCount = jsonResult["CurrentFreeSpins"].AsInt;
            slotdata.freeSpinTotalCount = jsonResult["TotalFreeSpins"].AsInt;
            freeType = jsonResult["FreeType"].AsInt;
            subType = jsonResult["SubType"].AsInt;
        }

        /// <summary>
        /// Adds one WinningSymbol per entry in "WinningSymbols", but only when totalCoinsWin is
        /// positive. It resets totalWinOfAKind but does not clear winningSymbolsList.
        /// </summary>
        protected override void ProcessWinSymbols(string jsonData)
        {
            JSONNode jsonResult = JSON.Parse(jsonData);

            JSONArray systemWinningSymbolArray = jsonResult["WinningSymbols"].AsArray;

            if (totalCoinsWin > 0)
            {
                totalWinOfAKind = 0;
                foreach (JSONNode node in systemWinningSymbolArray)
                {
                    int symbol = node["Symbol"].AsInt;         // Icon Name
                    JSONArray pos = node["Pos"].AsArray;
                    double coinsWin = node["CoinsWin"].AsDouble;   // Coins Value
                    JSONArray multiplier = node["Multiplier"].AsArray; // all multiplier
                    winningSymbolsList.Add(new WinningSymbol(symbol, pos, coinsWin, multiplier));
                }
            }
        }

        /// <summary>
        /// Builds the free-spin request as a FreeSpinRequestOcean that carries freeType. GameId
        /// must be numeric, or int.Parse throws.
        /// </summary>
        protected override FreeSpinRequest FreeSpinRequestData()
        {
            FreeSpinRequest CurrentRequest;

            CurrentRequest = new FreeSpinRequestOcean
            {
                ProtocolVersion = currentSlotMachine.protocolVersion,
                SessionId = sessionId,
                Client = (int)Configuration.ClientPlatform,
                SlotId = int.Parse(GameId),
                FreeType = freeType
            };

            return CurrentRequest;
        }

        protected virtual void ProcessSubFeatureData(string response)
        {
            JSONNode jsonResult = JSON.Parse(response);
            subFeatureType = jsonResult["SubFeatureType"].AsInt;
            subFeatureSymbol = jsonResult["SubFeatureSymbol"].AsInt;
        }

        void ResetSubFeatureDate()
        {
            subFeatureType = 0;
            subFeatureSymbol = 0;
        }

        void ResetWinningScatter()
        {
            scatterSymbol = 0;
            sCoinWin = 0;
            numberOfScatterSymbolsInLine = 0;
        }

        protected virtual void StopIconAnimateWhenSpin()
        {
            StopIconAnimate();
        }

        public int GetSubFeatureType()
        {
            return subFeatureType;
        }

        /// <summary>
        /// jackpotType -1 is the "no jackpot" value that OnReelStopped and SpecialEventChecking
        /// test for. Local state is cleared before the base reset runs.
        /// </summary>
        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            ResetWinningScatter();
            ResetSubFeatureDate();
            base.ResetSpinStatus();
        }

        /// <summary>
        /// Clears icon animations, win-line sound, line or symbol animations and any pending result
        /// coroutines before the spin request. The quick-spin check runs here only for its side
        /// effect of possibly forcing quick spin on. If a spin is already running, the method stops
        /// after this cleanup and does not request a new one.
        /// </summary>
        protected override IEnumerator GetSpinInfo(SpinManager.Type spinType = SpinManager.Type.Spin, float delay = 0F)
        {
            StopIconAnimateWhenSpin();
            audioMixerManager.StopWinLineSFX();
            StopWinLineAnimation();

            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            if (isWaySlot)
            {
                StopWinSymbolAnimation();
            }
            else
            {
                reelsLineManager.CancelWinLineCoroutine();
            }

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }


            GetWaitTimeIfQuickSpin();
            currentSlotMachine.CancelCoinBgm();

            if (inSpinning) yield break;
            yield return StartCoroutine(base.GetSpinInfo(spinType, delay));
        }

        /// <summary>
        /// Free-spin version of the same cleanup. It also hides the free-spin button and stops the
        /// coin loop tween. The inSpinning guard comes before CancelCoinBgm, so the coin music
        /// keeps playing when the call is rejected.
        /// </summary>
        public override IEnumerator GetFreeSpinInfo(SpinManager.Type spinType = SpinManager.Type.FreeSpin)
        {

            audioMixerManager.StopWinLineSFX();
            StopIconAnimateWhenSpin();
            SM_FreeSpinControllerManager.Instance.ShowSpinButton(false);
            SM_FreeSpinControllerManager.Instance.CancelCoinLoopTween();


            if (coResultPresentation != null)
            {
                StopCoroutine(coResultPresentation);
            }

            if (completeActionCO != null)
            {
                StopCoroutine(completeActionCO);
            }

            if (isWaySlot)
            {
                StopWinSymbolAnimation();
            }
            else
            {
                reelsLineManager.CancelWinLineCoroutine();
            }

            if (inSpinning) yield break;

            currentSlotMachine.CancelCoinBgm();
            yield return StartCoroutine(base.GetFreeSpinInfo(spinType));
        }

        /// <summary>
        /// Clears inChecking first, so a later CheckFreeSpinNextMove does not wait forever. It
        /// reports FreeSpinRemains - 1 as the new count, then either starts the next free spin or
        /// leaves free-spin mode and restores the normal spin button and the summary popup.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;
            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo());
            }
            else
            {
                if (remainingFreeSpin == 0)
                {
                    inSpinning = false;
                    enterFreeSpinMode = false;
                    exitFreeSpinMode = true;
                    remainingFreeSpin = 0;
                    SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                    PopUpManagerV2.GetInstance().PlayFreeSpinPopup(true);
                    SlotMachineEvent.DoInputDisabled(false);
                }
            }
        }

        public int GetFreeSpinType()
        {
            return freeType;
        }

        /// <summary>
        /// Waits the quick-spin wait time (0.2 s by default), runs the staggered reel stop to
        /// completion, then starts OnReelStopped. Both handles are stored so that
        /// PrepareInstantStop can cancel them.
        /// </summary>
        protected override IEnumerator PreparingReelStop(SpinManager.Type spinType)
        {
            Debug.Log("<color=cyan>Prepare Reel Stop!</color>");
            float waitTime = GetWaitTimeIfQuickSpin();
            yield return new WaitForSeconds(waitTime);
            stopReelCo = StopReelAnimation();
            yield return StartCoroutine(stopReelCo);
            onReelStoppedCo = StartCoroutine(OnReelStopped(spinType));
        }

        /// <summary>
        /// Stops the staggered stop and the post-stop wait before the base instant stop runs, so
        /// the reels are not stopped a second time by the running coroutine.
        /// </summary>
        public override void PrepareInstantStop(SpinManager.Type spinType)
        {
            if (stopReelCo != null)
            {
                StopCoroutine(stopReelCo);
            }

            if (onReelStoppedCo != null)
            {
                StopCoroutine(onReelStoppedCo);
            }

            base.PrepareInstantStop(spinType);
        }

        /// <summary>
        /// Stops each reel in column order. Locked reels are skipped, and if the last column is
        /// locked, inSpinning is cleared there. Each reel waits reelWaitTime, reduced in quick spin
        /// and extended by a climax effect when the symbols counted so far allow one. After each
        /// reel except the last, the counts of bonus, free-spin and jackpot icons decide whether
        /// the next reel gets a climax. The local reelWaitTime shadows the field, which is read
        /// only through ReelWaitTime().
        /// </summary>
        protected override IEnumerator StopReelAnimation()
        {
            bool doClimaxEffect;

            bool isLastReel;
            float reelWaitTime;
            float quickSpinStartTime;

            // Quick spin is read once here, so a toggle part-way through does not change the
            // timing of the remaining reels.
            bool isQuickSpin = IsQuickSpin;
            int climaxCount = 0;
            doClimaxEffect = false;
            isLastReel = false;
            reelWaitTime = 0F;
            quickSpinStartTime = 0F;

            //reset symbol on each reel
            totalBonusIcon = 0;
            totalJackpotIcon = 0;
            totalFreeSpinIcon = 0;

            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (slotReelsObject[i].GetComponent<ReelManager>().isReelLocked)
                {
                    if (i == currentSlotMachine.LastCol())
                    {
                        //last reel will stop this script
                        inSpinning = false;
                    }
                    continue;
                }

                //stop this reel
                reelWaitTime = ReelWaitTime() - (isQuickSpin ? DeductQuickSpinReelWaitTime() : 0F);
                SumSymbolsInThisReel(slotReelsObject[i], ref totalBonusIcon, ref totalFreeSpinIcon, ref totalJackpotIcon);

                quickSpinStartTime = 0.0F;

                //wait for last reel to stop (to play fadein/fadeout bgm)
                while (doClimaxEffect && slotReelsObject[i - 1].GetComponent<ReelManagerV3>().isSpinning)
                {
                    quickSpinStartTime += Time.deltaTime;
                    yield return new WaitForEndOfFrame();
                }

                //prepare to stop first reel which might require fade in bgm
                if (!AudioManager.IsAvailable && doClimaxEffect && audioSourceClimaxSfx != null)
                {
                    SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                }
                else if (AudioManager.IsAvailable && doClimaxEffect)
                {
                    FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
                }

                //prepare for climax effect
                if (currentSlotMachine is ICustomEffect && doClimaxEffect)
                {
                    if (!AudioManager.IsAvailable && doClimaxEffect && audioSourceClimaxSfx != null)
                    {
                        SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
                    }

                    reelWaitTime += PlayReelClimaxEffect(climaxCount, i);
                    // Cycles through the climax sequences. With three sequences, climaxCount goes
                    // 0, 1, 2, 0. The length comes from audioMixerManager when it exists,
                    // otherwise from SoundBox.
                    climaxCount = (climaxCount + 1) % (audioMixerManager != null ? audioMixerManager.clip.reelClimaxSequences.Length : SoundBox.Instance.reelClimaxSequences.Length);
                }

                yield return new WaitForSeconds(reelWaitTime - quickSpinStartTime);

                isLastReel = false;
                if (i == currentSlotMachine.LastCol())
                {
                    if (!AudioManager.IsAvailable && audioSourceSpinningSfx != null)
                    {
                        // The spinning sound fades over 0.1 s in quick spin, otherwise over 30% of
                        // its clip length, e.g. 0.6 s for a 2 s clip.
                        float fadeTime = isQuickSpin ? 0.1f : audioSourceSpinningSfx.clip.length * 0.3f;
                        SoundManager.CrossOut(fadeTime, audioSourceSpinningSfx, audioSourceSpinningSfx.Stop);
                    }

                    isLastReel = true;
                }
                StopReelSpinning(i, isLastReel, true);
                OnThisReelStop(slotReelsObject[i], i);
                FireFirstReelStopEvent(i);

                if (i != currentSlotMachine.LastCol())
                {
                    doClimaxEffect = CanDoClimaxEffectCondition(totalBonusIcon, totalFreeSpinIcon, totalJackpotIcon, i);
                }
            }
            // quickSpinStartTime holds only the wait time of the last reel processed; it is waited
            // again here before the UI buttons come back.
            yield return new WaitForSeconds(quickSpinStartTime);

            SM_TopUIBarManager.EnableSettingButtonAndHelpButton();

            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }

            // The climax sound of the last decision may still be playing after the loop, so it is
            // faded or stopped here in the same way as in the loop.
            if (!AudioManager.IsAvailable && doClimaxEffect && audioSourceClimaxSfx != null)
            {
                SoundManager.CrossOut(0.2f, audioSourceClimaxSfx, audioSourceClimaxSfx.Stop);
            }
            else if (AudioManager.IsAvailable && doClimaxEffect)
            {
                FindObjectOfType<GameAudioManager>().StopAudioSourceSFX();
            }

            yield break;
        }

        /// <summary>
        /// Resets the displayed win and stops the sound effects. inSpinning is cleared here only
        /// when there is no jackpot, the mode is 0 and auto spin is not available. In other cases
        /// the loop below polls once per frame until inSpinning is cleared elsewhere, for example
        /// by StopReelAnimation when the last column is locked. Only then are the display update
        /// and the result presentation started.
        /// </summary>
        protected override IEnumerator OnReelStopped(SpinManager.Type spinType)
        {
            ResetTotalWin();
            audioMixerManager.StopAudioSourceSFX();

            if (jackpotType == -1 && currentMode == 0 && !IsAutoSpinAvailable())
            {
                inSpinning = false;
            }

            if (IsAutoSpinAvailable())
            {
                SM_PlayControllerManager.DisableSpinButton();
            }

            while (inSpinning)
            {
                yield return true;
            }
            DispatchUpdateDisplayEvent();
            coResultPresentation = StartCoroutine(ResultPresentation(spinType));
        }

        /// <summary>
        /// Turns quick spin on when the numeric GameId is 400 or more and auto spin is available,
        /// or when currentMode is 1, and then syncs the UI. It returns getQuickSpinWaitTime in
        /// every case.
        /// </summary>
        protected override float GetWaitTimeIfQuickSpin()
        {
            if ((int.Parse(GameId) >= 400 && IsAutoSpinAvailable()) || currentMode == 1)
            {
                IsQuickSpin = true;
                UpdateQuickSpinState();
            }

            return getQuickSpinWaitTime;
        }

        protected override float ReelWaitTime()
        {
            return reelWaitTime;
        }

        protected override float DeductQuickSpinReelWaitTime()
        {
            return deductReelWaitTime;
        }

        /// <summary>
        /// Animates every icon whose number is 2 or from 20 to 29 on every reel and row. It reads
        /// icons through ReelManager, not through the cached reelManager array.
        /// </summary>
        protected virtual void DoScatterTriggerEvent()
        {
            for (int reelIndex = 0; reelIndex < slotReelsObject.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[reelIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);
                    int iconNumber = slotIcon.Icon;
                    if (iconNumber == 2 || (iconNumber >= 20 && iconNumber < 30))
                    {
                        slotIcon.AnimateIcon();
                    }
                }
            }
        }

        /// <summary>
        /// Resets only the first reel's stats and any custom reel climax, and returns a zero delay
        /// for the instant stop.
        /// </summary>
        protected override float InstantReelStopTime()
        {
            reelManager[0].ResetStats();
            if (currentSlotMachine is ICustomEffect)
            {
                ((ICustomEffect)currentSlotMachine).ResetCustomReelClimax();
            }
            return 0F;
        }

        public override void ResetDisplay()
        {
            StartCoroutine(CleanPlayControllerCoin());
        }

        protected override void CleanFreeSpinCoinWin()
        {
            StartCoroutine(CleanFreeSpinPlayControllerCoin());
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

        /// <summary>
        /// Records the spin type, then checks the features in order: free-spin context and input
        /// lock, extra free spins, then bonus and free-spin icon animations at three or more icons,
        /// then the jackpot. In mode 4 with no free spins counted, the total is set to 1, which
        /// also disables input on the next check.
        /// </summary>
        protected override void SpecialEventChecking(SpinManager.Type spinType)
        {
            currentSpinType = spinType;

            if (currentMode == 4 && !enterFreeSpinMode && slotdata.freeSpinTotalCount == 0)
            {
                slotdata.freeSpinTotalCount = 1;
            }

            //load free spin context
            if (spinType == SpinManager.Type.FreeSpin)
            {
                SyncFreeSpinInfo();
            }

            if (slotdata.freeSpinTotalCount > 0)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            if (addFreeSpins > 0)
            {
                Debug.Log("add free spin???");
                PlayExtraFreeSpinIconAnimation();
            }

            Debug.Log("totalBonusIcon " + totalBonusCount);

            if (totalBonusCount >= 3)
            {
                SlotMachineEvent.DoInputDisabled(true);
                DoBonusIconAnimation();
            }

            if (totalFreeSpinIconCount >= 3)
            {
                DoFreeSpinIconAnimation();
            }

            // The jackpot sequence starts only when the event has subscribers, a jackpot type is
            // set and the jackpot amount is positive.
            if (OnTriggerJackpotEventV2 != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
            }
        }

        protected virtual void SyncFreeSpinInfo()
        {
            SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
        }

        /// <summary>
        /// Polls once per frame until no other check is running, then claims inChecking. When extra
        /// free spins were added, it shows the retrigger overlay and returns with inChecking still
        /// set; ContinueNextFreeSpin later clears it. Otherwise it waits the win or normal result
        /// delay, or no delay at all when remainingFreeSpin is negative, prepares the next free
        /// spin and releases the flag.
        /// </summary>
        protected override IEnumerator CheckFreeSpinNextMove()
        {
            while (inChecking)
            {
                yield return true;
            }
            inChecking = true;

            if (addFreeSpins > 0)
            {
                PlayExtraFreeSpinSFX();

                inChecking = true;
                SM_TopUIBarManager.Instance.HideAllPopUp();

                if (TextExtraFreeSpin() != null)
                {
                    // Shows the added count, e.g. "+ 5" when addFreeSpins is 5.
                    TextExtraFreeSpin().GetComponent<EasyFontTextMesh>().Text = "+ " + addFreeSpins;
                }

                ShowExtraFreeSpin();

                if (FadeBackground() != null)
                {
                    LeanTween.alpha(FadeBackground(), 0.5f, 1f);
                }

                yield break;
            }
            else
            {
                if (remainingFreeSpin >= 0)
                {
                    if (slotdata.totalWin > 0)
                    {
                        yield return new WaitForSeconds(NextFreeSpinWinDelay());
                    }
                    else
                    {
                        yield return new WaitForSeconds(currentSlotMachine.customOption.resultWaitNormal);
                    }

                    PrepareNextFreeSpin();
                }
                else
                {
                    PrepareNextFreeSpin();
                }
            }


            inChecking = false;
        }

        /// <summary>
        /// Runs as each reel finishes. It counts the earlier reels that hold symbol 5, 24 or 21,
        /// adds the current reel, and zooms that symbol when CommonFunction.CheckCanPlaySoundScheme
        /// agrees. Example: at index 2 with symbol 5 on reels 0 and 1, bCount is 3. The checks are
        /// else-if in the order 5, 24, 21, so a reel zooms at most one symbol type.
        /// </summary>
        protected virtual void ReelSpinCompleteAction(int index)
        {
            int sCount = 0;
            int bCount = 0;
            int fCount = 0;

            for (int i = 0; i < index; i++)
            {
                if (reelManager[i].IsReelContains(5))
                {
                    bCount++;
                }

                if (reelManager[i].IsReelContains(24))
                {
                    sCount++;
                }

                if (reelManager[i].IsReelContains(21))
                {
                    fCount++;
                }
            }

            if (reelManager[index].IsReelContains(5))
            {
                bCount++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, bCount, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(5);
                }
            }
            else if (reelManager[index].IsReelContains(24))
            {
                sCount++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, sCount, 3, ReelPattern.R5_12345, true))
                {
                    reelManager[index].ZoomSymbolOfType(24);
                }
            }
            else if (reelManager[index].IsReelContains(21))
            {
                fCount++;

                if (CommonFunction.CheckCanPlaySoundScheme(index, fCount, 3, ReelPattern.R5_234, false))
                {
                    reelManager[index].ZoomSymbolOfType(21);
                }
            }
        }

        /// <summary>
        /// The free-spin button comes back only when free spins are counted, currentMode is 1 and
        /// no free spins were just added.
        /// </summary>
        protected override void EnableFreeSpinButton()
        {
            if (slotdata.freeSpinTotalCount > 0 && currentMode == 1 && slotdata.freeSpinAdd == 0)
            {
                SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
            }
        }

        /// <summary>
        /// Returns the duration that reelsLineManager reports for the winning-symbol or all-lines
        /// display, whichever matches isWaySlot.
        /// </summary>
        protected override float ShowAllWins()
        {
            Debug.Log("Show All Winning Symbols");
            SlotMachineEvent.DoUpdateAllWinLine();

            if (isWaySlot)
            {
                return reelsLineManager.ShowWinningSymbols(winningSymbolsList);
            }

            return reelsLineManager.ShowAllWinLines(winningLineList);
        }

        /// <summary>
        /// Skipped during a big win. Otherwise winning icons are moved to z -0.6 so they draw in
        /// front; StopIconAnimate later restores OriginalPosition.
        /// </summary>
        protected override void DimNotWinningIcon()
        {
            if (inBigWin) return;

            for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager slotIcon = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);
                    slotIcon.HighLightWinAndSpecialSymbol();
                    if (slotIcon.isWinningSymbol)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6F);
                    }
                }
            }
        }

        /// <summary>
        /// Plays the wild sound effect once when any winning icon has number 21 or 1. After the
        /// first match the flag stops further checks, so the sound never plays twice.
        /// </summary>
        protected virtual void PlayHighSymbolSfx()
        {
            bool hasHighSymbol = false;
            for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager slotIcon = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);

                    if (!hasHighSymbol)
                    {
                        if (slotIcon.Icon == 21 || slotIcon.Icon == 1)
                        {
                            if (slotIcon.isWinningSymbol)
                            {
                                hasHighSymbol = true;
                            }
                        }
                    }
                }
            }

            if (hasHighSymbol)
            {
                audioMixerManager.WildSymbolAnimationSfx(audioMixerManager.clip.wildSlotSfx);
            }
        }

        /// <summary>
        /// Moves each icon with number 5 to z -0.7 so it draws in front of the -0.6 used for
        /// winning icons.
        /// </summary>
        protected void HighLightJackpotSymbol()
        {
            float iJackpotPos = -0.6F;
            for (int reelIndex = 0; reelIndex < slotReelsObject.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[reelIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);

                    if (slotIcon.Icon == 5)
                    {
                        iJackpotPos = -0.7F;
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, iJackpotPos);
                    }
                }
            }
        }

        /// <summary>
        /// Calls HighLightFreeSpin on every icon and moves icons with number 2 to z -0.7.
        /// </summary>
        protected virtual void HighLightFreeSpinSymbol()
        {
            float iFreeSpinPos = -0.6F;
            for (int reelIndex = 0; reelIndex < slotReelsObject.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    ReelManager reel = slotReelsObject[reelIndex].GetComponent<ReelManager>();
                    SlotIconManager slotIcon = reel.GetSlotIconManagerOnRow(rowIndex);
                    slotIcon.HighLightFreeSpin();

                    if (slotIcon.Icon == 2)
                    {
                        iFreeSpinPos = -0.7F;
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, iFreeSpinPos);
                    }
                }
            }
        }

        protected virtual void PlayJackpotTriggerVO()
        {

        }

        /// <summary>
        /// After 1 s it dims non-winners, plays the jackpot sound and voice, and brings each icon
        /// whose number starts with the digit 5 (e.g. 5 or 51) forward to z -0.8. Each such icon
        /// scales to 1.2 over 0.5 s, plays its animation, and scales back after 2.5 s. At 5.5 s
        /// from the call, OnTriggerJackpotEventV2 is raised with OnFinishPlayWinLineAnimation as
        /// the callback that continues the flow.
        /// </summary>
        protected override void DoJackpotTriggerEvent()
        {

            LeanTween.delayedCall(gameObject, 1F, () =>
            {
                DimNotWinningIcon();
                audioMixerManager.PlaySfx(audioMixerManager.clip.jackpotIconSfx);
                PlayJackpotTriggerVO();

                for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
                {
                    for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                    {
                        SlotIconManager slotIcon = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);

                        string text = slotIcon.Icon.ToString();
                        bool isJackpotIcon = text.StartsWith("5");

                        if (isJackpotIcon)
                        {
                            if (slotIcon != null)
                            {
                                slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x,
                                                                   slotIcon.transform.localPosition.y, -0.8F);
                            }

                            PrePlayJackpotIcon(slotIcon);
                            // The scale and delayed calls are tied to the icon's GameObject
                            // through LeanTween.
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2F, 1.2F, 1), 0.5F).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                if (slotIcon != null)
                                {
                                    PlayJackpotIcon(slotIcon);
                                }

                                LeanTween.delayedCall(slotIcon.gameObject, 2.5F, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5F).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });

                                LeanTween.delayedCall(slotIcon.gameObject, 3.5F, () =>
                                {

                                });
                            });
                        }
                    }
                }
            });

            LeanTween.delayedCall(5.5F, () =>
            {
                OnTriggerJackpotEventV2(jackpotType, slotdata.jackpotAmount, OnFinishPlayWinLineAnimation);
            });
        }

        protected virtual void PrePlayJackpotIcon(SlotIconManager slotIcon)
        {

        }

        /// <summary>
        /// Plays the animator clip named "5-Animate"; subclasses can override this for other clip
        /// names.
        /// </summary>
        protected virtual void PlayJackpotIcon(SlotIconManager slotIcon)
        {
            slotIcon.GetSpriteAnimator().Play("5-Animate");
        }

        /// <summary>
        /// Clears drawn lines, and for every icon stops its animation, restores OriginalPosition
        /// and hides the "WinFrame" child when it has one.
        /// </summary>
        protected virtual void StopIconAnimate()
        {
            reelsLineManager.ClearLine();
            for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager slotIcon = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);
                    slotIcon.StopAnimateIcon();
                    slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                    Transform winFrame = slotIcon.transform.Find("WinFrame");

                    if (winFrame != null)
                    {
                        winFrame.gameObject.SetActive(false);
                    }
                }
            }
        }

        public override int BigWinRatio()
        {
            return bigWinRatio;
        }

        protected override float DelayForEnableSpinButton()
        {
            return delayEnableSpinTime;
        }

        protected override float FreeSpinTimeDelay()
        {
            return timeDelayEnterFreeSpin;
        }

        /// <summary>
        /// Timeline: input is locked and animations cleared, the bonus symbols are highlighted at
        /// 1.5 s and animated at 2 s, and at 3.5 s auto spin stops and bonus mode begins with its
        /// audio and popup.
        /// </summary>
        protected override IEnumerator EnterBonusGameEffect()
        {
            SlotMachineEvent.DoInputDisabled(true);
            StopIconAnimate();
            yield return new WaitForSeconds(1.5f);
            HighLightBonusSymbol();
            yield return new WaitForSeconds(0.5f);
            reelsLineManager.CancelWinLineCoroutine();
            audioMixerManager.MiscellaneousSfx(audioMixerManager.clip.bonusSlotSfx);
            GetReelSymbolsDoAnimation(SpinManager.ReelAnimation.Bonus);
            yield return new WaitForSeconds(1.5f);
            AutoSpinStopFunction();
            enterBonusMode = true;
            audioMixerManager.EnterBonus();
            PopUpManagerV2.GetInstance().PlayBonusPopup();
            Debug.Log("bonus is active!");
        }

        /// <summary>
        /// First resets the position and win frame of every SlotIconManager in the scene, not only
        /// those on the reels. Then every icon with number 3 comes forward to z -0.8 and pulses:
        /// 0.5 s delay, 0.5 s scale up to 1.2, 1.5 s hold, 0.5 s scale back.
        /// </summary>
        protected void HighLightBonusSymbol()
        {
            SlotIconManager[] icons = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager icon in icons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                Transform winFrame = icon.transform.Find("WinFrame");

                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

            }

            for (int reelIndex = 0; reelIndex < reelManager.Length; reelIndex++)
            {
                for (int rowIndex = 0; rowIndex < currentSlotMachine.Rows(); rowIndex++)
                {
                    SlotIconManager slotIcon = reelManager[reelIndex].GetSlotIconManagerOnRow(rowIndex);
                    slotIcon.GetSpriteAnimator().StopAndResetFrame();
                    slotIcon.HighLightWinAndSpecialSymbol();

                    if (slotIcon.Icon == 3)
                    {
                        slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.8F);
                        LeanTween.delayedCall(slotIcon.gameObject, 0.5F, () => 
                        {
                            LeanTween.scale(slotIcon.gameObject, new Vector3(1.2F, 1.2F, 1), 0.5F).setEase(LeanTweenType.easeOutElastic).setOnComplete(() =>
                            {
                                LeanTween.delayedCall(slotIcon.gameObject, 1.5F, () =>
                                {
                                    if (slotIcon != null)
                                    {
                                        LeanTween.scale(slotIcon.gameObject, new Vector3(1, 1, 1), 0.5F).setEase(LeanTweenType.easeOutElastic);
                                    }
                                });
                            });
                        });
                    }
                }
            }
        }

        /// <summary>
        /// Records whether free-spin entry comes from login, locks input, waits REEL_WAIT_TIME,
        /// plays the free-spin symbol animation, then waits FreeSpinTimeDelay (4 s by default). It
        /// then hides the play controls, stops auto spin and sets enterFreeSpinMode. In mode 4 it
        /// shows the selection popup, otherwise the normal free-spin popup.
        /// </summary>
        protected override IEnumerator EnterFreeSpinEffect(bool callFromLogin)
        {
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

            if (currentMode == 4)
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinSelection();
            }
            else
            {
                PopUpManagerV2.GetInstance().PlayFreeSpinPopup();
            }

            Debug.Log("freespin is active!");
        }

        public int IsMegaWinRatio()
        {
            return megaWinRatio;
        }

        public bool IsWaySlot()
        {
            return isWaySlot;
        }

        /// <summary>
        /// Shows the retrigger overlay, which is hidden after freespinRetriggerDelayTime plus 0.5 s
        /// when the win is not a big win, e.g. 2 + 0.5 = 2.5 s by default, or after 2 s for a big
        /// win.
        /// </summary>
        protected override void ShowExtraFreeSpin()
        {
            extraFreeSpin.SetActive(true);
            StartCoroutine(ProceedExtraFreeSpinAnimation(freespinRetriggerDelayTime + (IsBigWin(currentMode, totalCoinsWin) ? 0F : 0.5F)));
        }

        /// <summary>
        /// After hiding the overlay it waits a further second and then prepares the next free spin.
        /// This takes the place of the PrepareNextFreeSpin call that CheckFreeSpinNextMove skips on
        /// a retrigger.
        /// </summary>
        protected virtual IEnumerator ProceedExtraFreeSpinAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            HideExtraFreeSpin();
            yield return new WaitForSeconds(1.0F);
            PrepareNextFreeSpin();
        }

        protected override void HideExtraFreeSpin()
        {
            extraFreeSpin.SetActive(false);
        }
    }
}
