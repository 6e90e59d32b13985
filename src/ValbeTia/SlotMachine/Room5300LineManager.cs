/*
 * Specialises LineManagerV3 for this room's winning-line display. It dims or brightens reel number
 * sprites, toggles line objects and animates hit icons. It also lights large-symbol overlays with
 * group or per-reel frames and places payout text. LineSlotAnimation steps through winning lines
 * one at a time, clearing the previous line's visuals at each step. ShowAllWinLines shows them all
 * at once instead. Free-spin mode and direction-0 wins, whose cells arrive as a comma-separated
 * row list, take separate paths. The class also switches English and Chinese objects after
 * registering with LanguageManager in Awake.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5300LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage activates each set only when the current locale matches it.
        /// </summary>
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// Awake, through ResetLineNumber, turns every idle object on and every win object off.
        /// </summary>
        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Indexed by reel and used to ask whether a reel shows a given icon. It needs at least
        /// Cols() entries, and as many as individualReelFrame for the frame loops.
        /// </summary>
        [Space(10f)]
        public ReelManagerV3[] reelManagerV3;

        public GameObject[] individualReelFrame;
        /// <summary>
        /// Indexed by numOfKind - 2, so entry 0 serves two matched symbols and entry 3 serves five.
        /// </summary>
        public GameObject[] groupWinFrame;
        /// <summary>
        /// Indexed by reel from 0. Highlight loops light entries 0 to numOfKind - 1.
        /// </summary>
        public Room5300LargeSymbol[] largeSym;


        /// <summary>
        /// Found in Awake. It supplies the free-spin multiplier, the bonus pay amount and per-reel
        /// multipliers, which decide the frames and animations.
        /// </summary>
        Room5300SpinManager spinManager5300;
        private PayoutInfoRoom5300 payout5300;

        protected override void DisableAllLines()
        {
            // After OnCleanUp, each reel number sprite gets full alpha back and each line object
            // is hidden. The loop is bounded by reelsSymbols.Length, so reelsLine needs at least
            // as many entries.
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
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

            // Registers this object so ChangeLanguage is called on locale changes. Then it hides
            // the five-of-a-kind object and resets the pay-line numbers to idle.
            LanguageManager.Register(this);

            fiveOfKind.SetActive(false);

            spinManager5300 = FindObjectOfType<Room5300SpinManager>();

            payout5300 = new PayoutInfoRoom5300();

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when there is no win of a kind, or while a big win is playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            List<SlotIconManager> lineIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    // Every number sprite is faded to half alpha first, so the loop below can
                    // bring winners back to full alpha.
                    Color tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
                }
            }

            foreach (WinningLine winningLineObj in winningLineList)
            {
                lineIconList.Clear();

                int line = winningLineObj.Line;
                int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                SetAllWinLineStatus(line);

                if (UseNumberGlow && line >= 0 && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color tempColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                lineIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, winningLineObj.Coordinates, winningLineObj.Direction);

                //find largeIcon
                int winIconCode = -1;
                // A line of 0 or above is a pay line, so the icon is read from the hit icons; a
                // negative line uses the symbol carried on the WinningLine.
                if (winningLineObj.Line >= 0)
                {
                    winIconCode = DetermineWinningIcon(lineIconList);
                }
                else
                {
                    winIconCode = winningLineObj.Symbol;
                }

                HighLightLargeSym(winIconCode, numberOfSymbolWon, winningLineObj.Direction);

                // Frames are skipped during free spins here; LineSlotAnimation still shows them
                // line by line.
                if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                {
                    ShowCurrentWinFrame(winIconCode, numberOfSymbolWon, winningLineObj.Direction);
                }

                AdditionalIconAnimation(lineIconList, line, true);
            }
        }

        private void DisplayScatterPayOut(WinningLine winningLine)
        {
            // Shows the coins at row 2 of the first reel, scanning left to right, that contains
            // icon 405. Nothing is shown if no reel does.
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                if (reelManagerV3[i].IsReelContains(405))
                {
                    payout.DisplayPayoutAt((int)winningLine.CoinWon, i, 2);
                    break;
                }
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            // The event fires before the payout text is placed along the line.
            SlotMachineEvent.DoUpdateSingleWinLine(winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Each step clears the previous line and icon offsets, waits 0.5 s (0.01 s in free spins),
        /// then animates icons and shows the line, payout and frame. It holds for WinlineShowDelay
        /// (2 s) and stops that line's icons. The whole list repeats while playOnceOnly is false,
        /// and callback runs after each pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The check is on the inherited winLines list, not on winningLineList.
            if (winLines.Count == 0)
                yield break;

            string metadata = string.Empty;
            bool isFirstIteration = true;
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null)
                        metadata = winningLineObj.Metadata;

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }


                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, winningLineObj.Coordinates, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line, false);

                    int winIconCode = -1;
                    if (winningLineObj.Line >= 0)
                    {
                        winIconCode = DetermineWinningIcon(slotIconList);
                    }
                    else
                    {
                        winIconCode = winningLineObj.Symbol;
                    }
                    
                    ShowCurrentWinLine(line);

                    // Only left-to-right wins (direction 1) are passed to PaytableEvent.
                    if (winningLineObj.Direction == 1)
                    {
						PaytableEvent(winningLineObj, winIconCode); 
                    }

                    if (currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        //only display scatter outside of the line
                        if (winIconCode == 405 && winningLineObj.Direction == 0)
                        {
                            DisplayScatterPayOut(winningLineObj);
                        }
                        else
                        {
                            AdditionalLineAnimation(lineReference, winningLineObj);
                        }
                    }
                    else
                    {
                        AdditionalLineAnimation(lineReference, winningLineObj);
                    }

                    ShowCurrentWinFrame(winIconCode, numberOfSymbolWon, winningLineObj.Direction);

                    // The symbol sound plays only on the first pass through the list.
                    if(isFirstIteration)
                    {
                        //icon sound
                        int iconSend = -1;
                        // Icons are scanned in order. An icon from 101 to 199 maps to icon minus
                        // 101 (103 gives 2) and ends the scan. An icon from 402 to 499 gives 5
                        // outside free spins, 401 gives 3, and a later icon can overwrite either.
                        foreach (SlotIconManager s in slotIconList)
                        {
                            if (s.Icon > 100 && s.Icon < 200)
                            {
                                iconSend = s.Icon - 101;
                                break;
                            }
                            if (s.Icon >= 402 && s.Icon < 500)
                            {
                                if (!currentSlotMachine.spinManager.enterFreeSpinMode) iconSend = 5;
                            }

                            if (s.Icon == 401)
                            {
                                iconSend = 3;
                            }
                        }

                        if (iconSend != -1) GameAudioManager.GetInstance<Room5300AudioManager>().PlaySymbolSfx(iconSend);
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                // Set after the first full pass, together with isFirstIteration, so later passes
                // stay silent.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback.Invoke();
                }
            }
            while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Decided from totalWinOfAKind rather than the list passed in. The return value is the
            // time to wait, 0 when no animation runs.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        protected override void SetAllWinLineStatus(int line)
        {
            // -1 marks a win without a pay line, which has no line object.
            if (line == -1) return;

            if (reelsLine.Length > 0 && reelsLine[line] != null)
            {
                reelsLine[line].SetActive(true);
            }
        }

        protected override void ShowCurrentWinLine(int i)
        {
            if (i == -1) return;

            if (reelsLine != null && reelsLine.Length > 0)
            {
                reelsLine[i].SetActive(true);

            }

            if (UseNumberGlow && reelsSymbols != null && reelsSymbols.Length > 0)
            {
                // The number sprite becomes mid grey with alpha 1, which also undoes the half
                // alpha set in DisplayAllWinLine.
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// Outside free spins every overlay is dimmed first, then the first numOfKind reels are
        /// lit. In free spins nothing is dimmed here. Line wins light the first numOfKind reels;
        /// direction-0 wins on 405 light each reel containing 405. Icons other than 403 to 406 stop
        /// after the dimming step.
        /// </summary>
        protected void HighLightLargeSym(int icon, int numOfKind, int direction)
        {
            if (!currentSlotMachine.spinManager.enterFreeSpinMode)
            {
                DimAllLargeSym(true);
            }

            if (icon != 403 && icon != 404 && icon != 405 && icon != 406) return;

            if (currentSlotMachine.spinManager.enterFreeSpinMode)
            {
                bool haveMultiplier = false;
                bool haveDoubleBonus = false;

                if (spinManager5300.FsMultiplierAmount() > 1 && direction != 0)
                {
                    haveMultiplier = true;
                }

                if (spinManager5300.KittenPayAmount() > 0 && direction == 0 )
                {
                    haveDoubleBonus = true;
                }

                if (direction != 0)
                {
                    // The count starts at reel 0 whatever the direction. For example, numOfKind 3
                    // lights reels 0, 1 and 2.
                    for (int i = numOfKind, j = 0; j < i; j++)
                    {
                        largeSym[j].DimSymbol(false);
                    }
                }
                else
                {
                    //bonus win
                    if (icon == 405)
                    {
                        for (int i = 0; i < individualReelFrame.Length; i++)
                        {
                            if (reelManagerV3[i].IsReelContains(icon))
                            {
                                largeSym[i].DimSymbol(false);
                            }
                        }
                    }
                }
            }
            else
            {
                for (int i = numOfKind, j = 0; j < i; j++)
                {
                    largeSym[j].DimSymbol(false);
                }
            }
        }

        protected void ShowCurrentWinFrame(int icon, int numOfKind, int direction)
        {
            // The multiplier animator check runs before the icon filter, so any icon on a
            // non-zero-direction win can trigger it when FsMultiplierAmount exceeds 1.
            DimAllLargeSym(true);

            bool haveMultiplier = false;
            bool haveDoubleBonus = false;

            if (spinManager5300.FsMultiplierAmount() > 1 && direction != 0)
            {
                haveMultiplier = true;
            }

            if (spinManager5300.KittenPayAmount() > 0 && direction == 0)
            {
                haveDoubleBonus = true;
            }

            if (haveMultiplier)
            {
                spinManager5300.PlayMultiplierAnimator();
            }

            if (icon != 403 && icon != 404 && icon != 405 && icon != 406) return;

            if (currentSlotMachine.spinManager.enterFreeSpinMode)
            {
                if (direction == 0)
                {
                    //bonus win

                    if (icon == 405)
                    {
                        for (int i = 0; i < individualReelFrame.Length; i++)
                        {
                            if (reelManagerV3[i].IsReelContains(icon))
                            {
                                individualReelFrame[i].SetActive(true);
                                largeSym[i].DimSymbol(false);

                                // Only the last reel's badge animates, and only when its entry in
                                // GetReelMultiplier is above 1.
                                if (i == individualReelFrame.Length - 1)
                                {
                                    if (spinManager5300.GetReelMultiplier()[i] > 1)
                                    {
                                        largeSym[i].PlayMultiplierAnimation();
                                    }
                                }
                            }
                        }

                        if (haveDoubleBonus)
                        {
                            spinManager5300.PlayBonusPayAnimator();
                        }
                    }
                }
                else
                {
                    //normal win
                    int numberOfFrameNeeded = numOfKind;
                    // numOfKind must be at least 2 for this index. For example, numOfKind 4
                    // activates entry 2.
                    groupWinFrame[numOfKind - 2].SetActive(true);

                    for (int j = 0; j < numberOfFrameNeeded; j++)
                    {
                        largeSym[j].DimSymbol(false);

                        // Index 4 is the fifth reel, reached only when five symbols match.
                        if (j == 4)
                        {
                            if (spinManager5300.GetReelMultiplier()[j] > 1)
                            {
                                largeSym[j].PlayMultiplierAnimation();
                            }
                        }
                    }
                }
            }
            else
            {
                int numberOfFrameNeeded = numOfKind;

                groupWinFrame[numOfKind - 2].SetActive(true);

                for (int j = 0; j < numberOfFrameNeeded; j++)
                {
                    largeSym[j].DimSymbol(false);

                    if (j == 4)
                    {
                        if (spinManager5300.GetReelMultiplier()[j] > 1)
                        {
                            largeSym[j].PlayMultiplierAnimation();
                        }
                    }
                }
            }
        }

        public void DimAllLargeSym(bool isDim = true)
        {
            if (isDim)
            {
                for (int i = 0; i < largeSym.Length; i++)
                {
                    largeSym[i].DimSymbol(true);
                }
            }
            else
            {
                for (int i = 0; i < largeSym.Length; i++)
                {
                    largeSym[i].DimSymbol(false);
                }
            }
        }

        private void ClearWinFrame()
        {
            for (int i = 0; i < individualReelFrame.Length; i++)
            {
                // Turns off every per-reel frame and every group frame.
                individualReelFrame[i].SetActive(false);
            }

            for (int i = 0; i < groupWinFrame.Length; i++)
            {
                groupWinFrame[i].SetActive(false);
            }
        }

        protected override List<SlotIconManager> GetHitSymbolsToAnimate(int line, int numberOfSymbolWon, string metadata, int direction = 1)
        {

            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            slotIconList.Clear();

            // Direction 1 starts at reel 0 and direction -1 at the last reel, covering
            // numberOfSymbolWon reels. For example, with 5 columns, direction -1 and 3 symbols,
            // start is 4 and end is 2, visiting 4, 3, 2. With direction 0 the end equals the start
            // and is only logged.
            int startingReelIndex = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            int endingReelIndex = startingReelIndex + (numberOfSymbolWon - 1) * direction;

            Debug.Log(string.Format("WinningLine {3}, from:{0}--{1}, numberOfSymbol: {2}, direction:D {4}", startingReelIndex, endingReelIndex, numberOfSymbolWon, line, direction));

            if (direction == 0)
            {
                string coordinatesString = metadata;
                Debug.Log("any direction coordinates: " + metadata);
                // metadata carries one row value per reel, in reel order. A non-numeric entry
                // makes Convert.ToInt32 throw.
                List<int> coordinates = new List<int>(Array.ConvertAll(coordinatesString.Split(','), s => Convert.ToInt32(s)));
                //x is the reel number, y is the rowNumber
                for (int i= 0; i < coordinates.Count; i++)
                {
                    int rowNumber = coordinates[i];

                    // The value is flipped with Rows() - 1 - value. With 3 rows, 0 becomes 2 and 2
                    // becomes 0. A value of 3 becomes -1, and that reel is skipped.
                    rowNumber = currentSlotMachine.Rows() - 1 - rowNumber;

                    if (rowNumber != -1)
                    {
                        SlotIconManager slotIcon = reels[i][rowNumber].GetComponent<SlotIconManager>();
                        slotIcon.isWinningSymbol = true;
                        slotIcon.AnimateIcon();
                        slotIconList.Add(slotIcon);
                    }
                }
            }
            else
            {
                int j = startingReelIndex;
                do
                {
                    if (line == -1)
                    {
                        line = 1;
                    }
                    int rowNumber = GetRowFromWinningLine(line, j);

                    SlotIconManager slotIcon = reels[j][rowNumber].GetComponent<SlotIconManager>();
                    slotIcon.isWinningSymbol = true;
                    slotIcon.AnimateIcon();
                    slotIconList.Add(slotIcon);

                    // Because this is a do-while, the start reel is always visited before the end
                    // test.
                    j = j + direction;
                } while (j != endingReelIndex + direction);
            }

            return slotIconList;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            // Lines are shown together instead of cycled, and the returned wait is 0.
            Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // The return value is how long callers wait. It is the configured time when the
            // animation is turned off, otherwise 2 s while the object hides itself after 1.5 s.
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }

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

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            //don't show winning icon if in bigwin
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            foreach (SlotIconManager iconPos in iconList)
            {
                // Icons outside 403 to 406 are shifted by -0.6 on local z.
                // StopAllAdditionalIconAnimation puts them back at OriginalPosition.
                if (iconPos.Icon != 403 && iconPos.Icon != 404 && iconPos.Icon != 405 && iconPos.Icon != 406)
                {
                    iconPos.transform.localPosition += new Vector3(0, 0, -0.6f);
                }
            }
        }

        /// <summary>
        /// Returns true as soon as any row list, read for up to Cols() reels and flipped as in
        /// GetHitSymbolsToAnimate, reaches a cell whose SymbolManager icon is 1.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                System.Text.StringBuilder s = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int row = position[i][j];
                    s.Append(row);
                    int y = currentSlotMachine.Rows() - 1 - row;
                    if (reels[j][y].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Every SlotIconManager in the scene is reset, not just those on the last line, and
            // the win frames are cleared afterwards.
            SlotIconManager[] iconObjList = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager iconPos in iconObjList)
            {
                iconPos.transform.localPosition = iconPos.OriginalPosition;
                //for Frame
                Transform t = iconPos.transform.Find("WinFrame");
                if (t != null)
                {
                    t.gameObject.SetActive(false);
                }
                //for Frame

                iconPos.StopAnimateIcon();
            }

            ClearWinFrame();
        }

        public override void ClearLine()
        {
            // Like DisableAllLines, the loop is bounded by reelsSymbols.Length, but it neither
            // runs OnCleanUp nor restores alpha.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }

            ClearWinFrame();
        }


        public void ChangeLanguage(LanguageData data)
        {
            foreach (var obj in englishObject)
            {
                // A locale other than EN or CN leaves both sets inactive.
                obj.SetActive(data.localeCode == LocaleCode.EN);
            }

            foreach (var obj in chineseObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
        

        /// <summary>
        /// Places line payout text on one reel. Three or more matched symbols use reel 2. Fewer use
        /// the last matched reel: two symbols left to right give reel 1, and right to left give 5 -
        /// 2 = 3.
        /// </summary>
        public class PayoutInfoRoom5300 : PayoutInfoV2
        {
            public override void DisplayPayoutAt(int[][] lineReference, WinningLine winningLine, string txtColor = null)
            {
                //bypass scatter payout
                if (winningLine.Line == -1) return;

                int winNumberOfKind = winningLine.NumberOfSymbol;
                int reelNumber = winNumberOfKind >= 3 ? 2 : winningLine.Direction > 0 ? winNumberOfKind - 1 : 5 - winNumberOfKind;
                // lineReference[line][reel] gives the row on that reel, which picks the text slot
                // in payoutReel.
                int position = lineReference[winningLine.Line][reelNumber];

                ShowCoinsWinPayout((int)winningLine.CoinWon, payoutReel[reelNumber].textPayout[position], txtColor);
            }
        }
    }
}
