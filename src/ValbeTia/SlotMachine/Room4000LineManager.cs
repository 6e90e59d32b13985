/*
 * Drives how winning pay lines are shown in one slot room, on top of LineManagerV3. In the
 * all-lines view, every line-number sprite is dimmed and the winning ones are brightened. In the
 * cycling view, a coroutine steps through the lines one by one with sound, payout text and timed
 * pauses. Winning icons are lifted forward in z by AdditionalIconAnimation, and
 * StopAllAdditionalIconAnimation puts them back. A timed five-of-a-kind banner is also shown, and
 * language-specific objects are switched by locale.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room4000LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// Objects shown only when the locale is EN, or only when it is CN.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// Idle and win versions of the pay-line number markers; ResetLineNumber shows every idle
        /// one and hides every win one.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;


        /// <summary>
        /// Disable all lines
        /// </summary>
        protected override void DisableAllLines()
        {
            // Restores full alpha on the line-number sprites and hides each line. It indexes
            // reelsLine with the same index as reelsSymbols, so reelsLine must be at least as
            // long.
            OnCleanUp();

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null)
                {
                    Color newColor = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(newColor.r, newColor.g, newColor.b, 1.0f);
                }
                if (reelsLine[j] != null) reelsLine[j].SetActive(false);
            }
        }

        void ResetLineNumber()
        {
            foreach (GameObject idle in payLineIdleObject)
            {
                idle.SetActive(true);
            }

            foreach (GameObject win in payLineWinObject) 
            {
                win.SetActive(false);
            }
        }

        /// <summary>
        /// base.Awake runs first, so the inherited references such as fiveOfKind are ready before
        /// the banner is hidden and placed at z = 60.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            LanguageManager.Register(this);

            fiveOfKind.SetActive(false);

            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60f);

            ResetLineNumber();
        }

        /// <summary>
        /// Does nothing when no of-a-kind win was counted or a big win is running. Otherwise it
        /// dims every line-number sprite to half alpha, then brightens and shows each winning line,
        /// using the line number as the index into reelsSymbols and reelsLine.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            var slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null)
                {
                    Color newColor = reelsSymbols[j].GetComponent<tk2dSprite>().color;
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(newColor.r, newColor.g, newColor.b, 0.5f);
                }
            }

            foreach (WinningLine winningLineObj in winningLineList)
            {
                slotIconList.Clear();

                int line = winningLineObj.Line;

                SetAllWinLineStatus(line);

                //show the line number glow on the line
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color newColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(newColor.r, newColor.g, newColor.b, 1.0f);
                    reelsLine[line].SetActive(true);
                }

                slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                // Passing true marks this as the all-lines display.
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }

        /// <summary>
        /// Base animation first, then the payout figure at the line's positions.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");  
            
            base.AdditionalLineAnimation(lineReference, winningLine);

            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            var slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

			// Checks the winLines field rather than the winningLineList argument, so an empty
			// field ends the coroutine before any line is shown.
			if (winLines.Count == 0)
			{
				yield break;
			}

            // Declared outside the loop, so a line with null Metadata reuses the value from the
            // previous line.
            string metadata = string.Empty;

            bool isFirstIteration = true;

            // Runs every line, calls the callback after each full pass, and repeats indefinitely
            // unless playOnceOnly is true.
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

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Clears the previous line's highlights and icon offsets before pausing for
                    // 0.01 s in free spins or 0.5 s otherwise.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

					if (currentSlotMachine.spinManager.enterFreeSpinMode)
					{
						yield return new WaitForSeconds(0.01f);
					}
					else
					{
						yield return new WaitForSeconds(0.5f);
					}

					slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    int winIconCode = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    // Only on the first pass is a symbol sound chosen. The first icon coded 201 to
                    // 299 maps to index Icon - 201 (e.g. 203 gives 2) and stops the search. A W
                    // icon sets index 4 but keeps searching, so a later 2xx icon takes precedence.
                    if (isFirstIteration)
                    {
                        int indexToPlayAudio = -1;
                        foreach (SlotIconManager sim in slotIconList)
                        {
                            if (200 < sim.Icon && sim.Icon < 300)
                            {
                                indexToPlayAudio = sim.Icon - 201;
                                break;
                            }
                            else if (sim.Icon == (int)IconSymbol.W)
                            {
                                indexToPlayAudio = 4;
                            }
                        }
                        if (indexToPlayAudio != -1)
                        {
                            GameAudioManager.GetInstance<Room4000AudioManager>().PlaySymbolSfx(indexToPlayAudio);
                        }
                    }

                    // Each line stays shown for WinlineShowDelay (2.1 s) before its icons are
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

        /// <summary>
        /// Shows the banner only for exactly five of a kind and when it exists, returning
        /// FiveOfKindAnimation's 2; otherwise it returns 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5
                && fiveOfKind != null)
            {
                return FiveOfKindAnimation(); 
            }      
                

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
            return 2.1f;
        }

        /// <summary>
        /// The banner hides itself after 1.5 s, while the method reports 2.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);

            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            StartCoroutine(StopFiveAnimation(1.5f));

            return 2f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);

            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// True for the listed scatter, wild and WWW codes, false for any other symbol.
        /// </summary>
        bool NoFrameSymbols(int symbol)
        {
            bool isPlayMulipleWild = false;
            switch (symbol)
            {
                case SECRET_ADMIRER_SCATTER_COIN_RESPIN:
                case SECRET_ADMIRER_SCATTER_FRAGRANCE_RESPIN:
                case SECRET_ADMIRER_SCATTER_NECKLACE_RESPIN:
                case SECRET_ADMIRER_SCATTER_RING_RESPIN:
                case (int)IconSymbol.W_G:
                case SECRET_ADMIRER_WILD_ICON_WITHOUT_FRAME:
                case (int)Room4005Symbol.WWW:
                    isPlayMulipleWild = true;
                    break;
                default:
                    isPlayMulipleWild = false;
                    break;
            }

            return isPlayMulipleWild;
        }

        /// <summary>
        /// Moves each icon 0.6 toward the camera in z, except during a big win. Repeated calls add
        /// up, and StopAllAdditionalIconAnimation undoes them by restoring OriginalPosition.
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
            }
        }

        /// <summary>
        /// Walks each position row across at most Cols() columns and converts each value into an
        /// array row as Rows() - 1 - value, e.g. with 3 rows the value 0 reads reels[j][2]. It
        /// returns true at the first W icon found.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder positionStr = new StringBuilder();

                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int point = position[i][j];
                    positionStr.Append(point);

                    int rowInIndexArray = (currentSlotMachine.Rows() - 1) - point;

                    if (reels[j][rowInIndexArray].GetComponent<SymbolManager>().Icon == (int)IconSymbol.W)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Resets every SlotIconManager found in the scene, not only those on the current line, by
        /// restoring its position, hiding any child named WinFrame and stopping its animation.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            List<SlotIconManager> iconList = new List<SlotIconManager>(GameObject.FindObjectsOfType<SlotIconManager>());

            foreach (SlotIconManager icon in iconList)
            {
				icon.transform.localPosition = icon.OriginalPosition;
                
                Transform winFrame = icon.transform.Find("WinFrame");

                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }

                icon.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides the line objects only; unlike DisableAllLines it leaves the line-number alpha and
        /// cleanup untouched.
        /// </summary>
        public override void ClearLine()
        {
            
            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsLine[j] != null) reelsLine[j].SetActive(false);
            }
        }

        /// <summary>
        /// A locale that is neither EN nor CN hides both object sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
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
