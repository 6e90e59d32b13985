/*
 * Keeps two float operands and reports their sum or product through reportEvent. Each operand has
 * an int and a float setter, so UI events of either type can feed it.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class SimpleMathEventHelper : MonoBehaviour
    {
        [SerializeField]
        float valueA;
        [SerializeField]
        float valueB;

        [SerializeField]
        FloatEvent reportEvent;

        public void ExecuteSum()
        {
            reportEvent.Invoke(valueA + valueB);
        }

        public void ExecuteMultiply()
        {
            reportEvent.Invoke(valueA * valueB);
        }

        /// <summary>
        /// The int overloads store the value widened to float, so both kinds of setter fill the
        /// same fields.
        /// </summary>
        public void SetValueA(int value)
        {
            valueA = value;
        }

        public void SetValueB(int value)
        {
            valueB = value;
        }

        public void SetValueA(float value)
        {
            valueA = value;
        }

        public void SetValueB(float value)
        {
            valueB = value;
        }
    }
}
