// Joined from MinoDex.Fish4.ArcadeLobbyRoomData (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish
{
    /// <summary>
    /// Holds one lobby room's settings, read by position from a SimpleJSON array node with eight
    /// entries.
    /// </summary>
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
        /// Index order is fixed: room id, seated players, max players, game delay, multiplier, min
        /// buy-in, min stay, category id. Buy-in and stay are doubles; the rest are ints.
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
