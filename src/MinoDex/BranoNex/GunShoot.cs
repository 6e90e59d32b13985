/*
 * Immutable record of one shot: the shooter, gun type, angle and bet, plus optionally a credit
 * value, a shot id and a target fish id. Five constructors fill different subsets of these, and
 * any field a constructor skips stays at 0.
 */
namespace MinoDex.BranoNex
{
    public class GunShoot
    {
        private int _playerId;
        private int _gunType;
        private float _shootAngle;
        public double _betValue { get; private set; }
        public double _credit { get; private set; }
        public long _shootId { get; private set; }

        /// <summary>
        /// The only public mutable member. It stays 0 unless a constructor that takes _fishId sets
        /// it or a caller assigns it.
        /// </summary>
        public int fishId;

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
        /// Shot with no id or credit, so _shootId and _credit stay 0.
        /// </summary>
        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
        }

        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue, int _fishId) {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;
            this._betValue = _betValue;
            this.fishId = _fishId;
        }

        /// <summary>
        /// Copies player, gun type, angle, bet and credit from an existing shot and attaches the
        /// given shot id; the original shot is not changed.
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
        /// Full form for a shot that already carries an id and a credit value.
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
