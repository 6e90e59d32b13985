/*
 * Holds one lobby room entry read from a positional JSON array, so the server's field order alone
 * decides which value lands in which property. All properties are read-only after construction.
 */
using SimpleJSON;
using UnityEngine;

namespace MinoDex.Fish10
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
        /// Indexes 0 to 7 map in order to room id, seated players, max players, game delay,
        /// multiplier, minimum buy-in, minimum stay and category. For example, [12, 3, 4, ...]
        /// gives room 12 with 3 of 4 seats taken.
        /// </summary>
        public ArcadeLobbyRoomData(JSONNode dataNode)
        {
            this.roomId = dataNode[0].AsInt;
            this.seatedPlayer = dataNode[1].AsInt;
            this.maxPlayer = dataNode[2].AsInt;
            this.gameDelay = dataNode[3].AsInt;
            this.multiplier = dataNode[4].AsInt;
            this.minBuyIn = dataNode[5].AsDouble;
            this.minStay = dataNode[6].AsDouble;
            this.categoryId = dataNode[7].AsInt;
        }
    }
}
