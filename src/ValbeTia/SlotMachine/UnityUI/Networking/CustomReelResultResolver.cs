using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler;
using SimpleJSON;
using ValbeTia.SlotMachine.UnityUI.Reel;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public abstract class CustomReelResultResolver : CustomResolver
    {
        /// <summary>
        /// Resolve reel result data, override this if required to provide custom implementation
        /// </summary>
        public abstract ReelResultData ExecuteResolveReelData(JSONNode response, string overrideResponseKey = "");

        /// <summary>
        /// Routes the untyped entry point to the reel-specific resolve so callers holding only a
        /// CustomResolver get ReelResultData.
        /// </summary>
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolveReelData(response, overrideResponseKey);
        }
    }
}
