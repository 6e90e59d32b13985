/*
 * Writes the free spin multiplier and the remaining free spin count from the SlotDataController in
 * parameter[0] into the pop-out's text fields.
 */
using ValbeTia.SlotMachine.UnityUI.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class FreeSpinStarterPropertiesSetter : PropertiesSetter
    {
        public enum ShowProperties
        {
            Count,
            Multiplier
        }

        [SerializeField]
        private ImageTextHandler multiplierText;

        [SerializeField]
        private ImageTextHandler countText;

        [SerializeField]
        private Text countUIText;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            SlotDataController slotDataController = (SlotDataController)parameter[0];

            // The multiplier display is optional and is skipped when it is not assigned.
            if (multiplierText != null)
            {
                multiplierText.SetText(slotDataController.currentFreeSpinMultiplier.ToString());
            }

            // The count goes to the ImageTextHandler when it is assigned, otherwise to the plain
            // Text, which then must be assigned.
            if (countText != null)
            {
                countText.SetText(slotDataController.remainingFreeSpinCount.ToString());
            } else
            {
                countUIText.text = slotDataController.remainingFreeSpinCount.ToString();
            }
        }
    }
}
