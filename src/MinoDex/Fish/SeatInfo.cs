// Joined from MinoDex.Fish4.SeatInfo (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish
{
    /// <summary>
    ///  메시지 타입 SvrMsgTypes.SYNCHRONIZE의 seatInfo(dataObj 안에 포함됨)에 대한 object와 SvrMsgTypes.OTHERS_SEAT의 seatInfo에 대한 object
    /// </summary>
    public class SeatInfo
    {
        //좌석 번호
        public int seatId { get; private set; }
        //플레이어 고유값
        public int playerId { get; private set; }
        //닉네임
        public string playerName { get; private set; }
        //플레이어가 사용 중인 총 타입 --> 없을 경우 -1
        public int gunType { get; private set; }
        //잔액
        public double balance { get; private set; }
        //현재 총 발사각 --> json만
        public float gunAngle { get; private set; }

        /// <summary>
        /// Bet value carried over from the seat's earlier play, set once at construction.
        /// </summary>
        public double previosBetValue { get; private set; }

        /// <summary>
        /// gunType is stored as given, so the no-gun value of -1 passes straight through.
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
