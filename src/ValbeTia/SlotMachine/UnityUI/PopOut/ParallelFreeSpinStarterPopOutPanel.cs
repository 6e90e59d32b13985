/*
 * Pop-out that picks one of its child free spin starter panels from slot data, shows it on
 * activation, and later hides both the child and itself after a delay. ExecutePreActiveSetup must
 * run before ExecuteActive, because it sets the panel index and spin count that activation reads.
 * DoHideActivePopOutPanel fires the layout switch once and then starts the delayed hide.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class ParallelFreeSpinStarterPopOutPanel : PopOutPanel
    {
        [SerializeField]
        private float waitDuration = 3;
        [SerializeField]
        private FreeSpinStarterPopOutPanel[] panelComponents;

        /// <summary>
        /// -1 means no child panel is chosen; 0 is the spin count panel and 1 is the panel for five
        /// collected.
        /// </summary>
        private int currentHitPopoutIndex = -1;
        private int remainSpinCount;
        private bool layoutSwitched = false;

        public void DoHideActivePopOutPanel()
        {
            ExecuteSwitchLayout();

            StartCoroutine(DelayHidePanel(waitDuration));
        }

        protected override void ExecutePreActiveSetup(object[] parameters)
        {

            base.ExecutePreActiveSetup(parameters);

            // Reset here so the layout switch can fire again on each activation.
            this.layoutSwitched = false;

            SlotDataController slotDataController = (SlotDataController)parameters[0];

            // parameters[0] must be a SlotDataController; int.Parse throws if the FSCollected
            // value is not an integer.
            int triggeredFreeSpinExtraWinCount = int.Parse(slotDataController.GetFreeSpinDataClone.freeSpinStateData["FSCollected"]);

            this.remainSpinCount = slotDataController.remainingFreeSpinCount;

            // Five collected takes priority over the spin count. If neither case holds, the index
            // keeps its value from the previous activation.
            if (triggeredFreeSpinExtraWinCount == 5)
            {
                currentHitPopoutIndex = 1;
            }
            else if (remainSpinCount > -1)
            {
                currentHitPopoutIndex = 0;
            }
        }

        protected override void ExecuteActive()
        {
            base.ExecuteActive();

            if (currentHitPopoutIndex != -1)
            {
                switch (currentHitPopoutIndex)
                {
                    case 0:
                        panelComponents[currentHitPopoutIndex].gameObject.SetActive(true);
                        panelComponents[currentHitPopoutIndex].Active();
                        panelComponents[currentHitPopoutIndex].SetupFreeSpinCountText(this.remainSpinCount);
                        break;
                    case 1:
                        panelComponents[currentHitPopoutIndex].gameObject.SetActive(true);
                        panelComponents[currentHitPopoutIndex].Active();
                        break;
                    default:
                        break;
                }
            }
        }

        private IEnumerator DelayHidePanel(float duration)
        {   
            yield return new WaitForSeconds(duration);

            panelComponents[currentHitPopoutIndex].gameObject.SetActive(false);

            // Reset after hiding, so a later DoHideActivePopOutPanel call fires the layout switch
            // again.
            layoutSwitched = false;

            Hide();
        }

        private void ExecuteSwitchLayout()
        {
            // Guards against firing the custom function twice before the delayed hide completes.
            if (layoutSwitched) return;

            FireBlankCustomFunction();

            layoutSwitched = true;
        }
    }
}
