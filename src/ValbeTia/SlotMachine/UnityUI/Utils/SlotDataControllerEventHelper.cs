/*
 * Takes a SlotDataController out of an event's parameter array and republishes parts of it as
 * typed UnityEvents. These are the sub-feature type, the next respin value, the free-spin type,
 * mode and remaining count, whether anything was won, and the multiplier. Execute hands the
 * controller to four optional groups in a fixed order. Listeners of earlier groups therefore run
 * before those of later ones.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SlotDataControllerEventHelper : MonoBehaviour
    {
        /// <summary>
        /// Position in the parameters array of the SlotDataController. It must be in range, and
        /// that element must be a SlotDataController, or Execute throws.
        /// </summary>
        [SerializeField]
        int objectParameterTargetIndex;

        [SerializeField]
        SubFeatureEvent subFeatureEvent;
        [SerializeField]
        ReSpinDataEvent reSpinDataEvent;
        [SerializeField]
        FreeSpinDataEvent freeSpinDataEvent;
        [SerializeField]
        WinDataEvent winDataEvent;

        SlotDataController slotData;
        public void Execute(object[] parameters)
        {
            // Keeps the controller from the most recent Execute.
            slotData = (SlotDataController)parameters[objectParameterTargetIndex];

            if(subFeatureEvent != null)
            {
                subFeatureEvent.Execute(slotData);
            }
            if(reSpinDataEvent != null)
            {
                reSpinDataEvent.Execute(slotData);
            }
            if(freeSpinDataEvent != null)
            {
                freeSpinDataEvent.Execute(slotData);
            }
            if(winDataEvent != null)
            {
                winDataEvent.Execute(slotData);
            }
        }

        [System.Serializable]
        public class SubFeatureEvent
        {
            [SerializeField]
            IntEvent fireEvent;
            [SerializeField]
            bool ignoreZero;

            /// <summary>
            /// With ignoreZero set, a featureType of 0 is dropped and listeners hear only nonzero
            /// values. Otherwise every value, including 0, is forwarded.
            /// </summary>
            public void Execute(SlotDataController sdc)
            {
                int value = sdc.GetSubFeatureDataClone.featureType;
                if (value == 0 && ignoreZero)
                {
                    return;
                }
                fireEvent.Invoke(value);
            }
        }

        [System.Serializable]
        public class ReSpinDataEvent
        {
            [SerializeField]
            IntEvent fireEvent;
            [SerializeField]
            bool ignoreZero;

            /// <summary>
            /// Applies the same zero filter as SubFeatureEvent, here to nextRespin.
            /// </summary>
            public void Execute(SlotDataController sdc)
            {
                int value = sdc.GetRespinDataClone.nextRespin;
                if(value == 0 && ignoreZero)
                {
                    return;
                }
                fireEvent.Invoke(value);
            }
        }

        [System.Serializable]
        public class FreeSpinDataEvent
        {
            [SerializeField]
            IntEvent freeTypeEvent;
            [SerializeField]
            IntEvent freeModeEvent;
            [SerializeField]
            IntEvent remainingCountEvent;

            /// <summary>
            /// Each of the three events is optional and fires independently. The free-spin data
            /// getter is read once for the type and again for the mode.
            /// </summary>
            public void Execute(SlotDataController sdc)
            {
                if(freeTypeEvent != null)
                {
                    freeTypeEvent.Invoke(sdc.GetFreeSpinDataClone.freeType);
                }
                if(freeModeEvent != null)
                {
                    freeModeEvent.Invoke(sdc.GetFreeSpinDataClone.mode);
                }
                if(remainingCountEvent != null)
                {
                    remainingCountEvent.Invoke(sdc.remainingFreeSpinCount);
                }
            }
        }

        [System.Serializable]
        public class WinDataEvent
        {
            [SerializeField]
            BoolEvent hasWinEvent;
            [SerializeField]
            IntEvent multiplierEvent;

            /// <summary>
            /// hasWinEvent receives true only when TotalWin is strictly positive, so a total of 0
            /// reports false.
            /// </summary>
            public void Execute(SlotDataController sdc)
            {
                if(hasWinEvent != null)
                {
                    hasWinEvent.Invoke(sdc.TotalWin > 0);
                }
                if(multiplierEvent != null)
                {
                    multiplierEvent.Invoke(sdc.Multiplier);
                }
            }
        }
    }
}
