/*
 * Drives how winning paylines are shown on this machine's reels, as a LineManagerV3 subclass that
 * also follows language changes. ShowAllWinLines clears old highlights. Unless the spin has no
 * of-a-kind win or is in a big win, it then dims every reel symbol, re-lights the lines that won,
 * raises their icons and plays one symbol sound for the top-ranked winning symbol.
 * LineSlotAnimation then cycles through the lines one at a time: it resets icons, animates the
 * current line, plays a rotating line sound and shows that line's payout. The WinLineGenerator
 * found in Awake plays and stops the payline number animations on both paths.
 */
namespace ValbeTia.SlotMachine {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using SlotMachine.Model;
    using Sound;
    using ValbeTia.Utils;
    using UnityEngine;

    public class Room5900LineManager : LineManagerV3, ILanguageManager {
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;
        /// <summary>
        /// Found once in Awake with FindObjectOfType, so a WinLineGenerator has to be in the scene
        /// when this component wakes.
        /// </summary>
        private WinLineGenerator lineGenerator;

        /// <summary>
        /// Restores full symbol alpha and hides each line highlight after the base cleanup;
        /// reelsLine is indexed over the length of reelsSymbols, so it needs at least as many
        /// entries.
        /// </summary>
        protected override void DisableAllLines ()
        {
            OnCleanUp ();

            for (int x = 0; x < reelsSymbols.Length; x++) {
                if (reelsSymbols.Length > 0 && reelsSymbols [x] != null) {
                    var symbolColor = reelsSymbols [x].GetComponent<tk2dSprite> ().color;
                    reelsSymbols [x].GetComponent<tk2dSprite> ().color = new Color (symbolColor.r, symbolColor.g, symbolColor.b, 1f);
                }

                if (reelsLine [x] != null) {
                    reelsLine [x].SetActive (false);
                }
            }
        }

        /// <summary>
        /// Puts every payline number back in its idle look: idle objects shown, win objects hidden.
        /// </summary>
        private void ResetLineNumber ()
        {
            foreach (var idle in payLineIdleObject) {
                idle.SetActive (true);
            }
            foreach (var win in payLineWinObject) {
                win.SetActive (false);
            }
        }

        protected override void Awake ()
        {
            base.Awake ();
            lineGenerator = FindObjectOfType<WinLineGenerator> ();
            // Registering here is what makes ChangeLanguage receive locale changes.
            LanguageManager.Register (this);
            fiveOfKind.SetActive (false);
            ResetLineNumber ();
        }

        [SerializeField]
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is highlighted when the spin has zero of-a-kind wins or while a big win is
            // playing.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 
                || currentSlotMachine.spinManager.inBigWin)
                return;

