/*
 * Shows a jackpot counter that climbs from a floor toward the sum of all received jackpots, then
 * drops back and climbs again. Setup stores the total, and FixedUpdate calls UpdateJackpot once
 * per polling interval. Each of those calls adds a small random amount and writes the formatted
 * value into the text field.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex
{
    public class LobbyJackpotDataController : BaseJackpotDataController
    {
        [SerializeField]
        private Text txtJackpotValue;

        [Header("Parameter to tweak")]
        [SerializeField]
        private double jackpotAmount;

        /// <summary>
        /// Groups thousands with commas and always shows at least one digit, so 1500012 displays as
        /// 1,500,012.
        /// </summary>
        private const string textFormat = "###,###,###,##0";
        private float deltaTime;
        private double currentAmount;

        [Tooltip("in seconds, to poll the jackpotAmount here")]
        [SerializeField, Range(0.1f, 60f)]
        private float pollingInterval = 1f;

        [SerializeField, Range(1, 100)]
        private float offsetPercentage = 50;

        [Header("Amount to gain per seconds")]
        [SerializeField]
        private int minDeltaPerSeconds = 5;
        [SerializeField]
        private int maxDeltaPerSeconds = 20;

        void FixedUpdate()
        {
            // Inside FixedUpdate, Time.deltaTime reports the fixed step, so this sums physics
            // steps until the interval has passed.
            deltaTime += Time.deltaTime;
            if (deltaTime > pollingInterval)
            {
                deltaTime = 0;
                UpdateJackpot();
            }
        }

        protected override void Setup()
        {
            double _total = 0;
            foreach (var _data in AllJackpotDataDictionary)
            {
                // Each jackpot total is truncated to a whole number before it is added.
                _total += (long)_data.Value.TotalJackpot;
            }
            jackpotAmount = _total;
        }

        private double GetOffSetJackpotAmount()
        {
            // The floor sits offsetPercentage below the total: a total of 1,000,000 at 50 gives
            // 500,000.
            double _offset = jackpotAmount * (100f - offsetPercentage) / 100d;
            return _offset;
        }

        private void UpdateJackpot()
        {
            var _temp = GetOffSetJackpotAmount();
            if (currentAmount < _temp)
            {
                currentAmount = _temp;
            }

            if (currentAmount < jackpotAmount)
            {
                // The int overload of Random.Range excludes the max, so the defaults add 5 to 19.
                // The next line clamps the value at the total, and the poll after the total is
                // reached resets the counter to the floor.
                currentAmount += Random.Range(minDeltaPerSeconds, maxDeltaPerSeconds);
                currentAmount = currentAmount >= jackpotAmount ? jackpotAmount : currentAmount;
            }
            else
            {
                currentAmount = GetOffSetJackpotAmount();
            }
            txtJackpotValue.text = currentAmount.ToString(textFormat);
        }
    }
}
