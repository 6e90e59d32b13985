/*
 * Extends line-by-line win presentation: once the base presentation starts, every win line's
 * symbols and every scatter target symbol switch to startPresentState. When presentation stops,
 * every generated line returns to stopPresentState.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class Room7400CustomSymbolStateWinLinePresenter : LineByLinePresentExecutor
    {
        [SerializeField]
        private ReelSymbolState startPresentState;
        [SerializeField]
        private ReelSymbolState stopPresentState = ReelSymbolState.Idle;

        protected override void ExecutePresentResult(LinePresentProperties linePresentProperties, LinePresentVariant variant)
        {
            base.ExecutePresentResult(linePresentProperties, variant);

            for (int i = 0; i < linePresentProperties.linePropertiesSet.Length; i++)
            {
                // Each win line is addressed by its reelSetIndex, not by its position i in
                // linePropertiesSet.
                SetAllWinLineSymbolState(linePresentProperties.linePropertiesSet[i].reelSetIndex, startPresentState);
            }

            for (int i = 0; i < linePresentProperties.scatterPropertiesSet.Length; i++)
            {
                for (int j = 0; j < linePresentProperties.scatterPropertiesSet[i].properties.Length; j++)
                {
                    ReelObjectSymbol[] targets = linePresentProperties.scatterPropertiesSet[i].properties[j].targetObjects;

                    for (int k = 0; k < targets.Length; k++)
                    {
                        // Scatter symbols belong to no line, so each target symbol is triggered
                        // directly, with an empty string as the second argument.
                        targets[k].TriggerState(startPresentState, string.Empty);
                    }
                }
            }
        }

        protected override void StopExecutePresentResult()
        {
            base.StopExecutePresentResult();

            for (int i = 0; i < generatedLines.Length ; i++)
            {
                SetAllWinLineSymbolState(i, stopPresentState);
            }
        }
    }
}
