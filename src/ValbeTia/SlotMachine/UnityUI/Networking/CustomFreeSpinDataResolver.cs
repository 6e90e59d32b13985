using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public abstract class CustomFreeSpinDataResolver : CustomResolver
    {
        /// <summary>
        /// Resolve free spin data, override this if required to provide custom implementation
        /// </summary>
        public abstract SlotDataController.FreeSpinData ExecuteResolveFreeSpinData(JSONNode response, string overrideResponseKey = "");
        
        /// <summary>
        /// Routes the untyped entry point to the typed free spin resolve.
        /// </summary>
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolveFreeSpinData(response, overrideResponseKey);
        }
    }
}
