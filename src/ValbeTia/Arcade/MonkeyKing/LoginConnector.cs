/*
 * Describes a POST call for the "login" endpoint whose body is the JsonUtility form of the object
 * last passed to SetParam; the nested Request carries a ticket ID rather than a token.
 */
using System;
using OneSDK.StarterPack.Net;
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing {
    public class LoginConnector : BaseConnector {
        private object request;

        public class Request {
            public string Version;
            public string ArcadeID;
            public string TicketID;
        }

        public LoginConnector() : base(null) {
        }

        public override RequestMethod GetRequestMethod() {
            return RequestMethod.POST;
        }

        public override string GetUrl() {
            return MonkeyKingConnectionManager.ServiceUrl + "login";
        }

        public override string InitParameters(){
            return JsonUtility.ToJson(request);
        }

        /// <summary>
        /// Each call replaces the stored reference; the object itself is not copied.
        /// </summary>
        public void SetParam(object request) {
            this.request = request;
        }
    }
}
