/*
 * Presents slot wins for this room: it dims and re-lights numbered reel symbols, lifts the icons
 * of winning lines, cycles through winning lines with per-symbol sounds, plays a five-of-a-kind
 * effect, and swaps English and Chinese objects. LineSlotAnimation walks the given winning lines
 * one at a time, clearing the previous line through DisableAllLines and
 * StopAllAdditionalIconAnimation before lifting, reporting and holding the next line.
 * DisplayAllWinLine instead dims every numbered symbol to half alpha and restores full alpha only
 * for winning lines, which DisableAllLines later undoes. Awake registers with LanguageManager and
 * starts the pay-line markers in their idle state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6300LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Runs OnCleanUp, then puts every reel symbol sprite back to full alpha and hides every
        /// reel line, undoing the dimming done by DisplayAllWinLine. The loop is bounded by
        /// reelsSymbols.Length, so reelsLine needs at least that many entries.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color tmp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tmp.r, tmp.g, tmp.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Leaves each pay-line marker in its idle look: every idle object is shown and every win
        /// object is hidden.
        /// </summary>
        private void ResetLineNumber()
        {

            foreach (GameObject idleObj in payLineIdleObject)
            {
                idleObj.SetActive(true);
            }

            foreach (GameObject winObj in payLineWinObject)
            {
                winObj.SetActive(false);
            }
        }

        /// <summary>
        /// Hides the five-of-a-kind effect and places it at local z 60 until FiveOfKindAnimation
        /// shows it.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);

            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);
            ResetLineNumber();
        }


        // We override this cuz we want to display all lines animation.
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Draws nothing when no of-a-kind count was recorded for the spin or while a big win
            // is being shown.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            // Dims every numbered symbol to alpha 0.5 first, so the loop below can restore only
            // the lines that won.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color tmp = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tmp.r, tmp.g, tmp.b, 0.5f);
                }
            }

            foreach (var winningLineObj in winningLineList)
            {
                slotIconList.Clear();

                int line = winningLineObj.Line;
                SetAllWinLineStatus(line);

                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color tmp = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tmp.r, tmp.g, tmp.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                // Passes true for isDisplayingAll, though the override here lifts the icons either
                // way; an icon that sits on several winning lines is lifted once per line.
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Coroutine that shows each winning line in turn for WinlineShowDelay seconds, repeating
        /// the whole list until stopped unless playOnceOnly is set. The empty check uses the
        /// winLines field, while the loop walks the winningLineList argument.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            if (winLines.Count == 0)
            {
                yield break;
            }

            // Metadata carries over between lines: a line with null metadata reuses the last
            // non-null value seen earlier in this coroutine.
            string metadata = string.Empty;

            // Limits the symbol sound to the first pass over the list; every line in that pass may
            // still play one.
            bool isFirstIteration = true;
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;   
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    // Gets -1 when the list is empty or holds only icons 1 and 61, and then falls
                    // back to 1 so PaytableEvent always receives a code.
                    int winIconCode = DetermineWinningIcon(slotIconList);
                    if (winIconCode == -1)
                    {
                        winIconCode = 1;
                    }

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);


                    if (isFirstIteration)
                    {
                        // Play the semi-unique sound of winning line symbol at first iteration only
                        int symbolSoundIndex = -1;
                        // Icon 203 gives index 2 and stops the scan. Icons 1 and 61 give index 5
                        // but the scan continues, so a later icon from 201 to 299 still takes
                        // over.
                        foreach (var symbol in slotIconList)
                        {
                            // convert from symbol index to array index
                            // 201 - 299 is very special
                            // 1 is wild gameobject
                            if (symbol.Icon > 200 && symbol.Icon < 300)
                            {
                                symbolSoundIndex = symbol.Icon - 201;
                                break;
                            }
                            else if (symbol.Icon == 1 || symbol.Icon == 61)
                            {
                                symbolSoundIndex = 5;
                            }
                        }

                        Debug.LogWarning("symbolSoundIndex: " + symbolSoundIndex);
                        if (symbolSoundIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room6300AudioManager>().PlaySymbolSfx(symbolSoundIndex);
                        }
                    }

                    // Every line stays up for two seconds, the value from WinlineShowDelay.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    // Stop the animation of winning line symbol one by one, then move to other iteration
                    StopIconOnTheLine(slotIconList);
                }

                // Set here.
                hasPlayFeaturedIcon = true;

                // Invoke callback parameter, if given.
                // We invoke it here to invoke it every each 'do-while' cycle.
                isFirstIteration = false;
                // The callback runs after each full pass, and with playOnceOnly false the do-while
                // never exits on its own, so the coroutine must be stopped from outside.
                if (callback != null)
                {
                    callback();
                }
            }
            while (!playOnceOnly);
        }

        /// <summary>
        /// Plays the effect only when the of-a-kind count is exactly 5 and returns its duration in
        /// seconds, or 0 otherwise.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        /// <summary>
        /// Always returns 0 as the wait time, even when DisplayAllWinLine draws something.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n" +
                "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }
        /// <summary>
        /// Hides the effect after 1.5 seconds but reports 2 seconds to the caller, so the caller
        /// waits a little after it is gone.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }
        /// <summary>
        /// Returns the first icon that is neither 1 nor 61, or -1 when every icon is one of those
        /// or the list is empty.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager iconEntry in slotIcons)
            {
                if (iconEntry.Icon != 1 && iconEntry.Icon != 61)
                {
                    return iconEntry.Icon;
                }
            }
            return -1;
        }

        //override to get winning symbols with only a wild
        protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager iconEntry in slotIcons)
            {
                if (iconEntry.Icon == 1 || iconEntry.Icon == 61)
                {
                    return iconEntry.Icon;
                }
            }
            return -1;
        }

        /// <summary>
        /// Moves each icon by -0.6 on z. The offset is added, not set, so repeated calls add up
        /// until StopAllAdditionalIconAnimation resets the icon to OriginalPosition. Nothing moves
        /// during a big win.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (var entry in iconList)
            {
                entry.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Scans the given positions for icon 1 only, not 61. The inner index also picks the reel,
        /// and the row is flipped: with 3 rows, position 0 reads reels[row][2].
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int col = 0; col < position.Length; col++)
            {
                System.Text.StringBuilder strBuilder = new System.Text.StringBuilder();
                for (int row = 0; row < Mathf.Min(position[col].Length, currentSlotMachine.Cols()); row++)
                {
                    int indexPos = position[col][row];
                    strBuilder.Append(indexPos);

                    int devicem12SymbolIndex = currentSlotMachine.Rows() - 1 - indexPos;
                    if (reels[row][devicem12SymbolIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        // display wild anim
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the scene for every SlotIconManager on each call rather than only the icons it
        /// lifted, resets each one's position, hides its WinFrame child if it has one, and stops
        /// its animation.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] allIconManager = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager slotIcon in allIconManager)
            {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;

                Transform winFrame = slotIcon.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

                slotIcon.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides the reel lines only; it leaves symbol alpha and lifted icons unchanged.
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

        /// <summary>
        /// Any locale other than EN or CN hides both sets of objects.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var go in englishObject)
            {
                go.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (var go in chineseObject)
            {
                go.SetActive(data.localeCode == LocaleCode.CN);
            }
        }

    }
}
