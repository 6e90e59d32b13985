/*
 * Presents wins by tinting the sprites in reelsSymbols, lifting hit icons and playing the
 * animation on each icon's "frame" child. DisplayAllWinLine dims every reelsSymbols sprite to half
 * alpha and relights each winning line's entry when UseNumberGlow is set. It then passes that
 * line's hit icons to AdditionalIconAnimation. StopAllAdditionalIconAnimation and
 * ResetWinningSymbols undo the lift and hide the frames, and DisableAllLines makes every sprite
 * opaque white again. CheckFiveOfAKind reads the spin manager's slotdata to decide how long a
 * caller waits.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class MachoLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;
        /// <summary>
        /// Runs OnCleanUp, then sets every non-null reelsSymbols entry to opaque white, undoing the
        /// half-alpha dimming from ShowCurrentWinLine and DisplayAllWinLine.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (var i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
                }
            }
        }

        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        /// <summary>
        /// Dims every reelsSymbols entry except index i to half alpha; entry i is not recoloured,
        /// so it keeps whatever colour it already had.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);
            for (var _i = 0; _i < reelsSymbols.Length; _i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[_i] != null && _i != i)
                {
                    reelsSymbols[_i].GetComponent<tk2dSprite>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.5f);
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // An of-a-kind count of 0 leaves every sprite untouched.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0)
                return;

            var iconList = new List<SlotIconManager>();

            Debug.Log("Total Win line count: " + winLines.Count);
            for (var i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                {
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f, 0.5f);
                }
            }

            foreach (var winningLine in winningLineList)
            {
                iconList.Clear();

                var line = winningLine.Line;
                // The line index also indexes reelsSymbols, and that entry goes back to full white
                // only when UseNumberGlow is on.
                if (reelsSymbols.Length > 0 && reelsSymbols[line] != null && UseNumberGlow)
                {
                    reelsSymbols[line].GetComponent<tk2dSprite>().color = new Color(255f / 255f, 255f / 255f, 255f / 255f);
                }

                iconList = GetHitSymbolsToAnimate(line, winningLine.NumberOfSymbol, winningLine.Direction);

                AdditionalIconAnimation(iconList, line, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            // Shows the payout at the third entry of the line's reference row; the int cast drops
            // any fraction, so 12.7 coins display as 12.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }

        /// <summary>
        /// Hides the frame child of every cell across Cols() by Rows(); each cell is expected to
        /// have a child named frame.
        /// </summary>
        public override void ResetWinningSymbols()
        {
            for (var c = 0; c < currentSlotMachine.Cols(); c++)
            {
                for (var r = 0; r < currentSlotMachine.Rows(); r++)
                {
                    reels[c][r].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Finds every SlotIconManager in the scene, not only those on these reels, moves it
            // back to OriginalPosition and hides its frame if it has one.
            var slotIconManagerList = FindObjectsOfType<SlotIconManager>();

            foreach (var iconReel in slotIconManagerList)
            {
                iconReel.transform.localPosition = iconReel.OriginalPosition;

                var symbolMotion = iconReel.transform.Find("frame");
                if (symbolMotion != null)
                {
                    symbolMotion.gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            var liftVal = -1f;
            foreach (var icon in iconList)
            {
                // Each hit icon moves -1 on local z from OriginalPosition, and
                // StopAllAdditionalIconAnimation restores that position.
                icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * liftVal;

                // Icons 1 and 801301 keep the lift but get no frame animation.
                if (icon.Icon == 1 || icon.Icon == 801301)
                {
                    continue;
                }

                var symbolMotion = icon.transform.Find("frame");
                if (symbolMotion != null)
                {
                    // The animator restarts from frame 0 before the frame is shown, so a repeat
                    // hit replays from the start.
                    symbolMotion.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
                    symbolMotion.gameObject.SetActive(true);
                }
            }
        }

        /// <summary>
        /// Returns the five-of-a-kind animation length only when slotdata reports five of a kind
        /// and fiveOfKind is assigned, else 0; MachoSpinManager.ResultPresentation waits this long
        /// before counting coins.
        /// </summary>
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            return 0;
        }
    }
}
