using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TMPro;
using SimpleJSON;

namespace Fenrivia.Arcade
{
    /// <summary>
    /// Reads the server's play and win results into the base bet model's fields, plus the three
    /// race roles and a bonus multiplier.
    /// </summary>
    public class HorseRacingArcadeBetModel : ArcadeBetModel
    {
        public int starter;
        public int finisher;
        public int sprinter;
        public int bonusMultiplier = 1;
        /// <summary>
        /// -1 reads as no free horse.
        /// </summary>
        public int freeHorse = -1;
        public HorseRacingArcadeBetModel()
        {
        }
        public override void Init(JSONNode jsonResult)
        {
            JSONArray array = new JSONArray();
            array = jsonResult[0].AsArray;
            playerName = array[0];
            playerAmount = array[1].AsDouble;
            // A result with only a name and balance carries no bet, so stake and payout keep their
            // previous values.
            if (array.Count > 2)
            {
                betAmount = array[2].AsDouble;
                payOut = array[3].AsDouble;
            }

            JSONArray array1 = new JSONArray();
            array1 = jsonResult[1][0].AsArray;
            starter = array1[0][0].AsInt;
            finisher = array1[0][1].AsInt;
            sprinter = array1[0][2].AsInt;

            //double Multi
            JSONArray array2 = new JSONArray();
            array2 = array1[1].AsArray;
            multiplier = new int[array2.Count];
            for (int i = 0; i < array2.Count; i++)
            {
                // Entries are placed by their 1-based id, not by order, so an id of 0 or above the
                // entry count throws.
                multiplier[array2[i][0].AsInt - 1] = array2[i][1].AsInt;
            }

            // History
            JSONArray array3 = new JSONArray();
            array3 = array1[2].AsArray;
            historyModel = new HorseRacingArcadeHistoryModel[array3.Count];
            for (int i = 0; i < array3.Count; i++)
            {
                historyModel[i] = new HorseRacingArcadeHistoryModel();
                historyModel[i].Init(array3[i].AsArray);
            }
        }
        /// <summary>
        /// The win result shifts the layout: the round outcome sits at index 1 and the roles,
        /// multipliers and history move to index 2.
        /// </summary>
        public override void InitWinning(JSONNode jsonResult)
        {
            JSONArray array = new JSONArray();
            array = jsonResult[0].AsArray;
            playerName = array[0];
            playerAmount = array[1].AsDouble;

            if (array.Count > 2)
            {
                betAmount = array[2].AsDouble;
                payOut = array[3].AsDouble;
            }

            // Same role layout as in Init, one level deeper.
            starter = jsonResult[2][0][0][0].AsInt;
            finisher = jsonResult[2][0][0][1].AsInt;
            sprinter = jsonResult[2][0][0][2].AsInt;

            // Winning
            JSONArray array1 = new JSONArray();
            array1 = jsonResult[1][0].AsArray;

            winningModel = new HorseRacingArcadeHistoryModel();
            winningModel.Init(array1.AsArray);

            // Multipliers and History
            JSONArray array2 = new JSONArray();
            array2 = jsonResult[2][0].AsArray;

            //double Multi
            JSONArray array3 = new JSONArray();
            array3 = array2[1].AsArray;
            multiplier = new int[array3.Count];
            for (int i = 0; i < array3.Count; i++)
            {
                multiplier[array3[i][0].AsInt - 1] = array3[i][1].AsInt;
            }

            // History
            JSONArray array4 = new JSONArray();
            array4 = array2[2].AsArray;
            // History is rebuilt on every result, so no earlier rounds carry over.
            historyModel = new HorseRacingArcadeHistoryModel[array4.Count];
            for (int i = 0; i < array4.Count; i++)
            {
                historyModel[i] = new HorseRacingArcadeHistoryModel();
                historyModel[i].Init(array4[i].AsArray);
            }

        }
    }
    public class HorseRacingArcadeHistoryModel : ArcadeHistoryModel
    {
        public HorseRacingArcadeHistoryModel()
        {
        }

        /// <summary>
        /// Indices 4 and 5 are skipped; the three finishing positions come from 6 to 8.
        /// </summary>
        public override void Init(JSONNode jsonResult)
        {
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
