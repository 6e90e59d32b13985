/*
 * Carries one shot: who fired, with which gun, at what angle and for what bet. Optional parts are
 * a shot id, a credit value and a target fish id. Overloads differ only in which of these they
 * fill. Fields they skip keep the defaults 0 or 0L.
 */
namespace MinoDex.Fish9
{
    public class GunShoot
    {
        /// <summary>
        /// The basic shot has no id, credit or target. _shootId and _credit stay 0 and fishId stays
        /// 0.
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
            fishId = _fishId;
        }
        /// <summary>
        /// Builds a new shot from an existing one and adds a shot id. Player, gun, angle, bet and
        /// credit come from the source. fishId keeps its default.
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
        /// Adds a shot id and credit but no target fish.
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
            fishId = _fishId;
        }
        private int _playerId; public int playerId { get { return _playerId; } }
        private int _gunType; public int gunType { get { return _gunType; } }
        private float _shootAngle; public float shootAngle { get { return _shootAngle; } }
        public double _betValue { get; private set; }
        public double _credit { get; private set; }
        public long _shootId { get; private set; }
        /// <summary>
        /// A public field that any caller can write, unlike the other values, which are fixed once
        /// the object is built.
        /// </summary>
        public int fishId;
    }
}
