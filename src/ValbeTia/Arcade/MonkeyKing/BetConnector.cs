/*
 * Describes a POST call for the "bet" endpoint: a caller fills a Request with round, client, icon
 * bets and side bets, passes it to SetParam, and InitParameters serializes the object stored there
 * into the JSON body.
 */
using System;
using System.Collections.Generic;
using OneSDK.StarterPack.Net;
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing {
    public class BetConnector : BaseConnector {
        private object request;

        [Serializable]
        public class Request {
            public string Version;
            public string ArcadeID;
            public string TokenID;
            public int RoundID;
            public int ClientID;
            public List<GameData.BetIconData> BetIcon;
            public List<GameData.SideBetData> SideBet;
        }

        public BetConnector() : base(null) {
        }

        public override RequestMethod GetRequestMethod() {
            return RequestMethod.POST;
        }

        public override string GetUrl() {
            // The endpoint name is appended directly to ServiceUrl, with no separator added here.
            return MonkeyKingConnectionManager.ServiceUrl + "bet";
        }

        public override string InitParameters(){
            return JsonUtility.ToJson(request);
        }

        public void SetParam(object request) {
            this.request = request;
        }
    }
}
