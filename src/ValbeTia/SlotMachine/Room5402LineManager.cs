/*
 * Shows the winning pay lines of the 5402 room slot machine. It dims symbols, raises the hit icons
 * and turns on their "WinFrame" child, lights line objects and shows payout text. ShowAllWinLines
 * clears the lines and then marks every winning line at once. The LineSlotAnimation coroutine
 * instead steps through the lines one at a time and repeats unless playOnceOnly is set. It also
 * shows the fiveOfKind object on a timer and swaps the English and Chinese objects in
 * ChangeLanguage. Most of its state (reelsSymbols, reelsLine, reels, winLines, currentSlotMachine)
 * lives in the base class.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5402LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage keeps these active only for LocaleCode.EN; chineseObject entries stay
        /// active only for LocaleCode.CN, and any other locale hides both sets.
        /// </summary>
        [Space(10f)]
        public GameObject[] englishObject;

        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber switches each pay line marker to its idle look by enabling every idle
        /// object and disabling every win object.
        /// </summary>
        [Space(10f)]
        public GameObject[] payLineIdleObject;

        public GameObject[] payLineWinObject;

        public global::tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Undoes the highlight: after the base OnCleanUp it sets every symbol sprite back to alpha
        /// 1, reversing the 0.5 dim from DisplayAllWinLine, and hides every line object. reelsLine
        /// is indexed with the same counter, so it needs at least as many entries as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<global::tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<global::tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            GameObject[] idleObjects = payLineIdleObject;
            for (int i = 0; i < idleObjects.Length; i++)
            {
                idleObjects[i].SetActive(true);
            }
            GameObject[] winObjects = payLineWinObject;
            for (int i = 0; i < winObjects.Length; i++)
            {
                winObjects[i].SetActive(false);
            }
        }

        /// <summary>
        /// The base Awake runs first, then this instance registers with LanguageManager as an
        /// ILanguageManager. The five-of-a-kind object starts hidden and every line marker starts
        /// idle.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            ValbeTia.Utils.LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when the spin has no of-a-kind win or a big win is playing, so the
            // symbols also stay undimmed.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log(("Total Win line count: " + winLines.Count));
            ((Room5402SpinManager)(object)currentSlotMachine.spinManager).ResetExpandleWild();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }
            // A symbol's rank is its index in this list, and later entries beat earlier ones. For
            // lines with symbols 104 and then 1, the ranks are 0 and then 8, so symbol 1 wins. An
            // id missing from the list gets -1 from FindIndex, which still passes the >= test
            // while highestPriority is -1.
            List<int> symbolSortOrder = new List<int> { 104, 103, 102, 101, 204, 203, 202, 201, 1 };
            int highestPriority = -1;
            int highestPrioritySymbol = symbolSortOrder[0];
            int maxNumberOfSymbol = 0;
            foreach (WinningLine winningLineObj in winningLineList)
            {
                iconList.Clear();
                int line = winningLineObj.Line;
                SetAllWinLineStatus(line);
                // With UseNumberGlow, this line's number sprite returns to full alpha and its line
                // object is shown, while the others stay dimmed at 0.5.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                    reelsLine[line].SetActive(true);
                }
                int numberOfSymbol = winningLineObj.NumberOfSymbol;
                // Uses the base-class lookup here, not GetHitSymbolsToAnimateV2.
                iconList = GetHitSymbolsToAnimate(line, numberOfSymbol, winningLineObj.Direction);
                int myIndex = symbolSortOrder.FindIndex((int x) => x == winningLineObj.Symbol);
                if (myIndex >= highestPriority)
                {
                    highestPriority = myIndex;
                    highestPrioritySymbol = winningLineObj.Symbol;
                    int numberOfSymbolBonus = winningLineObj.NumberOfSymbol;
                    // maxNumberOfSymbol only grows, keeping the largest symbol count among lines
                    // that matched or beat the best rank so far.
                    if (numberOfSymbolBonus > maxNumberOfSymbol)
                    {
                        maxNumberOfSymbol = numberOfSymbolBonus;
                    }
                }
                AdditionalIconAnimation(iconList, line, true);
            }
            StartCoroutine(AllWinLineAnimation(winningLineList));
            // The general win sound plays only when the slot machine implements
            // ISupportCustomAudioV2.
            if (currentSlotMachine is ISupportCustomAudioV2)
            {
                ((ISupportCustomAudioV2)(object)currentSlotMachine).GetCustomAudioV2().GeneralWinSfx();
            }
        }

        private IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            foreach (WinningLine winningLineObj in winningLineList)
            {
                yield return new WaitForSeconds(0.001f);
                int line = winningLineObj.Line;
                int tempLine = line;
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // The base animation runs first, then the payout text is placed on this line using the
            // lineReference positions.
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The check uses the winLines field rather than the list passed in, so an empty
            // winLines ends the coroutine even when winningLineList has entries.
            if (winLines.Count == 0)
            {
                yield break;
            }
            string metadata = string.Empty;
            int count = 0;
            // With playOnceOnly false this loop never exits on its own, so the cycle repeats until
            // the coroutine is stopped.
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" +
                              numberOfSymbolWon);
                    // Each line first clears the previous highlight, resets icon positions and
                    // frames, and dims all icons. It then highlights only this line's hit icons,
                    // so one line is visible at a time.
                    DisableAllLines();
                    yield return new WaitForSeconds(0.01f);
                    StopAllAdditionalIconAnimation();
                    PlayDimSymbol();
                    slotIconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);
                    ShowCurrentWinLine(line);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    // count keeps rising across passes, so with 3 lines the second pass plays
                    // indexes 3, 4 and 5. One line takes about 0.01 + 0.3 seconds, so a pass over
                    // 3 lines lasts about 0.93 seconds.
                    GameAudioManager.GetInstance<Room5402AudioManager>().PlayLineWinSfx(count);
                    yield return new WaitForSeconds(WinlineShowDelay());
                    count += 1;
                    StopIconOnTheLine(slotIconList);
                }
                // The flag is set and the callback runs once per full pass, after the last line's
                // icons are stopped.
                hasPlayFeaturedIcon = true;
                if (callback != null)
                {
                    callback();
                }
            }
            while (!playOnceOnly);
        }

        /// <summary>
        /// Decides from slotdata.totalWinOfAKind rather than winningSymbolList. It returns the
        /// number of seconds the five-of-a-kind display takes, or 0 when there is none.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log(("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>"));
            DisableAllLines();
            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 0.3f;
        }

        /// <summary>
        /// When the custom option turns the animation off, only the configured wait time is
        /// returned. Otherwise the object is shown at unit scale and hidden after 1.5 seconds, and
        /// the return of 2 seconds runs half a second past the hide.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// direction 1 walks right from column 0 and any other value walks left from the last
        /// column. With 5 columns, direction -1 and 3 symbols, lastColumn is 4 + 2 × -1 = 2, so
        /// columns 4, 3 and 2 are visited. The exit test needs direction to be 1 or -1 and
        /// numberOfSymbolWon to be at least 1.
        /// </summary>
        protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
        {
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }
            List<SlotIconManager> hitSymbols = new List<SlotIconManager>();
            hitSymbols.Clear();
            int column = ((direction != 1) ? (currentSlotMachine.Cols() - 1) : 0);
            int lastColumn = column + (numberOfSymbolWon - 1) * direction;
            do
            {
                int rowFromWinningLine = GetRowFromWinningLine(line, column);
                // Each hit icon must be a Room5402SymbolManager. It is flagged as a winning symbol
                // and starts its idle animation.
                SlotIconManager icon = reels[column][rowFromWinningLine].GetComponent<SlotIconManager>();
                icon.isWinningSymbol = true;
                ((Room5402SymbolManager)(object)icon).AnimateIdleIcon();
                hitSymbols.Add(icon);
                column += direction;
            }
            while (column != lastColumn + direction);
            return hitSymbols;
        }

        /// <summary>
        /// Does nothing during a big win; isDisplayingAll is not read. The z offset adds to the
        /// current position, so two calls without StopAllAdditionalIconAnimation in between leave
        /// the icon at -1.2.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            foreach (SlotIconManager icon in iconList)
            {
                icon.transform.localPosition += new Vector3(0f, 0f, -0.6f);
                Transform winFrame = icon.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(value: true);
                }
            }
        }

        private void PlayDimSymbol()
        {
            // FindObjectsOfType returns only active SlotIconManager objects in the scene, and each
            // must be a Room5402SymbolManager or the cast throws.
            SlotIconManager[] icons = UnityEngine.Object.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager slotIconManager in icons)
            {
                ((Room5402SymbolManager)(object)slotIconManager).AnimateDimIcon();
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] icons = UnityEngine.Object.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager slotIconManager in icons)
            {
                // Positions are restored from OriginalPosition rather than by undoing the -0.6
                // step, so stacked offsets are cleared too.
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;
                Transform winFrame = slotIconManager.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(value: false);
                }
            }
        }

        /// <summary>
        /// Hides only the line objects. Unlike DisableAllLines, it neither calls OnCleanUp nor
        /// restores sprite alpha.
        /// </summary>
        public override void ClearLine()
        {
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            GameObject[] localeObjects = englishObject;
            foreach (GameObject englishObj in localeObjects)
            {
                englishObj.SetActive(data.localeCode == LocaleCode.EN);
            }
            localeObjects = chineseObject;
            foreach (GameObject chineseObj in localeObjects)
            {
                chineseObj.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
