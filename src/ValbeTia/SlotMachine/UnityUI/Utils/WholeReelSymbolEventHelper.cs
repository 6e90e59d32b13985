/*
 * Watches one ReelObject. When a reel stop reports symbols that all share the same Id, it invokes
 * the events configured for that Id. Awake must run to subscribe to the reel's stop callback.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Utils
{
    public class WholeReelSymbolEventHelper : MonoBehaviour
    {
        [SerializeField]
        private ReelObject reelObject;

        [SerializeField]
        private EventCallProperties[] properties;

        private void Awake()
        {
            reelObject.reelStopMaturedCallback += ProcessReelStopData;
        }

        /// <summary>
        /// Compares each symbol with the first one and returns at the first mismatch. For example,
        /// Ids 3,3,3 fire the entries for 3, while 3,5,3 fire none. An empty list throws on
        /// symbols[0].
        /// </summary>
        private void ProcessReelStopData(List<ReelObjectSymbol> symbols)
        {
            int referenceId = symbols[0].Id;

            for(int a = 0;a < symbols.Count;a++)
            {
                if(symbols[a].Id != referenceId)
                {
                    return;
                }
            }
            ProcessId(referenceId);
        }

        /// <summary>
        /// Fires every entry whose symbolId matches, in array order, and always returns false.
        /// </summary>
        bool ProcessId(int symbolId)
        {
            for (int a = 0; a < properties.Length; a++)
            {
                if (properties[a].symbolId == symbolId)
                {
                    properties[a].eventToTrigger.Invoke();
                }
            }
            return false;
        }

        [System.Serializable]
        public class EventCallProperties
        {
            public int symbolId;
            public UnityEvent eventToTrigger;
        }
    }
}
