/*
 * Holds a snapshot of one table seat: seat id, the player's id and name, current gun type,
 * balance, gun angle and previous bet value. A single constructor assigns them all.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class SeatInfo
    {
        public int seatId { get; private set; }
        public int playerId { get; private set; }
        public string playerName { get; private set; }
        public int gunType { get; private set; }
        public double balance { get; private set; }
        public float gunAngle { get; private set; }
        public double previosBetValue { get; private set; }

        /// <summary>
        /// The constructor's _angle parameter goes into gunAngle, and _previousBetValue goes into
        /// previosBetValue. Several parameters share the types int and double, so arguments must
        /// follow the declared order exactly.
        /// </summary>
        public SeatInfo(int _seatId, int _playerId, string _playerName, int _gunType, double _balance, float _angle, double _previousBetValue)
        {
            this.seatId = _seatId;
            this.playerId = _playerId;
            this.playerName = _playerName;
            this.gunType = _gunType;
            this.balance = _balance;
            this.gunAngle = _angle;
            this.previosBetValue = _previousBetValue;
        }
    }
}
