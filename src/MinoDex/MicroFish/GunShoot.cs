/*
 * Represents one shot fired by a player: gun type, aim angle and bet value. It can also carry a
 * shoot id, the remaining credit and a targeted fish. The five constructors cover different forms:
 * a bare shot, a shot aimed at a fish, a copy stamped with a shoot id, and full forms with credit,
 * with or without a fish. Every value except fishId is set only inside the class, while fishId is
 * a public field that can change at any time.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class GunShoot
    {
        private int _playerId;
        /// <summary>
        /// These underscore-named properties can be read from anywhere but written only inside this
        /// class.
        /// </summary>
        public double _betValue { get; private set; }
        public double _credit { get; private set; }
        public long _shootId { get; private set; }

        private int _gunType;
        private float _shootAngle;
        public int playerId { get { return _playerId; } }
        public int gunType { get { return _gunType; } }
        public float shootAngle { get { return _shootAngle; } }

        /// <summary>
        /// Because this is a public field, callers can set it after construction. Constructors that
        /// take no fish id leave it at 0.
        /// </summary>
        public int fishId;

        /// <summary>
        /// This form leaves _credit and _shootId at 0, and fishId at 0.
        /// </summary>
        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
        }

        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue, int _fishId)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
            this.fishId = _fishId;
        }

        /// <summary>
        /// Copies player, gun type, angle, bet and credit from an existing shot and adds the new
        /// shoot id. fishId is not copied, so it stays 0.
        /// </summary>
        public GunShoot(GunShoot shoot, long _shootId)
        {
            this._playerId = shoot.playerId;
            this._gunType = shoot.gunType;
            this._shootAngle = shoot.shootAngle;
            this._betValue = shoot._betValue;
            this._credit = shoot._credit;
            this._shootId = _shootId;
        }

        /// <summary>
        /// This form sets every value except fishId, which stays 0.
        /// </summary>
        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue, long _shootId, double _credit)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
            this._credit = _credit;
            this._shootId = _shootId;
        }

        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue, long _shootId, double _credit, int _fishId)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
            this._credit = _credit;
            this._shootId = _shootId;
            this.fishId = _fishId;
        }
    }
}
