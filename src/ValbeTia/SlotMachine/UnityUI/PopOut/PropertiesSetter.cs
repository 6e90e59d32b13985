// Project class (was missing): the G3 pop-out properties setter: writes a showing's parameters (counts, amounts) into the pop-out's texts.
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut
{
    public abstract class PropertiesSetter : MonoBehaviour
    {
        public void SetProperties(PopOutBase popOutControl, object[] parameters)
        {
            ExecuteSetProperties(popOutControl, parameters);
        }

        protected abstract void ExecuteSetProperties(PopOutBase popOutControl, object[] parameter);
    }
}
