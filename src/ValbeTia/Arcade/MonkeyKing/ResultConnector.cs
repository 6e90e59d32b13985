/*
 * Describes a POST call for the "result" endpoint; SetParam stores the request object and
 * InitParameters serializes it with JsonUtility, so the nested Request's version, arcade, token
 * and round ID form the body.
 */
using System;
using OneSDK.StarterPack.Net;
using UnityEngine;
using UnityEngine.Networking;
using ValbeTia.Utils;

namespace ValbeTia.Arcade.MonkeyKing {
  public class ResultConnector : BaseConnector {
      private object request;

      public class Request {
          public string Version;
          public string ArcadeID;
          public string TokenID;
          public int RoundID;
      }

      public ResultConnector() : base(null) {
      }

      public override RequestMethod GetRequestMethod() {
          return RequestMethod.POST;
      }

      /// <summary>
      /// The path is joined to ServiceUrl by plain concatenation.
      /// </summary>
      public override string GetUrl() {
          return MonkeyKingConnectionManager.ServiceUrl + "result";
      }

      public override string InitParameters(){
          return JsonUtility.ToJson(request);
      }

      public void SetParam(object request) {
          this.request = request;
      }
    }
}
