/*
 * Controls how winning paylines are shown in this room. It dims and restores the line-number
 * sprites, shifts winning icons along z, cycles through the lines with symbol sounds, and shows a
 * timed five-of-a-kind object. LineSlotAnimation is the main loop. For each line it first calls
 * DisableAllLines and StopAllAdditionalIconAnimation to undo the previous line. It then waits,
 * shifts the new icons, shows the line and its payout, and holds for WinlineShowDelay.
 * DisplayAllWinLine is the all-at-once variant, reached through ShowAllWinLines. It also registers
 * with LanguageManager so it can swap the English and Chinese objects.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5100LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        #region UTILITIES

        /// <summary>
        /// Undoes the dimming done by DisplayAllWinLine by setting every line-number sprite back to
        /// full alpha. It also hides each line object. OnCleanUp runs first.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (var i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    var color               = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color
                        = new Color(color.r, color.g, color.b, 1);
                }
                
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }
        #endregion

        #region WILD & 5 OF A KIND MODIFICATIONS

        /// <summary>
        /// Puts every pay-line marker into its idle look: idle objects shown and win objects
        /// hidden.
        /// </summary>
        void ResetLineNumber()
        {
            foreach (var idle in this.payLineIdleObject)
            {
                idle.SetActive(true);
            }

            foreach (var win in this.payLineWinObject)
            {
                win.SetActive(false);
            }
        }

        protected override void Awake ()
        {
            base.Awake();
            LanguageManager.Register(this);
            // The five-of-a-kind object starts hidden. FiveOfKindAnimation shows it later and
            // StopFiveAnimation hides it again.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60f);
            ResetLineNumber ();
        }

        #endregion

        #region OVERRIDE METHODS

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when totalWinOfAKind is 0 or while a big win is playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0  || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
			// Dims every line-number sprite to half alpha. The winning lines' sprites are set back
			// to 1 below, so they stand out.
			for (var i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    var color               = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color
                        = new Color(color.r, color.g, color.b, 0.5f);
                }
            }
            foreach (var winningLine in winningLineList)
            {
                slotIconList.Clear();

                var line                    = winningLine.Line;
                SetAllWinLineStatus(line);
                // The winning line's number returns to full alpha and its line object is shown
                // only when UseNumberGlow is set.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                   
                    var color               = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color
                        = new Color(color.r, color.g, color.b, 1);
                    reelsLine[line].SetActive(true);
                }
                // Passes isDisplayingAll as true. The override below ignores that flag and just
                // shifts the icons.
                slotIconList                = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation (int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log ("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // The payout text is drawn after the base line animation for the same winning line.
            this.payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // This check reads the winLines field, while the loop below walks winningLineList.
            if (winLines.Count == 0)
            {
                yield break;
            }

            string metadata         = string.Empty;
            bool   isFirstIteration = true;
            // When playOnceOnly is false, this do-while never ends on its own and keeps cycling
            // the lines. The callback runs after every full pass.
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    var line            = winningLineObj.Line;
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // Metadata carries over: a line whose Metadata is null reuses the last
                    // non-null value seen, including values from earlier passes.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata        = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    // The gap before each line is 0.5 s normally and 0.01 s when entering free
                    // spin mode.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    slotIconList    = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line: line);
                    var winIconCode = DetermineWinningIcon(slotIconList);
                    // Falls back to icon code 1 when no winning icon is found, so PaytableEvent
                    // never receives -1.
                    if (winIconCode == -1)
                    {
                        winIconCode = 1;
                    }
                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    // The symbol sound plays only on the first pass through the lines, never on
                    // repeats.
                    if (isFirstIteration)
                    {
                        int symbolClipIndex = -1;
                        foreach (SlotIconManager slotIcon in slotIconList)
                        {
                            // Codes 201 to 299 map straight to clip index Icon − 201 (203 gives 2)
                            // and end the search. Codes 1 and 61 give 5, 5 gives 6 and 25 gives 7,
                            // but these do not break, so a later icon on the line can overwrite
                            // them.
                            if (slotIcon.Icon > 200 && slotIcon.Icon < 300)
                            {
                                symbolClipIndex            = slotIcon.Icon - 201;
                                break;
                            }
                            else if (slotIcon.Icon == 1 || slotIcon.Icon == 61)
                            {
                                symbolClipIndex            = 5;
                            }
                            else if (slotIcon.Icon == 5)
                            {
                                symbolClipIndex            = 6;
                            }
                            else if (slotIcon.Icon == 25)
                            {
                                symbolClipIndex            = 7;
                            }
                        }
                        if (symbolClipIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room5100AudioManager>().PlaySymbolSfx(symbolClipIndex);
                        }
                    }
                    // Each line stays on screen for WinlineShowDelay (2 s) before its icons are
                    // stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if (callback != null)
                {
                    callback();
                }

            } while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The object is shown only when totalWinOfAKind is exactly 6. This returns
            // FiveOfKindAnimation's duration, and 0 otherwise.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 6 && fiveOfKind != null)
                return FiveOfKindAnimation();
            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // The object is shown at unit scale and hidden by StopFiveAnimation after 1.5 s, while
            // 2 s is returned to the caller.
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2e+0f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // Icons stay where they are during a big win.
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            foreach (SlotIconManager slotIconManager in iconList)
            {
                // Moves each icon 0.6 units along negative z. Repeated calls add up, and
                // StopAllAdditionalIconAnimation restores OriginalPosition rather than subtracting
                // the offset.
                slotIconManager.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Walks each line's row indices over the first min(length, Cols) reels and returns true at
        /// the first referenced symbol whose Icon is 1. Row r is read as reels[j][Rows − 1 − r], so
        /// with 4 rows, row 0 reads element 3.
        /// </summary>
        bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                var line = new StringBuilder();
                for (int j = 0; j < Mathf.Min (position [i].Length, currentSlotMachine.Cols ()); j++)
                {
                    int symbolPosition = position [i] [j];
                    line.Append (symbolPosition);
                    var reverseSymbolPosition = currentSlotMachine.Rows() - 1 - symbolPosition;
                    if (reels [j] [reverseSymbolPosition].GetComponent<SymbolManager> ().Icon == 1)
                        return true;
                }
            }

            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, not only this machine. Each icon's position is reset and
            // any child named WinFrame is hidden.
            SlotIconManager[] allSlotIconSpawned = GameObject.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager slotIconManager in allSlotIconSpawned)
            {
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;
                
                var winAnimation = slotIconManager.transform.Find("WinFrame");
                if (winAnimation != null)
                {
                    winAnimation.gameObject.SetActive(false);
                }
            }
        }

        public override void ClearLine()
        {
            // Only hides the line objects. Unlike DisableAllLines, it leaves sprite alpha as it
            // is.
            for (var i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        #endregion

        public void ChangeLanguage(LanguageData data)
        {
            // Each set is shown only for its own locale, so any other locale hides both sets.
            foreach (var t in englishObject)
            {
                t.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var t in chineseObject)
            {
                t.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }

}
