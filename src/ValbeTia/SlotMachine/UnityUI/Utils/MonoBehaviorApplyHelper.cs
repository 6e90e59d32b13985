/*
 * Destroys the GameObject this component sits on when ExecuteDestroySelf is called.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class MonoBehaviorApplyHelper : MonoBehaviour
    {
        public void ExecuteDestroySelf()
        {
            Destroy(gameObject);
        }
    }
}
