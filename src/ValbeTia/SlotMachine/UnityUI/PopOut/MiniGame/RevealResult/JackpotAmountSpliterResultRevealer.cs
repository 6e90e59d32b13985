/*
 * Splits a jackpot amount into per-pick string values by dealing fixed-size units at random,
 * optionally ending with a zero entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.Utils;
using Random = System.Random;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    public class JackpotAmountSpliterResultRevealer : JackpotResultRevealer
    {
        [SerializeField]
        private bool leftLastResultForZero;
        [SerializeField]
        private int segmentSamplingSize = 20;

        protected override ResultProperties ExecuteEvaluateJackpotResult(RevealResultEvaluator.CountProperties countProperties, SlotDataController.JackpotData jackpotData, System.Random randomer)
        {
            // With leftLastResultForZero set, one fewer value is drawn, so the appended "0" keeps
            // the total count.
            var values = GetValues(jackpotData.amount, leftLastResultForZero == true ? countProperties.count - 1 : countProperties.count, randomer);

            if (leftLastResultForZero == true)
                values.Add("0");

            List<object[]> result = ConvertToReturnParameter(values);

            return new ResultProperties(result, null);
        }

        /// <summary>
        /// Divides the total into segmentSamplingSize units, gives each value one unit and deals
        /// the rest at random. Example: 1000 with 20 units and 3 values gives a unit of 50; 17
        /// units are dealt, for instance 6, 7 and 7 units, giving 300, 350 and 350. Integer
        /// division drops any remainder, so 1010 also sums to 1000.
        /// </summary>
        List<string> GetValues(long totalValue, int countRequired, Random randomer)
        {
            int actualSamplingSize = segmentSamplingSize;
            long unit = totalValue / actualSamplingSize;

            long[] values = new long[countRequired];
            for (int i = 0; i < values.Length; ++i)
                values[i] = 1;

            // If more values are required than there are units, no extra units are dealt and each
            // value stays at one unit.
            actualSamplingSize -= countRequired;
            for (int i = 0; i < actualSamplingSize; ++i)
            {
                int indexRandom = randomer.Next(0, countRequired);
                ++values[indexRandom];
            }

            for (int i = 0; i < values.Length; ++i)
                values[i] = values[i] * unit;

            List<string> stringValues = new List<string>();
            for (int i = 0; i < values.Length; ++i)
                stringValues.Add(values[i].ToString());

            return stringValues;
        }
    }
}
