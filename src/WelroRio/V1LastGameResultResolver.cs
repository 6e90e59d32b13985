/*
 * Builds a LastGameResult from the last-game response. SessionId and RoomId are not read here and
 * stay 0.
 */
using SimpleJSON;
using UnityEngine;

namespace WelroRio
{
    public class V1LastGameResultResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            JSONNode resultNode = JSON.Parse(_response);
            LastGameResult resultObj = new LastGameResult();

            // Each field is copied only when its node passes SimpleJSON's implicit bool test;
            // otherwise the default remains.
            if (resultNode["Ranking"])
            {
                resultObj.Ranking = resultNode["Ranking"].AsInt;
            }
            if (resultNode["GameWon"])
            {
                resultObj.GameWon = resultNode["GameWon"].AsBool;
            }

            if (resultNode["Payout"])
            {
                // Payout is read as an int and widened into the long Amount.
                resultObj.Amount = resultNode["Payout"].AsInt;
            }

            if (resultNode["RewardAmount"])
            {
                resultObj.Reward = resultNode["RewardAmount"].AsInt;
            }

            return resultObj;
        }
    }
}
