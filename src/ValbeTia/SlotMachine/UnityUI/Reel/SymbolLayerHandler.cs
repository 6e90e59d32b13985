/*
 * Orders a reel's symbol objects for drawing by ranking them on three keys in turn: whether the
 * symbol is in a high-profile highlight state, a per-id priority set in the inspector, and the
 * symbol's position in the list it arrived in. Awake subscribes to the reel events chosen in
 * appliedSituations, and each of those events hands a symbol list to SetSymbols. SetSymbols
 * rebuilds one tracker per symbol and calls ReArrange, which ranks the trackers highest first and
 * writes the result as sibling indices or as local z positions. Highlight changes reported by
 * symbols only flip the highlight key and queue one re-sort at the end of the frame.
 */
namespace ValbeTia.SlotMachine.UnityUI.Reel {
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;

    public class SymbolLayerHandler: MonoBehaviour {
        public enum ApplySituationType {
            ForeGroundActivated,
            ForegroundDeactivated,
            ForegroundSymbolsApplied,
            BackgroundSymbolsUpdated,
            ReelPresentStateUpdated
        }
        /// <summary>
        /// Sort keys, compared in declaration order: a later key is only consulted for trackers
        /// that tie on every earlier one, and Recursive depends on this order by stepping to
        /// startingLayer + 1.
        /// </summary>
        public enum PriorityIdentifyLayer {
            Highlight,
            Symbol,
            GeneralArrangement
        }
        /// <summary>
        /// TopPriority ranks later list entries above earlier ones; BottomPriority ranks earlier
        /// entries above later ones.
        /// </summary>
        public enum GeneralArrangement {
            TopPriority,
            BottomPriority
        }
        public enum PostArrangementExecutionMethod {
            SetSiblingIndex,
            SetPosZ
        }

        /// <summary>
        /// Every situation is enabled by default; removing one in the inspector leaves that reel
        /// event unhandled.
        /// </summary>
        [SerializeField]
        private ApplySituationType[] appliedSituations = new ApplySituationType[] { ApplySituationType.ForeGroundActivated, ApplySituationType.ForegroundDeactivated, ApplySituationType.ForegroundSymbolsApplied, ApplySituationType.BackgroundSymbolsUpdated, ApplySituationType.ReelPresentStateUpdated };
        [SerializeField]
        private ReelObject reelObject;
        [SerializeField]
        private GeneralArrangement generalArrangement;
        /// <summary>
        /// Inspector table from symbol id to priority; larger numbers sort ahead, and ids not
        /// listed rank as 0.
        /// </summary>
        [SerializeField]
        private SymbolPriorityProperties[] symbolPriorityPropertieses;
        [SerializeField]
        private PostArrangementExecutionMethod postArrangementExecutionMethod = PostArrangementExecutionMethod.SetSiblingIndex;
        /// <summary>
        /// When set, foreground events sort the background symbols instead, and highlight
        /// callbacks are registered on those background symbols.
        /// </summary>
        [SerializeField]
        private bool syncBackgroundSymbolWithForeground = false;

        /// <summary>
        /// Rebuilt on every SetSymbols call; its keys are the symbols currently being ordered, and
        /// the next SetSymbols call removes highlight listeners from exactly these symbols.
        /// </summary>
        private Dictionary<ReelObjectSymbol, SymbolPriorityTracker> symbolsPriorityTracker;
        /// <summary>
        /// Id-to-priority lookup, built once in Awake from symbolPriorityPropertieses.
        /// </summary>
        private Dictionary<int, int> symbolPriorityDictionary;
        /// <summary>
        /// Non-null while an end-of-frame re-sort is pending, so several highlight changes in one
        /// frame trigger only one ReArrange.
        /// </summary>
        private Coroutine postSymbolStateReArrangeCR;

