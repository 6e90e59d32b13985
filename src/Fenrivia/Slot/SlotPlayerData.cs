/*
 * Holds a player's name and credit; Init reads them from array positions 0 and 1, parsing the
 * credit as a double.
 */
using UnityEngine;
using SimpleJSON;

namespace Fenrivia.Slot
{
    public class SlotPlayerData
    {
        public string playerName;
        public double playerCredit;

        public SlotPlayerData()
        {

        }

        public void Init(JSONNode jsonResult)
        {
            playerName = jsonResult[0];
            playerCredit = jsonResult[1].AsDouble;
        }
    }
}
