/*
 * Records a fish kill: which player got it, which fish died, and the amount won, all set once in
 * the constructor.
 */
using UnityEngine;


namespace MinoDex.Fish9
{
    public class FishDeathInfo
    {
        public FishDeathInfo(int _playerId, int _fishId, double _winAmount)
        {
            playerId=_playerId;
            fishId=_fishId;
            winAmount= _winAmount;
        }
        public int playerId { get; private set; }
        public int fishId { get; private set; }
        public double winAmount { get; private set; }
    }
}
