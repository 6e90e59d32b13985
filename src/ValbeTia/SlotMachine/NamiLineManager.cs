/*
 * Presents wins by lifting hit icons, showing each one's "frame" child and showing payouts, with a
 * particle-backed five-of-a-kind effect. StopAllAdditionalIconAnimation and ResetWinningSymbols
 * hide the frames again, and ResetLineChecking hides them before the base reset. CheckFiveOfAKind
 * returns the effect's 2 s length, or 0.
 */
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.Model;

namespace ValbeTia.SlotMachine
{
    public class NamiLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;
        public GameObject fiveOfKind_Particle;

        protected override void Awake()
        {
            base.Awake();
            // The particle starts hidden; only FiveOfKindAnimation shows it.
            fiveOfKind_Particle.SetActive(false);
        }
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            Debug.Log("show pay out text");
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }

        protected override void DisableAllLines()
        {
            OnCleanUp();
            base.DisableAllLines();
        }

        public override void ResetWinningSymbols()
        {
            for (var c = 0; c < currentSlotMachine.Cols(); c++)
            {
                for (var r = 0; r < currentSlotMachine.Rows(); r++)
                {
                    // Each cell is expected to have a child named frame.
                    reels[c][r].transform.Find("frame").gameObject.SetActive(false);
                }
            }
        }

        protected override float WinlineShowDelay()
        {
            return 4;
        }
        public override void ResetLineChecking()
        {
            ResetWinningSymbols();
            base.ResetLineChecking();
        }

        protected override void StopAllAdditionalIconAnimation()
        {
            var slotIconManagerList = FindObjectsOfType<SlotIconManager>();

            foreach (var iconReel in slotIconManagerList)
            {
                // Every SlotIconManager in the scene goes back to OriginalPosition, undoing the -1
                // z lift from AdditionalIconAnimation.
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
                icon.transform.localPosition = icon.OriginalPosition + Vector3.forward * liftVal;

                // Icons 1 and 4 are lifted but show no frame; unlike MachoLineManager, this does
                // not restart the animator.
                if (icon.Icon == 1 || icon.Icon == 4)
                {
                    continue;
                }

                var symbolMotion = icon.transform.Find("frame");
                if (symbolMotion != null)
                {
                    symbolMotion.gameObject.SetActive(true);
                }
            }


        }

        public override float CheckFiveOfAKind(List<WinningSymbol> winningSymbolList)
        {
            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 0;
        }

        /// <summary>
        /// With the particle on, grows fiveOfKind to 0.25 over 0.5 s; after 1.5 s it shrinks it to
        /// zero over 0.5 s and hides the particle. The returned 2 s covers the 1.5 s delay plus the
        /// 0.5 s shrink.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            fiveOfKind_Particle.SetActive(true);
            LeanTween.scale(fiveOfKind, new Vector3(0.25f, 0.25f, 0.25f), 0.5f).setEase(LeanTweenType.easeSpring);

            LeanTween.delayedCall(1.5f, () =>
            {
                LeanTween.scale(fiveOfKind, Vector3.zero, 0.5f).setEase(LeanTweenType.easeSpring);
                fiveOfKind_Particle.SetActive(false);
            });

            return 2;
        }
    }
}
