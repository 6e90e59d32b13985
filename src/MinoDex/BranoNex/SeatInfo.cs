/*
 * Snapshot of one seat: seat and player ids, player name, gun type, balance, gun angle and the
 * previous bet, all fixed at construction.
 */
namespace MinoDex.BranoNex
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
        /// _angle is stored as gunAngle and _previousBetValue as previosBetValue.
        /// </summary>
        public SeatInfo(int _seatId, int _playerId, string _playerName, int _gunType, double _balance, float _angle, double _previousBetValue)
        {
            seatId = _seatId;
            playerId = _playerId;
            playerName = _playerName;
            gunType = _gunType;
            balance = _balance;
            gunAngle = _angle;
            previosBetValue = _previousBetValue;
        }
    }
}
