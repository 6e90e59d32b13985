// Joined from MinoDex.Fish4.GunShoot (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish
{
    /// <summary>
    /// 전송된 발포에 대한 정보
    /// </summary>
    public class GunShoot
    {
		//플레이어 고유값
		private int _playerId;
        public int playerId
        {
            get { return _playerId; }
        }
		//사용된 총 고유값
		private int _gunType;
        public int gunType
        {
            get { return _gunType; }
        }
		//발포각
		private float _shootAngle;
        public float shootAngle
        {
            get { return _shootAngle; }
        }

        /// <summary>
        /// These three have public get and private set. _credit and _shootId stay at 0 when the
        /// four-argument constructor builds the shot.
        /// </summary>
        public double _betValue { get; private set; }
        public double _credit { get; private set; }
        public long _shootId { get; private set; }

        /// <summary>
        /// 발포에 대한 정보를 생성
        /// </summary>
        public GunShoot(int _playerId, int _gunType, float _shootAngle, double _betValue)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
            this._shootAngle = _shootAngle;

            this._betValue = _betValue;
        }

        /// <summary>
        /// Copies player, gun type, angle, bet and credit from an existing shot, but takes the
        /// shoot id from the argument.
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
        /// Sets every field directly, including credit and shoot id, which the four-argument
        /// constructor leaves at 0.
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
    }
}
