// Missing own members (BriveMex.Network.LobbyServiceManager): the newer API its callers use and the older copy in
// LobbyServiceManager.cs lacks, written from those callers (appflow.md 4 #7).
using System.Linq;
using BestHTTP;

namespace BriveMex.Network
{
public partial class LobbyServiceManager
{
    public partial class ServiceData
    {
        public string live22cashUrl = System.Environment.GetEnvironmentVariable("CASH_MARKET_URL"); // stand-in setting: the cash market page
        public string newsLinkUrl = System.Environment.GetEnvironmentVariable("NEWS_URL"); // stand-in setting: the news page
        public string starRankDomainUrl = System.Environment.GetEnvironmentVariable("STAR_RANK_SERVER_URL"); // stand-in setting: the star-rank service
        public string starRankServicePath = System.Environment.GetEnvironmentVariable("STAR_RANK_SERVICE_PATH"); // stand-in setting: its service path
    }

    /// <summary>
    /// The newer short form with 3 or 4 arguments. _isSecure drops a cached reply of the same service,
    /// as _forceReset does in the 5-argument form; 3-argument calls reuse the cache.
    /// Returns the queued request, or null when none is waiting.
    /// </summary>
    public RequestData DoConnection(LobbyServiceAPI _serviceType, HTTPMethods _method, IServiceDataResolver _resolver, bool _isSecure = false)
    {
        return DoConnection<object>(_serviceType, _method, _resolver, _isSecure, null);
    }

    /// <summary>
    /// The newer form called with named arguments (_isSecure:, _postData:).
    /// </summary>
    public RequestData DoConnection<T>(LobbyServiceAPI _serviceType, HTTPMethods _method, IServiceDataResolver _resolver, bool _isSecure = false, T _postData = null) where T : class
    {
        string serviceKey = _serviceType.ToString();
        DoConnection(_serviceType, _method, _resolver, _isSecure, (object)_postData);

        RequestData queued = serviceQueue.LastOrDefault(x => x.serviceApiKey == serviceKey);
        if (queued == null)
        {
            serviceRequestDataDict.TryGetValue(serviceKey, out queued);
        }
        return queued;
    }

    /// <summary>
    /// Custom service call without a body.
    /// </summary>
    public void DoConnectionCustomServiceType(CustomConnectionService _service, string _serviceKey, string _requestMsg, HTTPMethods _method, IServiceDataResolver _resolver, bool _forceReset)
    {
        DoConnectionCustomServiceType(_service, _serviceKey, _requestMsg, _method, _resolver, _forceReset, null);
    }
}
}
