/*
 * Maps one round's positional JSON array onto integer fields: winners, multipliers, special win,
 * bonus type and count, and an optional winning amount.
 */
using SimpleJSON;
using UnityEngine;

namespace Fenrivia.Arcade
{
    public class ArcadeHistoryModel
    {

        public int winner1;
        public int winner2;
        public int winnerMultiply;
        public int specialWin;
        public int specialWinMultiply;
        public int bonusType;
        public int bonusNum;
        public int winningAmt;

        public int winnerPos1;
        public int winnerPos2;
        public int winnerPos3;

        public int winnerMultiply2;
        public int winnerMultiply3;

        public virtual void Init(JSONNode jsonResult)
        {
            winner1 = jsonResult[0].AsInt;
            winner2 = jsonResult[1].AsInt;
            winnerMultiply = jsonResult[2].AsInt;
            specialWin = jsonResult[3].AsInt;
            specialWinMultiply = jsonResult[4].AsInt;
            bonusType = jsonResult[5].AsInt;
            // A bonus type of -1 means no bonus, so bonusNum is set to 0 instead of being read
            // from index 6.
            if (bonusType != -1)
            {
                bonusNum = jsonResult[6].AsInt;
            }
            else
            {
                bonusNum = 0;
            }

            // winningAmt is read from index 7 only when the array holds more than six items;
            // otherwise it keeps its previous value.
            if (jsonResult.Count > 6)
            {
                winningAmt = jsonResult[7].AsInt;
            }
        }
    }
}
