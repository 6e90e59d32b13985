/*
 * Adds line-specific visuals to LineManagerV2. For each winning line, it tints the three payout
 * frames under reelObject with the colour of the matching line sprite under masterLine, then shows
 * the coin amount at a position taken from the line reference. The five-of-a-kind wait applies
 * only to a total of five, and winning symbols add no wait.
 */
using System.Collections.Generic;
using ValbeTia.SlotMachine.Model;
using ValbeTia.SlotMachine.Controller;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class KiwiLineManager : LineManagerV2
    {
        public GameObject masterLine;
        public GameObject reelObject;

        protected override void DisableAllLines()
        {
            // Clean-up runs before the base disables the lines.
            OnCleanUp();
            base.DisableAllLines();
        }
        protected override void AdditionalLineAnimation(int[][] lineReference, WinningLine winningLine)
        {
            SetFramesColour(winningLine.Line.ToString());
            // The third entry of the line's reference row picks the payout position, and the coin
            // amount is truncated to an int.
            payout.DisplayPayoutAt(lineReference[winningLine.Line][2], (int)winningLine.CoinWon);
        }

        private void SetFramesColour(string code)
        {
            int line = int.Parse(code);
            line += 1;
            code = line.ToString("00");

            Color masterLineColor = masterLine.transform.Find("Line" + code).Find("line_01").GetComponent<SpriteRenderer>().color;

            reelObject.transform.Find("TextPayoutOne").Find("frame").GetComponent<SpriteRenderer>().color = (masterLineColor);
            reelObject.transform.Find("TextPayoutTwo").Find("frame").GetComponent<SpriteRenderer>().color = (masterLineColor);
            reelObject.transform.Find("TextPayoutThree").Find("frame").GetComponent<SpriteRenderer>().color = (masterLineColor);

        }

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
