using SimpleJSON;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    public abstract class CustomWinLineResultResolver : CustomResolver
    {
        /// <summary>
        /// Resolve win line data, override this if required to provide custom implementation
        /// </summary>
        public abstract NetworkRequestHandler.RequestHandler.RequestExecutor.WinLineSetformat[] ExecuteResolveWinLineData(
            JSONNode response, string overrideResponseKey = "");

        /// <summary>
        /// Routes the untyped entry point to the typed win line resolve; the result is an array
        /// boxed as object.
        /// </summary>
        public override object ExecuteResolve(JSONNode response, string overrideResponseKey = "")
        {
            return ExecuteResolveWinLineData(response, overrideResponseKey);
        }
    }
}
