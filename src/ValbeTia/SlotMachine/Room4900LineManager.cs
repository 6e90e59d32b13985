/*
 * Presents line wins for a five-reel machine. The line-number sprites are dimmed, then the winning
 * ones are lit again. Hit symbols are pushed forward on z, and a reel glow is shown where an icon
 * 61 on that reel is a winning symbol. DisplayAllWinLine shows every winning line at once. The
 * LineSlotAnimation coroutine steps through the lines one by one, with payout text and a symbol
 * sound on the first pass, and repeats unless told to play once. DisableAllLines and
 * StopAllAdditionalIconAnimation undo the dimming, glows and symbol offsets between lines. The
 * class registers with the language manager, so ChangeLanguage switches the English and Chinese
 * object sets.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room4900LineManager : LineManagerV3, ILanguageManager
    {
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;
        /// <summary>
        /// Indexed by reel number. DisplayAllWinLine addresses indices 0–4, so at least five
        /// entries are needed.
        /// </summary>
        public GameObject[] wildGlows;

        /// <summary>
        /// Indexed by reel. IsWildReel reads each reel's queued results, and IsWildWin reads its
        /// current icon managers.
        /// </summary>
        public ReelManagerV3[] reelManagers;

        protected override void Awake()
        {
            base.Awake();
            // Registering is what makes ChangeLanguage get called when the language changes.
            ValbeTia.Utils.LanguageManager.Register(this);

            // The five-of-a-kind banner starts hidden until FiveOfKindAnimation shows it.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60f);

            ResetLineNumber();
        }

        /// <summary>
        /// Undoes DisplayAllWinLine: every line-number sprite goes back to alpha 1, and all glows
        /// and line objects are hidden. reelsLine is indexed with the same i, so it must be at
        /// least as long as reelsSymbols.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            ResetWildGlows();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color spriteColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetWildGlows()
        {
            for (var i = 0; i < wildGlows.Length; i++)
            {
                wildGlows[i].SetActive(false);
            }
        }

        /// <summary>
        /// True as soon as any row of the reel's queued result is icon 61. Rows are counted by
        /// currentSlotMachine.Rows().
        /// </summary>
        private bool IsWildReel(int reelIndex)
        {
            for (var j = 0; j < currentSlotMachine.Rows(); j++)
            {
                var icon = reelManagers[reelIndex].GetQueuedIconResult(j);
                if (icon == 61)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Unlike IsWildReel, this reads the icons now on the reel. It needs an icon 61 that is
        /// also flagged isWinningSymbol, so a 61 that took no part in a win does not count.
        /// </summary>
        private bool IsWildWin(int reelIndex)
        {
            for (var j = 0; j < currentSlotMachine.Rows(); j++)
            {
                var symbol = reelManagers[reelIndex].GetSlotIconManagerOnRow(j);
                var icon = symbol.Icon;
                if (icon == 61)
                {
                    if (symbol.isWinningSymbol)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void ResetLineNumber()
        {
            foreach (GameObject item in payLineIdleObject)
            {
                item.SetActive(true);
            }

            foreach (GameObject item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Do not animate when WinType is None or BigWin total is calculated
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
                return;

            var slotIconList = new List<SlotIconManager>();

            // This logs the winLines field, which can differ in count from the winningLineList
            // parameter.
            Debug.Log("Total Win line count: " + winLines.Count);

            // Reset all symbol alpha to 0.5f to match the lines
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color spriteColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 0.5f);
                }
            }


            foreach (var winningLineObj in winningLineList)
            {
                slotIconList.Clear();

                var line = winningLineObj.Line;

                SetAllWinLineStatus(line);

                // Turn on the number glow for this line
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color spriteColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(spriteColor.r, spriteColor.g, spriteColor.b, 1f); // Glow is equal to the line alpha
                    reelsLine[line].SetActive(true);
                }

                // The isDisplayingAll flag is passed as true, but this class's
                // AdditionalIconAnimation ignores it and only shifts the icons on z.
                slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                AdditionalIconAnimation(slotIconList, line, true);
            }

            // The reel count is fixed at 5 here rather than read from the machine.
            int reels = 5;
            for (int i = 0; i < reels; i++)
            {
                if (IsWildReel(i) && IsWildWin(i))
                {
                    wildGlows[i].SetActive(true);
                }
            }
        }

        /// <summary>
        /// Additional Payout animation for the line
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Animation while showing the line for each reel
        /// </summary>
        /// <returns>The slot animation.</returns>
        /// <param name="winningLineList">Winning lines to show.</param>
        /// <param name="playOnceOnly">Show the lines only once.</param>
        /// <param name="callback">Called after each pass over the lines.</param>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            var slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The guard checks the winLines field, so the coroutine ends at once when that list is
            // empty, whatever winningLineList holds.
            if (winLines.Count == 0)
            {
                yield break;
            }
            // A placeholder for the lines that exceeds 5 reels
            var metadata = string.Empty;
            // Limits the symbol sound to the first pass over the lines.
            var isFirstIteration = true;

            // The do-while always makes one pass. When playOnceOnly is false it has no exit of its
            // own and repeats until the coroutine is stopped from outside.
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    var line = winningLineObj.Line;
                    var numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    // Set the metadata when needed
                    if (winningLineObj.Metadata != null)
                    {
                        // metadata keeps the last non-null value, so a later line without Metadata
                        // reuses the one from an earlier line.
                        metadata = winningLineObj.Metadata;
                    }

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);

                    // Clears the previous line's highlight first: alpha and glows through
                    // DisableAllLines, and symbol positions and win frames through
                    // StopAllAdditionalIconAnimation.
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();
                    // When free spin mode is being entered the pause is almost nothing, so lines
                    // change at once instead of after half a second.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    // 3. Play Additional Icon Animation Here
                    AdditionalIconAnimation(slotIconList, line);

                    var winIconCode = DetermineWinningIcon(slotIconList);

                    //[2]Show current winline
                    ShowCurrentWinLine(line);

                    //[3]Add wilds here
                    for (int i = 0; i < numberOfSymbolWon; i++)
                    {
                        // The loop index doubles as the reel index, so only reels 0 to
                        // numberOfSymbolWon-1 are checked. A 3-symbol win can light glows on reels
                        // 0–2 only.
                        if (IsWildReel(i) && IsWildWin(i))
                        {
                            wildGlows[i].SetActive(true);
                        }
                    }

                    // [b].[2] Do Payout logic here - this also runs custom animation for each icons
                    PaytableEvent(winningLineObj, winIconCode);

                    // [d].[4] Additional Payout animation - e.g. text display, multiply
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    if (isFirstIteration)
                    {
                        // -1 means no sound. An icon in 201–299 maps to Icon-201 and ends the
                        // scan, so 202 gives 1. Icon 1 sets 4 but the scan goes on, so a big-pay
                        // icon later in the list replaces it.
                        int symIndex = -1;
                        foreach (var item in slotIconList)
                        {
                            if (item.Icon > 200 && item.Icon < 300) // Bigpay
                            {
                                symIndex = item.Icon - 201;
                                break;
                            }
                            else if (item.Icon == 1) // Wild
                            {
                                symIndex = 4;
                            }
                        }    
                        
                        if(symIndex != -1) // Detected Hihg Pay or Wild combination play sound
                        {
                            Room4900AudioManager.GetInstance<Room4900AudioManager>().PlaySymbolSfx(symIndex);
                        }
                    }

                    // Each line stays up for WinlineShowDelay (2 s) after its 0.5 s lead-in, then
                    // its icons are stopped before the next line.
                    yield return new WaitForSeconds(WinlineShowDelay());
                    StopIconOnTheLine(slotIconList);
                }

                // The flags are set and the callback fires once per full pass over the lines, not
                // once per line.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }

            } while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Only an of-a-kind count of exactly 5 triggers the banner. The returned value is how
            // long the caller should wait, and it is 0 otherwise.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY" + "\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);
            // Always returns 0, so callers get no wait time from showing every line at once.
            return 0;
        }

        #region Animations
        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);

            // The banner hides after 1.5 s, while the caller is told to wait 2 s.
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
            // Skipped during a big win, so icons keep their position then.
            if (currentSlotMachine.spinManager.inBigWin)
                return;


            foreach (var slotIconManager in iconList)
            {
                // The offset adds up: two calls without StopAllAdditionalIconAnimation in between
                // leave an icon 1.2 forward. StopAllAdditionalIconAnimation resets it to
                // OriginalPosition.
                slotIconManager.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }
        #endregion

        /// <summary>
        /// Each position row holds one row value per reel, read up to Cols() reels. A value maps to
        /// element Rows()-1-value of that reel, so with 3 rows a value of 0 reads element 2. The
        /// method returns true on the first icon 1 it finds.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for(int i = 0; i < position.Length; i++)
            {
                StringBuilder logStr = new StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    var currentIndex = position[i][j];
                    logStr.Append(currentIndex);
                    var reelsIndex = currentSlotMachine.Rows() - 1 - currentIndex;

                    if(reels[j][reelsIndex].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
               
                }
            }

            return false;
        }


        protected override void StopAllAdditionalIconAnimation()
        {
            // FindObjectsOfType covers every SlotIconManager in the scene, not only this machine's
            // icons. Each one goes back to OriginalPosition and has its child "WinFrame" hidden
            // when present.
            foreach (var sprite in FindObjectsOfType<SlotIconManager>())
            {
                sprite.transform.localPosition = sprite.OriginalPosition;
                var frame = sprite.transform.Find("WinFrame");
                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// Hides only the line objects. Unlike DisableAllLines, it leaves sprite alpha and wild
        /// glows as they are.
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

        #region Language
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
        #endregion
    }
}
