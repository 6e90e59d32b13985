using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish4
{
    /// <summary>
    ///  메시지 타입 SvrMsgTypes.SYNCHRONIZE의 playerDetail(customizedInfo 안에 포함됨)에 대한 object
    /// </summary>
	public class PlayerDetail{
		//닉네임
		private string _playerName;
		public string playerName
		{
			get { return _playerName; }
		}
		//잔액
		private double _balance;
		public double balance
		{
			get { return _balance; }
		}

        public PlayerDetail(string _playerName, double _balance, int _betAmountIndex)
        {
            this._playerName = _playerName;
            this._balance = _balance;
        }
	}
}
