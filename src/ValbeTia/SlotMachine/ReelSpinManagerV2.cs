/*
 * Extends ReelSpinManager with jackpot handling, free-spin background hooks, a list of winning
 * symbols and restoring the last spin from login data. ProcessServerSpinData stores the jackpot
 * type and amount in both the fields and slotdata before handing off to base. ProcessWinSymbols
 * fills winningSymbolsList, and ResetSpinStatus clears that list and resets jackpotType.
 * ResultPresentation then takes one path: a jackpot raises the static OnTriggerJackpotEvent with
 * OnFinishPlayWinLineAnimation as its callback, a coin win shows the wins and may start a big win,
 * and otherwise it finishes at once. Login data goes through base first, then the last spin
 * result, or a preset, rebuilds masterSymbolsList and the reel icons.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using BriveMex;

#endregion

namespace ValbeTia.SlotMachine
{
    public class ReelSpinManagerV2 : ReelSpinManager
    {
        /// <summary>
        /// Jackpot listeners get the jackpot type, the amount won and an optional callback to run
        /// when their presentation ends; DoJackpotTriggerEvent passes OnFinishPlayWinLineAnimation
        /// as that callback.
        /// </summary>
        public delegate void JackpotTriggerAction(int _jackpotType, long jackpotWinAmount, Action onFinishedAction = null);

        // NOTE, Our event is static so that we can reference
        // it from anywhere, without having to find this object instance
        public static event JackpotTriggerAction OnTriggerJackpotEvent;

        [Header("FreeSpin")]
        public GameObject fadeBackground;

        public GameObject normalBackground;
        public GameObject freeSpinBackground;
        public GameObject extraFreeSpin;
        public GameObject textExtraFreeSpin;
        public GameObject titleFreeSpins;
        public GameObject fadeLoseIconBg;

        /// <summary>
        /// -1 means no jackpot. ResetSpinStatus restores it, and every jackpot check here needs it
        /// to differ from -1 and slotdata.jackpotAmount to be above 0.
        /// </summary>
        protected int jackpotType = -1;
        private long jackpotAmount = 0;  // keep track of the jackpot amount won.
        /// <summary>
        /// Handle of the running win-symbol sequence, kept so StopWinSymbolAnimation can stop it
        /// before another starts.
        /// </summary>
        protected Coroutine playWinSymbolCo;

        /// <summary>
        /// Filled by ProcessWinSymbols, read by ResultPresentation for five of a kind and by
        /// PlayWinSymbolAnimation, emptied in ResetSpinStatus.
        /// </summary>
        protected List<WinningSymbol> winningSymbolsList = new List<WinningSymbol>();

        #region implementing abstract methods for this class

        protected override void Awake()
        {
            if (fadeLoseIconBg != null)
            {
                fadeLoseIconBg.SetActive(false);
            }

            // Each reel's number is its index in slotReelsObject, assigned before base.Awake runs;
            // reels without ReelManagerV3 get no number.
            for (int i = 0; i < slotReelsObject.Length; i++)
            {
                if (slotReelsObject[i].GetComponent<ReelManagerV3>() != null)
                {
                    slotReelsObject[i].GetComponent<ReelManagerV3>().AssignReelNumber(i);
                }
            }

            base.Awake();
        }

        protected virtual void ProcessWinSymbols(string jsonData)
        {
            JSONNode N = JSON.Parse(jsonData);
            JSONArray winningSymbols = N["WinningSymbols"].AsArray;

            // Entries are added only when totalCoinsWin is already positive, so it must be set
            // before this call. The list is not cleared here, so ResetSpinStatus has to run
            // between spins or entries pile up.
            if (totalCoinsWin > 0)//check if there is winning
            {
                totalWinOfAKind = 0;
                foreach (JSONNode winSymbol in winningSymbols)
                {
                    //parsing json file to winningsymbols
                    int symbol = winSymbol["Symbol"].AsInt;
                    JSONArray position = winSymbol["Pos"].AsArray;
                    double coinsWin = winSymbol["CoinsWin"].AsDouble;

                    winningSymbolsList.Add(new WinningSymbol(symbol, position, coinsWin));
                }
            }
        }

        public override GameObject FadeBackground()
        {
            return fadeBackground;
        }

        public override GameObject NormalBackground()
        {
            return normalBackground;
        }

        public override GameObject FreeSpinBackground()
        {
            return freeSpinBackground;
        }

        public override GameObject ExtraFreeSpinContent()
        {
            return extraFreeSpin;
        }

        public override GameObject TextExtraFreeSpin()
        {
            return textExtraFreeSpin;
        }

        public override GameObject TitleFreeSpins()
        {
            return titleFreeSpins;
        }

        public override void ResetSpinStatus()
        {
            jackpotType = -1;
            StopWinLineAnimation();
            winningSymbolsList.Clear();
            if (fadeLoseIconBg != null)
            {
                fadeLoseIconBg.SetActive(false);
            }

            base.ResetSpinStatus();           
        }

        protected override float DefineReelWaitTime(float waitTime, AudioClip clip)
        {
            // Returns the clip length minus REEL_WAIT_TIME and ignores waitTime; with a 2.0 s clip
            // and a REEL_WAIT_TIME of 0.5 the wait is 1.5 s.
            return clip.length * 1f - REEL_WAIT_TIME;
        }

        #endregion

        /// <summary>
        /// Waits timer seconds, then runs nextAction if one was given.
        /// </summary>
        protected IEnumerator OnCompleteAction(float timer, Action nextAction = null)
        {
            yield return new WaitForSeconds(timer);
            if (nextAction != null)
            {
                nextAction();
            }
        }

        public virtual void ProcessLoginLastResult(string jsonData)
        {
            LogBeautifiedResultFor(jsonData, "LastSpinResult");

            // Both counters restart so they reflect only the symbols restored below.
            totalFreeSpinIconCount = 0;
            totalBonusCount = 0;

            JSONNode N = JSON.Parse(jsonData);

            // Without a LastSpinResult, the preset JSON from initialSymbolsPresenter is used
            // instead and must carry its own LastSpinResult array. If the preset is empty the
            // method returns and leaves masterSymbolsList unchanged.
            if (N["LastSpinResult"] == null || N["LastSpinResult"].Count == 0)
            {
                Debug.Log("nothing to process for login lastSpinResult");

                jsonData = currentSlotMachine.initialSymbolsPresenter.GetLastSpinResultJson();
                Debug.Log("json: " + jsonData);

                if (!string.IsNullOrEmpty(jsonData))
                {
                    N = JSON.Parse(jsonData);
                    Debug.Log("Oh! we have pre-defined initial symbols on reel to apply!");
                }
                else
                {
                    return;
                }
            }

            int reelListIndex = 0;
            JSONArray LastSpinResult = N["LastSpinResult"].AsArray;
            foreach (JSONNode lastResult in LastSpinResult)
            {
                // Each entry names its reel, so entries may come in any order; a repeated reel
                // number replaces the list stored earlier.
                reelListIndex = lastResult["Reel"].AsInt;
                JSONArray symbolsList = lastResult["Symbols"].AsArray;

                List<SpinManager.SymbolData> tempList = new List<SpinManager.SymbolData>();
                for (int i = 0; i < symbolsList.Count; i++)
                {
                    SpinManager.SymbolData temp = new SpinManager.SymbolData();
                    int value = symbolsList[i].AsInt;
                    // Value 3 is counted in totalBonusCount and 2 in totalFreeSpinIconCount.
                    // Counting happens on the raw value, before PreprocessedSymbolValue, so a
                    // subclass that remaps values does not change the counts.
                    if (value == 3)
                    {
                        totalBonusCount++;
                    }
                    else if (value == 2)
                    {
                        totalFreeSpinIconCount++;
                    }

                    temp.symbol = PreprocessedSymbolValue(value);
                    tempList.Add(temp);
                }

                masterSymbolsList[reelListIndex] = tempList;
            }

            // Restoring into mode 1 or mode 2 leaves input disabled.
            if (currentMode == 1)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }
            else if (currentMode == 2)
            {
                SlotMachineEvent.DoInputDisabled(true);
            }

            Debug.Log("Setting the last spin result..");
            SetLastSpinResult();
        }

        /// <summary>
        /// Hook for subclasses to remap a raw server symbol; here the value is returned unchanged.
        /// </summary>
        protected virtual int PreprocessedSymbolValue(int value)
        {
            return value;
        }

        protected virtual void SetLastSpinResult()
        {
            // masterSymbolsList is indexed [column][row], and the target list is built row by row.
            // With 5 columns and 3 rows, entry r * 5 + c holds row r, column c, so entry 7 is row
            // 1, column 2.
            List<int> symbolListTarget = new List<int>();
            for (int r = 0; r < currentSlotMachine.Rows(); r++)
            {
                for (int c = 0; c < currentSlotMachine.Cols(); c++)
                {
                    symbolListTarget.Add(masterSymbolsList[c][r].symbol);
                }
            }

            SetIconSymbols(symbolListTarget, false);

            // Each of the first Cols() reels then shows the icons queued by SetIconSymbols.
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                slotReelsObject[i].GetComponent<ReelManager>().SetAllIconsFromTheQueue();
            }
        }

        public override void ProcessServerSpinData(string rawJsonData)
        {
            JSONNode N = JSON.Parse(rawJsonData);

            // The jackpot amount is parsed as a double and cast to long, so 1234.9 becomes 1234.
            // Both values are stored before base processing runs.
            jackpotAmount = 0;
            jackpotType = N["Jackpot"]["Type"].AsInt;
            jackpotAmount = (long)N["Jackpot"]["Amount"].AsDouble;
            //Assign to slotData
            slotdata.jackpotType = jackpotType;
            slotdata.jackpotAmount = jackpotAmount;

            base.ProcessServerSpinData(rawJsonData);
        }

        /// <summary>
        /// Same jackpot parsing and slotdata update as ProcessServerSpinData, without calling base.
        /// </summary>
        protected void ProcessJackpotData(string rawJsonData)
        {
            JSONNode N = JSON.Parse(rawJsonData);

            jackpotAmount = 0;
            jackpotType = N["Jackpot"]["Type"].AsInt;
            jackpotAmount = (long)N["Jackpot"]["Amount"].AsDouble;
            //Assign to slotData
            slotdata.jackpotType = jackpotType;
            slotdata.jackpotAmount = jackpotAmount;
        }

        protected override void ProcessServerLoginData(string rawJsonData)
        {
            // Base login handling must finish before the last spin result is restored on top of
            // it.
            base.ProcessServerLoginData(rawJsonData);
            ProcessLoginLastResult(rawJsonData);
        }

        protected override IEnumerator ResultPresentation(SpinManager.Type spinType)
        {
            // Special-icon and free-spin checks run on every spin, before any of the three result
            // paths.
            SpecialEventChecking(spinType);
            Debug.Log("jackpot type: " + jackpotType);

            // The jackpot path needs a subscriber, a type other than -1 and a positive amount. The
            // coroutine ends here and the rest of the flow continues through the callback. With no
            // subscriber, a jackpot spin falls through to the coin-win path.
            if (OnTriggerJackpotEvent != null && jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                SlotMachineEvent.DoJackpotEvent(true);
                DoJackpotTriggerEvent();
                yield break;
            }
            else if (totalCoinsWin > 0)
            {
                Debug.Log("<color=orange>there is a WinLine v(^_^) </color>");

                //confirm the total win of a kind
                for (int i = 0; i < winningSymbolsList.Count; i++)
                {
                    // Any entry with five of a kind sets slotdata.totalWinOfAKind to 5; otherwise
                    // this loop leaves the value as it was.
                    if (winningSymbolsList[i].TotalWinOfAKind == 5)
                    {
                        slotdata.totalWinOfAKind = 5;
                    }
                }

                Debug.Log("total win of kind: " + slotdata.totalWinOfAKind);

                float waitTime = ShowAllWins();
                currentAudioCore.WinLineSfx();

                currentSlotMachine.playController.UpdateTotalWinTxt(totalCoinsWin);
                DimNotWinningIcon();

                float tempWaitTime = currentSlotMachine.WinlineWaitTime(currentMode, slotdata.multiplier) + waitTime;
                tempWaitTime = 0;
                Debug.Log("<color=red>WT:" + tempWaitTime + "</color>");
                yield return new WaitForSeconds(tempWaitTime);

                // A big win sets inBigWin, stores the win in slotdata and raises the big-win event
                // before the win-line step below.
                if (IsBigWin(currentMode, totalCoinsWin))
                {
                    Debug.Log("BIG WIN");
                    inBigWin = true;

                    slotdata.totalWin = totalCoinsWin;

                    SlotMachineEvent.DoBigWinEvent(true);
                    currentSlotMachine.ShowBigWin();
                }

                // The win-line animation plays only on a normal spin with no respin left and no
                // autospin; any other spin goes straight to the finish step. In mode 0 with no
                // free spins, the spin button is shown again after 0.1 s.
                if (spinType == SpinManager.Type.Normal && reSpin <= 0 && !IsAutoSpinAvailable())
                {
                    if (currentMode == 0 && slotdata.freeSpinTotalCount == 0)
                    {
                        SM_PlayControllerManager.ShowSpinButton(0.1f);
                    }

                    PlayWinLineAnimation(OnFinishPlayWinLineAnimation);
                }
                else
                {
                    OnFinishPlayWinLineAnimation();
                }
            }
            else
            {
                OnFinishPlayWinLineAnimation();
                yield break;
            }
        }

        protected virtual void PlayWinSymbolAnimation(float symbolAnimationTime)
        {
            // Stopping first means only one sequence runs at a time.
            StopWinSymbolAnimation();
            playWinSymbolCo = StartCoroutine(reelsLineManager.ShowWinningSymbolsBySequence(symbolAnimationTime, winningSymbolsList));
        }

        protected virtual void StopWinSymbolAnimation()
        {
            if (playWinSymbolCo != null)
            {
                StopCoroutine(playWinSymbolCo);
            }
        }

        protected virtual void DimNotWinningIcon()
        {
            Debug.Log("running ReelSpinManagerV2 - DimNotWinningIcon");
            if (fadeLoseIconBg != null)
            {
                fadeLoseIconBg.SetActive(true);                
            }
        }

        /// <summary>
        /// Records the spin type and raises the events it needs. Three or more bonus icons disable
        /// input and start the bonus animation. Three or more free-spin icons call
        /// DoFreeSpinIconAnimation, which does nothing here.
        /// </summary>
        protected virtual void SpecialEventChecking(SpinManager.Type spinType)
        {
            currentSpinType = spinType;
            if (spinType == SpinManager.Type.FreeSpin)
            {
                SlotMachineEvent.DoUpdateFreeSpinDisplay(slotdata);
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
        }

        protected virtual void DoBonusIconAnimation()
        {
            // Passes "3", which PlaySpecialIcon matches as a text prefix.
            PlaySpecialIcon(3.ToString());
        }

        protected virtual void DoFreeSpinIconAnimation()
        {
        }

        /// <summary>
        /// r walks the reels and c the rows. An icon matches when its number, as text, starts with
        /// iconNumber, so "3" matches icons 3 and 35. A match is moved to z = -0.6 and plays the
        /// animation named iconNumber + "-Animate", for example "3-Animate".
        /// </summary>
        protected void PlaySpecialIcon(string iconNumber)
        {
            for (int r = 0; r < slotReelsObject.Length; r++)
            {
                for (int c = 0; c < currentSlotMachine.Rows(); c++)
                {
                    ReelManager theReel = slotReelsObject[r].GetComponent<ReelManager>();
                    SlotIconManager theIcon = theReel.GetSlotIconManagerOnRow(c);
                    int icon = theIcon.Icon;

                    bool condition = icon.ToString().StartsWith(iconNumber);
                    if (condition)
                    {
                        theIcon.transform.localPosition = new Vector3(theIcon.transform.localPosition.x, theIcon.transform.localPosition.y, -0.6f);
                        theIcon.GetSpriteAnimator().Play(iconNumber + "-Animate");
                    }
                }
            }
        }

        protected virtual void PlayExtraFreeSpinIconAnimation()
        {
        }

        /// <summary>
        /// Hides the free-spin and spin buttons and shows stop before the free-spin request starts.
        /// </summary>
        public override void StartFreeSpinInfo()
        {
            currentSlotMachine.freeSpinPlayController.FreeSpinButton(false);
            currentSlotMachine.freeSpinPlayController.ShowStopBtn(true);
            currentSlotMachine.freeSpinPlayController.ShowSpinButton(false);

            StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
        }

        /// <summary>
        /// Reports FreeSpinRemains - 1 as the new count. A nonzero remainingFreeSpin starts the
        /// next free spin. Zero ends free-spin mode: it sets the mode flags, shows the spin button
        /// after REEL_WAIT_TIME, shows the free-spin popup and enables input again.
        /// </summary>
        public override void ContinueNextFreeSpin()
        {
            inChecking = false;

            SlotMachineEvent.DoFreeSpinCountChanged(slotdata.FreeSpinRemains - 1);
            if (remainingFreeSpin != 0)
            {
                StartCoroutine(GetFreeSpinInfo(SpinManager.Type.FreeSpin));
            }
            else if (remainingFreeSpin == 0)
            {
                inSpinning = false;
                enterFreeSpinMode = false;
                exitFreeSpinMode = true;
                remainingFreeSpin = 0;

                SM_PlayControllerManager.ShowSpinButton(REEL_WAIT_TIME);
                StartCoroutine(PopUpManagerV1.GetInstance().ShowFreeSpin());
                SlotMachineEvent.DoInputDisabled(false);
            }
        }

        /// <summary>
        /// inSpinning is cleared before ContinueNextFreeSpin decides whether to spin again.
        /// </summary>
        protected override void PrepareNextFreeSpin()
        {
            inSpinning = false;
            Debug.Log("FreeSpinInfoIntergration");
            ContinueNextFreeSpin();
        }

        /// <summary>
        /// The win total and coin text are reset before base leaves free-spin mode.
        /// </summary>
        public override void ExitFreeSpinMode()
        {
            totalCoinsWin = 0;
            currentSlotMachine.playController.ResetCoinTxtSize();

            base.ExitFreeSpinMode();
        }

        protected override void CleanFreeSpinCoinWin()
        {
            // The free-spin coin clean-up runs 0.5 s later through LeanTween.
            LeanTween.delayedCall(0.5f, SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin);
        }

        public override void ResetDisplay()
        {
            // base.ResetDisplay is deferred by 0.5 s.
            LeanTween.delayedCall(0.5f, base.ResetDisplay);
        }

        public override void DispatchUpdateDisplayEvent()
        {
            // When a jackpot was triggered, its amount is taken off displayData's totalWin. For
            // example, 5000 total with a 3000 jackpot displays 2000.
            SlotData displayData = slotdata.CopyFromDataManager(ValbeTiaGameManager.Instance);
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)//refund jackpot amount if jackpot triggered
            {
                displayData.totalWin -= jackpotAmount;
            }

            SlotMachineEvent.DoUpdateDisplay(displayData);
        }

        protected virtual void DoJackpotTriggerEvent()
        {
            // Invokes the event directly. ResultPresentation only reaches this call after checking
            // that the event has a subscriber.
            OnTriggerJackpotEvent(jackpotType, jackpotAmount, OnFinishPlayWinLineAnimation);
        }

        /// <summary>
        /// After a triggered jackpot, the display update goes through base's
        /// DispatchUpdateDisplayEvent, which skips the jackpot subtraction this class's override
        /// applies.
        /// </summary>
        protected override void OnFinishPlayWinLineAnimation()
        {
            EnableFreeSpinButton();
            base.OnFinishPlayWinLineAnimation();
            if (jackpotType != -1 && slotdata.jackpotAmount > 0)
            {
                base.DispatchUpdateDisplayEvent();
            }
        }

        protected virtual void EnableFreeSpinButton()
        {
            // The free-spin spin button is shown only in mode 1 while free spins remain.
            if (slotdata.freeSpinTotalCount > 0)
            {
                if (currentMode == 1)
                {
                    SM_FreeSpinControllerManager.Instance.ShowSpinButton(true);
                   
                }
            }
        }

        /// <summary>
        /// Waits 0.8 s, then calls base.ResetDisplay directly, without this class's extra 0.5 s
        /// delay.
        /// </summary>
        protected virtual IEnumerator CleanPlayControllerCoin()
        {
            yield return new WaitForSeconds(0.8f);
            base.ResetDisplay();
        }

        protected virtual IEnumerator CleanFreeSpinPlayControllerCoin()
        {
            // Waits 0.5 s and skips the clean-up if no SM_FreeSpinControllerManager instance
            // exists.
            yield return new WaitForSeconds(0.5f);
            if (SM_FreeSpinControllerManager.Instance != null)
            {
                SM_FreeSpinControllerManager.Instance.CleanFreeSpinCoinWin();
            }
        }

        /// <summary>
        /// After the delay, publishes totalCoinsWin as slotdata.totalWin and raises the winning
        /// event, unless free-spin mode is being entered.
        /// </summary>
        protected IEnumerator UpdateCoinLoop(float delay)
        {
            yield return new WaitForSeconds(delay);
            if (!enterFreeSpinMode)
            {
                slotdata.totalWin = totalCoinsWin;
                SlotMachineEvent.DoWinning(slotdata);
            }
        }
    }
}
