// Project class (was missing): win line presentation of the old slot framework (lines, line numbers, winning cells, five of a kind).
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Shows the win lines the server reported: every line at once (ShowAllWinLines) and then one
    /// line after another in a loop (ShowWinLinesWithAnimation). reels[col][i] are the visible cells
    /// of each reel from the bottom; lineReference[line][col] is the row (0 = top) of the line on
    /// each reel; reelsLine[line] and reelsSymbols[line] are the line drawing and its number plate.
    /// </summary>
    public class ReelsLineManager : MonoBehaviour
    {
        public delegate void CallbackFunction();

        [Tooltip("Line drawings, one per pay line")]
        public GameObject[] reelsLine = new GameObject[0];
        [Tooltip("Line number plates, one per pay line")]
        public GameObject[] reelsSymbols = new GameObject[0];
        public GameObject fiveOfKind;
        public bool UseNumberGlow = true;

        protected SlotMachineCore currentSlotMachine;
        protected ReelSpinManager reelSpinManager;
        protected GameObject[][] reels;
        protected int[][] lineReference;
        protected List<WinningLine> winLines = new List<WinningLine>();
        protected bool hasPlayFeaturedIcon;

        private Coroutine winLineCoroutine;

        protected virtual void Awake()
        {
            if (fiveOfKind != null)
            {
                fiveOfKind.SetActive(false);
            }

            currentSlotMachine = GetComponent<SlotMachineCore>();
            if (currentSlotMachine == null)
            {
                currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            }

            reelSpinManager = GetComponent<ReelSpinManager>();
            if (reelSpinManager == null)
            {
                reelSpinManager = FindObjectOfType<ReelSpinManager>();
            }

            lineReference = currentSlotMachine.LineDefinition();
            reels = new GameObject[currentSlotMachine.Cols()][];
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                reels[i] = new GameObject[currentSlotMachine.Rows()];
                LinkReelManagerRowsData(i, ref reels[i]);
            }

            DisableAllLines();
        }

        /// <summary>
        /// Takes the visible cells (bottom to top) of reel reelIndex.
        /// </summary>
        protected void LinkReelManagerRowsData(int reelIndex, ref GameObject[] rows)
        {
            if (reelSpinManager == null || reelSpinManager.slotReelsObject == null || reelIndex >= reelSpinManager.slotReelsObject.Length)
            {
                return;
            }

            ReelManager reel = reelSpinManager.slotReelsObject[reelIndex].GetComponent<ReelManager>();
            if (reel == null || reel.slotReels == null)
            {
                return;
            }

            for (int r = 0; r < rows.Length && r < reel.slotReels.Length; r++)
            {
                rows[r] = reel.slotReels[r];
            }
        }

        /// <summary>
        /// Shows every winning line and its cells; returns how long the caller should wait.
        /// </summary>
        public virtual float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            // Copies the list first, so later changes to the caller's list do not change the
            // stored winLines.
            winLines = new List<WinningLine>(winningLineList);
            DisplayAllWinLine(winningLineList);
            return WinlineShowDelay();
        }

        protected virtual void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Hides earlier drawings once, then lights each line without clearing again, so all
            // winning lines stay visible together.
            DisableAllLines();
            foreach (WinningLine winningLine in winningLineList)
            {
                int line = winningLine.Line;
                SetAllWinLineStatus(line);
                List<SlotIconManager> iconList = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                // The result is discarded here, but any override of DetermineWinningIcon still
                // runs.
                DetermineWinningIcon(iconList);
                // Passes true for isDisplayingAll; the base implementation ignores it, but
                // overrides can use it.
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        /// <summary>
        /// Plays the lines one after another (in a loop unless playOnceOnly); the callback runs
        /// after the first round.
        /// </summary>
        public void ShowWinLinesWithAnimation(List<WinningLine> winningLineList, bool playOnceOnly, CallbackFunction callback)
        {
            // Stops any earlier loop and clears its lines and icon animations before the new list
            // is shown.
            CancelWinLineCoroutine();
            winLines = new List<WinningLine>(winningLineList);
            // With nothing to show, the callback runs at once and synchronously instead of after a
            // round.
            if (winLines.Count == 0)
            {
                if (callback != null)
                {
                    callback();
                }

                return;
            }

            // Passes winLines, the copy, which is the same list the coroutine checks on entry.
            winLineCoroutine = StartCoroutine(LineSlotAnimation(winLines, playOnceOnly, callback));
        }

        public void CancelWinLineCoroutine()
        {
            if (winLineCoroutine != null)
            {
                StopCoroutine(winLineCoroutine);
                winLineCoroutine = null;
            }

            StopAllAdditionalIconAnimation();
            DisableAllLines();
        }

        protected virtual IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            // Checks the field winLines, not the parameter; both are the same list when started
            // from ShowWinLinesWithAnimation.
            if (winLines.Count == 0)
            {
                yield break;
            }

            bool callbackDone = false;
            do
            {
                // Each step clears the previous line, then marks and animates this line's cells,
                // picks the paying symbol, lights the line, notifies the paytable and listeners,
                // waits WinlineShowDelay() seconds and stops this line's icons. With 3 lines and
                // the base 1.5 s delay, one round takes 4.5 s.
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    DisableAllLines();
                    // StopAllAdditionalIconAnimation keeps each cell's isWinningSymbol, so cells
                    // marked for earlier lines stay marked.
                    StopAllAdditionalIconAnimation();
                    List<SlotIconManager> slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);
                    int winIconCode = DetermineWinningIcon(slotIconList);
                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    SlotMachineEvent.DoUpdateSingleWinLine(winningLineObj);
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                // Set after every round; in this class only ResetLineChecking reads or clears it.
                hasPlayFeaturedIcon = true;
                // callbackDone makes the callback run once, after the first round, even though the
                // loop repeats until cancelled.
                if (!callbackDone && callback != null)
                {
                    callbackDone = true;
                    callback();
                }
            }
            while (!playOnceOnly);
        }

        protected void PaytableEvent(WinningLine winningLine, int winIconCode)
        {
            SlotMachineEvent.DoUpdateWinLinePayTableIndicator(winningLine, winIconCode);
        }

        protected virtual void ShowCurrentWinLine(int i)
        {
            SetAllWinLineStatus(i);
        }

        /// <summary>
        /// Lights the drawing and the number plate of the line.
        /// </summary>
        protected virtual void SetAllWinLineStatus(int line)
        {
            // Line numbers outside the configured drawings or plates are ignored rather than
            // throwing.
            if (line >= 0 && line < reelsLine.Length && reelsLine[line] != null)
            {
                reelsLine[line].SetActive(true);
            }

            if (UseNumberGlow && line >= 0 && line < reelsSymbols.Length && reelsSymbols[line] != null)
            {
                reelsSymbols[line].SetActive(true);
            }
        }

        /// <summary>
        /// Only the line drawings are hidden; number plates lit by SetAllWinLineStatus stay active.
        /// </summary>
        protected virtual void DisableAllLines()
        {
            for (int i = 0; i < reelsLine.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        public virtual void ClearLine()
        {
            DisableAllLines();
        }

        /// <summary>
        /// Overload without metadata; it passes null on, and the base overload does not read
        /// metadata.
        /// </summary>
        protected List<SlotIconManager> GetHitSymbolsToAnimate(int line, int numberOfSymbolWon, int direction = 1)
        {
            return GetHitSymbolsToAnimate(line, numberOfSymbolWon, null, direction);
        }

        /// <summary>
        /// The cells a line win covers: numberOfSymbolWon reels from the left (direction 1), from
        /// the right (-1), or from both sides (0). The cells are marked as winning.
        /// </summary>
        protected virtual List<SlotIconManager> GetHitSymbolsToAnimate(int line, int numberOfSymbolWon, string metadata, int direction = 1)
        {
            List<SlotIconManager> icons = new List<SlotIconManager>();
            if (lineReference == null || line < 0 || line >= lineReference.Length)
            {
                return icons;
            }

            int cols = currentSlotMachine.Cols();
            for (int col = 0; col < cols; col++)
            {
                // Example with 5 reels and numberOfSymbolWon 3: fromLeft covers columns 0 to 2 and
                // fromRight columns 2 to 4. LINE_FROM_ANY takes both, so all five cells are hit.
                // Any direction other than LINE_FROM_RIGHT or LINE_FROM_ANY counts from the left.
                bool fromLeft = col < numberOfSymbolWon;
                bool fromRight = col >= cols - numberOfSymbolWon;
                bool hit = direction == WinningLine.LINE_FROM_RIGHT ? fromRight : direction == WinningLine.LINE_FROM_ANY ? (fromLeft || fromRight) : fromLeft;
                if (!hit)
                {
                    continue;
                }

                int row = GetRowFromWinningLine(line, col);
                // Rows outside the reel and null cells are skipped, so the list can hold fewer
                // icons than numberOfSymbolWon.
                if (row < 0 || row >= reels[col].Length || reels[col][row] == null)
                {
                    continue;
                }

                SlotIconManager icon = reels[col][row].GetComponent<SlotIconManager>();
                if (icon != null)
                {
                    // The mark stays set until ResetWinningSymbols clears it.
                    icon.isWinningSymbol = true;
                    icons.Add(icon);
                }
            }

            return icons;
        }

        /// <summary>
        /// Index in reels[col] (from the bottom) of the line's cell on that reel.
        /// </summary>
        protected virtual int GetRowFromWinningLine(int line, int col)
        {
            // Converts a top-based row to the bottom-based index used by reels. With 3 rows, line
            // row 0 (top) maps to index 2 and row 2 maps to index 0.
            return currentSlotMachine.Rows() - 1 - lineReference[line][col];
        }

        /// <summary>
        /// The paying symbol of the line: the first icon that is not a wild, else the wild.
        /// </summary>
        protected virtual int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            // Icons come in reel order, so the leftmost non-wild icon wins. For example, Wild,
            // Wild, Cherry returns the Cherry code.
            foreach (SlotIconManager icon in slotIcons)
            {
                if (icon.Icon != (int)ReelManager.Icon.Wild)
                {
                    return icon.Icon;
                }
            }

            // Reached when every icon is a wild or the list is empty.
            return DeterminingWildWinIcon(slotIcons);
        }

        protected virtual int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            // -1 is returned only for an empty list.
            return slotIcons.Count > 0 ? slotIcons[0].Icon : -1;
        }

        protected virtual void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager icon in iconList)
            {
                AssignLineForSymbolWinFrameColor(line, icon);
                PlayCurrentSymbolAnimation(icon);
            }
        }

        /// <summary>
        /// Empty hook for subclasses that tint a cell's win frame by line.
        /// </summary>
        protected virtual void AssignLineForSymbolWinFrameColor(int line, SlotIconManager tempIcon)
        {
        }

        protected virtual void PlayCurrentSymbolAnimation(SlotIconManager tempIcon)
        {
            tempIcon.AnimateIcon();
        }

        protected virtual void StopIconOnTheLine(List<SlotIconManager> slotSymbolsList)
        {
            foreach (SlotIconManager icon in slotSymbolsList)
            {
                icon.StopAnimateIcon();
            }
        }

        protected virtual void StopAllAdditionalIconAnimation()
        {
            if (reels == null)
            {
                return;
            }

            for (int i = 0; i < reels.Length; i++)
            {
                for (int j = 0; j < reels[i].Length; j++)
                {
                    if (reels[i][j] == null)
                    {
                        continue;
                    }

                    SlotIconManager icon = reels[i][j].GetComponent<SlotIconManager>();
                    if (icon != null)
                    {
                        // The flag is saved and put back around StopAnimateIcon, so stopping
                        // animations never clears the winning marks.
                        bool winning = icon.isWinningSymbol;
                        icon.StopAnimateIcon();
                        icon.isWinningSymbol = winning;
                    }
                }
            }
        }

        /// <summary>
        /// Empty hook for subclasses that animate along the line's path.
        /// </summary>
        protected virtual void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
        }

        protected virtual float WinlineShowDelay()
        {
            // Seconds each line stays on screen; ShowAllWinLines also returns this as its wait.
            return 1.5f;
        }

        /// <summary>
        /// Plays the five of a kind banner when a win covers five reels; returns its duration.
        /// </summary>
        public virtual float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Reads the count from slot data; the winningSymbolList argument is not used here.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        protected virtual float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            // The hide is scheduled on the banner itself. The 2 seconds is both the visible time
            // and the value returned.
            LeanTween.delayedCall(fiveOfKind, 2f, () => fiveOfKind.SetActive(false));
            return 2f;
        }

        /// <summary>
        /// Way slots: lights every winning cell; returns how long the caller should wait.
        /// </summary>
        public virtual float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            foreach (WinningSymbol winningSymbol in winningSymbolList)
            {
                MarkWinningPositions(winningSymbol.Position, true);
                if (winningSymbol.TotalWinOfAKind == 5)
                {
                    // Only raises the count to 5. A lower TotalWinOfAKind leaves the slot data as
                    // it was, so a 5 set earlier stays in place.
                    currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                }
            }

            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            // The wait for way wins when no banner plays.
            return 1f;
        }

        public virtual IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<WinningSymbol> winningSymbolList)
        {
            // An empty list ends at once. Otherwise the loop never ends on its own and must be
            // stopped by whoever started it.
            if (winningSymbolList.Count == 0)
            {
                yield break;
            }

            while (true)
            {
                foreach (WinningSymbol winningSymbol in winningSymbolList)
                {
                    // Stops animations but keeps the marks, so every earlier position stays marked
                    // as winning.
                    StopAllAdditionalIconAnimation();
                    MarkWinningPositions(winningSymbol.Position, true);
                    SlotMachineEvent.DoUpdateWinningSymbol(winningSymbol);
                    yield return new WaitForSeconds(delayTime);
                }
            }
        }

        /// <summary>
        /// position[i][col] are the rows (0 = top) of a way win on each reel.
        /// </summary>
        private void MarkWinningPositions(int[][] position, bool animate)
        {
            if (position == null)
            {
                return;
            }

            for (int i = 0; i < position.Length; i++)
            {
                // Columns beyond the number of reels are skipped. Each row uses the same
                // top-to-bottom conversion as GetRowFromWinningLine.
                for (int col = 0; col < Mathf.Min(position[i].Length, reels.Length); col++)
                {
                    int row = currentSlotMachine.Rows() - 1 - position[i][col];
                    if (row < 0 || row >= reels[col].Length || reels[col][row] == null)
                    {
                        continue;
                    }

                    SlotIconManager icon = reels[col][row].GetComponent<SlotIconManager>();
                    icon.isWinningSymbol = true;
                    if (animate)
                    {
                        icon.AnimateIcon();
                    }
                }
            }
        }

        /// <summary>
        /// Clears the winning mark on every cell of every reel, which ResetWinInfo relies on before
        /// the next spin.
        /// </summary>
        public virtual void ResetWinningSymbols()
        {
            if (reels == null)
            {
                return;
            }

            for (int i = 0; i < reels.Length; i++)
            {
                for (int j = 0; j < reels[i].Length; j++)
                {
                    if (reels[i][j] != null)
                    {
                        SlotIconManager icon = reels[i][j].GetComponent<SlotIconManager>();
                        if (icon != null)
                        {
                            icon.isWinningSymbol = false;
                        }
                    }
                }
            }
        }

        public virtual void ResetLineChecking()
        {
            hasPlayFeaturedIcon = false;
            // Clears the stored copy only; the lines on screen are not touched here.
            winLines.Clear();
        }

        public virtual void ResetWinInfo()
        {
            // Order: stop the line loop and hide drawings, clear the cell marks, clear the stored
            // lines, then hide the banner.
            CancelWinLineCoroutine();
            ResetWinningSymbols();
            ResetLineChecking();
            if (fiveOfKind != null)
            {
                fiveOfKind.SetActive(false);
            }
        }
    }
}
