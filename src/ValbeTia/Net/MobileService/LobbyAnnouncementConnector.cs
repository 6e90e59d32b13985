using OneSDK.StarterPack.Net;
using SimpleJSON;
using ValbeTia.Lobby.Model;
using System.Collections.Generic;

/// <summary>
/// Lobby announcement connector.
/// </summary>
namespace ValbeTia.Net.MobileService
{
    /// <summary>
    /// Fetches announcements for the current app key from the mobile service; no token and no body
    /// are sent.
    /// </summary>
    public class LobbyAnnouncementConnector : BaseConnector
    {
        /// <summary>
        /// Constructor
        /// Construct necessary objects.
        /// </summary>
        public LobbyAnnouncementConnector() : base(null)
        {

        }

        /// <summary>
        /// Retrieves the Url.
        /// </summary>
        /// <returns>Target Url.</returns>
        public override string GetUrl()
        {
            string targetUrl = string.Empty;

            // Server base comes from the unassigned environment entry, then the app key is
            // appended as the last path segment.
            targetUrl = Configuration.GetServerUrl(Configuration.Environment.UNASSIGNED) + "/mobileservice/announcement/" + Configuration.CurrentAppKeyString;

            return targetUrl;
        }

        /// <summary>
        /// Request parameters of the connector.
        /// </summary>
        /// <returns>Empty string.</returns>
        public override string InitParameters()
        {
            return string.Empty;
        }

        /// <summary>
        /// Method used by the Connector.
        /// </summary>
        /// <returns>GET.</returns>
        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }

        /// <summary>
        /// Process the announcements.
        /// </summary>
        public List<AnnouncementData> ProcessAnnouncementRespond(string node)
        {
           return AnnouncementData.CreateAnnouncement(node);       
        }
    }
}
