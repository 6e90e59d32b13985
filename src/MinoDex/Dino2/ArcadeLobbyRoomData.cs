/*
 * Holds one lobby room's settings, read once from a JSON array and read-only afterward.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;
    using SimpleJSON;

    public class ArcadeLobbyRoomData {
        public int roomId { get; private set; }
        public int seatedPlayer { get; private set; }
        public int maxPlayer { get; private set; }
        public int gameDelay { get; private set; }
        public int multiplier { get; private set; }
        public double minBuyIn { get; private set; }
        public double minStay { get; private set; }
        public int categoryId { get; private set; }
        /// <summary>
        /// Fields are read by position, not by key, so the array order is the contract: 0 room id,
        /// 1 seated players, 2 max players, 3 game delay, 4 multiplier, 5 minimum buy-in, 6 minimum
        /// stay, 7 category id.
        /// </summary>
        public ArcadeLobbyRoomData(JSONNode dataNode) {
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
