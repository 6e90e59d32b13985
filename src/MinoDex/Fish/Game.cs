// Joined from MinoDex.Fish4.Game (the family copy of the shared fish framework), namespace changed to MinoDex.Fish.
using UnityEngine;
using SimpleJSON;

namespace MinoDex.Fish
{
	/// <summary>
    /// 메시지 타입 SvrMsgTypes.SYNCHRONIZE의 gameInfo에 대한 object
    /// </summary>
    public class Game
    {
		private int _roundId;
        public int roundId
        {
            get { return _roundId; }
        }
		private int _mapId;
        public int mapId
        {
            get { return _mapId; }
        }
		private double _maxGameTime;
        public double maxGameTime
        {
            get { return _maxGameTime; }
        }
		private double _curGameTime;
        public double curGameTime
        {
            get { return _curGameTime; }
        }

		/// <summary>
		/// Holds the round and map identifiers with the maximum and current game time exactly as
		/// passed, with no range check.
		/// </summary>
		public Game(int _roundId, int _mapId, double _maxGameTime, double _curGameTime)
        {
            this._roundId = _roundId;
			this._mapId = _mapId;
			this._maxGameTime = _maxGameTime;
			this._curGameTime = _curGameTime;
        }
    }
}
