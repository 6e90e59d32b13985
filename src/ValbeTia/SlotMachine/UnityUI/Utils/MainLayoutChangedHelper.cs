/*
 * Maps a layout value received as the first element of an object array onto onNormal or
 * onFreeSpin. It can ignore the first Normal notification once.
 */
using UnityEngine;
using UnityEngine.Events;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MainLayoutChangedHelper : MonoBehaviour
    {
        [SerializeField] private bool skipFirstNormalCall;
        [SerializeField] private UnityEvent onNormal;
        [SerializeField] private UnityEvent onFreeSpin;

        private bool normalCallSkipped;

        public void Execute(object[] parameters)
        {
            // parameters[0] must hold a MainLayoutHandler.Layout value; other layouts than Normal
            // and FreeSpin trigger nothing.
            SlotMachineController.MainLayoutHandler.Layout layout = (SlotMachineController.MainLayoutHandler.Layout)parameters[0];

            if (layout == SlotMachineController.MainLayoutHandler.Layout.Normal)
            {
                // The skip happens at most once per component lifetime, because normalCallSkipped
                // is never reset.
                if (skipFirstNormalCall && !normalCallSkipped)
                {
                    normalCallSkipped = true;
                    return;
                }

                onNormal.Invoke();
            }
            else if (layout == SlotMachineController.MainLayoutHandler.Layout.FreeSpin)
            {
                onFreeSpin.Invoke();
            }
        }
    }
}
