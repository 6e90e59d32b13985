/*
 * Reveals mystery symbols whose id begins with the three digits in RelevantSymbol when the reels
 * reach the Stopped state. ExecuteResult scans the result grid to decide whether to present, while
 * OnAppliedForegroundSymbolGenerated collects matching symbol objects on a stack. On the state
 * change, ForceComplete pops each one with a reveal event, waits PauseDurationInSec and then
 * reports the state done. OnPlayerLogin does the same for symbols already on the reels, but uses
 * the skip event instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI.Extensions;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.ResultPresent.HoneyGold
{
    public class HoneyGoldMysteryPresenter : ReelResultPresentExecutor
    {
        private bool bPressedSkip = false;
        [VisibleOnly]
        public bool bShouldPresent = false;
        public float PauseDurationInSec = 1.0f;
        /// <summary>
        /// Matched against the first three characters of an id's decimal string, so 800 and 80012
        /// both match.
        /// </summary>
        public string RelevantSymbol = "800";

        /// <summary>
        /// Filled as matching symbol objects are generated and emptied by the reveal methods, which
        /// pop them in last-in, first-out order.
        /// </summary>
        Stack<ReelObjectSymbol> m_MysterySymbols = new Stack<ReelObjectSymbol>();

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            blockSkip = false;
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
            return;
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            // Empties the stack and resets the present flag before the new result is scanned.
            m_MysterySymbols.Clear();

            bShouldPresent = false;
            int[][] symbolIds = presentProperties.resultData[0].symbolIds;
            int iRowsIndex = -1;
            foreach (int[] rows in symbolIds)
            {
                iRowsIndex++;

                int iColIndex = -1;
                foreach (int symbolid in rows)
                {
                    iColIndex++;

                    // Ids under three digits (0 to 99) can never match and are skipped.
                    if (symbolid.ToString().Length < 3) continue;
                    var ActualSymbolID = symbolid.ToString().Substring(0, 3);
                    bShouldPresent |= (ActualSymbolID == RelevantSymbol);

                    // The break leaves only the current row; later rows are still scanned, but the
                    // OR keeps the flag true.
                    if (bShouldPresent) break;
                }
            }
        }

        protected override bool IsPresentationValid()
        {
            return bShouldPresent;
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Without a match the state is reported done at once, with no pause.
            if (bShouldPresent)
            {
                StartCoroutine(this.ForceComplete(targetState));
            }
            else
            {
                StateExecuteCompleted(targetState);
            }
        }

        protected override void ExecuteSkip()
        {
            bPressedSkip = true;
            return;
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            // Declares Stopped as the only state this presenter takes part in.
            return new ExecutorState[] { ExecutorState.Stopped };
        }

        private void RevealAllStackedSymbol()
        {
            if(m_MysterySymbols.Count <= 0)
            {
                return;
            }

            ReelObjectSymbol targetObject = m_MysterySymbols.Pop();
            // A null entry ends the reveal early and leaves any entries below it on the stack
            // until the next ExecuteResult clears it.
            if(targetObject == null)
            {
                return;
            }

            targetObject.FireEvent("RevealObject");
            RevealAllStackedSymbol();
        }

        public IEnumerator ForceComplete(ExecutorState targetState)
        {
            // Reveals fire in the same frame the coroutine starts; only the completion waits for
            // the pause.
            RevealAllStackedSymbol();

            yield return new WaitForSeconds(PauseDurationInSec);
            StateExecuteCompleted(targetState);
        }

        public override void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol targetSymbolObj)
        {
            if(targetSymbolObj.Id.ToString().Length < 3)
            {
                return;
            }
            var ActualSymbolID = targetSymbolObj.Id.ToString().Substring(0, 3);

            if (ActualSymbolID == RelevantSymbol)
            {
                m_MysterySymbols.Push(targetSymbolObj);
            }
        }

        public void OnPlayerLogin()
        {
            List<ReelObjectSymbol> settledSymbols = reelController.GetSymbolObjects();
            foreach(ReelObjectSymbol symbol in settledSymbols)
            {
                ReelObjectSymbol targetObject = symbol;
                if(targetObject.Id.ToString().Length < 3)
                {
                    continue;
                }
                var ActualSymbolID = targetObject.Id.ToString().Substring(0, 3);

                if (ActualSymbolID == RelevantSymbol)
                {
                    bShouldPresent = true;
                    m_MysterySymbols.Push(targetObject);
                }
            }

            // Pops the collected symbols with the SkipMystery event rather than RevealObject.
            RevealAllStackedSymbolWithoutAnimation();
        }

        private void RevealAllStackedSymbolWithoutAnimation()
        {
            if (m_MysterySymbols.Count <= 0)
            {
                return;
            }

            ReelObjectSymbol targetObject = m_MysterySymbols.Pop();
            if (targetObject == null)
            {
                return;
            }

            targetObject.FireEvent("SkipMystery");
            RevealAllStackedSymbolWithoutAnimation();
        }
    }

}