        private void Awake() {

            // Falls back to a ReelObject on the same GameObject when none is assigned.
            if (reelObject == null) {
                reelObject = GetComponent<ReelObject>();
            }

            // Foreground activation and applied foreground symbols also register highlight
            // listeners, while deactivation and background updates only re-sort.
            for (int appliedSituationsIndex = 0; appliedSituationsIndex < appliedSituations.Length; appliedSituationsIndex++) {
                switch (appliedSituations[appliedSituationsIndex]) {
                    case ApplySituationType.ForeGroundActivated:
                        reelObject.foregroundActivatedCallback += SetAndListenSymbols;
                        break;
                    case ApplySituationType.ForegroundDeactivated:
                        reelObject.foregroundDeactivatedCallback += SetSymbols;
                        break;
                    case ApplySituationType.ForegroundSymbolsApplied:
                        reelObject.foregroundSymbolsAppliedCallback += SetAndListenSymbols;
                        break;
                    case ApplySituationType.BackgroundSymbolsUpdated:
                        reelObject.backgorundSymbolsUpdatedCallback += SetSymbols;
                        break;
                    case ApplySituationType.ReelPresentStateUpdated:
                        reelObject.reelStateUpdatedCallback += OnReelPresentStateUpdated;
                        break;
                }
            }

            symbolsPriorityTracker = new Dictionary<ReelObjectSymbol, SymbolPriorityTracker>();
            symbolPriorityDictionary = new Dictionary<int, int>();
            // Dictionary.Add throws on a repeated id, so each id may appear only once in the
            // table.
            for (int symbolPriorityIndex = 0; symbolPriorityIndex < symbolPriorityPropertieses.Length; symbolPriorityIndex++) {
                symbolPriorityDictionary.Add(symbolPriorityPropertieses[symbolPriorityIndex].id, symbolPriorityPropertieses[symbolPriorityIndex].priority);
            }
        }

        /// <summary>
        /// Sorts first and registers highlight listeners afterwards, because SetSymbols removes the
        /// listener from every previously tracked symbol; in the reverse order, symbols that were
        /// already tracked would lose their new registration.
        /// </summary>
        public void SetAndListenSymbols(List<ReelObjectSymbol> symbolList) {
            List<ReelObjectSymbol> targetListToSet = new List<ReelObjectSymbol>(symbolList);
            // With syncBackgroundSymbolWithForeground set, the argument is ignored and the reel's
            // background symbols are sorted and listened to instead.
            if (syncBackgroundSymbolWithForeground) {
                targetListToSet = reelObject.GetBackgroundSymbolObjects();
            }
            SetSymbols(targetListToSet);

            for (int symbolIndex = 0; symbolIndex < targetListToSet.Count; symbolIndex++) {
                targetListToSet[symbolIndex].RegisterCallback(SymbolHighlightStatusHandler);
            }
        }
        /// <summary>
        /// Re-sorts the reel's current foreground symbols without registering any highlight
        /// listeners.
        /// </summary>
        public void ReArrangeForegroundSymbols() {
            SetSymbols(reelObject.GetForegroundSymbolObjects());
        }
        public void SetSymbols(List<ReelObjectSymbol> symbolList) {
            // Listeners on the old trackers are removed before the dictionary is replaced, so a
            // symbol dropped from the new list no longer triggers re-sorts; symbols that remain
            // must be re-registered by the caller, as SetAndListenSymbols does.
            foreach (KeyValuePair<ReelObjectSymbol, SymbolPriorityTracker> maps in symbolsPriorityTracker) {
                maps.Key.UnRegisterCallback(SymbolHighlightStatusHandler);
            }

            symbolsPriorityTracker = new Dictionary<ReelObjectSymbol, SymbolPriorityTracker>();
            int finalConstAdd;
            int perCountMultiplier;
            // Example with 3 symbols: TopPriority gives positions 0,1,2 the arrangement values
            // 0,1,2, so the last ranks highest; BottomPriority gives 2,1,0 (count-1 minus index),
            // so the first ranks highest. The values are always distinct, which lets the recursive
            // sort end at this key.
            if (generalArrangement == GeneralArrangement.TopPriority) {
                finalConstAdd = 0;
                perCountMultiplier = 1;
            } else {
                finalConstAdd = symbolList.Count - 1;
                perCountMultiplier = -1;
            }

            for (int symbolIndex = 0; symbolIndex < symbolList.Count; symbolIndex++) {
                ReelObjectSymbol targetSymbol = symbolList[symbolIndex];
                // Null entries are skipped but still use up their index, so arrangement values
                // keep matching list positions.
                if (targetSymbol == null) {
                    continue;
                }
                // Every new tracker starts with a highlight key of 0; Dictionary.Add throws if the
                // same symbol appears twice in the list.
                symbolsPriorityTracker.Add(targetSymbol, new SymbolPriorityTracker(targetSymbol, GetSymbolPriorityLayer(targetSymbol.Id), finalConstAdd + symbolIndex * perCountMultiplier));
            }

            ReArrange();
        }
        public void OnReelPresentStateUpdated(ReelResultPresentExecutor.ExecutorState state, List<ReelObjectSymbol> symbols) {
            // Only the Stopped state re-sorts, using the symbols the executor passes along.
            if (state == ReelResultPresentExecutor.ExecutorState.Stopped) {
                SetSymbols(symbols);
            }
        }

