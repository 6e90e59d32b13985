// Missing own class (BriveMex.GrandTournament): the grand tournament's prize list, written from GrandTournamentGameManager and its landing.
using System.Collections.Generic;
using SimpleJSON;

namespace BriveMex.GrandTournament
{
    /// <summary>
    /// Prize list of the grand tournament for one currency, read from the tournament's bonus.json:
    /// "Bonus":[{"FromParticipant","ToParticipant","Rooms":[{"Code","RewardByCurrency":[{"Currency",
    /// "Rewards":["rank|amount",...]}]}]}]. Each currency takes the rewards of the first room that
    /// lists it, ordered as the file gives them (rank 1 first).
    /// </summary>
    public class GrandTournamentBonusData
    {
        public class BonusDataItem
        {
            public int rank;
            public long prize;
        }

        public string currency = string.Empty;
        public BonusDataItem[] bonusDataArr = new BonusDataItem[0];

        public static List<GrandTournamentBonusData> ResolveGrandTournamentBonusData(string _json)
        {
            List<GrandTournamentBonusData> result = new List<GrandTournamentBonusData>();
            JSONNode bonusNode = JSON.Parse(_json)["Bonus"];
            if (bonusNode == null)
            {
                return result;
            }

            for (int i = 0; i < bonusNode.Count; i++)
            {
                JSONNode roomsNode = bonusNode[i]["Rooms"];
                for (int j = 0; roomsNode != null && j < roomsNode.Count; j++)
                {
                    JSONNode byCurrencyNode = roomsNode[j]["RewardByCurrency"];
                    for (int k = 0; byCurrencyNode != null && k < byCurrencyNode.Count; k++)
                    {
                        string currency = byCurrencyNode[k]["Currency"];
                        if (result.Exists(x => x.currency == currency))
                        {
                            continue;
                        }

                        JSONNode rewardsNode = byCurrencyNode[k]["Rewards"];
                        GrandTournamentBonusData data = new GrandTournamentBonusData();
                        data.currency = currency;
                        data.bonusDataArr = new BonusDataItem[rewardsNode == null ? 0 : rewardsNode.Count];
                        for (int l = 0; l < data.bonusDataArr.Length; l++)
                        {
                            string[] reward = ((string)rewardsNode[l]).Split('|');
                            data.bonusDataArr[l] = new BonusDataItem();
                            data.bonusDataArr[l].rank = int.Parse(reward[0]);
                            data.bonusDataArr[l].prize = long.Parse(reward[1]);
                        }
                        result.Add(data);
                    }
                }
            }

            return result;
        }
    }
}
