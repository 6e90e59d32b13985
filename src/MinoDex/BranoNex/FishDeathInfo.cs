/*
 * Immutable record of one fish kill: the player who made it, the fish's id and the amount won.
 */
namespace MinoDex.BranoNex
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
