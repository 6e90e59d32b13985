/*
 * Shows winning paylines for one slot room: it dims line markers, highlights winning lines, lifts
 * the hit symbols, shows payouts and plays a symbol sound on the first pass. LineSlotAnimation is
 * the main coroutine; for each winning line it clears the previous one through DisableAllLines and
 * StopAllAdditionalIconAnimation, waits, highlights the next and holds it for WinlineShowDelay.
 * DisplayAllWinLine shows every line at once, and CheckFiveOfAKind briefly shows the
 * five-of-a-kind object. Awake registers with LanguageManager, and ChangeLanguage toggles the
 * English and Chinese objects.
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
    public class Room4100LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Shown only for the EN locale and only for the CN locale respectively; any other locale
        /// hides both sets.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;

        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Restores full alpha on every marker in reelsSymbols and hides the reelsLine entry with
        /// the same index, so reelsLine must be at least as long as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int x = 0; x < reelsSymbols.Length; x++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[x] != null)
                {
                    Color displayColor = reelsSymbols[x].GetComponent<tk2dSprite>().color;
                    reelsSymbols[x].GetComponent<tk2dSprite>().color = new Color(displayColor.r, displayColor.g, displayColor.b, 1.0f);
                }

                if (reelsLine[x] != null)
                    reelsLine[x].SetActive(false);
            }
        }

        void ResetLineNumber()
        {
            foreach (var item in payLineIdleObject)
            {
                item.SetActive(true);
            }

            foreach (var item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);

            // fiveOfKind must be assigned here, as it is used without a null check.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when no of-a-kind win was counted or a big win is playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 ||
                  currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            List<SlotIconManager> iconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            // Every marker is first dimmed to half alpha so only winning lines, restored to full
            // alpha below when UseNumberGlow is on, stand out.
            for (int x = 0; x < reelsSymbols.Length; x++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[x] != null)
                {
                    Color displayColor = reelsSymbols[x].GetComponent<tk2dSprite>().color;
                    reelsSymbols[x].GetComponent<tk2dSprite>().color = new Color(displayColor.r, displayColor.g, displayColor.b, 0.5f);
                }
            }

            foreach (WinningLine winningLineObj in winningLineList)
            {
                iconList.Clear();

                int line = winningLineObj.Line;
                SetAllWinLineStatus(line);

                // reelsSymbols and reelsLine are indexed by the line number here.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color displayColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(displayColor.r, displayColor.g, displayColor.b, 1.0f);

                    reelsLine[line].SetActive(true);
                }

                iconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

                // Icons on several winning lines are moved once per line; e.g. an icon on two
                // lines ends shifted by -1.2 on local z.
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Repeats the whole pass over the lines until the coroutine is stopped, unless
        /// playOnceOnly limits it to one pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            if (winLines.Count == 0)
            {
                yield break;
            }
            string metadata = string.Empty;
            bool isFirstIteration = true;

            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // metadata keeps the last non-null value, so a line without metadata reuses
                    // the one from an earlier line.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    // Pause is 0.5 s in normal play and 0.01 s once free-spin mode is entered;
                    // with the 2.1 s hold from WinlineShowDelay, three lines take 7.8 s per pass
                    // in normal play.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);

                    int winIconCode = DetermineWinningIcon(slotIconList); //obtain winning icon        

                    // If no winning icon is found, icon code 1 is reported to PaytableEvent.
                    if (winIconCode == -1)
                    {
                        winIconCode = 1;
                    }

                    ShowCurrentWinLine(line);

                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // Sound plays only on the first pass. Codes 201 to 299 map to the code minus
                    // 201 and end the scan, e.g. 203 gives 2; code 401 maps to 2 and code 1 to 3,
                    // with a later match overriding an earlier one. No match plays nothing.
                    if (isFirstIteration && slotIconList.Count > 0)
                    {
                        int wildSymbol = -1;
                        foreach (var slotIcon in slotIconList)
                        {
                            if (slotIcon.Icon > 200 && slotIcon.Icon < 300)
                            {
                                wildSymbol = slotIcon.Icon - 200 - 1;
                                break;
                            }
                            else if (slotIcon.Icon == 401)
                            {
                                wildSymbol = 2;
                            }
                            else if (slotIcon.Icon == 1)
                            {
                                wildSymbol = 3;
                            }
                        }
                        if (wildSymbol != -1)
                        {
                            Room4100AudioManager.GetInstance<Room4100AudioManager>().PlaySymbolSfx(wildSymbol);
                        }
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                // Set after each full pass; callback also runs once per pass, so in repeating mode
                // it fires every cycle.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }
            }
            while (!playOnceOnly);
        }


        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns the animation time, 2 s, or 0 when the of-a-kind count is not 5 or
            // fiveOfKind is missing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            // Returns 0 as its duration after showing all lines at once.
            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// Hides the object after 1.5 s but reports 2 s, so it is already hidden for the last half
        /// second of the reported time.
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
        /// Icons are moved -0.6 on local z rather than animated; StopAllAdditionalIconAnimation
        /// undoes this by restoring each icon's OriginalPosition. Nothing moves during a big win.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            foreach (var slot in iconList)
            {
                slot.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Checks each line pattern column by column, up to the machine's column count, for icon
        /// code 1.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int x = 0; x < position.Length; x++)
            {
                StringBuilder lineBuild = new StringBuilder();

                for (int y = 0; y < Mathf.Min(position[x].Length, currentSlotMachine.Cols()); y++)
                {
                    int lineIndex = position[x][y];
                    lineBuild.Append(lineIndex);
                    // Pattern values count rows opposite to reel indices: with 3 rows, pattern
                    // value 0 reads reel index 2.
                    int reelIndex = currentSlotMachine.Rows() - 1 - lineIndex;
                    if (reels[y][reelIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, not just this line's icons, so every active
            // SlotIconManager is reset to its original position, has any child "WinFrame" hidden
            // and stops animating.
            SlotIconManager[] iconList = FindObjectsOfType<SlotIconManager>();
            foreach (var slot in iconList)
            {
                slot.transform.localPosition = slot.OriginalPosition;

                Transform tr = slot.transform.Find("WinFrame");
                if (tr != null)
                {
                    tr.gameObject.SetActive(false);
                }

                slot.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Only hides the line graphics; unlike DisableAllLines it leaves marker alpha untouched.
        /// </summary>
        public override void ClearLine()
        {
            for (int x = 0; x < reelsSymbols.Length; x++)
            {
                if (reelsLine[x] != null)
                    reelsLine[x].SetActive(false);
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            // EN shows englishObject, CN shows chineseObject, and any other locale hides both.
            foreach (var item in englishObject)
            {
                item.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var item in chineseObject)
            {
                item.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }

}
