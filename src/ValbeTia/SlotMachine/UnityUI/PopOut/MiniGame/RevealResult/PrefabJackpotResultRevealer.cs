/*
 * Returns a single result holding the prefab configured for the won jackpot category, with no
 * unrevealed results.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    public class PrefabJackpotResultRevealer : JackpotResultRevealer
    {
        [SerializeField]
        private PrefabReference[] prefabReferences;

        protected override ResultProperties ExecuteEvaluateJackpotResult(RevealResultEvaluator.CountProperties countProperties, SlotDataController.JackpotData jackpotData, System.Random randomer)
        {
            GameObject prefabReference = null;
            for (int i = 0; i < prefabReferences.Length; ++i)
            {
                // The first entry whose category matches the jackpot type wins; later duplicates
                // are ignored.
                if ((int)prefabReferences[i].category == jackpotData.type)
                {
                    prefabReference = prefabReferences[i].objectReference;
                    break;
                }
            }

            // A missing match is logged, but the result is still returned, holding null.
            if (prefabReference == null)
                Debug.LogError(string.Format("on {0} -> {1}, unable to get prefab reference", gameObject.name, "JackpotResultRevealer"));

            return new ResultProperties(new List<object[]>()
            {
                new object[]{ prefabReference },
            }, null);
        }

        [Serializable]
        public class PrefabReference
        {
            public ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory category;
            public GameObject objectReference;
        }
    }
}
