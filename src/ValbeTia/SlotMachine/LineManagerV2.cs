/*
 * Marks winning symbols on the reels and shows one payout text. ShowWinningSymbols passes each
 * winning symbol's positions to ShowWinAtPosition, which flips row numbers into reels array
 * indexes, brings icons forward and animates them. It also sets slotdata.totalWinOfAKind to 5 when
 * a five-of-a-kind is found and a fiveOfKind object exists. In that case it returns the 2-second
 * five-of-a-kind tween time; otherwise it returns 1. ResetWinInfo clears that flag, hides the
 * payout texts and cancels the tweens before the base reset.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public class LineManagerV2 : ReelsLineManager
    {
        /// <summary>
        /// LeanTween ids from FiveOfKindAnimation, kept so CancelFiveOfKind can stop each step.
        /// </summary>
        protected int scaleBigFiveOfKind;
        protected int scaleZeroFiveOfKind;
        protected int DelayScaleFiveDescr;

        [System.Serializable]
        public class PayoutInfo
        {
            [Tooltip("Payout Text object arrange from the top to the bottom")]
            public GameObject[] textPayout;

            /// <summary>
            /// rowPosition indexes textPayout, whose entries run top to bottom.
            /// </summary>
            public void DisplayPayoutAt(int rowPosition, int amountWin, string txtColor = null)
            {
                ShowCoinsWinPayout(amountWin, textPayout[rowPosition], txtColor);
            }

            /// <summary>
            /// Returns the row stored for one column of a payline, clamping a column past the end
            /// to the last one. Example: with five coordinates and expectedColumn 7, index 4 is
            /// read. Negative columns are not clamped.
            /// </summary>
            public int GetRowPosition(int[] paylineCoordinates, int expectedColumn = 0)
            {
                if (expectedColumn >= paylineCoordinates.Length - 1)
                {
                    expectedColumn = paylineCoordinates.Length - 1;
                }
                return paylineCoordinates[expectedColumn];
            }

            /// <summary>
            /// Hides every payout text; destroyed Unity objects compare equal to null and are
            /// skipped.
            /// </summary>
            public void DeactivatePayoutText()
            {
                bool isDeactivatedAnyPreviousPayoutText = false;
                foreach (GameObject txtObj in textPayout)
                {
                    if (!txtObj.Equals(null))
                    {
                        txtObj.SetActive(false);
                        isDeactivatedAnyPreviousPayoutText = true;
                    }
                }
                if (isDeactivatedAnyPreviousPayoutText)
                {
                    Debug.Log("Deactivated the Payout Text");
                }
            }
            /// <summary>
            /// Hides all payout texts before showing the chosen one, so only one is visible at a
            /// time. The colour is applied only when a string is given.
            /// </summary>
            private void ShowCoinsWinPayout(int amountWin, GameObject textPayoutObject, string txtColor)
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

                // Amounts above 1,000,000 are divided by 1000 with integer truncation and suffixed
                // "K", so 1,234,567 shows "1,234K". Exactly 1,000,000 prints in full, and 0 prints
                // "0"; group separators follow the current culture.
                if (amountWin > 1000000)
                {
                    long amountWinTemp = (long)amountWin / 1000;
                    textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWinTemp.ToString("###,###,###,##0") + "K";
                }
                else
                    textPayoutObject.GetComponent<EasyFontTextMesh>().Text = amountWin.ToString("###,###,###,##0");
            }
        }

        [Header("Payout Texts")]
        public PayoutInfo payout;

        #region Methods
        /// <summary>
        /// Processes the whole list in one pass.
        /// </summary>
        public override float ShowWinningSymbols(List<ValbeTia.SlotMachine.Model.WinningSymbol> winningSymbolList)
        {
            for (int i = 0; i < winningSymbolList.Count; i++)
            {
                ShowWinAtPosition(winningSymbolList[i].Position);
                if (winningSymbolList[i].TotalWinOfAKind == 5)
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

        protected void OnDisable()
        {
            OnCleanUp();
        }

        protected virtual void OnCleanUp()
        {
            payout.DeactivatePayoutText();
        }

        /// <summary>
        /// Each inner array gives one row per column, read only up to Cols(). Row numbers are
        /// flipped for the reels array: with 3 rows, row 0 maps to index 2. Subclasses that return
        /// true from DisplaySpecialSlotIcon take over the display, and AnimateIcon is skipped.
        /// </summary>
        public virtual void ShowWinAtPosition(int[][] position)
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


                    if (!DisplaySpecialSlotIcon(slotIconManager))
                    {
                        slotIconManager.AnimateIcon();
                    }
                }
            }

        }

        /// <summary>
        /// Applies the same Rows() - 1 - row flip to the stored payline row.
        /// </summary>
        protected override int GetRowFromWinningLine(int line, int col)
        {
            int row = lineReference[line][col];
            row = currentSlotMachine.Rows() - 1 - row;
            return row;
        }

        /// <summary>
        /// Hook for subclasses; returning false leaves the default AnimateIcon.
        /// </summary>
        protected virtual bool DisplaySpecialSlotIcon(SlotIconManager slotIconManager)
        {
            return false;
        }

        public override void ResetWinInfo()
        {
            currentSlotMachine.spinManager.slotdata.totalWinOfAKind = 0;
            payout.DeactivatePayoutText();
            CancelFiveOfKind();
            base.ResetWinInfo();
        }

        /// <summary>
        /// Timeline: scales to 0.25 over 0.5 s, then at 1.5 s scales to zero over 0.5 s, ending at
        /// 2.0 s, the value returned.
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
        /// Cancels all three tween ids and snaps the object to scale zero. Before the first
        /// animation the ids hold 0.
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
