using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    public class CustomStartSymbolStatePresentExecutor : LineByLinePresentExecutor
    {
        [SerializeField]
        private ReelSymbolState startPresentState;
        [SerializeField]
        private ReelSymbolState stopPresentState = ReelSymbolState.Idle;

        protected override void ExecutePresentResult(LineResultPresentExecutor.LinePresentProperties linePresentProperties, LinePresentVariant variant)
        {
            base.ExecutePresentResult(linePresentProperties, variant);

            // Runs after the base presentation has started, so this state is applied on top of
            // whatever the base class set.
            SetAllWinLineSymbolState(0, startPresentState);

            // Only scatterPropertiesSet[0] is used, so it must exist.
            for (int i = 0; i < linePresentProperties.scatterPropertiesSet[0].properties.Length; i++)
            {
                var targetObjs = linePresentProperties.scatterPropertiesSet[0].properties[i].targetObjects;

                for (int j = 0; j < targetObjs.Length; j++)
                {
                    targetObjs[j].TriggerState(startPresentState, string.Empty);
                }
            }
        }

        protected override void StopExecutePresentResult()
        {
            base.StopExecutePresentResult();

            for (int i = 0; i < generatedLines.Length; i++)
            {
                SetAllWinLineSymbolState(i, stopPresentState);
            }
        }
    }
}
