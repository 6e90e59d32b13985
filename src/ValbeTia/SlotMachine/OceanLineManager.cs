/*
 * Customises win display on top of LineManagerV2. The reelsSymbols sprites are dimmed to half
 * alpha and then restored to mark winning lines, while winning icons are pulled one unit forward
 * on z and show their "frame" child animation. StopAllAdditionalIconAnimation and
 * ResetWinningSymbols undo what AdditionalIconAnimation sets. CheckFiveOfAKind reports the
 * five-of-a-kind animation length as a wait time, and ShowWinningSymbols returns zero.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class OceanLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;

        /// <summary>
        /// Runs OnCleanUp and then restores every non-null reelsSymbols sprite to opaque white.
        /// </summary>
        protected override void DisableAllLines()
        {
            OnCleanUp();

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1);
            }
        }

        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            base.ResetLineChecking();
        } 

        /// <summary>
        /// Dims every reelsSymbols entry except index i to alpha 0.5; entry i keeps whatever colour
        /// it already has.
        /// </summary>
        protected override void ShowCurrentWinLine(int i)
        {
            Debug.Log("Show Current Win Line " + i);

            for (int j = 0; j < reelsSymbols.Length; j++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[j] != null && j != i)
                {
                    reelsSymbols[j].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
                }
            }
        }

        protected override void DisplayAllWinLine(List<WinningLine> winningLineList)
        {
            // Nothing is shown when totalWinOfAKind is 0.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 0) return;

            var iconToAnimateList = new List<SlotIconManager>();
            Debug.Log("Total Win line count: " + winLines.Count);

            for (int i = 0; i < reelsSymbols.Length; i++)
            {
                if (reelsSymbols.Length > 0 && reelsSymbols[i] != null)
                    reelsSymbols[i].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 0.5f);
            }

            foreach (var line in winningLineList)
            {
                iconToAnimateList.Clear();
                int winningLine = line.Line;

                // A line's entry is brought back to full alpha only when UseNumberGlow is set;
                // otherwise it stays at the 0.5 alpha set above. The line number also indexes
                // reelsSymbols directly, so it must be within its length.
                if (reelsSymbols.Length > 0 && reelsSymbols[winningLine] != null && UseNumberGlow)
                    reelsSymbols[winningLine].GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);

                iconToAnimateList = GetHitSymbolsToAnimate(winningLine, line.NumberOfSymbol, line.Direction);

                AdditionalIconAnimation(iconToAnimateList, winningLine, true);
            }
        }

        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            // Shows the payout at the third entry of this line's reference row, with the coin
            // amount cast to int.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon, null);
        }

        public override void ResetWinningSymbols()
        {
            for (int i = 0; i < currentSlotMachine.Cols(); i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    // Hides the frame on every cell of the Cols() × Rows() grid in reels.
                    reels[i][j].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Searches the whole scene, so every SlotIconManager is reset, not only the ones on
            // this machine's reels.
            var iconObjs = FindObjectsOfType<SlotIconManager>();

            foreach (var obj in iconObjs)
            {
                obj.transform.localPosition = obj.OriginalPosition;

                var frameObj = obj.transform.Find("frame");

                if (frameObj != null)
                {
                    frameObj.gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (var icon in iconList)
            {
                float meegoBouncingEffect = -1f;
                // Offset from OriginalPosition rather than the current position, so repeated calls
                // stay at z − 1 and StopAllAdditionalIconAnimation can restore them.
                icon.transform.localPosition = icon.OriginalPosition + (Vector3.forward * meegoBouncingEffect);

                // Icons with value 1 or 801301 are moved forward but get no frame animation.
                if (icon.Icon != 1 && icon.Icon != 801301)
                {
                    var frameObj = icon.transform.Find("frame");

                    if (frameObj != null)
                    {
                        frameObj.GetComponent<tk2dSpriteAnimator>().PlayFromFrame(0);
                        frameObj.gameObject.SetActive(true);
                    }
                }
            }
        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Returns the five-of-a-kind animation's duration only when totalWinOfAKind is 5 and
            // fiveOfKind is assigned; the caller waits that many seconds.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }

            return 0f;
        }

        public override float ShowWinningSymbols(List<WinningSymbol> winningSymbolList)
        {
            return 0f;
        }
    }
}
