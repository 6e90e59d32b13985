// Project class (was missing): the G3 reel-by-reel presenter: decides which reels get a climax (anticipation) from the climax infos and holds those reels longer before they stop.
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Reel
{
    /// <summary>
    /// Setup wires two hooks into ReelController. Just before a climax reel lands, GetReelStopDelay
    /// begins the climax, reports "Climax/&lt;reel&gt;" and returns climaxDuration as extra wait.
    /// After that reel lands, OnReelStopped ends the climax and reports "ClimaxEnded/&lt;reel&gt;".
    /// </summary>
    public class ReelByReelReelResultPresentor : ReelResultPresentExecutor
    {
        /// <summary>
        /// A reel climaxes when, counting the crucial symbols on the reels before it, one more could trigger the feature.
        /// </summary>
        public class ClimaxHandler
        {
            private SymbolCrucialInfo[] crucialInfos = new SymbolCrucialInfo[0];
            private List<int> ignoredReelIndexes = new List<int>();
            /// <summary>
            /// One flag per reel of the last evaluated grid. It is empty until Evaluate first runs.
            /// </summary>
            private bool[] climaxReels = new bool[0];

            public bool DoingClimax { get; private set; }
            public int ClimaxReelIndex { get; private set; } = -1;

            public void Setup(SymbolCrucialInfo[] crucialInfos)
            {
                this.crucialInfos = crucialInfos ?? new SymbolCrucialInfo[0];
            }

            public void SetIgnoredReels(IEnumerable<int> reelIndexes)
            {
                // Replaces the whole ignore list. The list stays in force across results until
                // ExecuteStateChange clears it when Spinning starts.
                ignoredReelIndexes = new List<int>(reelIndexes);
            }

            /// <summary>
            /// Each crucial info is counted on its own and the flags are OR-ed, so a reel climaxes
            /// if any info qualifies it.
            /// </summary>
            public void Evaluate(int[][] symbolIds)
            {
                climaxReels = new bool[symbolIds.Length];
                for (int c = 0; c < crucialInfos.Length; c++)
                {
                    SymbolCrucialInfo info = crucialInfos[c];
                    int count = 0;
                    bool chainBroken = false;
                    for (int reel = 0; reel < symbolIds.Length; reel++)
                    {
                        // A null or empty activeReelIndexes means every reel is active. Inactive
                        // reels add nothing, cannot climax, and do not break a linked chain.
                        bool active = info.activeReelIndexes == null || info.activeReelIndexes.Length == 0 || System.Array.IndexOf(info.activeReelIndexes, reel) >= 0;
                        if (!active)
                        {
                            continue;
                        }
                        // The test runs before this reel's symbols are added, so it counts only
                        // the reels to the left. Example: required 3, one id on reel 0 and one on
                        // reel 2, not linked: count reaches 2 at reel 3, so reels 3 and 4 climax.
                        // A required count of zero or less never climaxes.
                        if (!chainBroken && count >= info.countRequiredToTrigger - 1 && info.countRequiredToTrigger > 0)
                        {
                            climaxReels[reel] = true;
                        }
                        int onReel = 0;
                        for (int row = 0; row < symbolIds[reel].Length; row++)
                        {
                            if (System.Array.IndexOf(info.ids, symbolIds[reel][row]) >= 0)
                            {
                                onReel++;
                            }
                        }
                        // A positive maxRevealCountOnReel caps each reel's share. With cap 1, two
                        // matching symbols on one reel add only 1.
                        count += info.maxRevealCountOnReel > 0 ? Mathf.Min(onReel, info.maxRevealCountOnReel) : onReel;
                        // For linked infos, the first active reel with no matching id stops every
                        // later reel from climaxing, though counting goes on. That reel may
                        // already be flagged, because its test came first.
                        if (info.linked && onReel == 0)
                        {
                            chainBroken = true;
                        }
                    }
                }
                // Ignored reels are cleared after all infos are evaluated, so they never climax
                // whatever the count. Out-of-range indexes are skipped.
                for (int i = 0; i < ignoredReelIndexes.Count; i++)
                {
                    if (ignoredReelIndexes[i] >= 0 && ignoredReelIndexes[i] < climaxReels.Length)
                    {
                        climaxReels[ignoredReelIndexes[i]] = false;
                    }
                }
            }

            public bool IsClimaxReel(int reelIndex)
            {
                // Out-of-range indexes, and any index before the first Evaluate, answer false.
                return reelIndex >= 0 && reelIndex < climaxReels.Length && climaxReels[reelIndex];
            }

            public bool HasClimax()
            {
                for (int i = 0; i < climaxReels.Length; i++)
                {
                    if (climaxReels[i]) return true;
                }
                return false;
            }

            public void Begin(int reelIndex)
            {
                DoingClimax = true;
                ClimaxReelIndex = reelIndex;
            }

            public void End()
            {
                DoingClimax = false;
                ClimaxReelIndex = -1;
            }
        }

        [SerializeField] private float climaxDuration = 1.5f;

        private ClimaxHandler reelClimaxHandler = new ClimaxHandler();

        public ClimaxHandler ReelClimaxHandler { get { return reelClimaxHandler; } }

        public void SetClimaxReelIndexToIgnore(int[] reelIndexes)
        {
            reelClimaxHandler.SetIgnoredReels(reelIndexes);
        }

        protected override void ExecuteSetup(SymbolCrucialInfo[] symbolCrucialInfos)
        {
            reelClimaxHandler.Setup(symbolCrucialInfos);
            // Plain assignment replaces any delegate already on the controller, so only the last
            // presenter wired here receives these calls.
            reelController.reelStopExtraDelayProvider = GetReelStopDelay;
            reelController.reelStoppedCallback = OnReelStopped;
        }

        protected override void ExecutePostLoginExecution(ReelResultData.ReelData resultdata)
        {
        }

        protected override void ExecuteResult(ResultPresentProperties presentProperties)
        {
            if (presentProperties.resultData != null && presentProperties.resultData.Length > 0)
            {
                // Only resultData[0] is evaluated. With no data, the flags from the previous
                // result stay.
                reelClimaxHandler.Evaluate(presentProperties.resultData[0].symbolIds);
            }
        }

        private float GetReelStopDelay(int reelIndex)
        {
            if (!reelClimaxHandler.IsClimaxReel(reelIndex))
            {
                return 0f;
            }
            // The climax begins when the controller asks for the delay, so the returned seconds
            // are the climax itself, spent before the reel lands.
            reelClimaxHandler.Begin(reelIndex);
            ReportState("Climax/" + reelIndex);
            return climaxDuration;
        }

        private void OnReelStopped(int reelIndex)
        {
            // Only the reel that began the climax can end it. When ReelController.StopSpin cuts
            // the sequence short, this callback is not made, and the climax stays open until
            // ExecuteSkip or the next Spinning state ends it.
            if (reelClimaxHandler.ClimaxReelIndex == reelIndex)
            {
                reelClimaxHandler.End();
                ReportState("ClimaxEnded/" + reelIndex);
            }
        }

        protected override bool IsPresentationValid()
        {
            return reelClimaxHandler.HasClimax();
        }

        protected override void ExecuteStateChange(ExecutorState targetState)
        {
            // Each spin drops the previous round's ignore list and any open climax. A
            // SetClimaxReelIndexToIgnore call therefore counts only if it comes after Spinning and
            // before the result is evaluated.
            if (targetState == ExecutorState.Spinning)
            {
                reelClimaxHandler.SetIgnoredReels(new int[0]);
                reelClimaxHandler.End();
            }
            StateExecuteCompleted(targetState);
        }

        protected override void ExecuteSkip()
        {
            reelClimaxHandler.End();
        }

        protected override ExecutorState[] GetInvolvedStates()
        {
            return new ExecutorState[] { ExecutorState.Spinning, ExecutorState.Stopped };
        }
    }
}
