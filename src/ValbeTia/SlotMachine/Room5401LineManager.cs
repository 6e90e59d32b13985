/*
 * Displays winning lines on this room's reels in two modes. DisplayAllWinLine drops every line
 * symbol to half alpha and raises the winning ones back to full. The LineSlotAnimation coroutine
 * steps through the lines one at a time: it resets icons, animates the hit symbols, shows the
 * payout and waits between lines. Icons with code 801301 are skipped by both stop methods, and
 * PlayCurrentSymbolAnimation redirects them to row 1 of their reel. reelsSymbols and reelsLine are
 * both indexed by line number.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5401LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage toggles these two sets so that only the set for the current locale is
        /// active.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber, called from Awake, shows every idle object and hides every win object.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        protected override void DisableAllLines()
        {
            // Alpha goes back to 1 here, undoing the 0.5 set by DisplayAllWinLine. reelsLine is
            // read with the same index, so it must be at least as long as reelsSymbols.
            OnCleanUp();

            for (int ixx = 0; ixx < reelsSymbols.Length; ixx++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[ixx] != null)
                {
                    var color = reelsSymbols[ixx].GetComponent<tk2dSprite>().color;
                    reelsSymbols[ixx].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);
                }

                if (reelsLine[ixx] != null)
                {
                    reelsLine[ixx].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (GameObject obj in payLineIdleObject)
            {
                obj.SetActive(true);
            }

            foreach (GameObject obj in payLineWinObject)
            {
                obj.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);

            // The five-of-a-kind banner starts hidden; FiveOfKindAnimation shows it.
            fiveOfKind.SetActive(false);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when no of-a-kind win is recorded or while a big win is in
            // progress.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) return;

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            int line;

            // The spin manager must be a Room5401SpinManager. With the as cast, any other type
            // gives null and the call that follows throws.
            Debug.Log("Total Win line count: " + winLines.Count);

            (currentSlotMachine.spinManager as Room5401SpinManager).ResetExpandleWild();

            for (int jxx = 0; jxx < reelsSymbols.Length; jxx++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[jxx] != null)
                {
                    var color = reelsSymbols[jxx].GetComponent<tk2dSprite>().color;
                    reelsSymbols[jxx].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (WinningLine winningLine in winningLineList)
            {
                slotIconList.Clear();
                line = winningLine.Line;
                SetAllWinLineStatus(line);
                // Full alpha and the line object are applied only when UseNumberGlow is set, while
                // the hit symbols are animated either way.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    var color = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1);

                    reelsLine[line].SetActive(true);
                }

                slotIconList = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                // The true flag marks show-all mode. The override still shifts the icons in z and
                // returns early during a big win.
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);

            // After the base animation, the payout for this line is displayed using the positions
            // in lineReference.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The emptiness check reads winLines, not winningLineList, so the coroutine ends at
            // once only when winLines is empty.
            if (winLines.Count == 0)
            {
                yield break;
            }

            string metadata = string.Empty;

            // The loop repeats forever unless playOnceOnly is true. The callback runs after every
            // full pass, and the symbol sound plays only on the first pass.
            bool isFirstIteration = true;
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    // A line whose Metadata is null reuses the last non-null metadata seen earlier
                    // in this coroutine.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Reset all animation of icons
                    DisableAllLines();
                    // Icons are reset before every line, so the z offset added by
                    // AdditionalIconAnimation does not pile up from one line to the next.
                    StopAllAdditionalIconAnimation();

                    // The pause before each line is 0.5 seconds normally and 0.01 seconds in free
                    // spin mode.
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

                    // Determine the results of the winning icon to be
                    // passed on an instance of the class that handles the payouts
                    int winIconCode = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // Only plays at the first spin
                    if (isFirstIteration)
                    {
                        // Icon 1 sets index 4 but scanning continues, while an icon from 201 to
                        // 299 sets Icon - 201 and stops. A line holding icons 1 then 203 plays
                        // sound 2. A line with neither plays nothing.
                        int symIndex = -1;
                        foreach (SlotIconManager iconManager in slotIconList)
                        {
                            // Found a wild
                            if (iconManager.Icon == 1)
                            {
                                symIndex = 4;
                            }
                            // Found a jackpot
                            else if (iconManager.Icon > 200 && iconManager.Icon < 300)
                            {
                                symIndex = iconManager.Icon - 201;
                                break;
                            }
                        }

                        if (symIndex != -1)
                        {
                            GameAudioManager.GetInstance<Room5401AudioManager>().PlaySymbolSfx(symIndex);
                        }
                    }

                    // custom line show delay dpending on mid icons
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

        protected override void StopIconOnTheLine(List<SlotIconManager> slotSymbolsList)
        {
            foreach (SlotIconManager iconManager in slotSymbolsList)
            {
                // If the extending wild icon
                if (iconManager.Icon == 801301)
                {
                    // Leave it for now and it will still play for the whole sessions
                }
                // Stop others
                else
                {
                    iconManager.StopAnimateIcon();
                }
            }

            Debug.Log("Successfully stop " + slotSymbolsList.Count + " icons animation");
        }

        protected override void PlayCurrentSymbolAnimation(SlotIconManager tempIcon)
        {
            // For icon 801301 the code animates the icon at row index 1 of the same reel instead
            // of the one passed in. It plays that icon's code plus "-Animate" and sets its z to
            // -0.6.
            if (tempIcon.Icon == 801301)
            {
                int reelNumber = tempIcon.GetComponentInParent<ReelManagerV3>().reelNumber;
                // Reason of being 1 its indicates the 2nd Row of the reel
                // Cannot use rows, we're using widescreen and in the line index
                // it supports the widescreen reference
                SlotIconManager iconMananger = reels[reelNumber][1].GetComponent<SlotIconManager>();
                iconMananger.isWinningSymbol = true;

                iconMananger.GetSpriteAnimator().Play(iconMananger.Icon.ToString() + "-Animate");
                iconMananger.transform.localPosition = new Vector3(iconMananger.transform.localPosition.x, iconMananger.transform.localPosition.y, -0.6f);
            }
            else
            {
                tempIcon.isWinningSymbol = true;
                tempIcon.AnimateIcon();
            }
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The value returned is a wait time. It comes from FiveOfKindAnimation only when
            // totalWinOfAKind is exactly 5 and the banner exists, and is 0 otherwise.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5
                && fiveOfKind != null
            )
            {
                return FiveOfKindAnimation();
            }

            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);

            // Returns 0 as the wait time, whether or not any line was displayed.
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // With this custom option set, no banner is shown and only the configured wait time is
            // returned.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }

            fiveOfKind.SetActive(true);

            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            // The banner hides after 1.5 seconds, while the returned duration is 2 seconds.
            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // prevent playing icon animation back to back
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            // Each call adds -0.6 to z rather than setting it. StopAllAdditionalIconAnimation
            // restores OriginalPosition, which keeps the offset from building up.
            foreach (SlotIconManager iconManager in iconList)
            {
                // Place these symbols
                iconManager.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int j = 0; j < position.Length; j++)
            {
                System.Text.StringBuilder combinationNumber = new System.Text.StringBuilder();

                // Reads columns up to the shorter of the pattern length and the column count, with
                // rows flipped. With 3 rows, position 0 reads reels[i][2]. The first icon with
                // code 1 returns true.
                for (int i = 0; i < Mathf.Min(position[j].Length, currentSlotMachine.Cols()); i++)
                {
                    int positionNumber = position[j][i];
                    combinationNumber.Append(positionNumber);
                    int reversedPosition = currentSlotMachine.Rows() - 1 - positionNumber;
                    if (reels[i][reversedPosition].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches every SlotIconManager in the scene, not only this line's icons. For each
            // one it resets the position and hides any WinFrame child.
            SlotIconManager[] tempSlotIconManagers = GameObject.FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager iconManager in tempSlotIconManagers)
            {
                // Reset position
                iconManager.transform.localPosition = iconManager.OriginalPosition;

                // Reset win frame since icon win frame still exist if we restored it
                Transform winFrame = iconManager.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

                // If this is not an extending wild icon
                // We explicitly put it because we dont need to StopAnimateIcon
                // beacase we still need it to play whole spin
                if (iconManager.Icon != 801301)
                {
                    iconManager.StopAnimateIcon();
                }
            }
        }

        // This is scripted since we dont want to turn off the LineOneFlood Game Object in
        // the green tiles so we just gonna make a script to only turn off the linesReel gameobjects
        public override void ClearLine()
        {
            // Unlike DisableAllLines, only the line objects are hidden, and symbol alpha is left
            // unchanged.
            for (int ixx = 0; ixx < reelsSymbols.Length; ixx++)
            {
                if (reelsLine[ixx] != null)
                {
                    reelsLine[ixx].SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            // A locale other than EN or CN hides both sets.
            foreach (GameObject obj in englishObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (GameObject obj in chineseObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
