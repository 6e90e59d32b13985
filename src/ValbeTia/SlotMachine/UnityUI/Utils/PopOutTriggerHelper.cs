/*
 * Stores parameters through SetParameters, hands them to targetPopOut in PreActive, and activates
 * the pop-out with Active. SetParameters must come first, or PreActiveSetup receives null.
 */
using UnityEngine;
using ValbeTia.SlotMachine.UnityUI.PopOut;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class PopOutTriggerHelper : MonoBehaviour
    {
        [SerializeField]
        private PopOutBase targetPopOut;

        private object[] parameters;

        public void SetParameters(object[] parameters)
        {
            this.parameters = parameters;
        }

        public void PreActive()
        {
            targetPopOut.PreActiveSetup(parameters);
        }
        
        public void Active()
        {
            targetPopOut.Active();
        }
    }
}
