/*
 * A properties setter that leaves the pop-out unchanged when its properties are set.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public class IntPropertiesSetter : PropertiesSetter
    {
        [SerializeField]
        private string propertiesKey;

        protected override void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter)
        {
            
        }
    }
}
