// Project class (was missing): the G3 jackpot key revealer: gives, for the jackpot won, the result key of each wheel layer (one result holding a List<string>).
using System;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Jackpot;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    /// <summary>
    /// Produces the key list for the won jackpot category and wraps it as the only value of a
    /// one-row result.
    /// </summary>
    public class StringJackpotResultRevealer : JackpotResultRevealer
    {
        [Serializable]
        public class CategoryKeys
        {
            public JackpotCategory category;
            public string[] layerKeys;
        }

        [SerializeField]
        private CategoryKeys[] categoryKeys = new CategoryKeys[0];

        protected override ResultProperties ExecuteEvaluateJackpotResult(RevealResultEvaluator.CountProperties countProperties, SlotDataController.JackpotData jackpotData, System.Random randomer)
        {
            // The jackpot type is cast straight to JackpotCategory, so the numeric type values
            // must match the enum values.
            JackpotCategory category = (JackpotCategory)jackpotData.type;
            List<string> keys = new List<string>();
            // Only the first entry for a category counts. The break skips any later entry with the
            // same category.
            for (int i = 0; i < categoryKeys.Length; i++)
            {
                if (categoryKeys[i].category == category)
                {
                    keys.AddRange(categoryKeys[i].layerKeys);
                    break;
                }
            }
            // If no entry matches, or the matching entry has no layer keys, the list falls back to
            // a single key: the category's enum name.
            if (keys.Count == 0)
            {
                keys.Add(category.ToString());
            }
            List<object[]> result = new List<object[]>();
            // The result has one object[] whose single element is the whole List<string>, not one
            // row per key, so a reader unwraps it at [0][0].
            result.Add(new object[] { keys });
            return new ResultProperties(result, null);
        }
    }
}
