/*
 * Reads the join-game response into a LoginData, filling only the game URL, game ticket, ticket
 * balance and progress. Every other field keeps its LoginData default.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace WelroRio
{
    public class V1JoinGameResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            JSONNode resultNode = JSON.Parse(_response);
            LoginData resultObj = new LoginData();

            if(resultNode["GameUrl"] != null)
            {
                resultObj.gameUrl = resultNode["GameUrl"];
            }
            if(resultNode["GameTicket"] != null)
            {
                resultObj.gameTicket = resultNode["GameTicket"];
            }

            if (resultNode["TicketBalance"] != null)
            {
                resultObj.ticketBalance = resultNode["TicketBalance"].AsInt;
            }

            if (resultNode["Progress"] != null)
            {
                // Progress is created only when its node exists, so callers must handle a null
                // progress. Its Balance and VipToken keys map to ticketBalance and
                // vipTicketBalance.
                JSONNode progress = resultNode["Progress"];
                resultObj.progress = new LoginData.Progress();
                resultObj.progress.turnoverCurrent = progress["Current"].AsInt;
                resultObj.progress.turnoverGoal = progress["Goal"].AsInt;
                resultObj.progress.ticketBalance = progress["Balance"].AsInt;
                resultObj.progress.vipTicketBalance = progress["VipToken"].AsInt;
            }
            return resultObj;
        }
    }
}
