/*
 * Describes a POST call for the "game" endpoint; SetParam stores a request object and
 * InitParameters serializes its public fields with JsonUtility into the body, the nested Request
 * carrying version, arcade, token and player time.
 */
using System;
using OneSDK.StarterPack.Net;
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing {
    public class GameConnector : BaseConnector {
        private object request;

        public class Request {
            public string Version;
            public string ArcadeID;
            public string TokenID;
            public long PlayerTime;
        }

        public GameConnector() : base(null) {
        }

        public override RequestMethod GetRequestMethod() {
            return RequestMethod.POST;
        }

        public override string GetUrl() {
            return MonkeyKingConnectionManager.ServiceUrl + "game";
        }

        /// <summary>
        /// The request field is null until SetParam has been called.
        /// </summary>
        public override string InitParameters(){
            return JsonUtility.ToJson(request);
        }

        public void SetParam(object request) {
            this.request = request;
        }
    }
}
