/*
 * One shot fired by a player: gun type, angle and bet value, plus the credit and shot id once they
 * are known.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class GunShoot
    {
        private int _playerId;
        public int playerId { get { return _playerId;} }
        private int _gunType;
        public int gunType { get { return _gunType; } }
        private float _shootAngle;
        public float shootAngle { get { return _shootAngle; } }
        public double _betValue { get; private set; }
        public double _credit { get; private set; }
        public long _shootId { get; private set; }

        /// <summary>
        /// A new shot before any id is known; _credit and _shootId stay 0.
        /// </summary>
        public GunShoot (int _playerId, int _gunType, float _shootAngle, double _betValue)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
        }

        /// <summary>
        /// Copies every value of an existing shot, credit included, and attaches the given shot id.
        /// </summary>
        public GunShoot(GunShoot shoot, long _shootId) {
            this._playerId = shoot.playerId;
            this._gunType = shoot.gunType;
            this._shootAngle = shoot.shootAngle;
            this._betValue = shoot._betValue;
            this._credit = shoot._credit;
            this._shootId = _shootId;
        }
        /// <summary>
        /// Builds a complete shot in one step; the int shot id widens to long.
        /// </summary>
        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue, int _shootId, double _credit) {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
            this._credit = _credit;
            this._shootId = _shootId;
        }

    }
}
