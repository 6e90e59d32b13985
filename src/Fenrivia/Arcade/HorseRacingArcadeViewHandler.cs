/*
 * Parses server JSON for a horse racing arcade game into bet and history models. Init fills the
 * player fields, the three horse roles, the multiplier table and the history list from a state
 * message. InitWinning reads the same kinds of data from a result message with a different layout,
 * and also builds the winning round. Both methods hand each round's array to
 * HorseRacingArcadeHistoryModel.Init for parsing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

namespace Fenrivia.Arcade
{
    public class HorseRacingArcadeBetModel : ArcadeBetModel
    {
        public int starter;
        public int finisher;
        public int sprinter;
        /// <summary>
        /// Neither Init method sets this or freeHorse, so they keep these defaults unless other
        /// code assigns them.
        /// </summary>
        public int bonusMultiplier = 1;
        public int freeHorse = -1;
        public HorseRacingArcadeBetModel()
        {
        }
        public override void Init(JSONNode jsonResult)
        {
            JSONArray jsonPlayer = jsonResult[0].AsArray;
            playerName = jsonPlayer[0];
            playerAmount = jsonPlayer[1].AsDouble;
            // Bet amount and payout are only read when the player array holds more than two
            // entries; otherwise they keep their previous values.
            if (jsonPlayer.Count > 2)
            {
                betAmount = jsonPlayer[2].AsDouble;
                payOut = jsonPlayer[3].AsDouble;
            }

            // Constant data has three parts: the starter, finisher and sprinter numbers at [0],
            // multiplier pairs at [1] and history rounds at [2].
            JSONArray jsonConstantData = jsonResult[1][0].AsArray;
            starter = jsonConstantData[0][0].AsInt;
            finisher = jsonConstantData[0][1].AsInt;
            sprinter = jsonConstantData[0][2].AsInt;

            //double Multi
            JSONArray jsonMultipliers = jsonConstantData[1].AsArray;
            multiplier = new int[jsonMultipliers.Count];
            for (int i = 0; i < jsonMultipliers.Count; i++)
            {
                // Each pair is a 1-based slot and a value, so pairs [[2,5],[1,3]] give multiplier
                // {3,5}; the array is sized by the pair count, so a slot above that count or below
                // 1 throws.
                multiplier[jsonMultipliers[i][0].AsInt - 1] = jsonMultipliers[i][1].AsInt;
            }

            // History
            JSONArray jsonHistoryUnit = jsonConstantData[2].AsArray;
            historyModel = new HorseRacingArcadeHistoryModel[jsonHistoryUnit.Count];
            // History is rebuilt from scratch, one model per round, in the order the server sends
            // them.
            for (int i = 0; i < jsonHistoryUnit.Count; i++)
            {
                historyModel[i] = new HorseRacingArcadeHistoryModel();
                historyModel[i].Init(jsonHistoryUnit[i].AsArray);
            }
        }
        public override void InitWinning(JSONNode jsonResult)
        {
            JSONArray jsonPlayer = jsonResult[0].AsArray;
            playerName = jsonPlayer[0];
            playerAmount = jsonPlayer[1].AsDouble;

            if (jsonPlayer.Count > 2)
            {
                betAmount = jsonPlayer[2].AsDouble;
                payOut = jsonPlayer[3].AsDouble;
            }

            // In the result message the horse roles sit under jsonResult[2][0][0], inside the same
            // constant-data block that later supplies multipliers and history.
            starter = jsonResult[2][0][0][0].AsInt;
            finisher = jsonResult[2][0][0][1].AsInt;
            sprinter = jsonResult[2][0][0][2].AsInt;

            // Winning
            JSONArray jsonWinningRound = jsonResult[1][0].AsArray;

            // Here jsonResult[1][0] is the winning round, while Init treats that node as constant
            // data, so each method must be given its own message type.
            winningModel = new HorseRacingArcadeHistoryModel();
            winningModel.Init(jsonWinningRound.AsArray);

            // Multipliers and History
            JSONArray jsonConstantData = jsonResult[2][0].AsArray;

            //double Multi
            JSONArray jsonMultipliers = jsonConstantData[1].AsArray;
            multiplier = new int[jsonMultipliers.Count];
            for (int i = 0; i < jsonMultipliers.Count; i++)
            {
                // Same 1-based slot mapping as in Init.
                multiplier[jsonMultipliers[i][0].AsInt - 1] = jsonMultipliers[i][1].AsInt;
            }

            // History
            JSONArray jsonHistoryUnit = jsonConstantData[2].AsArray;
            historyModel = new HorseRacingArcadeHistoryModel[jsonHistoryUnit.Count];
            for (int i = 0; i < jsonHistoryUnit.Count; i++)
            {
                historyModel[i] = new HorseRacingArcadeHistoryModel();
                historyModel[i].Init(jsonHistoryUnit[i].AsArray);
            }

        }
    }
    public class HorseRacingArcadeHistoryModel : ArcadeHistoryModel
    {
        public HorseRacingArcadeHistoryModel()
        {
        }

        public override void Init(JSONNode jsonResult)
        {
            // Fields are read by fixed position: winners at 0 and 1, multiplier at 2, bonus at 3,
            // finishing positions at 6 to 8; entries 4 and 5 are not read.
            winner1 = jsonResult[0].AsInt;
            winner2 = jsonResult[1].AsInt;
            winnerMultiply = jsonResult[2].AsInt;
            bonusNum = jsonResult[3].AsInt;
            winnerPos1 = jsonResult[6].AsInt;
            winnerPos2 = jsonResult[7].AsInt;
            winnerPos3 = jsonResult[8].AsInt;
        }
    }
}
