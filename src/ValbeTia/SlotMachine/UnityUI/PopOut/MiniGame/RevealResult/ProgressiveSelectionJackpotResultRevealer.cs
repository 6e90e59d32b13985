/*
 * Builds an ordered stage list for a progressive pick: a number of hit keys followed by the won
 * category name. Higher categories get more hits.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    public class ProgressiveSelectionJackpotResultRevealer : JackpotResultRevealer
    {
        [SerializeField]
        private string missKey = "Miss";
        [SerializeField]
        private string hitKey = "Hit";

        protected override ResultProperties ExecuteEvaluateJackpotResult(RevealResultEvaluator.CountProperties countProperties, SlotDataController.JackpotData jackpotData, System.Random randomer)
        {
            var category = (ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory)jackpotData.type;
            List<object[]> revealResult = new List<object[]>();

            // Grand and Major each produce three entries (two hits, then the name), Minor produces
            // two and Mini one.
            if (category == ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory.Grand)
            {
                revealResult.Add(new object[] { hitKey });
                revealResult.Add(new object[] { hitKey });

                revealResult.Add(new object[] { category.ToString() });
            }
            else if (category == ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory.Major)
            {
                revealResult.Add(new object[] { hitKey });
                revealResult.Add(new object[] { hitKey });

                revealResult.Add(new object[] { category.ToString() });
            }
            else if (category == ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory.Minor)
            {
                revealResult.Add(new object[] { hitKey });

                revealResult.Add(new object[] { category.ToString() });
            }
            else if (category == ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory.Mini)
            {
                revealResult.Add(new object[] { category.ToString() });
            }

            // A category other than the four checked gives an empty list, and the count properties
            // are not read.
            return new ResultProperties(revealResult, null);
        }
    }
}
