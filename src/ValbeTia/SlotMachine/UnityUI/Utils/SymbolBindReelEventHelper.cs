/*
 * Fires the UnityEvents whose reel index matches the reel of the assigned symbol. Execute compares
 * each entry against the x component of the symbol's ResultIndex.
 */
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    //call the event which bound to the reel index
    public class SymbolBindReelEventHelper : MonoBehaviour
    {
        [System.Serializable]
        public class EventProperties
        {
            public int reelIndex;
            public UnityEvent triggerEvent;
        }

        [SerializeField]
        private ReelObjectSymbol symbolObject;
        [SerializeField]
        private EventProperties[] eventPropertieses;

        public void Execute()
        {
            if (symbolObject == null) return;

            // Checks every entry, so several entries for the same reel all fire.
            for (int lp = 0; lp < eventPropertieses.Length; lp++)
            {
                if (eventPropertieses[lp].reelIndex == symbolObject.ResultIndex.x)
                {
                    eventPropertieses[lp].triggerEvent.Invoke();
                }
            }
        }
    }
}
