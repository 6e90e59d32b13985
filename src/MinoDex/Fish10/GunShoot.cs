/*
 * Describes one shot: the player, gun type, angle and bet, plus a shoot id and credit once they
 * are known. One constructor builds a shot without an id, one copies an existing shot under a
 * given id, and one takes every value.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    public class GunShoot
    {
        private int _playerId;
        private int _gunType;
        private float _shootAngle;
        public double _betValue { get ;private set;}

        public double _credit { get ; private set; }

        public long _shootId { get; private set; }

        public int playerId
        {
            get { return _playerId; }
        }

        public int gunType
        {
            get { return _gunType; }
        }

        public float shootAngle
        {
            get { return _shootAngle; }
        }

        /// <summary>
        /// _shootId and _credit are not supplied here and stay 0.
        /// </summary>
        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
        }

        /// <summary>
        /// Copies every value of the given shot, credit included, and replaces only the shoot id.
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

        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue , long _shootId, double _credit)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
            this._credit = _credit;
            this._shootId = _shootId;
        }
    }
}
