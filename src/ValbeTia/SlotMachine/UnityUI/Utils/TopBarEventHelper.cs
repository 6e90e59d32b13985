/*
 * Lets UI events enable or disable the top bar buttons through the SlotMachineController. If none
 * is assigned, Awake finds one in the scene.
 */
using ValbeTia.SlotMachine.UnityUI.Reel;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class TopBarEventHelper : MonoBehaviour
    {
        [SerializeField]
        SlotMachineController coreController;

        private void Awake()
        {
            if (coreController == null)
            {
                coreController = FindObjectOfType<SlotMachineController>();
            }
        }

        public void SetTopBarButtonsEnable(bool toEnable)
        {
            coreController.GetTopBarController.SetButtonsEnable(toEnable);
        }
    }
}
