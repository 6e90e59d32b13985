/*
 * Fires a configured UnityEvent when incoming spin data matches a chosen spin type. Execute picks
 * the SpinData out of a parameter array by a set index and passes it to SpinTypeEvent, which does
 * the matching.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    //this script is used to detect incoming event type
    public class SpinDataEventHelper : MonoBehaviour
    {
        [System.Serializable]
        public class SpinTypeEvent
        {
            public enum SpinType
            {
                NormalSpin = 0,
                FreeSpin,
                ReSpin
            }

            [SerializeField]
            private SpinType targetSpinType;
            [SerializeField]
            private UnityEvent fireEvent;

            public void Execute(SlotMachineController.SpinData spinData)
            {
                // A respin takes priority over the layout. It can only fire a ReSpin target, and
                // even a NormalSpin or FreeSpin target stops here.
                if(spinData.isReSpin)
                {
                    if (targetSpinType == SpinType.ReSpin)
                    {
                        fireEvent.Invoke();
                    }

                    return;
                }

                // For non-respin data the layout decides: the Normal layout matches NormalSpin and
                // the FreeSpin layout matches FreeSpin. A ReSpin target never fires here.
                if (targetSpinType == SpinType.NormalSpin && spinData.layout == SlotMachineController.MainLayoutHandler.Layout.Normal)
                {
                    fireEvent.Invoke();
                }
                else if (targetSpinType == SpinType.FreeSpin && spinData.layout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
                {
                    fireEvent.Invoke();
                }
            }
        }

        [SerializeField]
        private int objectParameterTargetIndex;
        [SerializeField]
        private SpinTypeEvent spinTypeEvent;

        public void Execute(object[] parameters)
        {
            // The element at this index must be a SpinData, or the cast throws.
            SlotMachineController.SpinData spinData = (SlotMachineController.SpinData)parameters[objectParameterTargetIndex];

            spinTypeEvent.Execute(spinData);
        }
    }
}
