// Stand-in lobby service: the lobby features' requests (statement, announcements, gifts, profile, cash out...).
using System.Collections.Specialized;

namespace GameServer
{
    public partial class LobbyService
    {
        /// <summary>Answers a lobby feature's request, or returns null when the path is not one of them.</summary>
        string RouteFeature(string method, string path, NameValueCollection query, string body, ref int httpStatus)
        {
            return null;
        }
    }
}
