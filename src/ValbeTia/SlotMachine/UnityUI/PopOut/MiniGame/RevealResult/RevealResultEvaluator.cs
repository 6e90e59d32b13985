/*
 * Defines the abstract evaluator that subclasses implement to pick reveal results, and the holder
 * for selected and unselected result rows. Callers go through EvaluateResult, which hands a count
 * description, a shared System.Random and raw parameters to the subclass and gets back a result
 * key. The utility region turns lists into object-array rows, splits a total into random positive
 * parts and shuffles lists in place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    public class ResultProperties
    {
        public List<object[]> result;
        public List<object[]> unSelectedResult;

        public ResultProperties(List<object[]> result, List<object[]> unSelectedResult)
        {
            this.result = result;
            this.unSelectedResult = unSelectedResult;
        }
    }

    public abstract class RevealResultEvaluator : MonoBehaviour
    {
        public class CountProperties
        {
            public int count;
            public int min;
            public int max;
            public int totalItemCount;

            public CountProperties(int count)
            {
                this.count = count;
                this.min = count;
                this.max = count;
            }

            /// <summary>
            /// Random.Range with int arguments excludes max, so min 2 and max 5 yields a count of
            /// 2, 3 or 4.
            /// </summary>
            public CountProperties(int min, int max)
            {
                this.min = min;
                this.max = max;
                this.count = UnityEngine.Random.Range(min, max);
            }

            /// <summary>
            /// Only this constructor sets totalItemCount. The other two leave it at 0.
            /// </summary>
            public CountProperties(int count, int min, int max, int totalItemCount)
            {
                this.count = count;
                this.min = min;
                this.max = max;
                this.totalItemCount = totalItemCount;
            }
        }

        public ResultProperties EvaluateResult(CountProperties countProperties, System.Random randomer, object[] parameters, out string resultKey)
        {
            return ExecuteEvaluateResult(countProperties, randomer, parameters, out resultKey);
        }
        protected abstract ResultProperties ExecuteEvaluateResult(CountProperties countProperties, System.Random randomer, object[] parameters, out string resultKey);

        #region Utils

        protected List<object[]> ConvertToReturnParameter(List<string> data)
        {
            List<object[]> result = new List<object[]>();
            for (int i = 0; i < data.Count; i++)
            {
                result.Add(new object[] {
                    data[i]
                });
            }
            return result;
        }
        /// <summary>
        /// Rows are paired by index over data1's length, so data2 must hold at least as many items.
        /// </summary>
        protected List<object[]> ConvertToReturnParameter(List<int> data1, List<int> data2)
        {
            List<object[]> result = new List<object[]>();
            for (int i = 0; i < data1.Count; i++)
            {
                result.Add(new object[]
                {
                    data1[i],
                    data2[i],
                });
            }
            return result;
        }
        protected List<object[]> ConvertToReturnParameter(List<string> data1, List<string> data2)
        {
            List<object[]> result = new List<object[]>();
            for (int i = 0; i < data1.Count; i++)
            {
                result.Add(new object[]
                {
                    data1[i],
                    data2[i],
                });
            }
            return result;
        }

        /// <summary>
        /// Each step reserves min (1) for every part still to come, and the last part takes the
        /// remainder. Example with number 10 and count 3: the first part is drawn from 1..8 (say
        /// 4), the second from 1..5 (say 3), and the last is 3, giving a sum of 10. Parts stay
        /// positive only when number is at least count.
        /// </summary>
        protected int[] SplitToNumbers(int number, int count, System.Random randomer)
        {
            var result = new int[count];
            var min = 1;
            var totalSplitedNumber = 0;
            for (int i = 0; i < count; i++)
            {
                var currentMax = number - totalSplitedNumber - ((count - 1 - i) * min) + 1;
                var item = i == count - 1 ? currentMax - 1 : randomer.Next(min, currentMax);
                result[i] = item;
                totalSplitedNumber += item;
            }
            return result;
        }

        /// <summary>
        /// This is a Fisher-Yates shuffle that mutates and returns the same list. It uses its own
        /// time-seeded Random rather than a caller's randomer, so the order cannot be reproduced
        /// from a seed.
        /// </summary>
        protected List<T> ShuffleList<T>(List<T> list)
        {
            System.Random rng = new System.Random();
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }

            return list;
        }
        #endregion
    }
}