        /// <summary>
        /// Sets the symbol's highlight key to 1 or 0 from IsHighProfileState, ignoring the passed
        /// state, then defers the re-sort. The symbol must be a key in symbolsPriorityTracker;
        /// listeners are only added right after SetSymbols has tracked those symbols.
        /// </summary>
        private void SymbolHighlightStatusHandler(ReelObjectSymbol symbol, ReelSymbolState state) {
            if (symbol.IsHighProfileState()) {
                symbolsPriorityTracker[symbol].priorityDictionary[PriorityIdentifyLayer.Highlight] = 1;
            } else {
                symbolsPriorityTracker[symbol].priorityDictionary[PriorityIdentifyLayer.Highlight] = 0;
            }
            if (postSymbolStateReArrangeCR == null) {
                postSymbolStateReArrangeCR = StartCoroutine(ExecutePostSymbolStateReArrange());
            }
        }
        private IEnumerator ExecutePostSymbolStateReArrange() {
            // Waiting until the end of the frame lets every highlight change in that frame land
            // before a single sort; clearing the field afterwards lets the next change queue a new
            // pass.
            yield return new WaitForEndOfFrame();
            ReArrange();
            postSymbolStateReArrangeCR = null;
        }
        private void ReArrange() {
            // A copy of the tracker values is passed because ArrangeSymbolsOnSpecificLayer removes
            // items from the list it receives.
            List<SymbolPriorityTracker> tempArrangedList = Recursive(new List<SymbolPriorityTracker>(symbolsPriorityTracker.Values), PriorityIdentifyLayer.Highlight);

            if (postArrangementExecutionMethod == PostArrangementExecutionMethod.SetSiblingIndex) {
                ExecuteSetSiblingIndex(tempArrangedList);
            } else if (postArrangementExecutionMethod == PostArrangementExecutionMethod.SetPosZ) {
                ExecuteSetPosZ(tempArrangedList);
            }
        }
        /// <summary>
        /// Sorts highest first, one key at a time: trackers are grouped by the current key,
        /// single-member groups are placed directly, and tied groups are sorted again on the next
        /// key. Example: highlight values a=0, b=1, c=0 give groups [b] and [a,c]; if a and c also
        /// tie on symbol priority, the arrangement key decides.
        /// </summary>
        private List<SymbolPriorityTracker> Recursive(List<SymbolPriorityTracker> trackers, PriorityIdentifyLayer startingLayer) {
            List<SymbolPriorityTracker> arrangedList = new List<SymbolPriorityTracker>();
            List<List<SymbolPriorityTracker>> tempArrangeList = ArrangeSymbolsOnSpecificLayer(trackers, startingLayer);
            for (int priorityListIndex = 0; priorityListIndex < tempArrangeList.Count; priorityListIndex++) {
                if (tempArrangeList[priorityListIndex].Count == 1) {
                    arrangedList.Add(tempArrangeList[priorityListIndex][0]);
                } else {
                    arrangedList.AddRange(Recursive(tempArrangeList[priorityListIndex], startingLayer + 1));
                }
            }
            return arrangedList;
        }
        /// <summary>
        /// Repeatedly pulls out every tracker that shares the current maximum for the key, so the
        /// groups run from highest to lowest and keep input order inside a group; the passed list
        /// is emptied.
        /// </summary>
        private List<List<SymbolPriorityTracker>> ArrangeSymbolsOnSpecificLayer(List<SymbolPriorityTracker> trackers, PriorityIdentifyLayer targetLayer) {
            List<List<SymbolPriorityTracker>> tempList = new List<List<SymbolPriorityTracker>>();
            while (trackers.Count != 0) {
                // Starting at the lowest int value, so every priority is picked up by a pass.
                int highestPriorityIndex = int.MinValue;
                List<SymbolPriorityTracker> trackersWithHighestPriority = new List<SymbolPriorityTracker>();
                for (int symbolIndex = 0; symbolIndex < trackers.Count; symbolIndex++) {
                    SymbolPriorityTracker tracker = trackers[symbolIndex];
                    if (tracker.priorityDictionary[targetLayer] > highestPriorityIndex) {
                        highestPriorityIndex = tracker.priorityDictionary[targetLayer];
                        trackersWithHighestPriority.Clear();
                        trackersWithHighestPriority.Add(tracker);
                    } else if (tracker.priorityDictionary[targetLayer] == highestPriorityIndex) {
                        trackersWithHighestPriority.Add(tracker);
                    }
                }
                for (int symbolIndex = 0; symbolIndex < trackersWithHighestPriority.Count; symbolIndex++) {
                    trackers.Remove(trackersWithHighestPriority[symbolIndex]);
                }
                tempList.Add(trackersWithHighestPriority);
            }
            return tempList;
        }
        private int GetSymbolPriorityLayer(int symbolId) {
            if (symbolPriorityDictionary.ContainsKey(symbolId)) {
                return symbolPriorityDictionary[symbolId];
            }
            return 0;
        }

