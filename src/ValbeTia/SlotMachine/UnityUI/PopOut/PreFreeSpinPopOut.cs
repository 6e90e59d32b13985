/*
 * Pre-free-spin popup that passes slot data to overridable hooks and sends the player's choice
 * back as a string command. Setup expects a SlotDataController at parameters[0], while notify
 * expects PreFreeSpinData there.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class PreFreeSpinPopOut : PopOutPanel
    {

        protected override void ExecutePreActiveSetup(object[] parameters)
        {
            base.ExecutePreActiveSetup(parameters);

            // The hook receives the controller's clone property, not the controller itself.
            SlotDataController totalSlotData = (SlotDataController)parameters[0];
            SlotDataController.PreFreeSpinData preFreespinData = totalSlotData.GetPreFreeSpinDataClone;

            ExecuteSetupPreFreeSpinPopOut(preFreespinData);
        }

        protected override void ExecuteNotifyPopOut(object[] parameters)
        {
            base.ExecuteNotifyPopOut(parameters);
            ExecuteHandlePreFreeSpinResponse((SlotDataController.PreFreeSpinData)parameters[0]);
        }

        public void SendRequest(int parameter)
        {
            // The integer is appended after a slash, so 3 is sent as "SendRequest/3".
            FireCustomStringFunction("SendRequest/" + parameter);
        }

        protected virtual void ExecuteSetupPreFreeSpinPopOut(SlotDataController.PreFreeSpinData data) { }

        protected virtual void ExecuteHandlePreFreeSpinResponse(SlotDataController.PreFreeSpinData data) { }
    }
}
