/*
 * Base class for presenting slot wins on the reels, with the actual drawing left to subclasses
 * through the abstract Execute and Perform members that its public methods forward to.
 * SetupActions injects delegates for reading symbol ids, positions, symbol objects and for setting
 * background symbol state, and the protected helpers call those delegates for subclasses.
 * SetupCallbacks supplies the performed and completed callbacks that subclasses raise through
 * NotifyPresentationPerformed and NotifyPresentationCompleted. PresentWin records the variant and
 * either hands the win sets to the subclass or reports completion at once when no set holds any
 * entry. The delegates are invoked without null checks, so both setup calls must come before any
 * presentation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public abstract class WinPresentController : MonoBehaviour
    {
        /// <summary>
        /// Optional; TriggerExternalEvent does nothing when this is left unassigned.
        /// </summary>
        [SerializeField] private GenericUnityEventTriggerHandler externalEventTriggerer;

        /// <summary>
        /// This delegate and the five after it stay null until SetupActions runs; the protected
        /// helpers below call them directly, so a helper used earlier throws a
        /// NullReferenceException.
        /// </summary>
        private AcquireAllSymbolIdFunction acquireAllSymbolIdFunction;

        private SymbolPosAcquireFunction symbolPosAcquireFunction;

        private IsTargetedSymbolCheckingFunction isTargetedSymbolCheckingFunction;

        private SymbolObjectAcquireFunction symbolObjectAcquireFunction;

        private Func<int, List<ReelObjectSymbol>> getAllSymbolObjectsAction;

        private Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction;

        /// <summary>
        /// Raised through NotifyPresentationPerformed with the variant, the line win entries and a
        /// jagged array of win symbol properties; null until SetupCallbacks runs.
        /// </summary>
        private Action<LinePresentVariant, WinShowPropertiesSet.Properties[], WinSymbolProperties[][]> onPresentationPerformedCallback;

        private Action onPresentationCompletedCallback;

        /// <summary>
        /// Read-only view for subclasses of the variant given to the latest PresentWin call.
        /// </summary>
        protected LinePresentVariant CurrentLinePresentVariant => currentPresentVariant;

        /// <summary>
        /// Assigned in PresentWin before ExecutePresentWin runs, so a subclass already sees the new
        /// variant inside that call.
        /// </summary>
        private LinePresentVariant currentPresentVariant;

        protected abstract void ExecuteSetup(int totalLinesCount, int[] totalReelCounts, int[] wildIds, object[] parameters);

        protected abstract void ExecuteUpdateTotalReelsCount(int[] data);

        protected abstract void ExecutePresentWin(WinShowPropertiesSet[] winShowPropertiesSet, WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant);

        protected abstract void ExecuteStopPresentWin();

        protected abstract List<Vector2> PerformEvaluateHittedSymbolLocationIndex(int reelSetIndex, WinShowPropertiesSet.Properties[] winLinePropertieses);

        protected abstract WinShowPropertiesSet.Properties PeformGetWinShowProperties(int reelSetIndex, object key);

        protected abstract void PerformRegisterExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callbackAction);

        protected abstract int PerformGetTotalLinesCount();

        /// <summary>
        /// The extra parameters reach ExecuteSetup as an object array, so the subclass must know
        /// their order and types.
        /// </summary>
        public void Setup(int totalLinesCount, int[] totalReelCounts, int[] wildIds,  params object[] parameters)
        {
            ExecuteSetup(totalLinesCount, totalReelCounts, wildIds, parameters);
        }

        public void SetupActions(AcquireAllSymbolIdFunction acquireAllSymbolIdFunction, SymbolPosAcquireFunction symbolPosAcquireFunction, IsTargetedSymbolCheckingFunction isTargetedSymbolCheckingFunction, SymbolObjectAcquireFunction symbolObjectAcquireFunction, Func<int, List<ReelObjectSymbol>> getAllSymbolObjectsAction, Action<int, ReelSymbolState, int> setBackgroundSymbolStateAction)
        {
            this.acquireAllSymbolIdFunction = acquireAllSymbolIdFunction;
            this.symbolPosAcquireFunction = symbolPosAcquireFunction;
            this.isTargetedSymbolCheckingFunction = isTargetedSymbolCheckingFunction;
            this.symbolObjectAcquireFunction = symbolObjectAcquireFunction;
            this.getAllSymbolObjectsAction = getAllSymbolObjectsAction;
            this.setBackgroundSymbolStateAction = setBackgroundSymbolStateAction;
        }

        public void SetupCallbacks(Action<LinePresentVariant, WinShowPropertiesSet.Properties[],WinSymbolProperties[][]> onPresentationPerformedCallback, Action onPresentationCompletedCallback)
        {
            this.onPresentationPerformedCallback = onPresentationPerformedCallback;
            this.onPresentationCompletedCallback = onPresentationCompletedCallback;
        }
        
        public void UpdateTotalReelsCount(int[] data)
        {
            ExecuteUpdateTotalReelsCount(data);
        }

        protected int[][] AcquireAllSymbolIds(int reelSetIndex)
        {
            return acquireAllSymbolIdFunction(reelSetIndex);
        }

        protected Vector3 AcquireSymbolPos(int reelSetIndex, int xIndex, int yIndex)
        {
            return symbolPosAcquireFunction(reelSetIndex, xIndex, yIndex);
        }

        protected List<ReelObjectSymbol> GetAllSymbolObjects(int reelSetIndex)
        {
            return getAllSymbolObjectsAction(reelSetIndex);
        }

        protected bool IsTargetedSymbol(int symbolId, int reelSetIndex, int xIndex, int yIndex)
        {
            return isTargetedSymbolCheckingFunction(symbolId, reelSetIndex, xIndex, yIndex);
        }

        protected ReelObjectSymbol GetSymbolObject(int reelSetIndex, int xIndex, int yIndex)
        {
            return symbolObjectAcquireFunction(reelSetIndex, xIndex, yIndex);
        }

        protected void TriggerExternalEvent(string eventKey)
        {
            if(externalEventTriggerer != null)
                externalEventTriggerer.TriggerEventWithKey(eventKey);
        }

        protected void NotifyPresentationPerformed(LinePresentVariant variant, WinShowPropertiesSet.Properties[] winShowPropertieses, WinSymbolProperties[][] winSymbolPropertieses)
        {
            onPresentationPerformedCallback(variant, winShowPropertieses, winSymbolPropertieses);
        }

        protected void NotifyPresentationCompleted()
        {
            onPresentationCompletedCallback();
        }
        
        /// <summary>
        /// The default of -1 is passed on unchanged; what it means is left to the injected
        /// background state action.
        /// </summary>
        protected void SetBackgroundSymbolsState(int reelSetIndex, ReelSymbolState symbolState, int specificCount = -1)
        {
            setBackgroundSymbolStateAction(reelSetIndex, symbolState, specificCount);
        }
        
        /// <summary>
        /// Entry point for one presentation: it routes either to the subclass or straight to the
        /// completion callback, so exactly one of the two paths runs per call.
        /// </summary>
        public void PresentWin(WinShowPropertiesSet[] winShowPropertiesSet, WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant)
        {
            // Stored even when nothing is shown, so CurrentLinePresentVariant still reflects the
            // latest request.
            currentPresentVariant = variant;

            var hasWinSymbol = false;
            // Both loops run to the end without breaking; the flag ends true if any line set or
            // any scatter set has a non-empty properties array. Example: line sets with 0 and 0
            // entries plus one scatter set with 2 entries still lead to ExecutePresentWin.
            for(var i = 0; i < winShowPropertiesSet.Length; i++)
            {
                if (winShowPropertiesSet[i].properties.Length > 0)
                {
                    hasWinSymbol = true;
                }
            }
            
            for(var i = 0; i < winScatterPropertiesSet.Length; i++)
            {
                if (winScatterPropertiesSet[i].properties.Length > 0)
                {
                    hasWinSymbol = true;
                }
            }

            // With no entries at all, including two empty outer arrays, ExecutePresentWin is never
            // called.
            if (hasWinSymbol)
            {
                ExecutePresentWin(winShowPropertiesSet, winScatterPropertiesSet, variant);
            }
            else
            {
                // Reporting completion here means a caller waiting on the completed callback still
                // moves on when there is nothing to show.
                NotifyPresentationCompleted();
            }
        }

        public List<Vector2> EvaluateHittedSymbolLocationIndex(int reelSetIndex, WinShowPropertiesSet.Properties[] winShowPropertieses)
        {
            return PerformEvaluateHittedSymbolLocationIndex(reelSetIndex, winShowPropertieses);
        }

        public void StopPresentWin()
        {
            ExecuteStopPresentWin();
        }

        public void RegisterExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callbackAction)
        {
            PerformRegisterExecutorEvent(eventType, callbackAction);
        }

        public WinShowPropertiesSet.Properties GetWinShowProperties(int reelSetIndex, object key)
        {
            return PeformGetWinShowProperties(reelSetIndex, key);
        }

        public int GetTotalLinesCount()
        {
            return PerformGetTotalLinesCount();
        }

        /// <summary>
        /// One reel set's line wins: the reel set index plus one Properties entry per winning line.
        /// </summary>
        public class WinShowPropertiesSet
        {
            public int reelSetIndex;
            public Properties[] properties;

            public WinShowPropertiesSet(int reelSetIndex, Properties[] properties)
            {
                this.reelSetIndex = reelSetIndex;
                this.properties = properties;
            }
            
            /// <summary>
            /// A single line win: line index, direction, winning symbol id, coin amount, number of
            /// matched symbols and optional explicit positions as a jagged array.
            /// </summary>
            public class Properties
            {
                public int lineIndex;
                public int direction;
                public int winSymbolId;
                public int coinWin;
                public int winSymbolCount;
                public int[][] specificPoses;

                public Properties(int lineIndex, int direction, int winSymbolId, int coinWin, int winSymbolCount,
                    int[][] specificPoses)
                {
                    this.lineIndex = lineIndex;
                    this.direction = direction;
                    this.winSymbolId = winSymbolId;
                    this.coinWin = coinWin;
                    this.winSymbolCount = winSymbolCount;
                    this.specificPoses = specificPoses;
                }

                /// <summary>
                /// A symbol id of 0 counts as not specified.
                /// </summary>
                public bool winSymbolIdSpecified
                {
                    get => winSymbolId != 0;
                }

                /// <summary>
                /// A direction of 0 counts as not specified.
                /// </summary>
                public bool windirectionSpecified
                {
                    get => direction != 0;
                }
            }
        }

        /// <summary>
        /// One reel set's scatter wins, which have no line index, grouped like
        /// WinShowPropertiesSet.
        /// </summary>
        public class WinScatterShowPropertiesSet
        {
            public int reelSetIndex;
            public Properties[] properties;

            public WinScatterShowPropertiesSet(int reelSetIndex, Properties[] properties)
            {
                this.reelSetIndex = reelSetIndex;
                this.properties = properties;
            }
            
            /// <summary>
            /// A scatter win: the symbol ids involved, how many symbols matched, the coin amount
            /// and a direction where 0 means none.
            /// </summary>
            public class Properties
            {
                public int[] symbolIds;
                public int symbolCount;

                public int coinWin;
                public int direction;

                public Properties(int[] symbolIds, int symbolCount, int coinWin, int direction)
                {
                    this.symbolIds = symbolIds;
                    this.symbolCount = symbolCount;
                    this.coinWin = coinWin;
                    this.direction = direction;
                }

                public bool winDirectionSpecified
                {
                    get => direction != 0;
                }
            }
        }

        /// <summary>
        /// Identifies one symbol in a win by its id, its reel index and its position index on that
        /// reel.
        /// </summary>
        public class WinSymbolProperties
        {
            public int symbolId;
            public int reelIndex;
            public int posIndex;

            public WinSymbolProperties(int symbolId, int reelIndex, int posIndex)
            {
                this.symbolId = symbolId;
                this.reelIndex = reelIndex;
                this.posIndex = posIndex;
            }
        }
    }

}
