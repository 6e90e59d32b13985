/*
 * Shows one pay-table symbol as two newline-joined columns: symbol counts and the amounts they pay
 * at the current bet. Awake finds the slot machine and takes its line count as divisor. It then
 * fills both columns with a bet of 100 until a manager calls Calculate with the real bet. The
 * win-indicator methods are empty hooks for subclasses, which the reset event is subscribed to.
 */
using UnityEngine;
using System.Text;
using ValbeTia.SlotMachine.Controller;
using ValbeTia.SlotMachine.Model;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.PayTable
{
    public class DynamicPaySymbol : MonoBehaviour
    {
        public EasyFontTextMesh txtCount;
        public EasyFontTextMesh txtMultiplier;
        public int[] multiplier;

        private SlotMachineCore currentSlotMachine;

        protected SpinManager spinManager;
        protected int factorValue;

        /// <summary>
        /// Default count rows, highest first.
        /// </summary>
        public int[] count = new int[] { 5, 4, 3 };

        public bool isWay = true;

        void OnEnable()
        {
            SlotMachineEvent.OnResetPayTableIndicatorHandler += DeactiveWinIndicator;
        }

        void OnDisable()
        {
            SlotMachineEvent.OnResetPayTableIndicatorHandler -= DeactiveWinIndicator;
        }

        public void Awake()
        {
            currentSlotMachine = FindObjectOfType<SlotMachineCore>();
            spinManager = FindObjectOfType<SpinManager>();

            factorValue = currentSlotMachine.TotalLines();

            PopulateCount();
            Calculate(100.00);
        }

        public virtual void PopulateCount()
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < count.Length; i++)
            {
                sb.Append(count[i]);

                if (i < multiplier.Length - 1)
                {
                    sb.Append("\n");
                }
            }

            txtCount.Text = sb.ToString();
        }

        /// <summary>
        /// Ways mode forces the divisor to 100 on each call. Example: a bet of 100 with divisor 100
        /// and multipliers 500, 100, 50 gives the text 500, 100 and 50 on three lines.
        /// </summary>
        public virtual void Calculate(double totalBet)
        {
            StringBuilder sb = new StringBuilder();

            if (isWay)
            {
                factorValue = 100;
            }

            for (int i = 0; i < multiplier.Length; i++)
            {
                double iconPayShow = (double)totalBet / factorValue * multiplier[i];

                sb.Append(iconPayShow.ToString("###,###,##0"));

                if (i < multiplier.Length - 1)
                {
                    sb.Append("\n");
                }
            }

            txtMultiplier.Text = sb.ToString();
        }

        public virtual void EnableWinIndicator(int i, bool enable = true)
        {
        }

        public virtual void DeactiveWinIndicator()
        {
        }
    }
}
