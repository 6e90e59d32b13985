// Joined from MinoDex.Fish4.GunTypeChanged (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish
{
    /// <summary>
    /// 서버로 전송된 총 교체 정보
    /// </summary>
    public class GunTypeChanged
    {
		//총 변경자 고유값
		private int _playerId;
        public int playerId
        {
            get { return _playerId; }
        }
		//변경된 총의 타입
		private int _gunType;
        public int gunType
        {
            get { return _gunType; }
        }

        /// <summary>
        /// 총 변경에 대한 정보를 생성
        /// </summary>
        public GunTypeChanged(int _playerId, int _gunType)
        {
            this._playerId = _playerId;
            this._gunType = _gunType;
        }
    }
}
