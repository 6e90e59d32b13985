/*
 * Records one fish kill: the player who made it, the fish that died and the amount won, all fixed
 * at construction.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;

    public class FishDeathInfo {
        public int playerId { get; private set; }
        public int fishId { get; private set; }
        public double winAmount { get; private set; }

        public FishDeathInfo(int _playerId, int _fishId, double _winAmount) {
            this.playerId = _playerId;
            this.fishId = _fishId;
            this.winAmount = _winAmount;
        }
    }
}
