/*
 * Displays winning lines for this machine. It shows the payout at a fixed position of each line,
 * pulls winning icons forward and turns on their "frame" child, and undoes both on cleanup. It
 * also plays a five-of-a-kind pop-up whose duration it returns to the caller as a wait time.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class LemonLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;
        public GameObject fiveOfKind_Particle;

        protected override void Awake()
        {
            base.Awake();

            fiveOfKind_Particle.SetActive(false);
        }
        
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            // The third entry of the line's reference picks the payout position; the coin amount
            // is truncated to int.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int) winningLine.CoinWon);
        }

        protected override void DisableAllLines()
        {
            // Cleanup runs before the base disables the lines.
            OnCleanUp();
            base.DisableAllLines();
        }

        public override void ResetWinningSymbols()
        {
            for (var j = 0; j < currentSlotMachine.Cols(); j++)
            {
                for (var i = 0; i < currentSlotMachine.Rows(); i++)
                {
                    // Hides the frame on every reel cell, column by column.
                    reels[j][i].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override float WinlineShowDelay()
        {
            return 3.5f;
        }

        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            
            base.ResetLineChecking();
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            // Scene-wide search, so icons outside this manager's reels are reset too.
            var slotIconManagers = FindObjectsOfType<SlotIconManager>();

            foreach (var icon in slotIconManagers)
            {
                icon.transform.localPosition = icon.OriginalPosition;

                var frame = icon.transform.Find("frame");

                if (frame != null)
                {
                    frame.gameObject.SetActive(false);
                }
            }
        }

        protected override void AdditionalIconAnimation(List<SlotIconManager> iconList, int line, bool isDisplayingAll = false)
        {
            foreach (var icon in iconList)
            {
                var distance = -1.0f;

                // Shifts the icon 1 unit along negative z from its original position;
                // StopAllAdditionalIconAnimation restores it.
                icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * distance;

                // Icons with value 1 or 801301 are moved but get no frame.
                if (icon.Icon != 1 && icon.Icon != 801301)
                {
                    var frame = icon.transform.Find("frame");

                    if (frame != null)
                    {
                        frame.gameObject.SetActive(true);
                    }
                }
            }
        }
        
        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            // Requires a five-of-a-kind win and a fiveOfKind object; otherwise returns 0 so the
            // caller does not wait.
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0f;
        }

        /// <summary>
        /// Scales up over 0.5s, starts shrinking at 1.5s for another 0.5s and hides the particle;
        /// the returned 2.0 matches that 1.5 + 0.5.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind_Particle.SetActive(true);
            
            LeanTween.scale(fiveOfKind, new Vector3(0.25f, 0.25f, 0.25f), 0.5f).setEase(LeanTweenType.easeOutBack);
            
            LeanTween.delayedCall(1.5f, () =>
            {
                LeanTween.scale(fiveOfKind, Vector3.zero, 0.5f).setEase(LeanTweenType.easeOutBack);
                fiveOfKind_Particle.SetActive(false);
            });
            
            return 2.0f;
        }
    }
}
