// Project class (was missing): the portrait bottom bar: the player's total bet and last win.
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_BottomView : MonoBehaviour
    {
        [SerializeField] private Text betValueText;
        [SerializeField] private Text winValueText;

        public int BetValue { get; private set; }
        public int WinValue { get; private set; }

        public void ResetBetValue()
        {
            BetValue = 0;
            // Written directly as "0" rather than formatted by SplitAmount.
            betValueText.text = "0";
        }

        public void AddBetInfo(int amount)
        {
            // Adds up across calls until ResetBetValue sets it back to zero.
            BetValue += amount;
            betValueText.text = AmtDisplayCalculation.SplitAmount(BetValue);
        }

        public void RemoveBetInfo(int amount)
        {
            // Clamped at zero: removing 300 from a total of 200 shows 0 rather than -100.
            BetValue = Mathf.Max(0, BetValue - amount);
            betValueText.text = AmtDisplayCalculation.SplitAmount(BetValue);
        }

        public void InsertWinInfo(int payout)
        {
            // Replaces the previous win instead of adding to it, unlike the bet total.
            WinValue = payout;
            winValueText.text = AmtDisplayCalculation.SplitAmount(payout);
        }
    }
}
