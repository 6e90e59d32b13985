/*
 * Presents winning lines on this room's reels and switches its language-specific objects.
 * LineSlotAnimation is a coroutine that goes through the winning lines one at a time. For each
 * line it resets icons and lines, then raises the hit symbols, shows the line, fires the paytable
 * event and payout text, and plays a symbol sound on the first pass only. DisplayAllWinLine dims
 * every line-number sprite and then raises the hit symbols of every line at once. Raising is done
 * by moving icons toward the camera on z in AdditionalIconAnimation and ShowWinAtPosition, and
 * StopAllAdditionalIconAnimation undoes it by restoring each icon's OriginalPosition. A
 * five-of-a-kind win shows the fiveOfKind object for 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Common;
using Random = UnityEngine.Random;
using ValbeTia.Common.Payout;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room3300LineManager : LineManagerV3, ILanguageManager
    {

        /// <summary>
        /// Objects shown only for EN and only for CN, switched in ChangeLanguage; with any other
        /// locale both groups are hidden.
        /// </summary>
        [Space(10)] public GameObject[] englishObject;
        public GameObject[] chineseObject;
        /// <summary>
        /// Idle and win line-number objects. ResetLineNumber shows every idle object and hides
        /// every win object.
        /// </summary>
        [Space(10)] public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Every element of both arrays must be assigned, since SetActive is called with no null
        /// check.
        /// </summary>
        private void ResetLineNumber()
        {
            foreach (var idleLine in payLineIdleObject)
            {
                idleLine.SetActive(true);
            }

            foreach (var winLine in payLineWinObject)
            {
                winLine.SetActive(false);
            }
        }



        /// <summary>
        /// Registers this instance with LanguageManager as an ILanguageManager, hides fiveOfKind
        /// and places it at z 60, and starts with the line numbers in their idle state.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0,0,60);
            ResetLineNumber();
        }

        /// <summary>
        /// Shows the winning symbol on the slot reels.
        /// </summary>
        /// <param name="position"></param>
        protected override void ShowWinAtPosition(int[][] position)
        {
            // Each entry of position holds one row index per reel, and only the first Cols()
            // entries are used.
            for (int i = 0; i < position.Length; i++)
            {
                System.Text.StringBuilder row = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int icon = position[i][j];
                    row.Append(icon);
                    // Row indexes are flipped to find the reel child; for example, with Rows() =
                    // 3, position value 0 gives k = 2 and value 2 gives k = 0.
                    int k = (currentSlotMachine.Rows() - 1) - icon;
                    Slot3300SymbolManager slotIcon = reels[j][k].GetComponent<Slot3300SymbolManager>();
                    // Sets z to -0.6 directly, not relatively, so calling this again does not push
                    // the icon further forward.
                    slotIcon.transform.localPosition = new Vector3(slotIcon.transform.localPosition.x, slotIcon.transform.localPosition.y, -0.6f);
                    slotIcon.isWinningSymbol = true;
                    // Plays the icon animation only when DisplaySpecialSlotIcon returns false.
                    if (!DisplaySpecialSlotIcon(slotIcon))
                    {
                        slotIcon.AnimateIcon();
                    }
                    // Frame animation plays only for icon codes below 200.
                    if (slotIcon.Icon < 200)
                    {
                        slotIcon.PlayFrameAnimation(); // Frame Animation
                    }
                }
            }

        }

        /// <summary>
        /// Displays all winning lines at once.
        /// </summary>
        /// <param name="winningLineList"></param>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Does nothing when totalWinOfAKind is 0 or a big win is showing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            // Dims every line-number sprite to alpha 0.5, keeping its colour; winning lines are
            // restored to full alpha below.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color dimmedcolor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color =
                        new Color(dimmedcolor.r, dimmedcolor.g, dimmedcolor.b, 0.5f);
                }
            }
            foreach (WinningLine winningLineObj in winningLineList)
            {
                slotIconList.Clear();
                int winLine = winningLineObj.Line;
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[winLine] != null)
                {
                    var fullAlphaColor = reelsSymbols[winLine].GetComponent<tk2dSprite>().color;
                    reelsSymbols[winLine].GetComponent<tk2dSprite>().color =
                                new Color(fullAlphaColor.r, fullAlphaColor.g, fullAlphaColor.b,
                                    1);
                }
                slotIconList = GetHitSymbolsToAnimate(winLine, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                // isDisplayingAll is passed as true, but this class's AdditionalIconAnimation
                // raises the icons the same way either way.
                AdditionalIconAnimation(slotIconList, winLine, isDisplayingAll: true);
            }
        }

        /// <summary>
        /// Additional line animation depending on the slot machine, it will override this function
        /// </summary>
        /// <param name="lineReference"></param>
        /// <param name="winningLine"></param>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            // Lets the base animation run, then shows the payout text at the line's positions.
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Shows each winning line in turn, for 0.5 + WinlineShowDelay() = 2.6 seconds per line.
        /// With playOnceOnly false the do-while repeats with no end, so the caller has to stop the
        /// coroutine; the callback runs after every full pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList,bool playOnceOnly = false, CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            if (winLines.Count == 0)
            {
                yield break;
            }
            // Declared outside the loop: a line whose Metadata is null reuses the metadata of the
            // last earlier line that had one.
            string metadata = string.Empty;
            bool isFirstIteration = true;
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    int winLine = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + winLine + ", matched symbols count:" + numberOfSymbolWon);
                    // Clears the previous line's display and icon offsets before the pause, so
                    // each line starts from the original positions.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    yield return new WaitForSeconds(0.5f);
                    slotIconList = GetHitSymbolsToAnimate(winLine, numberOfSymbolWon,metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, winLine, false);
                    int winIconCode = DetermineWinningIcon(slotIconList);
                    ShowCurrentWinLine(winLine);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    
                    // The symbol sound plays only on the first pass over the lines.
                    if (isFirstIteration)
                    {
                        // Picks a sound index by icon code. The first icon from 201 to 299 ends
                        // the search with code minus 201 (203 gives 2). Code 8031 sets 5,
                        // overriding an earlier 4. Codes 1 and 8021 set 4 only if nothing was set
                        // before. If no rule matches, rec stays -1 and no sound plays.
                        int rec = -1;
                        foreach (SlotIconManager icon in slotIconList)
                        {
                            if (icon.Icon > 200 && icon.Icon < 300)
                            {
                                rec = icon.Icon - 201;
                                break;
                            }
                            else if (icon.Icon == 8031)
                            {
                                rec = 5;
                            }
                            else if (icon.Icon == 1 || icon.Icon == 8021)
                            {
                                if (rec == -1)
                                {
                                    rec = 4;
                                }
                            }
                        }
                        if (rec != -1)
                        {
                            GameAudioManager.GetInstance<Room3300AudioManager>().PlaySymbolSfx(rec);
                        }
                    }
                    yield return new WaitForSeconds(WinlineShowDelay());
                    // Lowers this line's icons after its display time, before the next line
                    // starts.
                    StopIconOnTheLine(slotIconList);
                }
                // Set after the first full pass and still true on later passes.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;
                if (callback != null)
                {
                    callback.Invoke();
                }
            }
            while (!playOnceOnly);

        }


        /// <summary>
        /// Returns the result of FiveOfKindAnimation only when totalWinOfAKind is exactly 5 and
        /// fiveOfKind is assigned; otherwise it returns 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5
                && fiveOfKind != null) // this is workaround fix for the missing fiveOfKind reference on totalwin display on base game hitting turbo amount limit
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        /// <summary>
        /// Displays all lines at once and always returns 0.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine>  winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: "
                      + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisplayAllWinLine(winningLineList);
            return 0;
        }

        protected override float WinlineShowDelay()
        {
            return 2.1f;
        }

        /// <summary>
        /// Resets the scale to 1, shows the object, and hides it again after 1.5 seconds, but
        /// returns 2.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Returns true only for codes 201 to 204, 1, 2 and 5, and false for every other code.
        /// </summary>
        private bool NoFrameSymbols(int symbol)
        {
            bool hasFrame = false;
            switch (symbol)
            {
                case 201:
                case 202:
                case 203:
                case 204:
                case 1:
                case 2:
                case 5:
                    hasFrame = true;
                    break;
                default:
                    hasFrame = false;
                    break;
            }
            return hasFrame;
        }

        /// <summary>
        /// The base implementation is not called. Each icon is moved 0.6 toward the camera with +=,
        /// so repeated calls add up until StopAllAdditionalIconAnimation restores OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            // disable base class symbol animation
            // which makes all symbol disappear when "DisplayAllWinLine" function runs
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
        /// Returns true as soon as any winning position holds icon code 1, using the same row flip
        /// as ShowWinAtPosition.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                System.Text.StringBuilder row = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int icon = position[i][j];
                    row.Append(icon);
                    int k = (currentSlotMachine.Rows() - 1) - icon;
                    if (reels[j][k].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the whole scene with FindObjectsOfType, so it resets every active
        /// SlotIconManager, not only the icons on this machine's reels.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            SlotIconManager[] sList = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager s in sList)
            {
                s.transform.localPosition = s.OriginalPosition;
                // Hides a child named "WinFrame" if the icon has one; icons without it are left
                // alone.
                var frameObject = s.transform.Find("WinFrame");
                if (frameObject != null )
                {
                    frameObject.gameObject.SetActive(false);
                }
                
                s.StopAnimateIcon();
            }

        }

        /// <summary>
        /// Shows the objects for the active locale and hides the rest; a locale other than EN or CN
        /// hides both groups.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (GameObject english in englishObject)
            {
                english.SetActive(data.localeCode == LocaleCode.EN);
            }
            foreach (GameObject chinese in chineseObject)
            {
                chinese.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
