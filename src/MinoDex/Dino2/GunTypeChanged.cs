/*
 * Records that a player switched guns: the player id and the new gun type, both read-only after
 * construction.
 */
namespace MinoDex.Dino2 {
    using UnityEngine;

    public class GunTypeChanged {
        private int _playerId;
        public int playerId { get { return _playerId; } }
        private int _gunType;
        public int gunType { get { return _gunType; } }

        public GunTypeChanged(int _playerId, int _gunType) {
            this._playerId = _playerId;
            this._gunType = _gunType;
        }
    }
}
