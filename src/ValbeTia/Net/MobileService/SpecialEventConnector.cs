/*
 * Describes a GET request for special event data to the base connector. The URL is built from the
 * server address, the app key and the platform. The response text is handed to SpecialEventData to
 * parse into a list.
 */
using System.Collections.Generic;
using OneSDK.StarterPack;
using OneSDK.StarterPack.Net;
using SpecialEventData = BriveMex.SpecialEventData;

namespace ValbeTia.Net.MobileService
{
    public class SpecialEventConnector : BaseConnector
    {
        public SpecialEventConnector() : base(null)
        {
        }

        public override string GetUrl()
        {
            string retUrl = string.Empty;
            // The platform enum is sent as its number. For example, the server URL plus
            // "/mobileservice/specialevent/" plus the app key, then "/" and the platform value.
            retUrl = Configuration.GetServerUrl() + "/mobileservice/specialevent/" + Configuration.CurrentAppKeyString + "/" + (int)Configuration.ClientPlatform;
            return retUrl;
        }

        public override string InitParameters()
        {
            // No parameters are sent; everything the server needs is in the URL path.
            return string.Empty;
        }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.GET;
        }
        
        public List<SpecialEventData> ProcessSpecialEventResponse(string node)
        {
            return SpecialEventData.CreateSpecialEventData(node);
        }
    }
}
