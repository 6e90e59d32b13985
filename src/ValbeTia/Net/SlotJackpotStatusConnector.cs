/*
 * Requests the current jackpot pools and recent winners for a slot and turns the JSON reply into a
 * Response. Resolve reads the status, session id and four pool amounts, then calls
 * BuildWinnerDataList once per history array. Each winner gets a grouped amount string, plus a
 * date and time that ToDateTime derives from its Unix timestamp. The last parsed result stays in
 * responseData for callers to read.
 */
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System;
using OneSDK.Slot;
using ValbeTia;
using ValbeTia.Lobby.Model;
using JackpotData = BriveMex.JackpotData;
using OneSDK.StarterPack.Net;

namespace ValbeTia.Net
{
    public class SlotJackpotStatusConnector : BaseConnector
    {
        public class JackpotStatusRequest
        {
            public string ProtocolVersion;
            public string SessionId;
            public int Client;
            public int SlotId;
        }

        public class Response
        {
            public int status;
            public string sessionId;
            public JackpotData jackpotData;
            public List<JackpotWinnerData> grandWinnerList;
            public List<JackpotWinnerData> majorWinnerList;
            public List<JackpotWinnerData> minorWinnerList;
            public List<JackpotWinnerData> miniWinnerList;

        }

        private JackpotStatusRequest request;
        /// <summary>
        /// Replaced by each Resolve call, so it holds the result of the latest reply only.
        /// </summary>
        public Response responseData;

        public SlotJackpotStatusConnector() : base(null) { }

        public override RequestMethod GetRequestMethod()
        {
            return RequestMethod.POST;
        }
        public override string GetUrl()
        {
            return gameServiceHost + "JackpotStatus";
        }

        public override string InitParameters()
        {
            return JsonUtility.ToJson(request);
        }

        public void SetParam(JackpotStatusRequest request)
        {
            this.request = request;
        }

        public Response Resolve(string response)
        {
            responseData = new Response();

            JSONNode jnode = JSON.Parse(response);
            responseData.status = jnode["Status"].AsInt;
            responseData.sessionId = (string)jnode["SessionId"];

            // Amounts arrive as JSON strings, and long.Parse throws if a value is not a whole
            // number, so one bad amount fails the whole Resolve.
            long grandAmount = long.Parse((string)jnode["Grand"]);
            long majorAmount = long.Parse((string)jnode["Major"]);
            long minorAmount = long.Parse((string)jnode["Minor"]);
            long miniAmount = long.Parse((string)jnode["Mini"]);

            JackpotData jData = new JackpotData(grandAmount, majorAmount, minorAmount, miniAmount);
            responseData.jackpotData = jData;

            // AsArray lets each history be iterated entry by entry; an empty history gives an
            // empty list.
            JSONArray grandArray = jnode["GrandHistory"].AsArray;
            JSONArray majorArray = jnode["MajorHistory"].AsArray;
            JSONArray minorArray = jnode["MinorHistory"].AsArray;
            JSONArray miniArray = jnode["MiniHistory"].AsArray;

            responseData.grandWinnerList = BuildWinnerDataList(grandArray);
            responseData.majorWinnerList = BuildWinnerDataList(majorArray);
            responseData.minorWinnerList = BuildWinnerDataList(minorArray);
            responseData.miniWinnerList = BuildWinnerDataList(miniArray);

            return responseData;
        }

        public List<JackpotWinnerData> BuildWinnerDataList(JSONArray jackpotCategoryDataArray)
        {
            List<JackpotWinnerData> winnerDataList = new List<JackpotWinnerData>();
            foreach (JSONNode data in jackpotCategoryDataArray)
            {
                JackpotWinnerData winnerData = new JackpotWinnerData();

                // TimeStamp is whole seconds counted from the base time used by ToDateTime;
                // DateTime.UtcNow only supplies the Kind.
                DateTime gmtTime = ToDateTime(DateTime.UtcNow, long.Parse((string) data["TimeStamp"]));
                // Groups digits with the culture's separator; under a comma culture, 1234567
                // becomes "1,234,567", and 0 becomes "0" because of the final 0 placeholder.
                winnerData.amount = long.Parse((string)data["Amount"]).ToString("###,###,###,##0");
                winnerData.playerName = (string) data["Player"];
                winnerData.slotId = (string) data["SlotId"];
                // The slashes are quoted so they stay literal whatever the culture's date
                // separator is, and "yyy" prints at least three year digits, so a timestamp of 0
                // gives "01/01/1970".
                winnerData.date = gmtTime.ToString("dd'/'MM'/'yyy");
                // Uses the current culture's long time pattern.
                winnerData.time = gmtTime.ToLongTimeString();

                winnerDataList.Add(winnerData);
            }

            return winnerDataList;
        }

        /// <summary>
        /// Adds the seconds to 1970-01-01 08:00:00, so a timestamp of 0 gives 08:00:00 and 3600
        /// gives 09:00:00. The result carries target's Kind, which is Utc when called from
        /// BuildWinnerDataList.
        /// </summary>
        public System.DateTime ToDateTime(System.DateTime target, long timestamp)
        {
            return new System.DateTime(1970, 1, 1, 8, 0, 0, target.Kind).AddSeconds(timestamp);
        }
    }
}
