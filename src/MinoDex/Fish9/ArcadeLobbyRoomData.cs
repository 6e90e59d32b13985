/*
 * Turns one lobby room entry, sent as a positional JSON array, into a read-only object. The
 * constructor reads eight slots by index, so the sender's field order decides which value lands in
 * which property.
 */
using UnityEngine;

namespace MinoDex.Fish9
{
    public class ArcadeLobbyRoomData
    {
        /// <summary>
        /// Slot order is roomId, seatedPlayer, maxPlayer, gameDelay, multiplier, minBuyIn, minStay,
        /// categoryId. For example, [3,2,4,...] gives room 3 with 2 of 4 seats taken. Only slots 5
        /// and 6 are read as doubles.
        /// </summary>
        public ArcadeLobbyRoomData(SimpleJSON.JSONNode dataNode)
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
        public int roomId { get; private set; }
        public int seatedPlayer { get; private set; }
        public int maxPlayer { get; private set; }
        public int gameDelay { get; private set; }
        public int multiplier { get; private set; }
        public double minBuyIn { get; private set; }
        public double minStay { get; private set; }
        public int categoryId { get; private set; }
    }
}
