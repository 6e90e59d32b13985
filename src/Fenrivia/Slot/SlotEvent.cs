/*
 * Provides static slot events, each with its own delegate type and a matching Do method that
 * raises it. A Do method invokes its event only when at least one handler is attached, so raising
 * an event with no subscribers does nothing. Because the events are static, any script can raise
 * or subscribe to them without a SlotEvent instance. Handlers stay attached across instances and
 * scene loads until removed with -=.
 */
using UnityEngine;

namespace Fenrivia.Slot
{
    public class SlotEvent : MonoBehaviour
    {
        public delegate void SpinEvent();
        public static event SpinEvent OnSpinEvent;

        public delegate void StopEvent();
        public static event StopEvent OnStopEvent;

        public delegate void FinishReelStopEvent();
        public static event FinishReelStopEvent OnFinishReelStopEvent;

        /// <summary>
        /// isClear and isFirst are passed to every handler unchanged; the Do method adds no logic
        /// of its own.
        /// </summary>
        public delegate void UpdateLines(int lines, bool isClear, bool isFirst);
        public static event UpdateLines OnUpdateLines;

        public delegate void UpdateLinesSymbol(string symbol);
        public static event UpdateLinesSymbol OnUpdateLineSymbol;

        public delegate void UpdateFrames(int lines, int i, int j, bool isClear);
        public static event UpdateFrames OnUpdateFrames;

        public delegate void UpdateSpecialEvent(int eventType);
        public static event UpdateSpecialEvent OnUpdateSpecialEvent;

        public delegate void UpdateBetValueEvent(int eventType);
        /// <summary>
        /// The delegate's parameter is named eventType, but DoBetValueEvent passes the bet value
        /// into it.
        /// </summary>
        public static event UpdateBetValueEvent OnUpdateBetValueEvent;

        public static void DoSpinEvent()
        {
            if (OnSpinEvent != null)
            {
                OnSpinEvent();
            }
        }

        public static void DoStopEvent()
        {
            if (OnStopEvent != null)
            {
                OnStopEvent();
            }
        }

        public static void DoFinishReelStopEvent()
        {
            if (OnFinishReelStopEvent != null)
            {
                OnFinishReelStopEvent();
            }
        }

        public static void DoUpdateLineSymbol(string symbol)
        {
            if (OnUpdateLineSymbol != null)
            {
                OnUpdateLineSymbol(symbol);
            }
        }

        public static void DoUpdateLines(int lines, bool isClear, bool isFirst)
        {
            if (OnUpdateLines != null)
            {
                OnUpdateLines(lines, isClear, isFirst);
            }
        }

        public static void DoUpdateFrames(int lines, int i, int j, bool isClear)
        {
            if (OnUpdateFrames != null)
            {
                OnUpdateFrames(lines, i, j, isClear);
            }
        }

        public static void DoSpecialEvent(int eventType)
        {
            if (OnUpdateSpecialEvent != null)
            {
                OnUpdateSpecialEvent(eventType);
            }
        }

        /// <summary>
        /// Raises OnUpdateBetValueEvent with betValue; handlers receive it through the eventType
        /// parameter.
        /// </summary>
        public static void DoBetValueEvent(int betValue)
        {
            if (OnUpdateBetValueEvent != null)
            {
                OnUpdateBetValueEvent(betValue);
            }
        }
    }
}
