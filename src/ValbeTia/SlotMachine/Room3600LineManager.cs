/*
 * Drives the win-line display for this slot room. It dims and re-lights per-line number sprites
 * and line objects, moves hit icons along z, and steps through winning lines one at a time with
 * payout text and a symbol sound. It also shows a five-of-a-kind banner and returns a time that
 * callers can wait on. DisplayAllWinLine shows every winning line at once. The LineSlotAnimation
 * coroutine shows them in turn and resets state through DisableAllLines and
 * StopAllAdditionalIconAnimation before each line. ChangeLanguage switches between English and
 * Chinese objects when the language changes.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using ValbeTia.Utils;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Response;

namespace ValbeTia.SlotMachine
{
    public class Room3600LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Objects shown only for the English locale and objects shown only for the Chinese locale;
        /// ChangeLanguage keeps both sets hidden for any other locale.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;
        /// <summary>
        /// Sets only the wait that FiveOfKindAnimation returns (this value plus 0.5 seconds); the
        /// banner itself hides after a fixed 2 seconds.
        /// </summary>
        public float fiveOfKindStopTime = 2f;

        /// <summary>
        /// Calls OnCleanUp, then sets every per-line number sprite back to full alpha and hides
        /// every line object. reelsSymbols and reelsLine share the index, which is the line number,
        /// so reelsLine needs at least as many entries as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }

            }
        }

        private void ResetLineNumber()
        {
            foreach (var obj in payLineIdleObject)
            {
                obj.SetActive(true);
            }

            foreach (var obj in payLineWinObject)
            {
                obj.SetActive(false);
            }
        }

        /// <summary>
        /// Registers with LanguageManager so that ChangeLanguage runs on language changes, and
        /// starts with the five-of-a-kind banner hidden at z 60 and every line number idle.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);

            ResetLineNumber();
        }

        /// <summary>
        /// Shows all winning lines together. Every number sprite first drops to half alpha. Then,
        /// when UseNumberGlow is set, each winning line's sprite returns to full alpha and its line
        /// object appears. Nothing happens while no of-a-kind total is recorded or while a big win
        /// is showing.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                iconList.Clear();
                int line = winningLine.Line;

                // SetAllWinLineStatus runs for every winning line, whether or not UseNumberGlow is
                // set.
                SetAllWinLineStatus(line);

                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color c = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                iconList = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        /// <summary>
        /// Adds this line's payout text on top of the base line animation, using the same line
        /// reference grid.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Coroutine that shows winning lines one by one. For each line it clears the previous one,
        /// waits 0.5 seconds, lifts the hit icons, shows the line, raises the paytable event and
        /// payout text, then waits WinlineShowDelay (2.1 seconds), so each line takes about 2.6
        /// seconds. With playOnceOnly false the whole list repeats until the coroutine is stopped,
        /// and callback runs after every pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            if (winLines.Count == 0)
                yield break;

            string metadata = string.Empty;

            bool isFirstIteration = true;

            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    // metadata keeps its last non-null value, so a line without metadata reuses
                    // the one from an earlier line, even from an earlier pass.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    yield return new WaitForSeconds(0.5f);
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    // A negative result from DetermineWinningIcon falls back to the JOKER code for
                    // the paytable event.
                    int winIconCode = DetermineWinningIcon(slotIconList);

                    if (winIconCode < 0)
                        winIconCode = (int)REEL_ICONS.JOKER;

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);

                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only during the first pass over the list, once per
                    // winning line.
                    if (isFirstIteration)
                    {
                        // Picks the clip index. The first icon with a code from 201 to 299 gives
                        // its code minus 201 (203 gives 2) and ends the search. A JOKER sets 4,
                        // but the search goes on, so a later 2xx icon replaces it. -1 means no
                        // sound.
                        int index = -1;
                        foreach (var item in slotIconList)
                        {
                            if (item.Icon > 200 && item.Icon < 300)
                            {
                                index = item.Icon - 201;
                                break;
                            }
                            else if (item.Icon == (int)REEL_ICONS.JOKER)
                            {
                                index = 4;
                            }
                        }

                        if (index != -1)
                        {
                            GameAudioManager.GetInstance<Room3600AudioManager>().PlaySymbolSfx(index);
                        }
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);

                }

                // Set once the first full pass over the list has finished.
                hasPlayFeaturedIcon = true;
                
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }

            } while (!playOnceOnly);
        }

        /// <summary>
        /// Returns how long callers should wait for the five-of-a-kind banner. The result is 0 when
        /// the recorded of-a-kind total is not exactly 5 or when no banner is assigned.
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
        /// Shows every line at once and returns 0, so callers get no extra wait from this step.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            UnityEngine.Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);

            return 0f;
        }

        /// <summary>
        /// Seconds each line stays on screen in LineSlotAnimation after its icons and payout
        /// appear.
        /// </summary>
        protected override float WinlineShowDelay()
        { return 2.1f; }

        /// <summary>
        /// Shows the banner at unit scale, schedules it to hide after 2 seconds, and returns
        /// fiveOfKindStopTime + 0.5 (2.5 with the default) as the caller's wait.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(2f));

            return fiveOfKindStopTime + .5f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// True for the SC1 to SC4, JOKER, BONUS and SCATTER codes, and false for every other icon
        /// code.
        /// </summary>
        bool NoFrameSymbols(int symbol)
        {
            bool f;
            switch (symbol)
            {
                case (int)REEL_ICONS.SC1:
                case (int)REEL_ICONS.SC2:
                case (int)REEL_ICONS.SC3:
                case (int)REEL_ICONS.SC4:
                case (int)REEL_ICONS.JOKER:
                case (int)REEL_ICONS.BONUS:
                case (int)REEL_ICONS.SCATTER:
                    f = true;
                    break;

                default:
                    f = false;
                    break;
            }

            return f;
        }

        /// <summary>
        /// Moves each hit icon by -0.6 along z; StopAllAdditionalIconAnimation puts it back at
        /// OriginalPosition. Skipped entirely during a big win.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (SlotIconManager i in iconList)
            {
                i.transform.localPosition += new Vector3(0f, 0f, -0.6f);
            }
        }

        /// <summary>
        /// Returns true as soon as any cell on any given line pattern holds a JOKER. Each pattern
        /// entry is a row counted from the bottom and is flipped into the reel array: with 3 rows,
        /// entry 0 reads reels[j][2]. Entries past the machine's column count are ignored.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder sb = new StringBuilder();

                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int posY = position[i][j];
                    sb.Append(posY);
                    int posX = currentSlotMachine.Rows() - 1 - posY;
                    if (reels[j][posX].GetComponent<SymbolManager>().Icon == (int)REEL_ICONS.JOKER)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Resets every active SlotIconManager in the scene, not only those on this machine's
        /// reels. Each one goes back to OriginalPosition, its child WinFrame is hidden if present,
        /// and its icon animation stops.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            UnityEngine.Object[] sims = UnityEngine.Object.FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager sim in sims)
            {
                sim.transform.localPosition = sim.OriginalPosition;
                Transform winFrame = sim.transform.Find("WinFrame");

                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

                sim.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides only the line objects; unlike DisableAllLines, it leaves the number sprites' alpha
        /// unchanged and does not call OnCleanUp.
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
        /// Each set is active only when its locale matches, so a locale other than EN and CN leaves
        /// both sets hidden.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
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
