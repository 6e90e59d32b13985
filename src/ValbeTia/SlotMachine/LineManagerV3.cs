/*
 * Marks winning symbols on the reels and shows payouts on a grid of text objects indexed by reel
 * column and row. ShowWinningSymbols marks every winning symbol at once and returns the 2-second
 * five-of-a-kind time or 1 second. ShowWinningSymbolsBySequence instead cycles through the symbols
 * one at a time, stopping all icon animations before each and raising an update event for it.
 * Showing any payout hides every other payout text first. ResetWinInfo clears the five-of-a-kind
 * flag, the payout texts and the tweens before the base reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class LineManagerV3 : ReelsLineManager
    {
        /// <summary>
        /// Tween ids from FiveOfKindAnimation, cancelled together in CancelFiveOfKind.
        /// </summary>
        protected int scaleBigFiveOfKind;
        protected int scaleZeroFiveOfKind;
        protected int DelayScaleFiveDescr;

        [System.Serializable]
        public class PayoutInfoV2
        {
            [System.Serializable]
            public class PayoutReel
            {
                [Tooltip("Payout Text object arrange from the top to the bottom")]
                public GameObject[] textPayout;
            }

            /// <summary>
            /// Outer index is the reel column; each reel's textPayout runs top to bottom.
            /// </summary>
            [Tooltip("Payout Reel object arrange from the left to the right")]
            public PayoutReel[] payoutReel;

            public virtual void DisplayPayoutAt(int[][] lineReference, ValbeTia.SlotMachine.Model.WinningLine winningLine, string txtColor = null)
            {
                // A Line of -1 displays nothing.
                if (winningLine.Line == -1)
                {
                    return;
                }
                // Picks the column for the text. Three or more symbols use column 2. Shorter lines
                // use the last matched column counted from the left when Direction is positive, or
                // 5 - count counting from the right. Example: two symbols give column 1 left to
                // right and column 3 otherwise; one symbol gives 0 or 4.
                int n = winningLine.NumberOfSymbol >= 3 ? 2 : winningLine.Direction > 0 ? winningLine.NumberOfSymbol - 1 : 5 - winningLine.NumberOfSymbol;
                // The row comes straight from lineReference, without the Rows() - 1 - row flip
                // used for icons.
                ShowCoinsWinPayout((int)winningLine.CoinWon, payoutReel[n].textPayout[lineReference[winningLine.Line][n]], txtColor);
            }

            /// <summary>
            /// Direct placement by column and row, for callers that already know the cell.
            /// </summary>
            public void DisplayPayoutAt(int winAmount, int column, int row, string txtColor = null)
            {
                ShowCoinsWinPayout(winAmount, payoutReel[column].textPayout[row], txtColor);
            }

            /// <summary>
            /// Walks every reel's texts; destroyed Unity objects compare equal to null and are
            /// skipped.
            /// </summary>
            public void DeactivatePayoutText()
            {
                foreach (PayoutReel reel in payoutReel)
                {
                    foreach (GameObject txtObj in reel.textPayout)
                    {
                        if (!txtObj.Equals(null))
                        {
                            txtObj.SetActive(false);
                        }
                    }
                }
            }

            /// <summary>
            /// Only the chosen text stays visible. Amounts above 1,000,000 are shown in thousands
            /// with integer truncation and a "K" suffix, so 2,500,999 shows "2,500K".
            /// </summary>
            protected void ShowCoinsWinPayout(int amountWin, GameObject textPayoutObject, string txtColor)
            {
                DeactivatePayoutText();
                textPayoutObject.SetActive(true);
                Debug.Log("Showing the payout.. text");
                if (txtColor != null)
                {
                    Color currentTxtColor = Color.black;
                    ColorUtility.TryParseHtmlString(txtColor, out currentTxtColor);
                    textPayoutObject.GetComponent<EasyFontTextMesh>().FontColorTop = currentTxtColor;
                }

                if(amountWin > 1000000)
                {
                    long amountWinTemp = (long)amountWin / 1000;
                    textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWinTemp.ToString("###,###,###,##0") + "K";
                }
                else
                    textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWin.ToString("###,###,###,##0");
            }
        }

        [Header("Payout Texts")]
        public PayoutInfoV2 payout;

        #region Methods
        /// <summary>
        /// Same all-at-once marking as the sequential version, without stopping earlier animations.
        /// </summary>
        public override float ShowWinningSymbols(List<ValbeTia.SlotMachine.Model.WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                ShowWinAtPosition(winningSymbolList[i].Position);
                if(winningSymbolList[i].TotalWinOfAKind == 5)
                {
                    if (fiveOfKind != null)
                    {
                        currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                    }
                }
            }

            if (currentSlotMachine.spinManager.slotdata.totalWinOfAKind == 5 && fiveOfKind != null)
            {
                return FiveOfKindAnimation();
            }
            return 1f;
        }

        /// <summary>
        /// Never ends by itself: each symbol in turn has all icon animations stopped, is shown, is
        /// raised as DoUpdateWinningSymbol and then held for delayTime. After the last symbol the
        /// cycle starts over, so the caller must stop the coroutine.
        /// </summary>
        public override IEnumerator ShowWinningSymbolsBySequence(float delayTime, List<ValbeTia.SlotMachine.Model.WinningSymbol> winningSymbolList)
        {
            while (true)
            {
                for (int i = 0; i < winningSymbolList.Count; i++)
                {
                    StopIconAnimate();
                    ShowWinAtPosition(winningSymbolList[i].Position);
                    if (winningSymbolList[i].TotalWinOfAKind == 5)
                    {
                        if (fiveOfKind != null)
                        {
                            currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 5;
                        }
                    }

                    Controller.SlotMachineEvent.DoUpdateWinningSymbol(winningSymbolList[i]);

                    yield return new WaitForSeconds(delayTime);
                }
            }
        }

        /// <summary>
        /// Stops the animation of every icon across all reels and rows.
        /// </summary>
        public void StopIconAnimate()
        {
            for (int i = 0; i < reels.Length; i++)
            {
                for (int j = 0; j < currentSlotMachine.Rows(); j++)
                {
                    reels[i][j].GetComponent<SlotIconManager>().StopAnimateIcon();
                }
            }
        }

        protected void OnDisable()
        {
            OnCleanUp();
        }

        protected virtual void OnCleanUp()
        {
            payout.DeactivatePayoutText();
        }

        /// <summary>
        /// Reads at most Cols() entries per position array and flips each row with Rows() - 1 -
        /// row. It brings the icon to z = -0.6, flags it as winning, and animates it unless
        /// DisplaySpecialSlotIcon handles it.
        /// </summary>
        protected virtual void ShowWinAtPosition(int[][] position)
        {

            for (int i = 0; i < position.Length; i++)
            {

                System.Text.StringBuilder koordinatBuild = new System.Text.StringBuilder();
                for (int j = 0; j < Mathf.Min(position[i].Length, currentSlotMachine.Cols()); j++)
                {
                    int row = position[i][j];
                    koordinatBuild.Append(row);
                    int inverseRow = currentSlotMachine.Rows() - 1 - row;
                    
                    SlotIconManager slotIconManager = reels[j][inverseRow].GetComponent<SlotIconManager>();
                    slotIconManager.transform.localPosition = new Vector3(slotIconManager.transform.localPosition.x, slotIconManager.transform.localPosition.y, -0.6f);
                    slotIconManager.isWinningSymbol = true;

                    if(!DisplaySpecialSlotIcon(slotIconManager))
                    {
                        slotIconManager.AnimateIcon();
                    }
                }
            }

        }

        /// <summary>
        /// Payline rows are stored bottom-based and flipped here to reels array indexes.
        /// </summary>
        protected override int GetRowFromWinningLine(int line, int col)
        {
            int row = lineReference[line][col];
            row = currentSlotMachine.Rows() - 1 - row;
            return row;
        }

        protected virtual bool DisplaySpecialSlotIcon(SlotIconManager slotIconManager)
        {
            return false;
        }

        /// <summary>
        /// Clearing totalWinOfAKind here stops the next spin from seeing the previous
        /// five-of-a-kind.
        /// </summary>
        public override void ResetWinInfo()
        {
            currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 0;
            payout.DeactivatePayoutText();
            CancelFiveOfKind();
            base.ResetWinInfo();
        }

        /// <summary>
        /// The tweens run 0.5 s up to 0.25 scale, a hold until 1.5 s, and 0.5 s back to zero, so 2
        /// s is returned.
        /// </summary>
        protected override float FiveOfKindAnimation()
        {
            scaleBigFiveOfKind = LeanTween.scale(fiveOfKind, new Vector3(0.25f, 0.25f, 0.25f), 0.5f).setEase(LeanTweenType.easeSpring).id;
 
            DelayScaleFiveDescr = LeanTween.delayedCall(1.5f, () =>
            {
                scaleZeroFiveOfKind = LeanTween.scale(fiveOfKind, Vector3.zero, 0.5f).setEase(LeanTweenType.easeSpring).id;
            }).id;
            return 2f;
        }

        /// <summary>
        /// Does nothing when no fiveOfKind object is assigned.
        /// </summary>
        public void CancelFiveOfKind()
        {
            if (fiveOfKind != null)
            {
                LeanTween.cancel(scaleBigFiveOfKind);
                LeanTween.cancel(DelayScaleFiveDescr);
                LeanTween.cancel(scaleZeroFiveOfKind);
                fiveOfKind.transform.localScale = Vector3.zero;
            }
        }
        #endregion
    }

}
