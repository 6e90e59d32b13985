/*
 * Builds jackpot reveal results from a fixed pool of categories, so the won category is sure to
 * appear a set number of times among the revealed picks. The pool is expanded from per-category
 * counts once, on Awake or first use. Each evaluation copies the pool, pulls the won category out
 * first, reorders the rest with a shuffle and splits it into revealed and unrevealed lists. Both
 * lists become one-element entries holding the category name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI;
using ValbeTia.SlotMachine.UnityUI.Jackpot;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    public class FixedResultJackpotResultRevealer : JackpotResultRevealer
    {
        [SerializeField]
        private ResultPropertiesHandler resultPropertiesHandler;

        /// <summary>
        /// How many entries of the won category are forced into the revealed list.
        /// </summary>
        [SerializeField]
        private int countToWin = 1;

        private void Awake()
        {
            resultPropertiesHandler.Setup();
        }

        protected override ResultProperties ExecuteEvaluateJackpotResult(RevealResultEvaluator.CountProperties countProperties, SlotDataController.JackpotData jackpotData, System.Random randomer)
        {
            List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> revealResult;
            List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> nonRevealResult;
            // The jackpot type is cast to the category enum, and countProperties.count sets how
            // many entries are revealed.
            resultPropertiesHandler.ConstructWinResult((ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory)jackpotData.type, countProperties.count, countToWin, out revealResult, out nonRevealResult);

            return new ResultProperties(ConstructResult(revealResult), ConstructResult(nonRevealResult));
        }

        List<object[]> ConstructResult(List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> jackpotCategoryList)
        {
            // An empty list becomes null rather than an empty result list.
            if ((jackpotCategoryList == null) || (jackpotCategoryList.Count == 0))
                return null;

            List<object[]> returnResult = new List<object[]>();
            for (int i = 0; i < jackpotCategoryList.Count; ++i)
                returnResult.Add(new object[] { jackpotCategoryList[i].ToString() });
            return returnResult;
        }

        [Serializable]
        public class ResultPropertiesHandler
        {
            [SerializeField]
            private CategoryProperties[] categoryCountPropertieses;

            List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> categoryPool;

            /// <summary>
            /// Makes Setup idempotent, so Awake and every ConstructWinResult call can invoke it
            /// without duplicating the pool.
            /// </summary>
            bool setuped = false;

            public void Setup()
            {
                if (setuped == true)
                    return;
                setuped = true;

                categoryPool = new List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory>();
                for (int i = 0; i < categoryCountPropertieses.Length; ++i)
                {
                    // A category with count 3 is added three times; a count of zero or less adds
                    // none.
                    for (int p = 0; p < categoryCountPropertieses[i].count; ++p)
                        categoryPool.Add(categoryCountPropertieses[i].category);
                }
            }

            public void ConstructWinResult(ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory targetCategory, int totalCount, int countToWin, out List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> revealResult, out List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> nonRevealResult)
            {
                Setup();

                // Works on a copy so the configured pool stays intact between evaluations.
                List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory> pool = new List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory>(categoryPool);
                revealResult = new List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory>();
                nonRevealResult = new List<ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory>();

                // Walks backwards so RemoveAt does not shift entries still to be checked; at most
                // countToWin matches are moved.
                for (int i = pool.Count - 1; i >= 0; --i)
                {
                    if ((pool[i] == targetCategory) && (revealResult.Count < countToWin))
                    {
                        revealResult.Add(pool[i]);
                        pool.RemoveAt(i);
                    }
                }

                // Only the entries left after the forced wins are shuffled, so the forced wins
                // always lead the revealed list.
                ValbeTia.Utils.CommonFunction.Shuffle(pool);

                int taken = 0;
                for (int i = 0; i < pool.Count; ++i)
                {
                    // Fills up to totalCount, and the shuffled remainder may hold more of the won
                    // category. Example: with a pool of Grand×3, Major×3 and Minor×3, a won Major,
                    // countToWin 1 and totalCount 4, one Major is forced, three random entries
                    // from the other eight follow, and five go unrevealed. If totalCount is at or
                    // below the forced count, nothing more is added.
                    if (revealResult.Count >= totalCount)
                        break;
                    revealResult.Add(pool[i]);
                    ++taken;
                }

                // All remaining pool entries not copied into revealResult go to the unrevealed
                // list.
                for (int i = taken; i < pool.Count; ++i)
                    nonRevealResult.Add(pool[i]);
            }

            [Serializable]
            public class CategoryProperties
            {
                public ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory category;
                public int count;
            }
        }

        [Serializable]
        public class CategoryProperties
        {
            public ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory category;
            public string[] keys;
        }
    }
}
