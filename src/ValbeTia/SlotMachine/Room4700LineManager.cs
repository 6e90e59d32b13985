/*
 * Presents winning lines for this slot room. It dims every line-number sprite, brings back each
 * winning line's sprite and line object, and moves the hit icons forward. One path shows every
 * winning line at once. A coroutine path cycles through the lines one at a time, adding payout
 * text, paytable events and a symbol sound on its first pass. DisableAllLines and
 * StopAllAdditionalIconAnimation reset the shared sprite alpha, line objects and icon positions
 * before each line is shown. Registering with LanguageManager in Awake lets ChangeLanguage switch
 * the English and Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine {
    public class Room4700LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage shows only one of these two sets; if the locale is neither EN nor CN,
        /// both sets are hidden.
        /// </summary>
        [Space(10f)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;
        /// <summary>
        /// ResetLineNumber turns every idle object on and every win object off.
        /// </summary>
        [Space(10f)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        /// <summary>
        /// Calls OnCleanUp, then undoes the 0.5 alpha dimming from DisplayAllWinLine and hides each
        /// line object. reelsLine is indexed with the same i as reelsSymbols, so it must be at
        /// least as long.
        /// </summary>
        protected override void DisableAllLines() {
            OnCleanUp();

            for (var i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    var sprite = reelsSymbols[i].GetComponent<tk2dSprite>();
                    var color = sprite.color;

                    sprite.color = new Color(color.r, color.g, color.b, 1f);
                }
                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        /// <summary>
        /// Puts the pay-line markers back in their idle state: all idle objects active, all win
        /// objects inactive.
        /// </summary>
        private void ResetLineNumber(){
            foreach(GameObject go in payLineIdleObject){
                go.SetActive(true);
            }
            foreach(GameObject go in payLineWinObject){
                go.SetActive(false);
            }
        }

        /// <summary>
        /// Registering here makes ChangeLanguage run on locale changes. The five-of-a-kind object
        /// starts hidden at local x/y 0 with z 60, and the pay-line markers start idle.
        /// </summary>
        protected override void Awake(){
            base.Awake();
            LanguageManager.Register(this);

            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0f, 0f, 60f);
            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList) {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin) {
                return;
            }

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++) {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null) {
                    var sprite = reelsSymbols[i].GetComponent<tk2dSprite>();
                    var color = sprite.color;

                    sprite.color = new Color(color.r, color.g, color.b, 0.5f);
                }
            }

            foreach (WinningLine winningLineObj in winningLineList) {
                slotIconList.Clear();

                int line = winningLineObj.Line;

                SetAllWinLineStatus(line);

                // The line number indexes reelsSymbols and reelsLine directly, so every winning
                // line number must be a valid index into both arrays. The sprite and line object
                // come back only when UseNumberGlow is set.
                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null) {
                    var sprite = reelsSymbols[line].GetComponent<tk2dSprite>();
                    var color = sprite.color;

                    sprite.color = new Color(color.r, color.g, color.b, 1f);
                    reelsLine[line].SetActive(true);
                }

                // isDisplayingAll is true here, but AdditionalIconAnimation moves icons the same
                // way either way. An icon on two winning lines is moved twice, ending -1.2 in z.
                slotIconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                AdditionalIconAnimation(slotIconList, line, true);
            }
        }

        /// <summary>
        /// The base animation runs first, then the payout amount is drawn at the line's positions
        /// with no callback.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine) {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Coroutine that shows the winning lines one at a time. It quits at once if the winLines
        /// field is empty, whatever list is passed in. Each pass resets the previous line, waits,
        /// shows and sounds the line, holds it for WinlineShowDelay, then stops its icons. After
        /// each full pass it invokes the callback. It repeats forever unless playOnceOnly is true.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false, CallbackFunction callback = null) {

            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);

            //if there are no winlines, don't display
            if (winLines.Count == 0) {
                yield break;
            }
            // Declared outside the loops, so a line whose Metadata is null reuses the metadata of
            // the last line that had one, even from an earlier pass.
            string metadata = string.Empty;
            bool isFirstIteration = true;
            do {
                foreach (WinningLine winningLineObj in winningLineList) {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;
                    if (winningLineObj.Metadata != null) {
                        metadata = winningLineObj.Metadata;
                    }
                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" + numberOfSymbolWon);
                    DisableAllLines();
                    StopAllAdditionalIconAnimation();

                    // In free-spin mode the gap between lines drops from 0.5s to 0.01s.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode) {
                        yield return new WaitForSeconds(0.5f);
                    }else {
                        yield return new WaitForSeconds(0.01f);
                    }

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);
                    int winIconCode = DetermineWinningIcon(slotIconList);

                    // -1 means every icon was in DetermineWinningIcon's wild set, or the list was
                    // empty; 1 is then used as the icon code.
                    if(winIconCode == -1)
                    {
                        winIconCode = 1;
                    }

                    ShowCurrentWinLine(line);
                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays only on the first pass through the lines, never on
                    // repeats of the loop.
                    if (isFirstIteration) {
                        int audioSymbol = -1;
                        // The first icon coded 201 to 299 sets the sound index to Icon - 201 and
                        // ends the search; for example 205 gives 4. Code 212 is first rewritten on
                        // the icon itself to 202, giving 1. Codes 1 or 61 set 5, but the search
                        // goes on, so a later 2xx icon replaces it.
                        foreach (SlotIconManager slotIcon in slotIconList) {
                            if (slotIcon.Icon > 200 && slotIcon.Icon < 300) {
                                if(slotIcon.Icon == 212) {
                                    slotIcon.Icon = 202;
                                }
                                audioSymbol = slotIcon.Icon - 201;
                                break;
                            } else if (slotIcon.Icon == 1 || slotIcon.Icon == 61) {
                                audioSymbol = 5;
                            }
                        }

                        if (audioSymbol != -1) {
                            GameAudioManager.GetInstance<Room4700AudioManager>().PlaySymbolSfx(audioSymbol);
                        }
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                }

                // Set after every pass, including the first, and the callback also fires once per
                // pass.
                hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null) {
                    callback.Invoke();
                }

                // if once is set to true, exit the infinite loop
            } while (!playOnceOnly);
        }

        /// <summary>
        /// Returns the delay to wait before other animation: 2 when the of-a-kind total is exactly
        /// 5 and the object exists, otherwise 0.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList) {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null) {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        /// <summary>
        /// Returns 0 because DisplayAllWinLine does no timed animation, so no delay is needed.
        /// </summary>
        public override float ShowAllWinLines(List<WinningLine> winningLineList) {
            Debug.Log("Show All Win Lines ONLY\n" + "<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);
            return 0f;
        }

        protected override float WinlineShowDelay() {
            return 2.1f;
        }

        /// <summary>
        /// The object hides after 1.5s, but the method returns 2. Other symbol animation therefore
        /// starts 0.5s after it disappears.
        /// </summary>
        protected override float FiveOfKindAnimation() {
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2f; // This returns the delay before any other symbol animation starts.
        }

        private IEnumerator StopFiveAnimation(float time)  {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Returns the code of the first icon that is not 1, 8021, 8031 or 801301. Code 212 is
        /// rewritten to 202 on the icon itself before it is returned.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager slotIcon in slotIcons)
            {
                if (slotIcon.Icon != 1 && slotIcon.Icon != 8021 && slotIcon.Icon!= 8031 && slotIcon.Icon != 801301)
                {
                    if (slotIcon.Icon == 212)
                    {
                        slotIcon.Icon = 202;
                    }
                    return slotIcon.Icon;
                }
            }

            return -1;  //all wilds, winning symbol is 1
        }

        /// <summary>
        /// Mirror of DetermineWinningIcon: returns the first icon whose code is in that same
        /// four-code set, or -1.
        /// </summary>
        protected override int DeterminingWildWinIcon(List<SlotIconManager> slotIcons)
        {
            foreach (SlotIconManager slotIcon in slotIcons)
            {
                if (slotIcon.Icon == 1 || slotIcon.Icon == 8021 || slotIcon.Icon == 8031 || slotIcon.Icon == 801301)
                {
                    return slotIcon.Icon;
                }
            }

            return -1;
        }

        /// <summary>
        /// Moves each icon 0.6 toward negative z. The move adds to the current position, so
        /// repeated calls stack until StopAllAdditionalIconAnimation restores OriginalPosition.
        /// Nothing moves while a big win is playing.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false) {
            if (currentSlotMachine.spinManager.inBigWin) {
                return;
            }

            foreach (SlotIconManager slotIcon in iconList) {
                slotIcon.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        private bool HaveWildInWinningSymbol(int[][] position)  {
            for (var i = 0; i < position.Length; i++) {
                var posArr = new System.Text.StringBuilder();
                for (var j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++) {
                    var slotIndex = position[i][j];
                    posArr.Append(slotIndex);

                    var index = currentSlotMachine.Rows() - 1 - slotIndex;
                    if (reels[j][index].GetComponent<SymbolManager>().Icon == 1) {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches the whole scene rather than this line's icons. It resets every SlotIconManager
        /// to its OriginalPosition, hides any child named WinFrame and stops its animation.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation() {
            var icons = FindObjectsOfType<SlotIconManager>();
            foreach (SlotIconManager slotIcon in icons) {
                slotIcon.transform.localPosition = slotIcon.OriginalPosition;
                var child = slotIcon.transform.Find("WinFrame");
                if (child != null) {
                    child.gameObject.SetActive(false);
                }

                slotIcon.StopAnimateIcon();
            }
        }

        /// <summary>
        /// Hides only the line objects. Unlike DisableAllLines, it leaves sprite alpha as it is and
        /// does not call OnCleanUp.
        /// </summary>
        public override void ClearLine() {
            for (var i = 0; i < reelsSymbols.Length; i++) {
                if (reelsLine[i] != null) {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        public void ChangeLanguage(LanguageData data) {
            for (int i = 0; i < englishObject.Length; i++)
            {
                englishObject[i].SetActive(data.localeCode == LocaleCode.EN);   
            }

            for (int i = 0; i < chineseObject.Length; i++)
            {
                chineseObject[i].SetActive(data.localeCode == LocaleCode.CN);
            }
        }
    }
}
