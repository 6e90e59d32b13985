// Project class (was missing): the amount formats of the baccarat screens (short limits, grouped balances).
using System.Globalization;

namespace CybeTra
{
    public static class AmtDisplayCalculation
    {
        /// <summary>
        /// Short form for limits and chips: 500, 1K, 2.5K, 1M, 1.2B.
        /// </summary>
        public static string CheckAmount(double amount)
        {
            double abs = System.Math.Abs(amount);
            if (abs >= 1000000000d)
            {
                return Short(amount / 1000000000d) + "B";
            }
            if (abs >= 1000000d)
            {
                return Short(amount / 1000000d) + "M";
            }
            if (abs >= 1000d)
            {
                return Short(amount / 1000d) + "K";
            }
            return Short(amount);
        }

        /// <summary>
        /// Grouped thousands with two decimals: 1234567.5 gives "1,234,567.50".
        /// </summary>
        public static string SplitAmount(double amount)
        {
            return amount.ToString("#,##0.00", CultureInfo.InvariantCulture);
        }

        private static string Short(double value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }
    }
}
