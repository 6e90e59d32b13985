// Project class (was missing): the G3 line-renderer presenter: draws one LineRenderer per win line and lights lines and their symbols.
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// Draws each located win line as a LineRenderer and switches lines and their symbols on and
    /// off. Subclasses decide the showing order in HandleGeneratedLines. For each result it
    /// discards the previous lines and gets new ones, either from a LineRendererPresentInitiator or
    /// by cloning the template per win line. The new lines start inactive. The protected helpers
    /// then activate lines, set symbol states through TriggerState while
    /// bindSymbolHighlightWithLine is true, and report activated lines through NotifyLinesShown.
    /// generatedLines[i][j] is drawn from line j of set position i.
    /// </summary>
    public abstract class LineRendererPresentExecutor : LineResultPresentExecutor
    {
        [SerializeField] private LineRendererPresentInitiator lineInitiator;
        [SerializeField] private LineRenderer lineTemplate;
        [SerializeField] private Transform lineHolder;

        /// <summary>
        /// The outer index is the set's position in linePropertiesSet, and the inner index is the
        /// line within that set.
        /// </summary>
        protected List<LineRenderer>[] generatedLines = new List<LineRenderer>[0];
        /// <summary>
        /// When false, showing or hiding lines leaves the symbols' states untouched.
        /// </summary>
        protected bool bindSymbolHighlightWithLine = true;

        /// <summary>
        /// Does nothing here, so overriding subclasses can still chain to it.
        /// </summary>
        protected virtual void Awake()
        {
        }

        protected override void ExecutePresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant)
        {
            // Clears first, so lines from the previous result are destroyed and not left alongside
            // the new ones.
            ClearLines();
            // Lines from an initiator are used as returned, and ClearLines never destroys them.
            generatedLines = lineInitiator != null ? lineInitiator.ExecuteInitiateLine(linePresentProperties) : GenerateLines(linePresentProperties);
            HandleGeneratedLines(generatedLines, variant);
        }

        protected abstract void HandleGeneratedLines(List<LineRenderer>[] generatedLineRenderers, LinePresentVariant variant);

        protected override void StopExecutePresentResult()
        {
            for (int i = 0; i < generatedLines.Length; i++)
            {
                // Hides lines and returns the symbols of lines and scatters to Idle before
                // ClearLines empties generatedLines, which these helpers index.
                SetAllGeneratedLinesActive(i, false);
                SetAllWiningScatterHighlight(i, false);
            }
            ClearLines();
        }

        private List<LineRenderer>[] GenerateLines(LinePresentProperties linePresentProperties)
        {
            List<LineRenderer>[] lines = new List<LineRenderer>[linePresentProperties.linePropertiesSet.Length];
            // Without a holder, lines are parented to this object.
            Transform holder = lineHolder != null ? lineHolder : transform;
            for (int i = 0; i < lines.Length; i++)
            {
                lines[i] = new List<LineRenderer>();
                LinePresentProperties.LinePropertiesSet.Properties[] properties = linePresentProperties.linePropertiesSet[i].properties;
                for (int j = 0; j < properties.Length; j++)
                {
                    LineRenderer line = lineTemplate != null ? Instantiate(lineTemplate, holder) : new GameObject().AddComponent<LineRenderer>();
                    // Parents the bare new GameObject, which Instantiate did not do, and keeps the
                    // local transform for both cases.
                    line.transform.SetParent(holder, false);
                    line.gameObject.name = "WinLine" + properties[j].winShowProperties.lineIndex;
                    // The point count is set before SetPositions so all cell positions fit. A win
                    // with no cells gives an empty line.
                    line.positionCount = properties[j].positions.Length;
                    line.SetPositions(properties[j].positions);
                    // Lines start hidden until a subclass shows them.
                    line.gameObject.SetActive(false);
                    lines[i].Add(line);
                }
            }
            return lines;
        }

        private void ClearLines()
        {
            // Lines from an initiator are left in place, and generatedLines keeps its reference to
            // them.
            if (lineInitiator != null)
            {
                return;
            }
            for (int i = 0; i < generatedLines.Length; i++)
            {
                for (int j = 0; j < generatedLines[i].Count; j++)
                {
                    // Entries already destroyed elsewhere are skipped.
                    if (generatedLines[i][j] != null) Destroy(generatedLines[i][j].gameObject);
                }
            }
            generatedLines = new List<LineRenderer>[0];
        }

        private LinePresentProperties.LinePropertiesSet.Properties GetLineProperties(int reelSetIndex, int lineIndexInSet)
        {
            if (currentPresentProperties == null || reelSetIndex >= currentPresentProperties.linePropertiesSet.Length)
            {
                return null;
            }
            LinePresentProperties.LinePropertiesSet.Properties[] properties = currentPresentProperties.linePropertiesSet[reelSetIndex].properties;
            // Out-of-range positions give null, so the callers skip symbol changes.
            return lineIndexInSet < properties.Length ? properties[lineIndexInSet] : null;
        }

        protected void SetLineActive(int reelSetIndex, int lineIndexInSet, bool active)
        {
            // The line object is toggled only when it exists. Symbol highlight below still follows
            // the located properties.
            if (reelSetIndex < generatedLines.Length && lineIndexInSet < generatedLines[reelSetIndex].Count)
            {
                generatedLines[reelSetIndex][lineIndexInSet].gameObject.SetActive(active);
            }
            LinePresentProperties.LinePropertiesSet.Properties properties = GetLineProperties(reelSetIndex, lineIndexInSet);
            if (properties != null && bindSymbolHighlightWithLine)
            {
                SetSymbolsState(properties.targetObjects, active ? ReelSymbolState.Highlight : ReelSymbolState.Idle);
            }
            if (active)
            {
                // Only activation is reported. A single index goes out as ShowIndividual.
                NotifyLinesShown(reelSetIndex, new int[] { lineIndexInSet });
            }
        }

        protected void SetAllGeneratedLinesActive(int reelSetIndex, bool active)
        {
            if (reelSetIndex >= generatedLines.Length)
            {
                return;
            }
            int[] shown = new int[generatedLines[reelSetIndex].Count];
            for (int i = 0; i < generatedLines[reelSetIndex].Count; i++)
            {
                generatedLines[reelSetIndex][i].gameObject.SetActive(active);
                shown[i] = i;
                LinePresentProperties.LinePropertiesSet.Properties properties = GetLineProperties(reelSetIndex, i);
                if (properties != null && bindSymbolHighlightWithLine)
                {
                    SetSymbolsState(properties.targetObjects, active ? ReelSymbolState.Highlight : ReelSymbolState.Idle);
                }
            }
            // Only activation with at least one line is reported. Three lines go as [0, 1, 2] with
            // ShowGeneral, but a set with exactly one line is reported as ShowIndividual.
            if (active && shown.Length > 0)
            {
                NotifyLinesShown(reelSetIndex, shown);
            }
        }

        protected void HighlightAllLineWinSymbols(int reelSetIndex)
        {
            SetAllWinLineSymbolState(reelSetIndex, ReelSymbolState.Highlight);
        }

        /// <summary>
        /// Applies the state to every win line's symbols even when bindSymbolHighlightWithLine is
        /// false.
        /// </summary>
        protected void SetAllWinLineSymbolState(int reelSetIndex, ReelSymbolState state)
        {
            if (currentPresentProperties == null || reelSetIndex >= currentPresentProperties.linePropertiesSet.Length)
            {
                return;
            }
            LinePresentProperties.LinePropertiesSet.Properties[] properties = currentPresentProperties.linePropertiesSet[reelSetIndex].properties;
            for (int i = 0; i < properties.Length; i++)
            {
                SetSymbolsState(properties[i].targetObjects, state);
            }
        }

        protected void SetAllWiningScatterHighlight(int reelSetIndex, bool highlight)
        {
            if (currentPresentProperties == null || reelSetIndex >= currentPresentProperties.scatterPropertiesSet.Length)
            {
                return;
            }
            LinePresentProperties.ScatterPropertiesSet.Properties[] properties = currentPresentProperties.scatterPropertiesSet[reelSetIndex].properties;
            for (int i = 0; i < properties.Length; i++)
            {
                SetSymbolsState(properties[i].targetObjects, highlight ? ReelSymbolState.Highlight : ReelSymbolState.Idle);
            }
        }

        private void SetSymbolsState(ReelObjectSymbol[] symbols, ReelSymbolState state)
        {
            for (int i = 0; i < symbols.Length; i++)
            {
                // Cells that had no symbol object are skipped.
                if (symbols[i] != null) symbols[i].TriggerState(state);
            }
        }
    }
}
