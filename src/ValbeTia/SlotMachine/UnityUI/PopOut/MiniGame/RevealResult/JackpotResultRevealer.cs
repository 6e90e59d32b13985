/*
 * Base for jackpot revealers. It reads the jackpot data from the first parameter, sets the result
 * key to the category name and hands the data to the subclass to build the result.
 */
using System;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.MiniGame.RevealResult
{
    public abstract class JackpotResultRevealer : RevealResultEvaluator
    {
        protected override ResultProperties ExecuteEvaluateResult(RevealResultEvaluator.CountProperties countProperties, System.Random randomer, object[] parameters, out string resultKey)
        {
            resultKey = string.Empty;
            // The first parameter must be the jackpot data; any other type throws on this cast.
            SlotDataController.JackpotData jackpotData = (SlotDataController.JackpotData)parameters[0];
            resultKey = ((ValbeTia.SlotMachine.UnityUI.Jackpot.JackpotCategory)jackpotData.type).ToString();

            return ExecuteEvaluateJackpotResult(countProperties, jackpotData, randomer);
        }

        protected abstract ResultProperties ExecuteEvaluateJackpotResult(RevealResultEvaluator.CountProperties countProperties, SlotDataController.JackpotData jackpotData, System.Random randomer);
    }
}
