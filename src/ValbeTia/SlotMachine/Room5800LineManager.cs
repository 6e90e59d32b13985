/*
 * Handles how winning lines are shown for this room. It dims every reel symbol and can show all
 * winning lines at once: each line gets its own state, its hit icons move forward, and a coroutine
 * starts each line-number animation through the win-line generator. It can also cycle through
 * lines one at a time with a pause, a rotating sound effect, a paytable event and payout text. All
 * of these paths use the lineGenerator that Awake finds. DisableAllLines and
 * StopAllAdditionalIconAnimation undo the dimming, the icon offsets and the number animation
 * before the next line is shown. Language changes turn the English and Chinese object sets on or
 * off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class Room5800LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage turns on only the set whose language matches the locale, so any locale
        /// other than EN or CN hides both sets.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;

        public GameObject[] chineseObject;

        [Space(10)]

        // reuse the pay line idle and win object to show the line number
        public GameObject[] payLineIdleObject;
        /// <summary>
        /// ResetLineNumber turns on every idle object and turns off every win object; none of the
        /// shown members switch them the other way.
        /// </summary>
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Awake finds this once with a scene search, and every display and stop path calls it, so
        /// a Room5800_WinLineGenerator must exist in the scene.
        /// </summary>
        Room5800_WinLineGenerator lineGenerator;

        protected override void DisableAllLines()
        {
            // OnCleanUp runs before the alpha and line objects are reset. The loop walks the
            // reelsSymbols indexes and uses the same index in reelsLine, so reelsLine needs at
            // least as many entries.
            OnCleanUp();


            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    // reset icon color to normal color
                    var color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    // Keeps the sprite's RGB and sets alpha back to 1, which undoes the 0.5 dim
                    // applied in DisplayAllWinLine.
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        void ResetLineNumber()
        {
            foreach (var item in payLineIdleObject)
            {
                item.SetActive(true);
            }
            foreach (var item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }

        /// <summary>
        /// base.Awake runs first. Then the generator is found and the class registers for language
        /// callbacks. Last, the five-of-a-kind object is hidden and the idle line numbers are
        /// shown, so nothing is left visible from the scene's saved state.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            lineGenerator = FindObjectOfType<Room5800_WinLineGenerator>();

            ValbeTia.Utils.LanguageManager.Register(this);
            fiveOfKind.SetActive(false);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // With no of-a-kind total there is nothing to show. During a big win the big-win
            // presentation owns the screen, so both cases leave the symbols untouched.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 
                || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> hitSymbol = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    // dim icon color
                    var color = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 0.5f);
                }

            }
            foreach (var winningLineObj in winningLineList)
            {
                hitSymbol.Clear();

                int line = winningLineObj.Line;

                SetAllWinLineStatus(line);
                
                // Only when line number animation is turned on 
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    // reset icon color to normal color
                    var color  = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(color.r, color.g, color.b, 1f);

                    reelsLine[line].SetActive(true);
                }

                hitSymbol = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                // Each call pushes the line's hit icons forward by -0.6 on z. An icon that sits on
                // several winning lines is pushed once per line.
                AdditionalIconAnimation(hitSymbol, line, true);
            }

            // ensure the line animation is off
            lineGenerator.StopLineNumberAnimation();
            // ensure the dimmer is off
            lineGenerator.DimLine(false);

            // start the animation
            StartCoroutine(AllWinLineAnimation(winningLineList));
        }

        /// <summary>
        /// Turns the dimmer on, then starts each line's number animation after a wait of at least
        /// one frame. The lines therefore begin one after another instead of all in the same frame.
        /// </summary>
        private IEnumerator AllWinLineAnimation(List<WinningLine> winningLineList)
        {
            // turn on the dimmer
            lineGenerator.DimLine(true);

            foreach (var winningLineObj in winningLineList)
            {
                yield return new WaitForSeconds(0.001f);

                int line = winningLineObj.Line;
                var tempLine = line;

                lineGenerator.PlayLineNumberAnimation(tempLine);
            }


        }

        /// <summary>
        /// Runs the base line animation first, then places the payout text at the positions of this
        /// winning line.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");

            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine);
        }

        /// <summary>
        /// Repeats forever unless playOnceOnly is set, and calls callback after each full pass. For
        /// each line, it clears the previous line, dims, waits 0.5 s (0.01 s in free-spin mode),
        /// animates the hit icons and the line number, plays a sound, raises the paytable event,
        /// shows the payout, waits WinlineShowDelay and then stops the icons. That makes about 2.5
        /// s per line in normal play.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log(string.Format("<color=cyan>Total winlines: </color>"+ winLines.Count));
            // The guard checks winLines, not the winningLineList argument.
            if (winLines.Count == 0)
            {
                yield break;
            }
            
            string metadata = string.Empty;
            bool isFirstIteration = true;

            int lineSfxCount = 0;
            do
            {
                foreach (var winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    // metadata is declared outside the loop, so a line with null Metadata reuses
                    // the value from the last line that had one.
                    if (winningLineObj.Metadata != null)
                    {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    lineGenerator.DimLine(true);

                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                        yield return new WaitForSeconds(0.5f);
                    else
                        yield return new WaitForSeconds(0.01f);

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);

                    lineGenerator.PlayLineNumberAnimation(line);

                    // Cycles through the line-win clips. With 3 clips the lines play 0, 1, 2, 0, 1
                    // and so on. With no clips nothing plays, and the counter resets every time.
                    if (lineSfxCount < ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<Sound.Room5800AudioManager>().sfxLineWin.Length)
                        ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<Sound.Room5800AudioManager>().PlayLineWinSfx(lineSfxCount);

                    lineSfxCount++;

                    if (lineSfxCount >= ValbeTia.SlotMachine.Sound.GameAudioManager.GetInstance<Sound.Room5800AudioManager>().sfxLineWin.Length)
                        lineSfxCount = 0;

                    // The icon code from the hit symbols goes to PaytableEvent together with the
                    // line.
                    int winIconCode = DetermineWinningIcon(slotIconList);
                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);
                    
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
        /// Only a total of exactly 5 with fiveOfKind assigned starts the animation. The returned
        /// seconds become the caller's wait, and 0 means no wait.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            else
            {
                return 0f;
            }
        }

        /// <summary>
        /// Returns 0 so the caller does not wait; the display and its number animation run on their
        /// own.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {

            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        /// <summary>
        /// If the custom option turns the animation off, the configured wait time is returned and
        /// nothing is shown. Otherwise the object shows for 1.5 s, but 2 s is returned.
        /// ResultPresentation adds 0.5, so it waits 2.5 s in total.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {

            // no Show Animation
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

        /// <summary>
        /// Each call adds another -0.6 to local z, and the offset builds up across calls. Only
        /// StopAllAdditionalIconAnimation resets it to OriginalPosition. isDisplayingAll is not
        /// read.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (SlotIconManager item in iconList)
            {
                if (!currentSlotMachine.spinManager.inBigWin)
                    item.transform.localPosition += new Vector3(0f, 0f, -0.6f);
            }

        }

        /// <summary>
        /// Each entry of position holds one row index per column, counted from the bottom. The
        /// index is turned into a top-based row with Rows() - 1 - value; with 3 rows, value 0
        /// becomes row 2. Columns past Cols() are ignored. Returns true at the first symbol whose
        /// Icon is 1.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; i++)
            {
                StringBuilder stringLine = new StringBuilder();

                for (int symbol = 0; symbol < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); symbol++)
                {
                    int rowFromBottom = position[i][symbol];
                    stringLine.Append(rowFromBottom);
                    int newRow = currentSlotMachine.Rows() - 1 - rowFromBottom;

                    var spriteManager = reels[symbol][newRow].GetComponent<SymbolManager>();

                    if (spriteManager.Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        /// <summary>
        /// Stops the number animation and the dimmer. It then searches the whole scene for
        /// SlotIconManager objects, puts each back at its OriginalPosition and hides its child
        /// named "WinFrame" if it has one.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            lineGenerator.StopLineNumberAnimation();
            lineGenerator.DimLine(false);


            SlotIconManager[] icons = FindObjectsOfType<SlotIconManager>();

            foreach (SlotIconManager icon in icons)
            {
                icon.transform.localPosition = icon.OriginalPosition;
                var winFrame = icon.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }
        }

        public void ChangeLanguage(ValbeTia.Utils.LanguageData data)
        {
            foreach (var item in englishObject)
            {
                item.SetActive(data.localeCode == ValbeTia.Utils.LocaleCode.EN);
            }
            foreach (var item in chineseObject)
            {
                item.SetActive(data.localeCode == ValbeTia.Utils.LocaleCode.CN);
            }

        }
    }
}
