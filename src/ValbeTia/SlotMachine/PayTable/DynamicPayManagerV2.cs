/*
 * Shows payouts for one symbol code as rows of count and amount, each row with its own indicator.
 * Awake binds each row's text objects to TextRenderers. Start picks the divisor from the slot
 * machine and fills the texts for the current bet, and bet-change events refill them. On a
 * winning-line event every indicator goes off; when the line's icon matches symbolCode, the row
 * whose count equals the line's symbol count lights up. A reset event turns every indicator off.
 */
using System;
using System.Text;
using UnityEngine;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPayManagerV2 : MonoBehaviour
    {
        #region Symbol Payout
        /// <summary>
        /// One payout row: the amount multiplier for a given symbol count, with its indicator and
        /// text objects.
        /// </summary>
        [Serializable]
        public class SymbolPayout
        {
            public int multiplier;
            public int count;
            public GameObject indicator;
            public GameObject multiplierTxtObj;
            public GameObject countTxtObj;

            public TextRenderer multiplierTxt;
            public TextRenderer countTxt;
        }
        #endregion

        #region Variable
        public DynamicPaySymbol[] paySymbolArray;
        public int[] symbolCodeSequences;
        public int symbolCode;
        public bool isWay;
        public SymbolPayout[] symbolPayout;

        #endregion

        #region Private/Protected Variable
        private SlotMachineCore currentSlotMachine;
        /// <summary>
        /// Divisor for payouts: FactorValue() in ways mode, TotalLines() in line mode.
        /// </summary>
        private int factorValue;
        #endregion

        #region Unity Callback Function
        void Awake()
        {
            foreach (SymbolPayout symbolInfo in symbolPayout)
            {
                symbolInfo.multiplierTxt = CreateTextRenderer(symbolInfo.multiplierTxtObj);
                symbolInfo.countTxt = CreateTextRenderer(symbolInfo.countTxtObj);
            }
        }
        
        /// <summary>
        /// Returns a renderer even for a null target, just without a bound text component.
        /// </summary>
        protected TextRenderer CreateTextRenderer(GameObject target)
        {
            TextRenderer textRenderer = new TextRenderer();
            if (target != null)
            {
                textRenderer.SetTextComponent(target);
            }
            return textRenderer;
        }

        void Start()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();

            DeactiveWinIndicator();

            if (isWay)
            {
                factorValue = currentSlotMachine.FactorValue();
            }
            else
            {
                factorValue = currentSlotMachine.TotalLines();

            }

            Recalculate(currentSlotMachine.spinManager.slotdata.totalBet);
        }

        void OnEnable()
        {
            SlotMachineEvent.OnTotalBetChange += Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler += DisplayWinLineInfo;
            SlotMachineEvent.OnResetPayTableIndicatorHandler += DeactiveWinIndicator;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnTotalBetChange -= Recalculate;
            SlotMachineEvent.OnPayTableWinningLineIndicatorHandler -= DisplayWinLineInfo;
            SlotMachineEvent.OnResetPayTableIndicatorHandler -= DeactiveWinIndicator;
        }

        /// <summary>
        /// Rebuilds the amount and count text of every row for the bet.
        /// </summary>
        public void Recalculate(double totalBet)
        {
            if (symbolPayout != null)
            {

                for (int i = 0; i < symbolPayout.Length; i++)
                {
                    StringBuilder s = new StringBuilder();
                    double iconPayShow = Calculation(totalBet, i);
                    s.Append(iconPayShow.ToString("###,###,##0"));

                    symbolPayout[i].multiplierTxt.text = s.ToString();
                    symbolPayout[i].countTxt.text = symbolPayout[i].count.ToString();
                }
            }

        }

        /// <summary>
        /// Amount = totalBet / factorValue * multiplier. Example: a bet of 500 over 25 lines with
        /// multiplier 100 gives 2,000, which Recalculate shows with group separators and no
        /// decimals.
        /// </summary>
        public double Calculation(double totalBet, int i)
        {
            return (double)totalBet / factorValue * symbolPayout[i].multiplier;
        }

        /// <summary>
        /// Clears first, so at most one row of this symbol stays lit per event.
        /// </summary>
        public void DisplayWinLineInfo(WinningLine line, int iconCode)
        {
            DeactiveWinIndicator();

            if (iconCode != symbolCode)
                return;

            int count = line.NumberOfSymbol;
            EnableWinIndicator(count);
        }

        public void DeactiveWinIndicator()
        {
            for (int i = 0; i < symbolPayout.Length; i++)
            {
                symbolPayout[i].indicator.SetActive(false);
            }

        }

        /// <summary>
        /// Lights only the first row with a matching count; no match leaves every row off.
        /// </summary>
        public void EnableWinIndicator(int totalOfKind)
        {
            for (int i = 0; i < symbolPayout.Length; i++)
            {
                if (totalOfKind == symbolPayout[i].count)
                {
                    symbolPayout[i].indicator.SetActive(true);
                    return;
                }
            }
        }

        #endregion
    }
}
