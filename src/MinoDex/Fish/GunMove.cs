// Joined from MinoDex.Fish4.GunMove (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish
{
    /// <summary>
    /// 전송된 총 이동에 관한 정보
    /// </summary>
    public class GunMove
    {
		//총 위치별 고유 갑(총 Id)
		private int _gunSeatNum;
        public int gunSeatNum
        {
            get { return _gunSeatNum; }
        }
		//이동 비율(0~1)
		private float _moveRate;
        public float moveRate
        {
            get { return _moveRate; }
        }
		//이동 시작 각도
		private float _startingAngle;
        public float startingAngle
        {
            get { return _startingAngle; }
        }
		//이동 끝 각도
		private float _endingAngle;
        public float endingAngle
        {
            get { return _endingAngle; }
        }

        /// <summary>
        /// 총 이동 정보를 생성
        /// </summary>
        public GunMove(int _gunSeatNum, float _moveRate, float _startingAngle, float _endingAngle)
        {
            this._gunSeatNum = _gunSeatNum;
            this._moveRate = _moveRate;
            this._startingAngle = _startingAngle;
            this._endingAngle = _endingAngle;
        }
    }
}
