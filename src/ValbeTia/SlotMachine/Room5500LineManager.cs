/*
 * Shows this room's winning paylines on 2D Toolkit sprites in one of two ways: all lines at once
 * over dimmed line numbers, or one line at a time in a loop. Each single-line step lifts the
 * line's icons, animates its number, plays a cycling line-win sound and shows the payout. A
 * Room5500_WinLineGenerator found in Awake does the line dimming and number animation. The spin
 * manager's slot data supplies the of-a-kind count and big-win state. DisableAllLines and
 * StopAllAdditionalIconAnimation undo what each display step sets, and ChangeLanguage swaps the
 * English and Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room5500LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10.0f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10.0f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Assigned by FindObjectOfType in Awake. Every display path calls into it, so one instance
        /// is expected in the scene before any win is shown.
        /// </summary>
        private Room5500_WinLineGenerator lineGenerator;

        /// <summary>
        /// After OnCleanUp, restores full alpha on every line-number sprite and hides every line
        /// object. The loop runs over reelsSymbols.Length and indexes reelsLine with the same i.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Puts every pay-line number into its idle look: idle objects on, win objects off.
        /// </summary>
        private void ResetLineNumber()
        {
            foreach (GameObject line in payLineIdleObject)
            {
                line.SetActive(true);
            }
            foreach (GameObject line in payLineWinObject)
            {
                line.SetActive(false);
            }
        }

        /// <summary>
        /// Registers for language changes, hides the five-of-a-kind object and resets the line
        /// numbers once at startup.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            lineGenerator = FindObjectOfType<Room5500_WinLineGenerator>();
            LanguageManager.Register(this);

            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        [SerializeField]
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Shows nothing when the of-a-kind total is zero or a big win is in progress.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }
            
            List<SlotIconManager> hitSymbolsToAnimate = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);
            
            // Dims every line number to half alpha first, so the winning lines raised below stand
            // out.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color symbolColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, 0.5f);
                }
            }

            // Symbol codes in rising priority, so a later index wins. A code missing from the list
            // gets FindIndex -1, which still passes the test below only while the best index so
            // far is -1.
            var symPriority          = new List<int>() {104,103,102,101,204,203,202,201, 1, 801301, 8031, 8021};
            var playWinSymbol        = symPriority[0];
            var playWinSymbolPriroty = -1;
            var highestSymHitCount    = 0;
            
            foreach (WinningLine winningLineObj in winningLineList)
            {
                hitSymbolsToAnimate.Clear();
                int line = winningLineObj.Line;

                // With UseNumberGlow on, this line's number goes back to full alpha and its line
                // object is shown.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color symbolColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(symbolColor.r, symbolColor.g, symbolColor.b, 1f);
                    reelsLine[line].SetActive(true);
                }
                hitSymbolsToAnimate = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

                var ip = symPriority.FindIndex(x => x == winningLineObj.Symbol);
                // Example: lines with symbols 104 (5 hits) then 201 (3 hits) give indexes 0 then
                // 7. The result is playWinSymbol 201 and highestSymHitCount 5, because the count
                // keeps the maximum over all accepted lines.
                if (ip >= playWinSymbolPriroty)
                {
                    playWinSymbolPriroty = ip;
                    playWinSymbol        = winningLineObj.Symbol;
                    var rowHits          = winningLineObj.NumberOfSymbol;
                    if (rowHits > highestSymHitCount)
                        highestSymHitCount = rowHits;
                }
                AdditionalIconAnimation(hitSymbolsToAnimate, line, true);
            }
            // Clears any running number animation and dimming. AllWinLineAnimation then re-dims
            // and restarts the animation for each winning line.
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);
            StartCoroutine(AllWinLineAnimation(winningLineList));


            if (playWinSymbol != -1)
            {
                // One symbol sound plays for the whole display, chosen by priority and the hit
                // count found above.
                Room5500AudioManager.GetInstance<Room5500AudioManager>().PlaySymbolSfx(playWinSymbol, highestSymHitCount);
            }
        }

        /// <summary>
        /// Dims the lines, then starts each winning line's number animation. The 0.001 second waits
        /// space the starts roughly a frame apart.
        /// </summary>
        IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            lineGenerator.DimLine(true);
            foreach (WinningLine winningLineObj in winningLineList)
            {
                yield return new WaitForSeconds(0.001f);
                int line = winningLineObj.Line;
                var tempLine = line;

                lineGenerator.PlayLineNumberAnimation(tempLine);
            }
        }
        
        /// <summary>
        /// Adds the payout text at the line's position after the base line animation.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Cycles the winning lines. For each one it clears the last line, waits 0.01 s, shows the
        /// line, lifts its icons, animates its number, plays a sound and the payout, waits
        /// WinlineShowDelay and stops the icons. After each full pass it sets hasPlayFeaturedIcon
        /// and invokes the callback. With playOnceOnly false it keeps looping until the coroutine
        /// is stopped.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            // The empty check reads the winLines field, not the winningLineList argument.
            if (winLines.Count == 0)
            {
                yield break;
            }

            string metadata = string.Empty;
            int lineSfxCount = 0;
            do
            {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if(winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }
                    

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    DisableAllLines();
                    yield return new WaitForSeconds(0.01f);

                    StopAllAdditionalIconAnimation();
                    lineGenerator.DimLine(true);
                    ShowCurrentWinLine(line);
                    slotIconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);
                    lineGenerator.PlayLineNumberAnimation(line);

                    // lineSfxCount cycles through sfxLineWin: with 3 clips the lines play clips 0,
                    // 1, 2, 0 and so on. With an empty array no clip plays, and the count returns
                    // to 0 after each line.
                    if (lineSfxCount < GameAudioManager.GetInstance<Room5500AudioManager>().sfxLineWin.Length)
                    {
                        GameAudioManager.GetInstance<Room5500AudioManager>().PlayLineWinSfx(lineSfxCount);
                    }

                    lineSfxCount++;
                    if (lineSfxCount >= GameAudioManager.GetInstance<Room5500AudioManager>().sfxLineWin.Length)
                    {
                        lineSfxCount = 0;
                    }

                    AdditionalLineAnimation(lineReference, winningLineObj);


                    yield return new WaitForSeconds(WinlineShowDelay());



                    StopIconOnTheLine(slotIconList);
                }
                hasPlayFeaturedIcon = true;
                callback?.Invoke();
            } while (!playOnceOnly);
        }

        /// <summary>
        /// Plays the animation only when the of-a-kind total is exactly 5 and fiveOfKind is
        /// assigned. Returns that animation's wait time, or 0 otherwise.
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
        /// Returns 0 whatever the display does, so this method asks for no extra wait.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            DisableAllLines();
            DisplayAllWinLine(winningLineList);

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 0.4f;
        }

        /// <summary>
        /// Returns the wait time: the custom option's value when the animation is switched off,
        /// otherwise 2.5 s, while the object hides itself after 2 s.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
            {
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            }

            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(2.0f));
            return 2.5f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Walks numberOfSymbolWon columns from the win's starting edge, marks each icon as winning
        /// and starts its idle animation. Example: direction -1 with 5 columns and 3 symbols gives
        /// start 4 and end 2, so j visits 4, 3 and 2 and stops at 1. Expects numberOfSymbolWon of
        /// at least 1, and every hit icon must be a Room5500SymbolManager for the cast.
        /// </summary>
        protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
        {
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }
            List<SlotIconManager> hitSymbolsToAnimate = new List<SlotIconManager>();
            hitSymbolsToAnimate.Clear();

            int start = direction == 1 ? 0 : currentSlotMachine.Cols() - 1;
            int end = start + (numberOfSymbolWon - 1) * direction;
            int j = start;

            do
            {
                int row = GetRowFromWinningLine(line, j);
                SlotIconManager iconManager = reels[j][row].GetComponent<SlotIconManager>();
                iconManager.isWinningSymbol = true;
                ((Room5500SymbolManager)iconManager).AnimateIdleIcon();
                hitSymbolsToAnimate.Add(iconManager);
                j += direction;
            } while (j != end + direction);

            return hitSymbolsToAnimate;
        }

        /// <summary>
        /// Skipped during a big win. Otherwise each hit icon moves 0.6 units along negative z, and
        /// StopAllAdditionalIconAnimation undoes this by restoring OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;
            foreach (SlotIconManager highSym in iconList)
            {
                highSym.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// Resets every SlotIconManager in the scene, not only those on the last line, to its
        /// OriginalPosition. It also hides a child named WinFrame where one exists.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);
            SlotIconManager[] allSlot = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager slot in allSlot)
            {
                slot.transform.localPosition = slot.OriginalPosition;
                Transform foundWinFrame = slot.transform.Find("WinFrame");
                if(foundWinFrame != null)
                {
                    foundWinFrame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides the line objects only; unlike DisableAllLines, it leaves sprite alpha alone and
        /// skips OnCleanUp.
        /// </summary>
        public override void ClearLine()
        {
            for(int i = 0; i < reelsSymbols.Length; i++)
            {
                if(reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Dims all symbols through the spin manager, which must be a Room5500SpinManager. It then
        /// shows line i and sets its number sprite to half-gray, which also sets alpha back to 1.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            ((Room5500SpinManager)currentSlotMachine.spinManager).DimAllSym();
            if (reelsLine != null && reelsLine.Length > 0)
                reelsLine[i].SetActive(true);

            if (UseNumberGlow && reelsSymbols != null && reelsSymbols.Length > 0)
                reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(0.5f, 0.5f, 0.5f);
        }

        /// <summary>
        /// Each set is shown only for its own locale, so any other locale hides both sets.
        /// </summary>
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
