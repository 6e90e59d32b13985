using UnityEngine;
using static ValbeTia.SlotMachine.UnityUI.NetworkRequestHandler;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public abstract class CustomWinScatterResultResolver : CustomResolver
    {
        /// <summary>
        /// Resolve win scatter data, override this if required to provide custom implementation
        /// </summary>
        public abstract RequestHandler.RequestExecutor.WinScatterSetFormat[] ExecuteResolverWinScatterData(
            JSONNode response, string overrideResponseKey = "");
        
        /// <summary>
        /// Routes the untyped entry point to the typed scatter resolve; the result is an array
        /// boxed as object.
        /// </summary>
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolverWinScatterData(response, overrideResponseKey);
        }
    }
}
