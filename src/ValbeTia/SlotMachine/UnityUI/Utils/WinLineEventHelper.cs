/*
 * Turns a win-line event's parameters into line indexes and forwards them through two events: one
 * gets every index and one gets only the first. Execute reads either an array of win show
 * properties or a single int from the parameters, depending on targetLinePropertiesType. It passes
 * that value to the matching HandleLineIndexEvent overload.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class WinLineEventHelper : MonoBehaviour
    {
        public enum TargetLinePropertiesType
        {
            WinPresentShowProperties,
            IntIndex
        }

        [SerializeField]
        TargetLinePropertiesType targetLinePropertiesType = TargetLinePropertiesType.WinPresentShowProperties;

        [SerializeField]
        IntArrayEvent onWinLineShowWithLineIndex;
        [SerializeField]
        IntEvent onWinLineShowWithSingleLineIndex;

        /// <summary>
        /// This is the position in Execute's parameters that holds the value. In
        /// WinPresentShowProperties mode, a negative value (the default) means the parameters array
        /// itself is the properties array.
        /// </summary>
        [SerializeField]
        int targetPropertiesIndex = -1;

        public void Execute(object[] parameters)
        {
            if (targetLinePropertiesType == TargetLinePropertiesType.WinPresentShowProperties)
            {
                Line.WinPresentController.WinShowPropertiesSet.Properties[] targetProps = null;
                if (targetPropertiesIndex < 0)
                {
                    // Casting through object converts the array reference itself. This succeeds
                    // only when the array passed in is really a Properties array that reached this
                    // method as object[], which C# array covariance allows.
                    targetProps = (Line.WinPresentController.WinShowPropertiesSet.Properties[])(object)parameters;
                } else {
                    targetProps = (Line.WinPresentController.WinShowPropertiesSet.Properties[])parameters[targetPropertiesIndex];
                }

                // A null entry at targetPropertiesIndex fires no events.
                if (targetProps != null) {
                    HandleLineIndexEvent(targetProps);
                }
            }
            else if (targetLinePropertiesType == TargetLinePropertiesType.IntIndex)
            {
                HandleLineIndexEvent((int)parameters[targetPropertiesIndex]);
            }
        }

        private void HandleLineIndexEvent(Line.WinPresentController.WinShowPropertiesSet.Properties[] lineProps)
        {
            // Indexes keep the order of the properties; for example, line indexes 3, 0, 5 give [3,
            // 0, 5], and the single-index event gets 3.
            int[] pureIndexes = new int[lineProps.Length];
            for (int i = 0; i < pureIndexes.Length; i++) {
                pureIndexes[i] = lineProps[i].lineIndex;
            }

            if (onWinLineShowWithLineIndex != null)
                onWinLineShowWithLineIndex.Invoke(pureIndexes);

            // An empty properties array still fires the array event with an empty array, but it
            // skips the single-index event.
            if (onWinLineShowWithSingleLineIndex != null && pureIndexes.Length > 0) {
                onWinLineShowWithSingleLineIndex.Invoke(pureIndexes[0]);
            }
        }
        private void HandleLineIndexEvent(int targetIndex)
        {
            if (onWinLineShowWithLineIndex != null)
                onWinLineShowWithLineIndex.Invoke(new int[] { targetIndex });

            if (onWinLineShowWithSingleLineIndex != null) {
                onWinLineShowWithSingleLineIndex.Invoke(targetIndex);
            }
        }
    }
}