        /// <summary>
        /// The highest-ranked tracker gets sibling index count-1, and Unity UI draws later siblings
        /// over earlier ones; with 3 trackers the indices are 2, 1 and 0.
        /// </summary>
        private void ExecuteSetSiblingIndex(List<SymbolPriorityTracker> arrangedList) {
            for (int symbolIndex = 0; symbolIndex < arrangedList.Count; symbolIndex++) {
                arrangedList[symbolIndex].symbolObject.transform.SetSiblingIndex(arrangedList.Count - 1 - symbolIndex);
            }
        }
        /// <summary>
        /// Writes the rank as local z: the highest-ranked tracker gets 0, the next 1, and so on,
        /// with x and y kept.
        /// </summary>
        private void ExecuteSetPosZ(List<SymbolPriorityTracker> arrangedList) {
            for (int symbolIndex = 0; symbolIndex < arrangedList.Count; symbolIndex++) {
                ReelObjectSymbol targetSymbol = arrangedList[symbolIndex].symbolObject;
                targetSymbol.transform.localPosition = new Vector3(targetSymbol.transform.localPosition.x, targetSymbol.transform.localPosition.y, symbolIndex);
            }
        }

        [System.Serializable]
        public class SymbolPriorityProperties {
            public int id;
            public int priority;
        }
        /// <summary>
        /// Per-symbol sort keys; the highlight key starts at 0 and is the only key changed after
        /// construction.
        /// </summary>
        public class SymbolPriorityTracker {
            public ReelObjectSymbol symbolObject;
            public Dictionary<PriorityIdentifyLayer, int> priorityDictionary;

            public SymbolPriorityTracker(ReelObjectSymbol symbolObject, int symbolLayer, int generalArrangement) {
                this.symbolObject = symbolObject;
                this.priorityDictionary = new Dictionary<PriorityIdentifyLayer, int>();
                priorityDictionary.Add(PriorityIdentifyLayer.Highlight, 0);
                priorityDictionary.Add(PriorityIdentifyLayer.Symbol, symbolLayer);
                priorityDictionary.Add(PriorityIdentifyLayer.GeneralArrangement, generalArrangement);
            }
        }
    }
}
