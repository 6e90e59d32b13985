/*
 * Records one fish kill: the player credited, the fish killed and the amount won. All three values
 * are set once by the constructor.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class FishDeathInfo
    {
        public int playerId { get; private set; }
        public int fishId { get; private set; }

        public double winAmount { get; private set; }

        public FishDeathInfo(int _playerId, int _fishId, double _winAmount)
        {
            playerId = _playerId;
            fishId = _fishId;
            winAmount = _winAmount;
        }
    }
}
