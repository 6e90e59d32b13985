/*
 * Describes one occupied seat: seat id, player id and name, gun type, balance, gun angle and
 * previous bet value, all fixed at construction.
 */
using UnityEngine;

namespace MinoDex.Fish10
{
    //Seat Info to init gun data.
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
        /// _angle becomes gunAngle and _previousBetValue becomes previosBetValue; the other
        /// arguments map by matching name.
        /// </summary>
        public SeatInfo(int _seatId, int _playerId, string _playerName, int _gunType , double _balance , float _angle , double _previousBetValue)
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
