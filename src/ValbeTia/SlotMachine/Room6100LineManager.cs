/*
 * Presents the winning paylines for one slot room. It dims the reel number sprites, highlights the
 * winning lines and their icons, picks a symbol sound from each line's icons, and shows a
 * five-of-a-kind banner. DisplayAllWinLine shows every win at once, while LineSlotAnimation is a
 * coroutine that steps through the lines one at a time. Before each line, LineSlotAnimation resets
 * the previous highlight through DisableAllLines and StopAllAdditionalIconAnimation. Icons are
 * raised by a z offset while shown and return to their OriginalPosition when animation stops.
 * English and Chinese objects are swapped when LanguageManager reports a locale change.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Sound;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine
{
    public class Room6100LineManager : LineManagerV3, ILanguageManager
    {
        #region Delegate Event Declaration

        public delegate void PassSymbolObject(GameObject symbol);

        #endregion

        #region OnDelegate Event

        /// <summary>
        /// Raised from PlayCurrentSymbolAnimation with the GameObject of an icon whose code is 8201
        /// or 8211.
        /// </summary>
        public event PassSymbolObject OnPassSymbolObject;

        #endregion
        #region Public Variables

        /// <summary>
        /// englishObject are shown only for the EN locale and chineseObject only for CN; any other
        /// locale hides both sets.
        /// </summary>
        [Space(10)]
        public GameObject[] englishObject;
        public GameObject[] chineseObject;

        /// <summary>
        /// Per-line indicators: ResetLineNumber turns every idle object on and every win object
        /// off.
        /// </summary>
        [Space(10)]
        public GameObject[] payLineIdleObject;
        public GameObject[] payLineWinObject;
        public tk2dTextMesh[] payLineNumberText;

        #endregion
        /// <summary>
        /// Runs OnCleanUp, then restores each reel number sprite to full alpha and hides its line,
        /// undoing the 0.5 dimming done by DisplayAllWinLine. The loop runs over reelsSymbols, so
        /// reelsLine needs at least as many entries.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();
            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1);
                }

                if (reelsLine[i] != null)
                {
                    reelsLine[i].SetActive(false);
                }
            }
        }

        private void ResetLineNumber()
        {
            // Called from Awake, so the paylines start in their idle look.
            foreach (var obj in payLineIdleObject)
            {
                obj.SetActive(true);
            }

            foreach (var obj in payLineWinObject)
            {
                obj.SetActive(false);
            }
        }
        
        #region Overrided Methods
        /// <summary>
        /// Registers for language changes and hides the five-of-a-kind banner, so the banner only
        /// appears through FiveOfKindAnimation.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            LanguageManager.Register(this);
            fiveOfKind.SetActive(false);
            ResetLineNumber();
        }

        /// <summary>
        /// Shows every winning line at once. All number sprites are dimmed to half alpha, then each
        /// winning line's sprite is lifted back to full alpha and its line shown when UseNumberGlow
        /// is set. Nothing happens when no of-a-kind win was recorded or a big win is on screen.
        /// </summary>
        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0
                || currentSlotMachine.spinManager.inBigWin)
            {
                return;
            }

            List<SlotIconManager> iconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);

            // Each counter starts at -1, so after one increment it reads 0, and ">= 0" below means
            // "seen at least once". Example: two lines whose icons are all skipped codes leave
            // _lowIcon at 1 and _kingIcon at -1.
            int _type = -1;
            int _lowIcon = -1;
            int _queenIcon = -1;
            int _kingIcon = -1;

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    Color tempColor = reelsSymbols[i].GetComponent<tk2dSprite>().color;
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 0.5f);
                }
            }

            // reelsSymbols and reelsLine are indexed by the winning line number, so each payline
            // has its own sprite and line object.
            foreach (WinningLine winningLineObj in winningLineList)
            {
                iconList.Clear();

                int line = winningLineObj.Line;

                SetAllWinLineStatus(line);

                if (UseNumberGlow && reelsSymbols.Length > 0 && reelsSymbols[line] != null)
                {
                    Color tempColor = reelsSymbols[line].GetComponent<tk2dSprite>().color;
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(tempColor.r, tempColor.g, tempColor.b, 1);

                    reelsLine[line].SetActive(true);
                }

                // showing all winning icons on the line
                iconList = GetHitSymbolsToAnimate(line, winningLineObj.NumberOfSymbol, winningLineObj.Direction);

                int icon = DetermineWinningIcon(iconList);

                // -1 means DetermineWinningIcon found only skipped codes; codes from 201 to 299
                // count toward _kingIcon, and anything else toward _queenIcon.
                if (icon == -1) _lowIcon++;
                else if (icon > 200 && icon < 300) _kingIcon++;
                else _queenIcon++;

                // Passing true marks the show-all path. The z offset it applies adds up for icons
                // that sit on more than one winning line, until StopAllAdditionalIconAnimation
                // resets them.
                AdditionalIconAnimation(iconList, line, true);
            }

            // Priority order: any low line gives type 0, otherwise any king line gives 1,
            // otherwise 2.
            if (_lowIcon >= 0) _type = 0;
            else if (_kingIcon >= 0) _type = 1;
            else _type = 2;

            // The sound plays only when at least one low line was counted, which is also the only
            // case where _type is 0.
            if (_lowIcon != -1)
                GameAudioManager.GetInstance<Room6100AudioManager>().PlaySymbolSfx(_type);
        }
        /// <summary>
        /// Returns the code of the first icon, in list order, that isn't 1, 8201 or 8211. An empty
        /// list, or one holding only those codes, yields -1. Example: [1, 8201, 203, 12] returns
        /// 203.
        /// </summary>
        protected override int DetermineWinningIcon(List<SlotIconManager> slotIcons)
        {
            foreach (var icon in slotIcons)
            {
                if (icon.Icon != 1 && icon.Icon != 8201 && icon.Icon != 8211)
                {
                    return icon.Icon;
                }
            }

            return -1;
        }

        /// <summary>
        /// Marks and animates a winning icon; for codes 8201 and 8211 it also hands the icon's
        /// GameObject to OnPassSymbolObject subscribers.
        /// </summary>
        protected override void PlayCurrentSymbolAnimation(SlotIconManager tempIcon)
        {
            tempIcon.isWinningSymbol = true;
            tempIcon.AnimateIcon();

            if (tempIcon.Icon == 8201 || tempIcon.Icon == 8211)
            {
                OnPassSymbolObject.Invoke(tempIcon.gameObject);
            }
        }

        /// <summary>
        /// Runs the base line animation first, then places the payout text for this line using the
        /// line's reference grid.
        /// </summary>
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            base.AdditionalLineAnimation(lineReference, winningLine);
            this.payout.DisplayPayoutAt(lineReference, winningLine, null);
        }

        /// <summary>
        /// Cycles through the winning lines. For each line it clears the previous highlight and
        /// waits 0.5 s (0.01 s in free spin mode). It then raises and animates the hit icons, shows
        /// the line and payout, holds for WinlineShowDelay (2 s) and stops the icons. With
        /// playOnceOnly false the pass repeats until the coroutine is stopped from outside, and
        /// callback runs after every full pass.
        /// </summary>
        protected override IEnumerator LineSlotAnimation(List<WinningLine> winningLineList, bool playOnceOnly = false,
            ReelsLineManager.CallbackFunction callback = null)
        {
            List<SlotIconManager> slotIconList = new List<SlotIconManager>();

            Debug.Log("<color=cyan>Total winlines: </color>" + winLines.Count);
            // The exit test reads the winLines field, while the loop below walks the
            // winningLineList argument.
            if (winLines.Count == 0)
            {
                yield break;
            }

            // metadata is overwritten only when a line carries non-null Metadata, so a line
            // without it reuses the last value seen.
            string metadata = string.Empty;

            bool isFirstIteration = true;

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

                    Debug.Log("displaying animation for winline number:" + line + ", matched symbols count:" +
                              numberOfSymbolWon);

                    // Clearing first leaves only the current line's sprite, line and raised icons
                    // visible; without it, highlights from earlier lines would stack.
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

                    slotIconList = GetHitSymbolsToAnimate(line, numberOfSymbolWon, metadata, winningLineObj.Direction);

                    AdditionalIconAnimation(slotIconList, line);
                    int winIconCode = DetermineWinningIcon(slotIconList);

                    ShowCurrentWinLine(line);

                    PaytableEvent(winningLineObj, winIconCode);
                    AdditionalLineAnimation(lineReference, winningLineObj);

                    // The symbol sound plays on the first pass only, so repeated cycles stay
                    // silent.
                    if (isFirstIteration)
                    {
                        int _type = -1;

                        // A code from 201 to 299 decides at once with type Icon - 201 (203 gives
                        // 2). Otherwise codes 1, 25 and 5 set 4, 5 and 6, and the last one found
                        // stands. Example: icons 1, 25, 202 give 4, then 5, then 1 and the loop
                        // stops.
                        foreach (var _slotIcon in slotIconList)
                        {
                            if (_slotIcon.Icon > 200 && _slotIcon.Icon < 300)
                            {
                                _type = _slotIcon.Icon - 201;
                                break;
                            }
                            else if (_slotIcon.Icon == 1)
                            {
                                _type = 4;
                            }
                            else if (_slotIcon.Icon == 25)
                            {
                                _type = 5;
                            }
                            else if (_slotIcon.Icon == 5)
                            {
                                _type = 6;
                            }
                        }

                        if(_type != -1)
                            GameAudioManager.GetInstance<Room6100AudioManager>().PlaySymbolSfx(_type);
                    }

                    yield return new WaitForSeconds(WinlineShowDelay());

                    StopIconOnTheLine(slotIconList);
                } // foreach (WinningLine winningLineObj in winningLineList)

                // Set once the first full pass over all lines has finished.
                hasPlayFeaturedIcon = true;

                isFirstIteration = false;

                if (callback != null)
                {
                    callback();
                }
            } while (!playOnceOnly);
        }

        #endregion

        #region Abstracted Methods
        /// <summary>
        /// Only a five-of-a-kind result with a banner assigned starts the animation. The returned
        /// seconds are how long the spin manager waits, and 0 means no wait.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
                return FiveOfKindAnimation();

            return 0;
        }

        /// <summary>
        /// FOR SYMBOL BUNDLES
        /// </summary>
        /// <param name="winningLineList"></param>
        /// <returns></returns>
        public override float ShowAllWinLines(List<WinningLine> winningLineList)
        {
            Debug.Log("Show All Win Lines ONLY\n<color=lime><b>Total Win of a Kind: " +
                      currentSlotMachine.spinManager.slotdata.totalWinOfAKind + "</b></color>");

            DisplayAllWinLine(winningLineList);

            // Returns 0 in every case, so the caller adds no wait for this display.
            return 0;
        }

        /// <summary>
        /// Seconds each line stays on screen in LineSlotAnimation before the next line.
        /// </summary>
        protected override float WinlineShowDelay()
        {
            return 2f;
        }

        /// <summary>
        /// When the room option skips the animation, its configured wait is returned and the banner
        /// stays hidden. Otherwise the banner shows at unit scale and StopFiveAnimation hides it
        /// after 1.5 s. The 2 s returned keeps the caller waiting past that hide.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            if (currentSlotMachine.customOption.noFiveOfKindAnimation)
                return currentSlotMachine.customOption.noFiveOfKindAnimationWaitTime;
            
            fiveOfKind.SetActive(true);
            fiveOfKind.transform.localScale = new Vector3(1f, 1f, 1f);
            StartCoroutine(StopFiveAnimation(1.5f));
            return 2; // wait time
        }

        private IEnumerator StopFiveAnimation(float time)
        {
            yield return new WaitForSeconds(time);
            fiveOfKind.SetActive(false);
        }

        /// <summary>
        /// Shifts each icon by -0.6 on z, and is skipped during a big win. The offset is added to
        /// the current position, so only StopAllAdditionalIconAnimation puts icons back.
        /// </summary>
        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            if (currentSlotMachine.spinManager.inBigWin)
                return;

            foreach (var iconManager in iconList)
            {
                iconManager.transform.localPosition += new Vector3(0, 0, -0.6f);
            }
        }

        /// <summary>
        /// position holds one row index per column for each line, and that row counts from the
        /// other end of the reel. With 3 rows, row 0 maps to reels[j][2]. Returns true at the first
        /// icon with code 1; columns past Cols() are ignored.
        /// </summary>
        private bool HaveWildInWinningSymbol(int[][] position)
        {
            for (int i = 0; i < position.Length; ++i)
            {
                System.Text.StringBuilder str = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int row = position[i][j];
                    str.Append(row);
                    int kk = currentSlotMachine.Rows() - 1 - row;
                    if (reels[j][kk].GetComponent<SymbolManager>().Icon == 1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Searches the whole scene for SlotIconManager instances, so icons outside these reels are
        /// reset too. Each icon goes back to OriginalPosition, and its child named WinFrame, if
        /// present, is hidden.
        /// </summary>
        protected override void StopAllAdditionalIconAnimation()
        {
            var iconManagerList = FindObjectsOfType<SlotIconManager>();
            foreach (var iconManager in iconManagerList)
            {
                iconManager.transform.localPosition = iconManager.OriginalPosition;

                var winFrameObj = iconManager.transform.transform.Find("WinFrame");

                if (winFrameObj != null)
                    winFrameObj.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Hides every line object but leaves the number sprites' alpha as it is, unlike
        /// DisableAllLines.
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
        
        #endregion
        
        #region Language Manager
        /// <summary>
        /// Only EN and CN are handled; any other locale code hides both object sets.
        /// </summary>
        public void ChangeLanguage(LanguageData data)
        {
            foreach (var obj in englishObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.EN);
            }
            
            foreach (var obj in chineseObject)
            {
                obj.SetActive(data.localeCode == LocaleCode.CN);
            }
        }
        #endregion
    }
}
