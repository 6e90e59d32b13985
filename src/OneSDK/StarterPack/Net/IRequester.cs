// Project class (was missing): receiver of a connector's reply; the connector's Id tells which request answered.
namespace OneSDK.StarterPack.Net
{
    public interface IRequester
    {
        void OnRequestSuccess(string response, string connectorId);

        /// <summary>
        /// code is the HTTP status, or -1 when no reply arrived.
        /// </summary>
        void OnRequestFailed(int code, string message, string connectorId);
    }
}
