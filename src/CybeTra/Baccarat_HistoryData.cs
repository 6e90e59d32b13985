/*
 * Decodes a round's result codes into a win letter, pair flags and the higher of the two hand
 * points, either from JSON or from values passed in directly. Both init methods use the same code
 * mapping: 0 banker, 1 player, 2 tie, 3 player pair, 4 banker pair.
 */
using SimpleJSON;
using UnityEngine;

namespace CybeTra
{
    public class Baccarat_HistoryData
    {
        /// <summary>
        /// Stays "T" when the codes hold no win code.
        /// </summary>
        public string winType = "T";
        public int winPoint;
        public bool bankerPair;
        public bool playerPair;
        public void InitHistoryData(JSONNode jsonResult)
        {
            JSONArray result = jsonResult[0].AsArray;
            // Each win code overwrites winType, so the last one in the list decides. For example
            // [1, 3] gives "P" with playerPair true.
            for (int i = 0; i < result.Count; i++)
            {
				if (result[i].AsInt == 0)
				{
					winType = "B";
				}
				if (result[i].AsInt == 1)
				{
					winType = "P";
				}
				if (result[i].AsInt == 2)
				{
					winType = "T";
				}
				if (result[i].AsInt == 3)
				{
					playerPair = true;
				}
                if (result[i].AsInt == 4)
                {
                    bankerPair = true;
                }
            }
            // Keeps the larger of the two points: with 6 in slot 1 and 8 in slot 2, winPoint ends
            // as 8.
            winPoint = jsonResult[1].AsInt;
            if (winPoint < jsonResult[2].AsInt)
            {
                winPoint = jsonResult[2].AsInt;
            }


        }

		public void InitCurrentHistoryData(int[] winType,int bankerCount, int playerCount)
		{
			// Pair flags are only ever set to true, so a reused instance keeps pairs from an
			// earlier call.
			for (int i = 0; i < winType.Length; i++)
			{
				if (winType [i] == 0)
				{
					this.winType = "B";
				}
				if (winType[i] == 1)
				{
					this.winType = "P";
				}
				if (winType[i] == 2)
				{
					this.winType = "T";
				}
				if (winType[i] == 3)
				{
					playerPair = true;
				}
				if (winType[i] == 4)
				{
					bankerPair = true;
				}
			}
			// Same rule as the JSON path: banker 7 and player 4 give winPoint 7.
			winPoint = bankerCount;
			if (winPoint < playerCount)
			{
				winPoint = playerCount;
			}
		}
    }



}
