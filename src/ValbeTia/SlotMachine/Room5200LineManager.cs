/*
 * Handles win-line display for this slot room. LineSlotAnimation is a coroutine that cycles
 * through winning lines one at a time: it clears the previous line, lifts the hit icons, shows the
 * line and payout, and on the first pass plays a symbol sound. DisplayAllWinLine instead dims
 * every line number and highlights all winning lines at once. Icon lifting by
 * AdditionalIconAnimation is undone by StopAllAdditionalIconAnimation, and the line-number alpha
 * set for the all-lines view is restored by DisableAllLines. Language changes switch between
 * English and Chinese object sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room5200LineManager : LineManagerV3, ILanguageManager {
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        protected override void DisableAllLines() {
            // Restores full alpha on every line-number sprite and hides every line object.
            // reelsSymbols.Length bounds both arrays, so reelsLine must be at least that long.
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1);
                }

                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }
        }


        private void ResetLineNumber() {
            foreach(GameObject I in payLineIdleObject) {
                I.SetActive(true);
            }
            foreach( GameObject K in payLineWinObject) {
                K.SetActive(false);
            }
        }

        protected override void Awake() {
            base.Awake();
            LanguageManager.Register(this);

            // The five-of-a-kind banner starts hidden and is shown only by FiveOfKindAnimation.
            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList) {
            // Nothing is shown when no of-a-kind win was counted or a big-win presentation is
            // running.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 ||
                currentSlotMachine.spinManager.inBigWin) {
                return;
            }
            List<SlotIconManager> iconToAnimate = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    // Every line number is first dimmed to half alpha; the loop below restores
                    // full alpha only on winning lines, so those stand out.
                    Color c = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 0.5f);
                }
            }
            foreach (WinningLine winningLine in winningLineList) {
                iconToAnimate.Clear();

                int line = winningLine.Line;

                SetAllWinLineStatus(line);

                // The winning line's number is used directly as an index into both reelsSymbols
                // and reelsLine.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null) {
                    Color c = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(c.r, c.g, c.b, 1);
                    reelsLine[line].SetActive(true);
                }

                // Each line's hit icons are lowered by 0.6 in z per call, so an icon sitting on
                // two winning lines ends up 1.2 lower until StopAllAdditionalIconAnimation resets
                // it.
                iconToAnimate = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);
                AdditionalIconAnimation(iconToAnimate, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // Payout text is placed after the base line animation, using the same line reference.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList,
            bool playOnceOnly=false, ReelsLineManager.CallbackFunction callback=null) {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The early exit tests the winLines field, not the list passed in.
            if (winLines.Count == 0) {
                yield break;
            }
            string metadata = string.Empty;

            bool isFirstIteration = true;
            do {
                foreach (var winningLineObj in winningLineList) {
                    var line = winningLineObj.Line;
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // Metadata carries over from the previous line when the current line has none.
                    if (winningLineObj.Metadata != null) {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Each line starts from a clean state: the earlier line is hidden, number
                    // alpha is restored and lifted icons return to their original positions.
                    DisableAllLines();

                    StopAllAdditionalIconAnimation();

                    // Each line waits half a second before showing, cut to 0.01 s when entering
                    // free-spin mode.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode) {
                        yield return new WaitForSeconds(0.5f);
                    } else {
                        yield return new WaitForSeconds(0.01f);
                    }

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);

                    int winIconCode = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);

                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    // Only the first pass plays a symbol sound. The scan stops at the first icon
                    // code from 201 to 299 and maps it to clip index icon − 201, so 203 gives 2.
                    // Otherwise the last wild (4), scatter (5) or jackpot (6) icon seen sets the
                    // clip.
                    if (isFirstIteration) {
                        int clipIndex = -1;
                        foreach (var icon in slotIconList) {
                            if (icon.Icon > 200 && icon.Icon < 300) {
                                clipIndex = icon.Icon - 201;
                                break;
                            }
                            if (icon.Icon == 1) { // wild
                                clipIndex = 4;
                            } else if (icon.Icon == 25) { // scatter
                                clipIndex = 5;
                            } else if (icon.Icon == 5) { // jackpot
                                clipIndex = 6;
                            }
                        }
                        if (clipIndex != -1) {
                            GameAudioManager.GetInstance<Room5200AudioManager>().PlaySymbolSfx(clipIndex);
                            
                        }
                    }
                    // Each line stays up for WinlineShowDelay, 2 seconds here, before its icons
                    // are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }
                // The callback runs after each full pass. Unless playOnceOnly is set the loop
                // repeats indefinitely, so the coroutine runs until it is stopped from outside.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if (callback != null) {
                    callback.Invoke();
                }
            } while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
            // Returns how long callers should wait: the five-of-a-kind animation time when exactly
            // five of a kind was counted and the banner exists, otherwise 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList) {
            Debug.Log("Show All Win Lines ONLY\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0; //show all winline so no need to wait.
        }

        protected override float WinlineShowDelay() {
            return 2f;
        }

        protected override float FiveOfKindAnimation() {
            // With the custom option set, the banner is skipped and the configured wait time is
            // returned instead.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation) {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            // The banner hides after 1.5 s, while callers are told to wait 2 s.
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f;
        }
        
        IEnumerator StopFiveAnimation(float time) {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
            // During a big win the icons are left in place.
            if (currentSlotMachine.spinManager.inBigWin) {
                return;
            }
            foreach (var icon in iconList) {
                icon.transform.localPosition = icon.transform.localPosition + new Vector3(0, 0, -0.6f);
            }
        }


        private bool HaveWildInWinningSymbol(int [][] position) {
            for (int i = 0; i < position.Length; i++) {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++) {
                    int rowNum = position[i][j];
                    builder.Append(rowNum);

                    int reversedRowNum = currentSlotMachine.Rows() - 1 - rowNum;
                    if (reels[j][reversedRowNum].GetComponent<SymbolManager>().Icon == 1) // wild
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void StopAllAdditionalIconAnimation() {
            // Scans the scene for every SlotIconManager, not only the icons on the current line,
            // resetting each position and hiding any child named WinFrame.
            SlotIconManager[] slotIconManagerList = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager slotIconManager in slotIconManagerList) {
                slotIconManager.transform.localPosition = slotIconManager.OriginalPosition;
                var frame = slotIconManager.transform.Find("WinFrame");
                if (frame != null) {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides line objects only; unlike DisableAllLines, it leaves number alpha and cleanup
        /// alone.
        /// </summary>
        public override void ClearLine() {
            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }
        }
        public void ChangeLanguage(LanguageData data) {
            // Locale codes other than EN and CN hide both sets.
            foreach (var go in englishObject) {
                go.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (var go in chineseObject) {
                go.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
