// Project class (was missing): the G3 reel result presenter base: rooms' wild/colossal/mystery presenters hook the reel result and the reel states through it.
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// The controller hands each presenter the result as soon as it arrives (ExecuteResult), then changes the reel state
    /// (Spinning when a spin starts, Stopped when the reels have landed). A presenter that takes part in a state reports
    /// StateExecuteCompleted when its work for that state is done; the controller waits for all of them.
    /// </summary>
    public abstract class ReelResultPresentExecutor : MonoBehaviour
    {
        public enum ExecutorState
        {
            Spinning,
            Stopped,
            Wild,
        }

        /// <summary>
        /// Which symbols build up a climax (anticipation) and on which reels (DefaultSpec.Symbol.ClimaxInfo).
        /// </summary>
        public class SymbolCrucialInfo
        {
            public int[] ids;
            public int countRequiredToTrigger;
            public int[] activeReelIndexes;
            public int maxRevealCountOnReel;
            public bool linked;

            public SymbolCrucialInfo(int[] ids, int countRequiredToTrigger, int[] activeReelIndexes, int maxRevealCountOnReel, bool linked)
            {
                this.ids = ids;
                this.countRequiredToTrigger = countRequiredToTrigger;
                this.activeReelIndexes = activeReelIndexes;
                this.maxRevealCountOnReel = maxRevealCountOnReel;
                this.linked = linked;
            }
        }

        public class ResultPresentProperties
        {
            public ReelResultData.ReelData[] resultData;

            public ResultPresentProperties(ReelResultData.ReelData[] resultData)
            {
                this.resultData = resultData;
            }
        }

        [SerializeField]
        private GenericUnityEventTriggerHandler stateReportHandler;

        /// <summary>
        /// The reel set this presenter watches, when it is not the main one (rooms with several reel sets).
        /// </summary>
        [SerializeField]
        private ReelController targetReelController;

        protected ReelController reelController;
        protected bool blockSkip;

        /// <summary>
        /// The symbol ids of the result being presented, [reel][row] (first reel set).
        /// </summary>
        protected int[][] symbolIds = new int[0][];

        private ExecutorState currentState = ExecutorState.Stopped;
        private bool stateCompleted = true;

        protected ReelObject[] ReelObjects { get { return reelController.GetReelObjects(); } }

        /// <summary>
        /// The result being presented, as handed to ExecuteResult.
        /// </summary>
        protected ResultPresentProperties PresentProperties { get; private set; }

        public ExecutorState CurrentState { get { return currentState; } }
        public bool IsStateCompleted { get { return stateCompleted; } }
        public bool IsValid { get { return IsPresentationValid(); } }

        public void Setup(ReelController reelController, SymbolCrucialInfo[] symbolCrucialInfos)
        {
            this.reelController = targetReelController != null && targetReelController.GetReelObjects().Length > 0 ? targetReelController : reelController;
            ReelObject[] reels = this.reelController.GetReelObjects();
            for (int i = 0; i < reels.Length; i++)
            {
                reels[i].foregroundSymbolsAppliedCallback += OnForegroundSymbolsApplied;
            }
            ExecuteSetup(symbolCrucialInfos);
        }

        public void PostLoginExecution(ReelResultData.ReelData resultData)
        {
            ExecutePostLoginExecution(resultData);
        }

        public void PresentResult(ResultPresentProperties presentProperties)
        {
            PresentProperties = presentProperties;
            if (presentProperties.resultData != null && presentProperties.resultData.Length > 0 && presentProperties.resultData[0] != null)
            {
                symbolIds = presentProperties.resultData[0].symbolIds;
            }
            ExecuteResult(presentProperties);
        }

        /// <summary>
        /// Whether the result being presented shows the symbol anywhere.
        /// </summary>
        protected bool TargetIdIsInvolved(int targetId)
        {
            for (int reel = 0; reel < symbolIds.Length; reel++)
            {
                if (symbolIds[reel] != null && System.Array.IndexOf(symbolIds[reel], targetId) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        public void ChangeState(ExecutorState targetState)
        {
            currentState = targetState;
            List<ExecutorState> involved = new List<ExecutorState>(GetInvolvedStates());
            if (!involved.Contains(targetState))
            {
                stateCompleted = true;
                return;
            }
            stateCompleted = false;
            ExecuteStateChange(targetState);
        }

        public void Skip()
        {
            if (blockSkip)
            {
                return;
            }
            ExecuteSkip();
        }

        protected void StateExecuteCompleted(ExecutorState state)
        {
            if (state == currentState)
            {
                stateCompleted = true;
            }
        }

        protected void ReportState(string key)
        {
            if (stateReportHandler != null)
            {
                stateReportHandler.TriggerEvent(key);
            }
        }

        private void OnForegroundSymbolsApplied(List<ReelObjectSymbol> symbols)
        {
            // The reels the room opens with (the login's last reels) are no result this presenter was given.
            if (PresentProperties == null)
            {
                return;
            }
            for (int i = 0; i < symbols.Count; i++)
            {
                OnAppliedForegroundSymbolGenerated(symbols[i]);
            }
        }

        public virtual void OnAppliedForegroundSymbolGenerated(ReelObjectSymbol symbolObject)
        {
        }

        protected abstract void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos);

        protected abstract void ExecutePostLoginExecution(ReelResultData.ReelData resultdata);

        protected abstract void ExecuteResult(ResultPresentProperties presentProperties);

        protected abstract bool IsPresentationValid();

        protected abstract void ExecuteStateChange(ExecutorState targetState);

        protected abstract void ExecuteSkip();

        protected abstract ExecutorState[] GetInvolvedStates();
    }
}
