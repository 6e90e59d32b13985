/*
 * Snapshot of one occupied seat: who sits there, their gun type and angle, their balance, and the
 * bet they last placed. It is filled once by the constructor.
 */
namespace MinoDex.Fish9
{
    public class SeatInfo
    {
        /// <summary>
        /// The _angle argument is stored as gunAngle and _previousBetValue as previosBetValue. The
        /// other arguments map to properties of the same name.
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
        public int seatId { get; private set; }
        public int playerId { get; private set; }
        public string playerName { get; private set; }
        public int gunType { get; private set; }
        public double balance { get; private set; }
        public float gunAngle { get; private set; }
        public double previosBetValue { get; private set; }
    }
}
