/*
 * Fills bet settings from positional server JSON arrays. Init expects the player entry at index 0
 * and a constant-data block at [1][0]. InitWinning expects the player entry, then a winning round
 * at [1][0], then constant data at [2][0]. Both read the min and max bet, a multiplier table and
 * history rounds parsed by ArcadeHistoryModel.Init, replacing the earlier arrays.
 */
using SimpleJSON;
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class ArcadeBetModel
    {
        public int[] multiplier;
        public ArcadeHistoryModel[] historyModel;

        public double minBet, maxBet;
        public int numPlayer;
        public string playerName;
        public double playerAmount, betAmount, payOut;

        public string betString;
        /// <summary>
        /// Round parsed from the winning entry by InitWinning; Init leaves it unchanged.
        /// </summary>
        public ArcadeHistoryModel winningModel;

        public virtual void Init(JSONNode jsonResult)
        {
            JSONArray jsonPlayer = new JSONArray();
            jsonPlayer = jsonResult[0].AsArray;
            playerName = jsonPlayer[0];
            playerAmount = jsonPlayer[1].AsDouble;
            // Bet amount and payout are read only when the player entry has more than two items;
            // otherwise they keep their previous values.
            if (jsonPlayer.Count > 2)
            {
                betAmount = jsonPlayer[2].AsDouble;
                payOut = jsonPlayer[3].AsDouble;
            }

            JSONArray jsonConstantData = new JSONArray();
            jsonConstantData = jsonResult[1][0].AsArray;
            // Constant data element 0 is a [min, max] pair, element 1 holds the multiplier pairs
            // and element 2 the history rounds.
            minBet = jsonConstantData[0][0].AsDouble;
            maxBet = jsonConstantData[0][1].AsDouble;

            JSONArray jsonMultipliers = new JSONArray();
            jsonMultipliers = jsonConstantData[1].AsArray;
            multiplier = new int[jsonMultipliers.Count];
            for (int i = 0; i < jsonMultipliers.Count; i++)
            {
                // Each pair is [id, value] and is stored at id minus 1, so [[1,2],[2,5]] gives
                // {2,5}; ids must run from 1 to the pair count or the index falls outside the
                // array.
                multiplier[jsonMultipliers[i][0].AsInt - 1] = jsonMultipliers[i][1].AsInt;
            }

            JSONArray jsonHistoryUnit = new JSONArray();
            jsonHistoryUnit = jsonConstantData[2].AsArray;
            historyModel = new ArcadeHistoryModel[jsonHistoryUnit.Count];
            for (int i = 0; i < jsonHistoryUnit.Count; i++)
            {
                historyModel[i] = new ArcadeHistoryModel();
                historyModel[i].Init(jsonHistoryUnit[i].AsArray);
            }
        }

        public virtual void InitWinning(JSONNode jsonResult)
        {
            JSONArray jsonPlayer = new JSONArray();
            jsonPlayer = jsonResult[0].AsArray;
            playerName = jsonPlayer[0];
            playerAmount = jsonPlayer[1].AsDouble;
            // Unlike Init, this reads bet amount and payout from indices 2 and 3 with no length
            // check.
            betAmount = jsonPlayer[2].AsDouble;
            payOut = jsonPlayer[3].AsDouble;

            JSONArray jsonBetString = new JSONArray();
            jsonBetString = jsonResult[1][0].AsArray;
            // Keeps the winning entry as serialized JSON text beside the parsed model.
            betString = jsonBetString.ToString();
            winningModel = new ArcadeHistoryModel();
            winningModel.Init(jsonBetString.AsArray);

            JSONArray jsonConstantData = new JSONArray();
            // Constant data sits one index later here because index 1 holds the winning entry.
            jsonConstantData = jsonResult[2][0].AsArray;
            minBet = jsonConstantData[0][0].AsDouble;
            maxBet = jsonConstantData[0][1].AsDouble;

            JSONArray jsonMultipliers = new JSONArray();
            jsonMultipliers = jsonConstantData[1].AsArray;
            multiplier = new int[jsonMultipliers.Count];
            for (int i = 0; i < jsonMultipliers.Count; i++)
            {
                multiplier[jsonMultipliers[i][0].AsInt - 1] = jsonMultipliers[i][1].AsInt;
            }

            JSONArray jsonHistoryUnit = new JSONArray();
            jsonHistoryUnit = jsonConstantData[2].AsArray;
            historyModel = new ArcadeHistoryModel[jsonHistoryUnit.Count];
            for (int i = 0; i < jsonHistoryUnit.Count; i++)
            {
                historyModel[i] = new ArcadeHistoryModel();
                historyModel[i].Init(jsonHistoryUnit[i].AsArray);
            }
        }
    }
}
