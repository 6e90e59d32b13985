/*
 * Controls how win lines and their numbered markers are shown for this room, on top of
 * LineManagerV3. It also switches its English and Chinese objects through the language manager it
 * registers with in Awake. The reelsSymbols sprites are dimmed to half alpha while lines are
 * displayed; DisableAllLines restores full alpha and swaps the pay line markers from their win
 * objects back to their idle objects. AdditionalIconAnimation pushes winning icons along z, frames
 * them and picks a symbol sound, and StopAllAdditionalIconAnimation undoes this for every icon in
 * the scene. A five-of-a-kind win shows a banner for 1.5 seconds and reports a 2 second timer.
 */
using System.Collections;
using System.Collections.Generic;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class Room2900LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Objects active only when the locale is EN. The chineseObject entries are active only for
        /// CN, and any other locale hides both sets.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// Idle and win variants of the pay line markers. ResetLineNumber shows the idle set and
        /// hides the win set, and ShowCurrentWinLine does the reverse.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;

        /// <summary>
        /// Each text receives the one-based number of the line being shown.
        /// </summary>
        public tk2dTextMesh[] payLineNumberText;

        protected override void DisableAllLines()
        {
            // Clears the base state and returns the markers to idle. Then it sets every
            // reelsSymbols sprite back to alpha 1 while keeping its colour, which undoes the 0.5
            // dimming applied when lines are shown.
            OnCleanUp();
            ResetLineNumber();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && (reelsSymbols[i] != null))
                {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1.0f);
                }
            }
        }

        void ResetLineNumber()
        {
            foreach (GameObject go in payLineIdleObject)
            {
                go.SetActive(true);
            }

            foreach (GameObject go in payLineWinObject)
            {
                go.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);

            // The banner starts hidden at z 60, so FiveOfKindAnimation only has to activate it and
            // set its scale.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);

            ResetLineNumber();
        }

        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            // Every sprite except index i is dimmed to half alpha; sprite i keeps whatever alpha
            // it already had.
            for (int t = 0; t < reelsSymbols.Length; t++)
            {
                if (reelsSymbols.Length > 0 && (reelsSymbols[t] != null))
                {
                    if (t != i)
                    {
                        Color c = reelsSymbols[t].GetComponent<tk2dSprite>().color;
                        reelsSymbols[t].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                    }
                }

                // When reel lines exist, the markers switch to their win state and show i + 1, so
                // line index 0 is labelled 1.
                if (reelsLine != null && reelsLine.Length > 0)
                {
                    foreach (GameObject go in payLineIdleObject)
                    {
                        go.SetActive(false);
                    }

                    foreach (GameObject go in payLineWinObject)
                    {
                        go.SetActive(true);
                    }

                    foreach (tk2dTextMesh text in payLineNumberText)
                    {
                        text.text = (i + 1).ToString();
                    }
                }
            }
        }

        /// <summary>
        /// Display all the win line.
        /// </summary>
        /// <param name="winningLineList">Winning line list.</param>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is drawn when no of-a-kind win was recorded or while a big win is playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 ||
                currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> tempList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            // All sprites are dimmed first. When UseNumberGlow is set, each winning line is re-lit
            // below, so only the winning lines return to full alpha.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && (reelsSymbols[i] != null))
                {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                tempList.Clear();

                int line = winningLine.Line;

                SetAllWinLineStatus(line);

                if (UseNumberGlow == true)
                {
                    // winningLine.Line is used directly as an index into reelsSymbols, so it must
                    // fall within that array.
                    if (reelsSymbols.Length > 0 && (reelsSymbols[line] != null))
                    {
                        Color c = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                        reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1.0f);
                    }
                }

                // The icons hit on this line are framed and given a sound with isDisplayingAll
                // true. This runs once per winning line, so several lines can each trigger a
                // sound.
                tempList = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);

                AdditionalIconAnimation(tempList, line, true);
            }
        }

        /// <summary>
        /// Additionals the line animation.
        /// </summary>
        /// <param name="lineReference">Line reference.</param>
        /// <param name="winningLine">Winning line.</param>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);

            // Runs after the base animation, and the payout text for this line is placed using the
            // same lineReference.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Checks the five of a kind.
        /// </summary>
        /// <returns>Timer.</returns>
        /// <param name="winningSymbolList">Winning symbol list.</param>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns the wait time from FiveOfKindAnimation only when totalWinOfAKind is exactly
            // 5 and a banner is assigned; otherwise it returns 0, meaning no wait.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 &&
                fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        /// <summary>
        /// Shows the all win lines.
        /// </summary>
        /// <param name="winningLineList">Winning line list.</param>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            // Returns 0 so the caller has no wait for this display.
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        /// <summary>
        /// Winlines the show delay.
        /// </summary>
        /// <returns>The show delay.</returns>
        protected override float WinlineShowDelay()
        {
            // A fixed 3.2 second value returned to the base class in place of its own delay.
            return 3.2f;
        }

        /// <summary>
        /// Fives the of kind animation.
        /// </summary>
        /// <returns>The of kind animation.</returns>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            // The banner hides after 1.5 seconds but 2 is returned, so a caller waiting on the
            // result waits another half second after the banner disappears.
            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Returns true for IW1 to IW4 and for W1, W2 and W5, and false for any other symbol code.
        /// </summary>
        bool NoFrameSymbols(int symbol)
        {
            bool result = false;

            switch (symbol)
            {
                case (int)VirtualSymbol.IW1:
                case (int)VirtualSymbol.IW2:
                case (int)VirtualSymbol.IW3:
                case (int)VirtualSymbol.IW4:
                case (int)SlotSymbol.W1:
                case (int)SlotSymbol.W2:
                case (int)SlotSymbol.W5:
                    result = true;
                    break;

                default:
                    result = false;
                    break;
            }

            return result;
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // No framing or sound is applied during a big win.
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (SlotIconManager icon in iconList)
            {
                // Each icon moves by -1 on z from its OriginalPosition and shows its WinFrame
                // child if it has one; StopAllAdditionalIconAnimation restores both.
                float offset = -1.0f;
                icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * offset;
                var tmpTransform = icon.transform.Find("WinFrame");
                if (tmpTransform != null)
                {
                    tmpTransform.gameObject.SetActive(true);
                }
            }

            // hitCount picks the symbol sound. An icon code above 200, seen while hitCount is
            // still -1, sets it from the first icon's code minus 201 and ends the loop, so 203
            // gives 2. Otherwise PW1 sets 4, W1 lowers any value above 5 to 5, and any other icon
            // sets 6 while hitCount is -1. For example, an ordinary icon followed by W1 gives 6
            // and then 5. An empty list leaves -1, and no sound plays.
            int hitCount = -1;
            for (int i = 0; i < iconList.Count; i++)
            {
                if (hitCount == -1 && iconList[i].Icon > 200)
                {
                    hitCount = iconList[0].Icon - 201;
                    break;
                }
                else if (iconList[i].Icon == (int)VirtualSymbol.PW1)
                {
                    hitCount = 4;
                }
                else if (iconList[i].Icon == (int)SlotSymbol.W1 && hitCount > 5)
                {
                    hitCount = 5;
                }
                else if (hitCount == -1)
                {
                    hitCount = 6;
                }
            }

            if (hitCount != -1)
            {
                GameAudioManager.GetInstance<Room2900AudioManager>().PlaySymbolSfx(hitCount);
            }
        }

        /// <summary>
        /// Stops all additional icon animation.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene instead of a tracked list, so every SlotIconManager is put
            // back at OriginalPosition with its WinFrame hidden, including icons
            // AdditionalIconAnimation never moved.
            foreach (SlotIconManager icon in FindObjectsOfType<SlotIconManager>())
            {
                icon.transform.localPosition = icon.OriginalPosition;
                var tmpTransform = icon.transform.Find("WinFrame");
                if (tmpTransform != null)
                {
                    tmpTransform.gameObject.SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            foreach (GameObject go in englishObject)
            {
                go.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (GameObject go in chineseObject)
            {
                go.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
