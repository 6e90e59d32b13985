// Joined from MinoDex.Fish4.FishDeathInfo (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;

namespace MinoDex.Fish
{
    /// <summary>
    /// 어류 사망에 대한 정보를 저장한 object
    /// </summary>
	public class FishDeathInfo{
		//총을 맞춘 플레이어 고유값
		private int _playerId;
		public int playerId
		{
			get { return _playerId; }
		}
		//잡힌 어류의 고유값
		private int _fishId;
		public int fishId
		{
			get { return _fishId; }
		}
		//획득한 금액
		private double _winAmount;
		public double winAmount
		{
			get { return _winAmount; }
		}

        /// <summary>
        /// 어류 사망에 대한 정보를 생성
        /// </summary>
        public FishDeathInfo(int _playerId, int _fishId, double _winAmount)
        {
            this._playerId = _playerId;
            this._fishId = _fishId;
            this._winAmount = _winAmount;
        }
	}
}
