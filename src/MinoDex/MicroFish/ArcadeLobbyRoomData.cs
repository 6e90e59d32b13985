/*
 * Reads one lobby room entry from a positional JSON array into properties that are read-only
 * outside the class. Each value comes from its index in the array, not from a key name.
 */
using SimpleJSON;
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class ArcadeLobbyRoomData
    {
        public int roomId { get; private set; }
        public int seatedPlayer { get; private set; }
        public int maxPlayer { get; private set; }
        public int gameDelay { get; private set; }
        public int multiplier { get; private set; }
        public double minBuyIn { get; private set; }
        public double minStay { get; private set; }
        public int categoryId { get; private set; }


        /// <summary>
        /// Values are read by index from 0 to 7, so the server's array order must match. A
        /// reordered array would put values into the wrong properties. For example, [5, 2, 4, 0,
        /// 10, 1.5, 0.5, 3] gives roomId 5, seatedPlayer 2, multiplier 10, minBuyIn 1.5 and
        /// categoryId 3.
        /// </summary>
        public ArcadeLobbyRoomData(JSONNode dataNode)
        {
            roomId = dataNode[0].AsInt;
            seatedPlayer = dataNode[1].AsInt;
            maxPlayer = dataNode[2].AsInt;
            gameDelay = dataNode[3].AsInt;
            multiplier = dataNode[4].AsInt;
            minBuyIn = dataNode[5].AsDouble;
            minStay = dataNode[6].AsDouble;
            categoryId = dataNode[7].AsInt;
        }
    }
}
