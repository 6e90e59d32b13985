/*
 * Casts parameter[0] to JackpotData and logs it to the Unity console without setting any property.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class JackpotGamePropertiesSetter : PropertiesSetter
    {
        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            SlotDataController.JackpotData jackpotData = (SlotDataController.JackpotData)parameter[0];

            Debug.Log(jackpotData);
        }
    }
}