            var slotsList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            // Every symbol is first dimmed to half alpha; only lines that won get alpha 1 back
            // below, so the winners stand out.
            for (var x = 0; x < reelsSymbols.Length; x++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[x] != null)
                {
                    var symbolColor = reelsSymbols[x].GetComponent<tk2dSprite>().color;
                    reelsSymbols[x].GetComponent<tk2dSprite>().color =
                        new Color(symbolColor.r, symbolColor.g, symbolColor.b, 0.5f);
                }
            }

            // A symbol's rank is its index in this list, so later entries outrank earlier ones; a
            // symbol not in the list ranks -1.
            List<int> scatterValues = new List<int> { 104, 103, 102, 101, 204, 203, 202, 201, 1};
            int highestRank = -1;
            int symbol = scatterValues[0];
            int highestNumberOfSymbols = 0;

            foreach (var winningLineObj in winningLineList)
            {
                slotsList.Clear();

                var line = winningLineObj.Line;
                // display green color line background
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    var lineSymbolColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color =
                        new Color(lineSymbolColor.r, lineSymbolColor.g, lineSymbolColor.b, 1f);
                                        
                    reelsLine[line].SetActive(true);
                }
                
                slotsList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

                // Because the test is >=, a later line with an equal rank replaces the earlier
                // line's symbol. The count is only ever raised, never reset when the rank goes up:
                // a 5-symbol line of 104 (rank 0) followed by a 3-symbol line of 1 (rank 8) plays
                // the sound for symbol 1 with count 5.
                var tempRank = scatterValues.FindIndex(x => x == winningLineObj.Symbol);
                if (tempRank >= highestRank)
                {
                    highestRank = tempRank;
                    symbol = winningLineObj.Symbol;
                    var totalSymbols = winningLineObj.NumberOfSymbol;
                    if (totalSymbols > highestNumberOfSymbols)
                    {
                        highestNumberOfSymbols = totalSymbols;
                    }
                }

                AdditionalIconAnimation(slotsList, line, true);
            }
            // Stops any running number animations before the staggered coroutine restarts them for
            // each winning line.
            lineGenerator.StopLineNumberAnimation();
            StartCoroutine(AllWinLineAnimation(winningLineList));
            
            // play symbol sfx
            if (symbol != -1)
            {
                GameAudioManager.GetInstance<Room5900AudioManager>().PlaySymbolSfx(symbol, highestNumberOfSymbols);
            }
        }

        /// <summary>
        /// Each line waits a tiny delay before its number animation starts, and WaitForSeconds
        /// resumes no sooner than the next frame, so the animations start at least a frame apart,
        /// in list order.
        /// </summary>
        IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList) {
            foreach(var winningLineObj in winningLineList ) {
                yield return new WaitForSeconds(0.001f);
                var line = winningLineObj.Line;
                var tempLine = line;
                lineGenerator.PlayLineNumberAnimation(tempLine);
            }
        }


        /// <summary>
        /// Runs the base line animation first, then places the payout text for this line using the
        /// reel reference grid.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference,winningLine);
            payout.DisplayPayoutAt (lineReference, winningLine);
        }

        /// <summary>
        /// Walks along the line from the left edge for direction 1 or from the right edge for -1,
        /// marking each hit icon and playing its idle animation. With 5 columns, direction -1 and 3
        /// symbols, the start is 4, the end is 2, and reels 4, 3 and 2 are visited. Each icon must
        /// be a Room5900SymbolManager, or the cast throws.
        /// </summary>
        protected List<SlotIconManager> GetHitSymbolsToAnimateV2(int line, int numberOfSymbolWon, int direction = 1)
        {
            if (direction == -1)
            {
                Debug.Log("winning direction from the right");
            }
            var slotIcon = new List<SlotIconManager>();
            slotIcon.Clear();

            int startRowIndex = (direction == 1) ? 0 : currentSlotMachine.Cols() - 1;
            int endRowIndex = startRowIndex + (numberOfSymbolWon - 1) * direction;

            int reelIndex = startRowIndex;
            do
            {
                var rowIndex = GetRowFromWinningLine(line, reelIndex);
                var slotIconManager = reels[reelIndex][rowIndex].GetComponent<SlotIconManager>();
                slotIconManager.isWinningSymbol = true;
                ((Room5900SymbolManager) slotIconManager).AnimateIdleIcon();
                slotIcon.Add(slotIconManager);
                reelIndex += direction;
            } while (reelIndex != endRowIndex + direction);

            return slotIcon;
        }

        /// <summary>
        /// For each line it clears highlights, waits 0.01 s, resets every icon, animates the
        /// current line's icons and number, plays a line sound and the payout, holds for
        /// WinlineShowDelay (0.5 s) and then stops those icons. After each full pass it sets
        /// hasPlayFeaturedIcon and invokes callback; with playOnceOnly false it repeats until the
        /// coroutine is stopped.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList,
            bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The check is on the winLines field, not on the list passed in.
            if (winLines.Count == 0)
                yield break;

            string metadata = string.Empty;

            int lineSfxCount = 0;
            do
            {
                // display all winlines
                foreach (var winningLineObj in winningLineList)
                {
                    // get winline number
                    var line = winningLineObj.Line;

                    // get number of matched symbols
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" +
                              numberOfSymbolWon);

                    // disable all glowing effect
                    DisableAllLines();
                    yield return new WaitForSeconds(0.01f);
                    StopAllAdditionalIconAnimation();

                    // get the icons that have to be animated in the winline
                    slotIconList = GetHitSymbolsToAnimateV2(line, numberOfSymbolWon, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);
                    
                    lineGenerator.PlayLineNumberAnimation(line);
                    ShowCurrentWinLine(line);

                    // play line sfx
                    if (lineSfxCount < GameAudioManager
                            .GetInstance<Room5900AudioManager>().sfxLineWin.Length)
                    {
                        GameAudioManager.GetInstance<Room5900AudioManager>().PlayLineWinSfx(lineSfxCount);
                    }

                    lineSfxCount++;
                    if (lineSfxCount >= GameAudioManager
                            .GetInstance<Room5900AudioManager>().sfxLineWin.Length)
                    {
                        lineSfxCount = 0;
                    }

                    AdditionalLineAnimation(lineReference, winningLineObj);
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                hasPlayFeaturedIcon = true;

                if (callback != null)
                    callback();
            } while (!playOnceOnly);
        }

        /// <summary>
        /// Returns how long the caller should wait: the five-of-a-kind time when the spin's
        /// of-a-kind total is exactly 5, otherwise 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
            if(currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
                return FiveOfKindAnimation ();
            }
            return 0f;
        }

        /// <summary>
        /// Always returns 0, so callers that use the result as a wait time do not pause for the
        /// all-lines display.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList) {
            
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");
            // disable glowing
            DisableAllLines();

            // display all winlines
            DisplayAllWinLine(winningLineList);

            return 0;
        }

        protected override float WinlineShowDelay ()
        {
            return 0.5f;
        }

        /// <summary>
        /// When the custom option disables the animation, returns the configured wait instead.
        /// Otherwise the banner is shown for 2 s and 2.5 s is returned, leaving half a second after
        /// it hides.
        /// </summary>
        protected override float FiveOfKindAnimation ()
        {
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;

            fiveOfKind.SetActive (true);
            fiveOfKind.transform.localScale = new Vector3 (1f, 1f, 1f);
            StartCoroutine (StopFiveAnimation (2f));
            return 2.5f;
        }

        private IEnumerator StopFiveAnimation (float time)
        {
            yield return new WaitForSeconds (time);
            fiveOfKind.SetActive (false);
        }

        /// <summary>
        /// Skipped during a big win. Each call adds -0.6 to the icon's local z rather than setting
        /// it; StopAllAdditionalIconAnimation undoes this by restoring OriginalPosition.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if(currentSlotMachine.spinManager.inBigWin)
                return;
            foreach(var icon in iconList){
                icon.transform.localPosition += new Vector3(0f,0f,-.6f);
            }
        }

        /// <summary>
        /// Searches the whole scene, not only these reels, for SlotIconManager components, and
        /// casts each one to Room5900SymbolManager to dim it, so every such icon in the scene has
        /// to be that type.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            lineGenerator.StopLineNumberAnimation();

            var icons = FindObjectsOfType<SlotIconManager>();
            foreach(var icon in icons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                var winFrameObj = icon.transform.Find("WinFrame");
                ((Room5900SymbolManager) icon).AnimateDimIcon();
                if (winFrameObj != null)
                {
                    winFrameObj.gameObject.SetActive(false);
                }
            }
            
        }

        /// <summary>
        /// Unlike DisableAllLines, this only hides the line highlights; symbol alpha and the base
        /// cleanup are left alone.
        /// </summary>
        public override void ClearLine() {
             
            for (var x = 0; x < reelsSymbols.Length; x++) {
                if (reelsLine [x] != null) {
                    reelsLine [x].SetActive (false);
                }
            }
        }

        /// <summary>
        /// A locale other than EN or CN hides both object sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data) {
			foreach(var go in englishObject)
			{
				go.SetActive(data.localeCode == LocaleCode.EN);
			}

			foreach(var go in chineseObject)
			{
				go.SetActive(data.localeCode == LocaleCode.CN);
			}
		}
    }
}
