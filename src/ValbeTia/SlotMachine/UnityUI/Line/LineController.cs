// Project class (was missing): the G3 payline controller: locates each win line and scatter on the reels from the room's line table and hands them to the line presenters.
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// Turns one result's win lines and scatters into reel cells, symbol objects and positions, and
    /// hands the same LinePresentProperties to every configured presenter. ExecuteSetup must run
    /// first: it takes the payline table from parameters[0] and gives each presenter the two
    /// callbacks. ExecutePresentWin builds the located sets, resets the completion counter and
    /// starts every presenter. Each presenter reports its shown lines through OnExecutorLinesShown,
    /// which turns them into WinSymbolProperties for NotifyPresentationPerformed, and the
    /// presentation completes once every presenter has called OnExecutorCompleted.
    /// ExecuteStopPresentWin stops the presenters and clears currentPresentProperties, so later
    /// lines-shown reports are ignored.
    /// </summary>
    public class LineController : WinPresentController
    {
        /// <summary>
        /// Holds the payline table. Its array is never null, so Count and GetLine can always read
        /// it.
        /// </summary>
        [Serializable]
        public class LinePropertiesHandler
        {
            /// <summary>
            /// One payline: the row it crosses on each reel (row 0 at the top), e.g. {1,1,1,1,1} for the middle line.
            /// </summary>
            [Serializable]
            public class LineProperties
            {
                /// <summary>
                /// The array length is the number of reels the line spans, and LocateLine uses it
                /// as the reel count.
                /// </summary>
                public int[] rowIndexes;

                public LineProperties() { }

                public LineProperties(int[] rowIndexes)
                {
                    this.rowIndexes = rowIndexes;
                }
            }

            /// <summary>
            /// Starts empty, so Count is 0 and GetLine returns null until a table is set.
            /// </summary>
            private LineProperties[] lineProperties = new LineProperties[0];

            public int Count { get { return lineProperties.Length; } }

            public void SetLineProperties(LineProperties[] lineProperties)
            {
                // A null table becomes an empty one. The `as` cast in ExecuteSetup yields null
                // when parameters[0] is of another type, so a wrong parameter clears the table
                // instead of throwing.
                this.lineProperties = lineProperties ?? new LineProperties[0];
            }

            public LineProperties GetLine(int lineIndex)
            {
                // An index outside the table returns null instead of throwing. This includes -1,
                // which a one-based lineIndex of 0 produces.
                return lineIndex >= 0 && lineIndex < lineProperties.Length ? lineProperties[lineIndex] : null;
            }
        }

        [SerializeField]
        private LineResultPresentExecutor[] presentExecutors = new LineResultPresentExecutor[0];

        [SerializeField]
        private bool lineIndexStartsAtOne = true;

        private LinePropertiesHandler linePropertiesHandler = new LinePropertiesHandler();
        private int[] totalReelCounts = new int[0];
        private int[] wildIds = new int[0];
        /// <summary>
        /// Counts the presenters that have reported completion for the presentation in progress.
        /// ExecutePresentWin resets it.
        /// </summary>
        private int completedExecutorCount;
        /// <summary>
        /// The located wins being presented now. It is null before the first presentation and after
        /// a stop, which makes OnExecutorLinesShown a no-op.
        /// </summary>
        private LineResultPresentExecutor.LinePresentProperties currentPresentProperties;

        /// <summary>
        /// Swaps the payline table. All later LocateLine calls and PerformGetTotalLinesCount use
        /// the new table.
        /// </summary>
        public void ReplaceLineProperties(LinePropertiesHandler.LineProperties[] lineProperties)
        {
            linePropertiesHandler.SetLineProperties(lineProperties);
        }

        protected override void ExecuteSetup(int totalLinesCount, int[] totalReelCounts, int[] wildIds, object[] parameters)
        {
            this.totalReelCounts = totalReelCounts;
            this.wildIds = wildIds ?? new int[0];
            // Without parameters the earlier table is kept, for example one set through
            // ReplaceLineProperties.
            if (parameters != null && parameters.Length > 0)
            {
                linePropertiesHandler.SetLineProperties(parameters[0] as LinePropertiesHandler.LineProperties[]);
            }
            for (int i = 0; i < presentExecutors.Length; i++)
            {
                // Without these callbacks the presenters' reports would not reach this controller,
                // and a presentation with presenters would never complete.
                presentExecutors[i].Setup(OnExecutorLinesShown, OnExecutorCompleted);
            }
        }

        protected override void ExecuteUpdateTotalReelsCount(int[] data)
        {
            totalReelCounts = data;
        }

        protected override void ExecutePresentWin(WinShowPropertiesSet[] winShowPropertiesSet, WinScatterShowPropertiesSet[] winScatterPropertiesSet, LinePresentVariant variant)
        {
            // There is one LinePropertiesSet per incoming win set, in the same order.
            // OnExecutorLinesShown finds a set by its array position i, not by its reelSetIndex.
            LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet[] lineSets = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet[winShowPropertiesSet.Length];
            for (int i = 0; i < winShowPropertiesSet.Length; i++)
            {
                int setIndex = winShowPropertiesSet[i].reelSetIndex;
                LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties[] lines = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties[winShowPropertiesSet[i].properties.Length];
                for (int j = 0; j < lines.Length; j++)
                {
                    WinShowPropertiesSet.Properties win = winShowPropertiesSet[i].properties[j];
                    // Cells are (x = reel, y = row). The same cell order is kept in targets and
                    // positions below, so element k of each describes one cell.
                    Vector2Int[] locations = LocateLine(setIndex, win);
                    ReelObjectSymbol[] targets = new ReelObjectSymbol[locations.Length];
                    Vector3[] positions = new Vector3[locations.Length];
                    for (int k = 0; k < locations.Length; k++)
                    {
                        targets[k] = GetSymbolObject(setIndex, locations[k].x, locations[k].y);
                        // Positions follow the cell order, so a line is drawn reel by reel in that
                        // order.
                        positions[k] = AcquireSymbolPos(setIndex, locations[k].x, locations[k].y);
                    }
                    lines[j] = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties(win, locations, targets, positions);
                }
                lineSets[i] = new LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet(setIndex, lines);
            }

            LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet[] scatterSets = new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet[winScatterPropertiesSet.Length];
            for (int i = 0; i < winScatterPropertiesSet.Length; i++)
            {
                int setIndex = winScatterPropertiesSet[i].reelSetIndex;
                LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet.Properties[] scatters = new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet.Properties[winScatterPropertiesSet[i].properties.Length];
                for (int j = 0; j < scatters.Length; j++)
                {
                    WinScatterShowPropertiesSet.Properties scatter = winScatterPropertiesSet[i].properties[j];
                    // A scatter's cells are not taken from a payline. The whole visible grid of
                    // the reel set is scanned for any of the scatter's symbol ids.
                    List<Vector2Int> locations = LocateSymbols(setIndex, scatter.symbolIds);
                    ReelObjectSymbol[] targets = new ReelObjectSymbol[locations.Count];
                    for (int k = 0; k < locations.Count; k++)
                    {
                        targets[k] = GetSymbolObject(setIndex, locations[k].x, locations[k].y);
                    }
                    // Scatters carry no positions, because presenters only highlight them and do
                    // not draw them.
                    scatters[j] = new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet.Properties(scatter, locations.ToArray(), targets);
                }
                scatterSets[i] = new LineResultPresentExecutor.LinePresentProperties.ScatterPropertiesSet(setIndex, scatters);
            }

            currentPresentProperties = new LineResultPresentExecutor.LinePresentProperties(lineSets, scatterSets);
            // The counter is reset before any presenter starts, because a presenter may call
            // OnExecutorCompleted from inside PresentResult.
            completedExecutorCount = 0;
            if (presentExecutors.Length == 0)
            {
                // Nothing to draw with: report the lines as shown together, then done.
                for (int i = 0; i < lineSets.Length; i++)
                {
                    int[] all = new int[lineSets[i].properties.Length];
                    for (int j = 0; j < all.Length; j++) all[j] = j;
                    // Example: a set with 3 lines is reported once as [0, 1, 2], the same way a
                    // presenter reports all lines of a set shown together.
                    OnExecutorLinesShown(i, all);
                }
                NotifyPresentationCompleted();
                return;
            }
            for (int i = 0; i < presentExecutors.Length; i++)
            {
                // Every presenter receives the same properties object, not a copy per presenter.
                presentExecutors[i].PresentResult(currentPresentProperties, variant);
            }
        }

        /// <summary>
        /// The cells of a win line: the server's positions when it sent them, otherwise the payline's rows over the
        /// winning count of reels, from the left (direction 1), the right (2) or both ends (3).
        /// </summary>
        private Vector2Int[] LocateLine(int reelSetIndex, WinShowPropertiesSet.Properties win)
        {
            List<Vector2Int> locations = new List<Vector2Int>();
            // Cells sent by the server take precedence over the table. The outer index is the reel
            // and the inner values are rows. A null reel entry is skipped, so a reel can have
            // several cells or none.
            if (win.specificPoses != null)
            {
                for (int reel = 0; reel < win.specificPoses.Length; reel++)
                {
                    if (win.specificPoses[reel] == null) continue;
                    for (int k = 0; k < win.specificPoses[reel].Length; k++)
                    {
                        locations.Add(new Vector2Int(reel, win.specificPoses[reel][k]));
                    }
                }
                return locations.ToArray();
            }
            // Uses the table row for this line, shifted by one when indexes start at one.
            LinePropertiesHandler.LineProperties line = linePropertiesHandler.GetLine(lineIndexStartsAtOne ? win.lineIndex - 1 : win.lineIndex);
            // An unknown line yields no cells, so nothing is drawn or highlighted for that win.
            if (line == null || line.rowIndexes == null)
            {
                return locations.ToArray();
            }
            int reelCount = line.rowIndexes.Length;
            // Keeps the count in range: 7 on a 5-reel line becomes 5, and -1 becomes 0.
            int count = Mathf.Clamp(win.winSymbolCount, 0, reelCount);
            for (int reel = 0; reel < reelCount; reel++)
            {
                bool fromLeft = reel < count;
                bool fromRight = reel >= reelCount - count;
                // Example on 5 reels with count 2: from the left gives reels 0 and 1, from the
                // right gives 3 and 4, and both ends give 0, 1, 3 and 4. With count 3 both ends
                // overlap on reel 2 and cover all five reels. Any other direction value counts
                // from the left.
                bool include = win.direction == 2 ? fromRight : (win.direction == 3 ? (fromLeft || fromRight) : fromLeft);
                if (include)
                {
                    locations.Add(new Vector2Int(reel, line.rowIndexes[reel]));
                }
            }
            return locations.ToArray();
        }

        private List<Vector2Int> LocateSymbols(int reelSetIndex, int[] symbolIds)
        {
            List<Vector2Int> locations = new List<Vector2Int>();
            int[][] ids = AcquireAllSymbolIds(reelSetIndex);
            // If the reel set returns no ids, the result is an empty list.
            for (int reel = 0; ids != null && reel < ids.Length; reel++)
            {
                for (int row = 0; row < ids[reel].Length; row++)
                {
                    // A cell matches when its id equals any of the scatter's ids.
                    if (Array.IndexOf(symbolIds, ids[reel][row]) >= 0)
                    {
                        locations.Add(new Vector2Int(reel, row));
                    }
                }
            }
            return locations;
        }

        private void OnExecutorLinesShown(int reelSetIndex, int[] lineIndexesInSet)
        {
            // Reports that arrive after a stop, or for a set position this presentation lacks, are
            // dropped.
            if (currentPresentProperties == null || reelSetIndex >= currentPresentProperties.linePropertiesSet.Length)
            {
                return;
            }
            LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet set = currentPresentProperties.linePropertiesSet[reelSetIndex];
            List<WinShowPropertiesSet.Properties> shown = new List<WinShowPropertiesSet.Properties>();
            List<WinSymbolProperties[]> symbols = new List<WinSymbolProperties[]>();
            for (int i = 0; i < lineIndexesInSet.Length; i++)
            {
                // Line positions beyond the set are skipped, and the remaining ones are still
                // reported.
                if (lineIndexesInSet[i] >= set.properties.Length) continue;
                LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties line = set.properties[lineIndexesInSet[i]];
                shown.Add(line.winShowProperties);
                WinSymbolProperties[] lineSymbols = new WinSymbolProperties[line.locations.Length];
                for (int k = 0; k < line.locations.Length; k++)
                {
                    // Takes the id from the symbol object on the cell. A cell without an object
                    // falls back to the win's winSymbolId.
                    int id = line.targetObjects[k] != null ? line.targetObjects[k].Id : line.winShowProperties.winSymbolId;
                    lineSymbols[k] = new WinSymbolProperties(id, line.locations[k].x, line.locations[k].y);
                }
                symbols.Add(lineSymbols);
            }
            // Reports every line of this call together, using the base controller's current
            // variant.
            NotifyPresentationPerformed(CurrentLinePresentVariant, shown.ToArray(), symbols.ToArray());
        }

        private void OnExecutorCompleted()
        {
            completedExecutorCount++;
            // Example with 2 presenters: the first call makes the count 1, and the second makes it
            // 2, which notifies completion.
            if (completedExecutorCount >= presentExecutors.Length)
            {
                NotifyPresentationCompleted();
            }
        }

        protected override void ExecuteStopPresentWin()
        {
            for (int i = 0; i < presentExecutors.Length; i++)
            {
                presentExecutors[i].StopPresentResult();
            }
            // Clearing this makes any lines-shown report that arrives after the stop a no-op.
            currentPresentProperties = null;
        }

        /// <summary>
        /// Returns the union of all cells of the given lines, in first-seen order. Example: two
        /// lines that both cross (0,1) list that cell once. Scatter cells are not included.
        /// </summary>
        protected override List<Vector2> PerformEvaluateHittedSymbolLocationIndex(int reelSetIndex, WinShowPropertiesSet.Properties[] winLinePropertieses)
        {
            List<Vector2> hitted = new List<Vector2>();
            for (int i = 0; i < winLinePropertieses.Length; i++)
            {
                Vector2Int[] locations = LocateLine(reelSetIndex, winLinePropertieses[i]);
                for (int k = 0; k < locations.Length; k++)
                {
                    Vector2 location = new Vector2(locations[k].x, locations[k].y);
                    if (!hitted.Contains(location)) hitted.Add(location);
                }
            }
            return hitted;
        }

        protected override WinShowPropertiesSet.Properties PeformGetWinShowProperties(int reelSetIndex, object key)
        {
            LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties line = key as LineResultPresentExecutor.LinePresentProperties.LinePropertiesSet.Properties;
            // Any key that is not a located line Properties gives null.
            return line != null ? line.winShowProperties : null;
        }

        protected override void PerformRegisterExecutorEvent(PresentExecutorActionIdentifier eventType, Action<object[]> callbackAction)
        {
            for (int i = 0; i < presentExecutors.Length; i++)
            {
                // The same callback is registered on every presenter, so with two presenters it
                // fires once for each.
                presentExecutors[i].RegisterEvent(eventType, callbackAction);
            }
        }

        protected override int PerformGetTotalLinesCount()
        {
            // The total is the size of the payline table, not the totalLinesCount passed to setup.
            return linePropertiesHandler.Count;
        }
    }
}
