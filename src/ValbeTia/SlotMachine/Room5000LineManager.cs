/*
 * Presents this room's winning paylines. It dims the line-number sprites, lights each winning
 * line, shifts the hit symbols on z, and can step through the wins one at a time with payout text
 * and a symbol sound on the first pass. DisplayAllWinLine shows every win at once, while
 * LineSlotAnimation clears the previous line before each win and repeats the whole list until
 * playOnceOnly stops it after one pass. A five-of-a-kind banner appears only when totalWinOfAKind
 * is 6, and ChangeLanguage toggles the English and Chinese objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using ValbeTia.SlotMachine.PayTable;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine {
    public class Room5000LineManager : LineManagerV3, ILanguageManager
    {
        /// <summary>
        /// ChangeLanguage activates each of these objects only for its own locale.
        /// </summary>
        [SpaceAttribute(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// ResetLineNumber turns every idle object on and every win object off.
        /// </summary>
        [SpaceAttribute(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        protected override void DisableAllLines()
        {
            OnCleanUp();
            // Every line-number sprite is restored to full opacity and every line is hidden.
            // reelsLine is indexed up to reelsSymbols.Length, so it must be at least that long.
            for (int i = 0; i < this.reelsSymbols.Length; i++)
            {
                if(this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null)
                {
                    Color tempColor = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);
                }

                if (this.reelsLine[i] != null)
                {
                    this.reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            foreach (GameObject item in payLineIdleObject)
            {
                item.SetActive(true);
            }

            foreach(GameObject item in payLineWinObject)
            {
                item.SetActive(false);
            }
        }

        protected override void Awake()
        {
            base.Awake();
            // Registering here lets LanguageManager call ChangeLanguage on this object.
            LanguageManager.Register(this);
            // The banner starts hidden at z 60 until FiveOfKindAnimation shows it.
            fiveOfKind.SetActive(false);
            fiveOfKind.transform.localPosition = new Vector3(0, 0, 60);

            ResetLineNumber();
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when there is no of-a-kind win or while a big win is running.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0 || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> iconList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + this.winLines.Count);

            //Set all symbol to 50% opacity
            for (int i = 0; i < this.reelsSymbols.Length; i++)
            {
                if(this.reelsSymbols.Length > 0 && this.reelsSymbols[i] != null)
                {
                    Color tempColor = this.reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
                }
            }

            foreach (WinningLine winningLineObj in winningLineList)
            {
                iconList.Clear();

                //Needed to show winning line sequences
                int line = winningLineObj.Line;

                //Needed to Hit Animation
                SetAllWinLineStatus(line);

                // show number glow
                if (this.UseNumberGlow && this.reelsSymbols.Length > 0 && this.reelsSymbols[line] != null)
                {
                    Color tempColor = this.reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    this.reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1.0f);

                    // The line object is activated only inside this guard, so with UseNumberGlow
                    // off no line is drawn here.
                    this.reelsLine[line].SetActive(true);
                }

                iconList = this.GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);
                AdditionalIconAnimation(iconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(
           int[][] lineReference,
           WinningLine winningLine
       )
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            // The payout text is placed using the line positions from lineReference, after the
            // base animation has run.
            payout.DisplayPayoutAt(lineReference, winningLine);
        }


        protected override IEnumerator LineSlotAnimation(
            List<WinningLine> winningLineList,
            bool playOnceOnly = false,
            ReelsLineManager.CallbackFunction callback = null
        )
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();
            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // This checks the manager's own winLines count rather than the list that was passed
            // in.
            if (winLines.Count == 0)
                yield break;

            // metadata is declared outside the loop, so a line with null Metadata reuses the last
            // non-null value seen, even on a later pass.
            string metadata = string.Empty;
            bool isFirstIteration = true;
            // Without playOnceOnly the do-while has no exit of its own. The coroutine then keeps
            // cycling, calling callback after each pass, until it is stopped from outside.
            do {
                foreach (WinningLine winningLineObj in winningLineList)
                {
                    int line = winningLineObj.Line;
                    int numberOfSymbolWon = winningLineObj.NumberOfSymbol;

                    if (winningLineObj.Metadata != null)
                        metadata = winningLineObj.Metadata;

                    Debug.Log($"displaying animation for winline number:{line}, matched symbols count:{numberOfSymbolWon}");
                    // Each line starts from a cleared state: lines are hidden, numbers are at full
                    // opacity, and every icon is back at its original position.
                    this.DisableAllLines();

                    this.StopAllAdditionalIconAnimation();

                    // Free spin mode shortens the pause before each line from 0.5 seconds to 0.01
                    // seconds.
                    if (!currentSlotMachine.spinManager.enterFreeSpinMode)
                    {
                        yield return new WaitForSeconds(0.5f);
                    }
                    else
                    {
                        yield return new WaitForSeconds(0.01f);
                    }

                    // Get all symbols this won this line, this function will also turn on all symbols' light up animation
                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);
                    AdditionalIconAnimation(slotIconList, line);

                    int winIconCode = DetermineWinningIcon(slotIconList);
                    // When no winning icon is found, icon code 1 is used.
                    if (winIconCode == -1)
                        winIconCode = 1;
					
                    this.ShowCurrentWinLine(line);
                    this.PaytableEvent(winningLineObj, winIconCode);
                    this.AdditionalLineAnimation(lineReference, winningLineObj);

                    if (isFirstIteration)
                    {
                        // The first icon in the 201 to 299 range decides the sound, at index icon
                        // minus 201, so 203 gives 2. Until such an icon appears, icon 1 sets index
                        // 5 and icon 5 sets index 6, and later icons overwrite earlier ones.
                        int index = -1;
                        foreach (SlotIconManager s in slotIconList)
                        {
                            if (s.Icon > 200 && s.Icon < 300)
                            {
                                index = s.Icon - 201;
                                break;
                            }
                            else
                            {
                                if (s.Icon == 1)
                                    index = 5;
                                else if (s.Icon == 5)
                                    index = 6;
                            }
                        }

                        if (index != -1)
                            GameAudioManager.GetInstance<Room5000AudioManager>().PlaySymbolSfx(index);
                    }

                    // Each line stays visible for WinlineShowDelay, which is 2 seconds here,
                    // before its icons are stopped.
                    yield return new WaitForSeconds(WinlineShowDelay());

                    this.StopIconOnTheLine(slotIconList);
                }

                this.hasPlayFeaturedIcon = true;
                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }
            } while (!playOnceOnly);
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // The passed list is ignored. The banner plays only when totalWinOfAKind equals 6, in
            // which case the method returns FiveOfKindAnimation's 2 seconds, and otherwise it
            // returns 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 6 && fiveOfKind != null)
            {
                return this.FiveOfKindAnimation();
            }

            return 0f;
        }

        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " + currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            //Needed to show winning line sequences
            this.DisplayAllWinLine(winningLineList);

            return 0f;
        }

        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        protected override float FiveOfKindAnimation()
        {
            // Shows the banner at scale 1 and hides it after 1.5 seconds, yet reports 2 seconds to
            // the caller.
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1, 1, 1);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2.0f;
        }

        IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            foreach (SlotIconManager slotIconObj in iconList)
            {
                // Each hit symbol moves by -0.6 on z, and repeated calls add up.
                // StopAllAdditionalIconAnimation undoes the move by restoring OriginalPosition.
                slotIconObj.transform.localPosition += new Vector3(0.0f, 0.0f, -0.6f);
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // The search covers the whole scene, so every SlotIconManager is moved back and any
            // child named WinFrame is hidden.
            SlotIconManager[] sitches = FindObjectsOfType<SlotIconManager>();
            foreach(SlotIconManager sitch in sitches)
            {
                sitch.transform.localPosition = sitch.OriginalPosition;
                var winFrame = sitch.transform.Find("WinFrame");
                if (winFrame != null)
                {
                    winFrame.gameObject.SetActive(false);
                }
            }
        }

        public override void ClearLine()
        {
            // This only hides lines; unlike DisableAllLines it does not call OnCleanUp or restore
            // symbol opacity.
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsLine[i] != null)
                    reelsLine[i].SetActive(false);
            }
        }

        public void ChangeLanguage(LanguageData data)
        {
            // Any locale other than EN or CN hides both sets.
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
