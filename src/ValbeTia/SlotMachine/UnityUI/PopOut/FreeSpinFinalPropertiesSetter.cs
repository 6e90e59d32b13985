/*
 * Fills in a win pop-out from a long win amount in parameter[0]. It switches between zero-win and
 * non-zero-win object groups, hands the amount to the panel, and writes the number at once unless
 * a slider animates it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinFinalPropertiesSetter : PropertiesSetter
    {
        public enum ShowProperties
        {
            Amount
        }

        [SerializeField]
        private bool haveSlider;

        [SerializeField]
        private GameObject[] zeroWinObjects;

        [SerializeField]
        private GameObject[] nonZeroWinObjects;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            long winAmount = (long)parameter[0];

            // The zero-win group is used only when it has entries; for example, amount 0 with an
            // empty zeroWinObjects array still shows the non-zero objects.
            if (zeroWinObjects != null && zeroWinObjects.Length != 0 && winAmount == 0)
            {
                SetObjectsActivate(zeroWinObjects, true);
                SetObjectsActivate(nonZeroWinObjects, false);
            } else
            {
                SetObjectsActivate(zeroWinObjects, false);
                SetObjectsActivate(nonZeroWinObjects, true);
            }

            // popOutControl must be an EventWinPopOutPanel or a subclass, or this cast throws
            // InvalidCastException.
            EventWinPopOutPanel eventWinPopOutPanel = (EventWinPopOutPanel)popOutControl;
            eventWinPopOutPanel.SetTargetAmount(winAmount);

            if (!haveSlider)
            {
                eventWinPopOutPanel.ExecuteSetNumber();
            }
        }

        private void SetObjectsActivate(GameObject[] list, bool toActive)
        {
            for (int i = 0; i < list.Length; i++)
            {
                list[i].SetActive(toActive);
            }
        }
    }
}
