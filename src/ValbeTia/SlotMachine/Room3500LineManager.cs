/*
 * Drives the win-line display for this room. DisplayAllWinLine dims every line number to half
 * alpha, brightens those of the winning lines, and lifts their symbols forward in z.
 * LineSlotAnimation is a coroutine that walks through the winning lines one at a time: it resets
 * the previous line, waits 0.5 s, highlights the line's symbols and payout, holds for 2.1 s, and
 * then moves on. It plays a symbol sound only on the first pass and repeats until playOnceOnly
 * ends it. Five-of-a-kind wins show a banner for 1.5 s. ChangeLanguage toggles the EN and CN
 * objects.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System;
using System.Linq;
using System.Text;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;
using Vector3 = UnityEngine.Vector3;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Sound;

namespace ValbeTia.SlotMachine
{
    public class Room3500LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Walks reelsSymbols and reelsLine with the same index, so both arrays are expected to be
        /// the same length. It restores full alpha, undoing the 0.5 dim from DisplayAllWinLine, and
        /// hides every line.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1.0f);
                }
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Returns every pay-line marker to its idle look: idle objects on, win objects off.
        /// </summary>
        void ResetLineNumber()
        {
            foreach(var line in payLineIdleObject)
            {
                line.SetActive(true);
            }

            foreach (var line in payLineWinObject)
            {
                line.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);
            
            // The five-of-a-kind banner starts hidden at local z 60 and is shown only by
            // FiveOfKindAnimation.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when the spin has no of-a-kind win or while the big-win display is
            // running.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    // Dims every line number to half alpha so the winning ones, restored below,
                    // stand out.
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }
            foreach (var winningLineObj in winningLineList)
            {
                slotIconList.Clear();
                int lineIndex = winningLineObj.Line;
                SetAllWinLineStatus(lineIndex);
                // Winning line numbers are brought back to full alpha and their lines shown only
                // when UseNumberGlow is set.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[lineIndex] != null)
                {
                    Color color = reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color;
                    reelsSymbols[lineIndex].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1.0f);

                    reelsLine[lineIndex].SetActive(true);
                }
                slotIconList = GetHitSymbolsToAnimate(lineIndex, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                // The true flag tells the icon animation that all lines are being shown at once.
                AdditionalIconAnimation(slotIconList, lineIndex, true);
            }

        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);

            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // Checks the winLines field rather than the list passed in; with none, the coroutine
            // ends at once.
            if (winLines.Count <= 0)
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
                    // A line with null Metadata reuses the value from the previous line in the
                    // loop.
                    if (winningLineObj.Metadata != null)
                        metadata = winningLineObj.Metadata;

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    // Clears the previous line's highlight and icon offsets before the half-second
                    // gap, so each line is shown on a clean board.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    yield return new WaitForSeconds(0.5f);
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);
                    int winIconCode = DetermineWinningIcon(slotIconList);
                    // A negative result from DetermineWinningIcon falls back to icon code 1 for
                    // the paytable event.
                    if (winIconCode < 0)
                    {
                        winIconCode = 1;
                    }
                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    //play SFX
                    if (isFirstIteration)
                    {
                        // An icon from 201 to 299 gives index Icon - 201, e.g. 203 gives 2, and
                        // stops the search. Icon 1 gives 4 but the search goes on, so a later 2xx
                        // icon still wins.
                        int symbolIndex = -1; // determine the winning symbol and save it into index (0 to 4)
                        for (int ii = 0; ii < slotIconList.Count; ii++)
                        {
                            if (slotIconList[ii].Icon > 200 && (slotIconList[ii].Icon) < 300)
                            {
                                symbolIndex = slotIconList[ii].Icon - 201; break;
                            }
                            else
                            {
                                if (slotIconList[ii].Icon == 1)
                                {
                                    symbolIndex = 4;// Wild
                                }
                            }
                        }
                        if (symbolIndex != -1)
                        {
                            var audioManager = GameAudioManager.GetInstance<Room3500AudioManager>();
                            audioManager.PlaySymbolSfx(symbolIndex);
                        }
                    }

                    // Each line stays highlighted for WinlineShowDelay, which is 2.1 s here,
                    // before its icons are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                // Set after each full pass over the lines, so the symbol sound plays only during
                // the first pass.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if(callback != null) callback();

            } while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The banner is triggered only when totalWinOfAKind is exactly 5 and a banner object
            // is assigned; otherwise the wait is 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        /// <summary>
        /// Draws all winning lines at once and returns 0, so no extra wait is added for this step.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0f;
        }
        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// The banner shows for 1.5 s, but the method returns 2 s as the wait it reports.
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

        private bool NoFrameSymbols(int symbol)
        {
            // True for icon codes 201 to 204, 1, 2 and 5; false for every other code.
            bool flag = false;
            switch (symbol)
            {
                case 201:
                case 202:
                case 203:
                case 204:
                case 1:
                case 2:
                case 5:
                    flag = true;
                    break;
                default:
                    flag = false;
                    break;
            }
            return flag;
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // During a big win the icons stay where they are.
            if(currentSlotMachine.spinManager.inBigWin) return;

            foreach (var icon in iconList)
            {
                // Moves each icon 0.6 forward in z; an icon on two winning lines in
                // DisplayAllWinLine ends up 1.2 forward until StopAllAdditionalIconAnimation
                // resets it.
                icon.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder sb = new StringBuilder();
                // Reads at most one entry per column, even if a line lists more positions than
                // there are columns.
                for (int i2 = 0; i2 < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); i2++)
                {
                    var positionValue = position[i][i2];
                    sb.Append(positionValue);
                    // Positions count from the bottom, so they are flipped into reel indices, e.g.
                    // with 3 rows position 0 gives index 2.
                    int value = currentSlotMachine.Rows() - 1 - positionValue;
                    SymbolManager sm = reels[i2][value].GetComponent<SymbolManager>();
                    // Returns on the first icon with code 1 found on any line.
                    if (sm.Icon == 1) return true;
                }
            }
            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, so every SlotIconManager is reset, not only those on the
            // last line shown.
            SlotIconManager[] array = (UnityEngine.Object.FindObjectsOfType(typeof(SlotIconManager)) as SlotIconManager[]);
            foreach (SlotIconManager slotIconManager in array)
            {
                // Restoring OriginalPosition removes every z offset added by
                // AdditionalIconAnimation.
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;
                var winFrame = slotIconManager.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
                slotIconManager.StopAnimateIcon();
            }
        }



        /// <summary>
        /// Hides the lines only; unlike DisableAllLines it does not restore symbol alpha or stop
        /// icon animation.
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
        /// Each EN object is active only under the EN locale and each CN object only under CN, so
        /// any other locale hides both groups.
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
