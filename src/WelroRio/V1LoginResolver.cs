/*
 * Parses the login response into a LoginData holding currency, tickets, avatar, progress, and
 * either an unfinished game or the last game result. Each top-level value is copied only when
 * present, so missing ones keep LoginData's defaults, such as MYR for currency and empty strings
 * for the URLs. The currency field is the one V1BonusResolver compares against when it reads
 * TournamentGameManager.Instance.resolvedLoginData.
 */
using System;
using SimpleJSON;
using UnityEngine;

namespace WelroRio
{
    public class V1LoginResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            JSONNode resultNode = JSON.Parse(_response);
            LoginData resultObj = new LoginData();
            if (resultNode["Currency"] != null)
            {
                resultObj.currency = resultNode["Currency"];
            }
            if (resultNode["TicketBalance"] != null)
            {
                resultObj.ticketBalance = resultNode["TicketBalance"].AsInt;
            }

            if (resultNode["TicketExpiry"] != null)
            {
                // The expiry is kept as the raw string, without parsing.
                resultObj.ticketExpiredDate = resultNode["TicketExpiry"];
            }

            if (resultNode["ThumbnailImage"] != null)
            {
                if (resultNode["ThumbnailImage"]["Path"] != null)
                {
                    // Path and Code are stored separately as the base URL and the avatar value,
                    // and they are not joined here.
                    resultObj.avatarBaseUrl = resultNode["ThumbnailImage"]["Path"];
                }
                if (resultNode["ThumbnailImage"]["Code"] != null)
                {
                    resultObj.avatarUrl = resultNode["ThumbnailImage"]["Code"];
                }
            }

            if (resultNode["Progress"] != null)
            {
                JSONNode progress = resultNode["Progress"];
                // Maps the same four progress keys as V1JoinGameResolver.
                resultObj.progress = new LoginData.Progress();
                resultObj.progress.turnoverCurrent = progress["Current"].AsInt;
                resultObj.progress.turnoverGoal = progress["Goal"].AsInt;
                resultObj.progress.ticketBalance = progress["Balance"].AsInt;
                resultObj.progress.vipTicketBalance = progress["VipToken"].AsInt;
            }

            // An unfinished game takes precedence. LastGameResult is parsed only when
            // UnfinishedGame is absent, so at most one of the two objects is non-null.
            if (resultNode["UnfinishedGame"] != null)
            {
                JSONNode unfinishedGame = resultNode["UnfinishedGame"];
                resultObj.unFinishedGame = new LoginData.UnFinishedGame();
                resultObj.unFinishedGame.roomId = unfinishedGame["RoomId"].AsInt;
                resultObj.unFinishedGame.sessionId = unfinishedGame["SessionId"].AsInt;
                resultObj.unFinishedGame.gameId = (string)unfinishedGame["GameId"];
            }
            else if (resultNode["LastGameResult"] != null)
            {
                JSONNode lastResult = resultNode["LastGameResult"];
                resultObj.lastGameResult = new LastGameResult();

                // Uses the same truthiness rule as V1LastGameResultResolver, so each field is set
                // only when its node tests true. SessionId and RoomId can be filled here, while
                // the standalone resolver leaves them at 0.
                if (lastResult["SessionId"])
                {
                    resultObj.lastGameResult.SessionId = lastResult["SessionId"].AsInt;
                }

                if (lastResult["RoomId"])
                {
                    resultObj.lastGameResult.RoomId = lastResult["RoomId"].AsInt;
                }
                if (lastResult["Ranking"])
                {
                    resultObj.lastGameResult.Ranking = lastResult["Ranking"].AsInt;
                }
                if (lastResult["GameWon"])
                {
                    resultObj.lastGameResult.GameWon = lastResult["GameWon"].AsBool;
                }

                if (lastResult["Payout"])
                {
                    resultObj.lastGameResult.Amount = lastResult["Payout"].AsInt;
                }

                if (lastResult["RewardAmount"])
                {
                    resultObj.lastGameResult.Reward = lastResult["RewardAmount"].AsInt;
                }
            }
            return resultObj;
        }
    }
}
