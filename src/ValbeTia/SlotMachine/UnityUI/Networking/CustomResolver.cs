using UnityEngine;
using SimpleJSON;

namespace ValbeTia.SlotMachine.UnityUI.Networking
{
    /// <summary>
    /// Base for components that turn a server JSON reply into a client-side result;
    /// overrideResponseKey defaults to empty.
    /// </summary>
    public abstract class CustomResolver : MonoBehaviour
    {
        /// <summary>
        /// Resolve response data, override this to provide custom implementation
        /// </summary>
        public abstract object ExecuteResolve(JSONNode response, string overrideResponseKey = "");
    }
}
