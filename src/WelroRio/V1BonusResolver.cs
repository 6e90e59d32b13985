/*
 * Parses the bonus configuration response into a BonusData object, keeping only the rewards for
 * the logged-in player's currency. Each Bonus entry gives a participant range and a list of rooms.
 * Each room holds per-currency reward lists made of "rank|amount" strings. The currency comes from
 * TournamentGameManager.Instance.resolvedLoginData, so login data must be resolved before this
 * runs.
 */
using System;
using UnityEngine;
using BriveMex;
using WelroRio;
using SimpleJSON;

namespace WelroRio
{
    public class V1BonusResolver : BaseResolverPrototype
    {
        public override object Resolve(string _response)
        {
            BonusData resultObj = new BonusData();
            JSONNode resultNode = JSON.Parse(_response);
            JSONNode bonusNode = resultNode["Bonus"];

            int bonusCount = bonusNode.Count;
            string userCurrency = TournamentGameManager.Instance.resolvedLoginData.currency;

            resultObj.mBonusConfigList = new BonusData.BonusConfig[bonusCount];

            for (int i = 0; i < bonusCount; i++)
            {
                resultObj.mBonusConfigList[i] = new BonusData.BonusConfig();
                resultObj.mBonusConfigList[i].FromNumOfPartipant = bonusNode[i]["FromParticipant"].AsInt;
                resultObj.mBonusConfigList[i].ToNumOfPartipant = bonusNode[i]["ToParticipant"].AsInt;

                JSONNode RoomsNode = bonusNode[i]["Rooms"];
                int RoomsCount = RoomsNode.Count;
                resultObj.mBonusConfigList[i].Rooms = new BonusData.BonusConfigRoom[RoomsCount];
                for (int j = 0; j < RoomsCount; j++)
                {
                    resultObj.mBonusConfigList[i].Rooms[j] = new BonusData.BonusConfigRoom();
                    resultObj.mBonusConfigList[i].Rooms[j].Code = RoomsNode[j]["Code"].AsInt;


                    JSONNode RewardByCurrencyNode = RoomsNode[j]["RewardByCurrency"];
                    // Starts as an empty array, so a room with no matching currency gets a
                    // zero-length Rewards array.
                    JSONNode rewardsNode = new JSONArray();
                    for (int k = 0; k < RewardByCurrencyNode.Count; k++)
                    {
                        string currency = RewardByCurrencyNode[k]["Currency"];
                        // This is an exact, case-sensitive match. The first matching entry wins,
                        // and later entries for the same currency are ignored.
                        if (currency == userCurrency)
                        {
                            rewardsNode = RewardByCurrencyNode[k]["Rewards"];
                            break;
                        }
                    }

                    resultObj.mBonusConfigList[i].Rooms[j].Rewards = new BonusData.BonusConfigRoomsReward[rewardsNode.Count];
                    for (int l = 0; l < rewardsNode.Count; l++)
                    {
                        string rewardsString = rewardsNode[l];
                        // Example: "1|500" gives Rank 1 and Amount 500. A string without '|' or
                        // with non-numeric parts throws.
                        string[] splitReward = rewardsString.Split('|');
                        resultObj.mBonusConfigList[i].Rooms[j].Rewards[l] = new BonusData.BonusConfigRoomsReward();
                        resultObj.mBonusConfigList[i].Rooms[j].Rewards[l].Rank = int.Parse(splitReward[0]);
                        resultObj.mBonusConfigList[i].Rooms[j].Rewards[l].Amount = int.Parse(splitReward[1]);
                    }
                }

            }

            return resultObj;
        }
    }
}
