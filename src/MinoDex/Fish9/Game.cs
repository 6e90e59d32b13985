/*
 * Holds a round's map and timing, plus an optional status phase with its own start and duration,
 * all fixed at construction and read through getters.
 */
namespace MinoDex.Fish9
{
	public class Game
	{
        /// <summary>
        /// The short form leaves gameStatus, statusStartTime and statusSustainTime at their default
        /// of zero, so readers cannot tell "no status given" apart from status 0 at time 0.
        /// </summary>
        public Game( int _roundId, int _mapId, double _maxGameTime, double _curGameTime )
        {
            this._roundId=_roundId;
            this._mapId=_mapId;
            this._maxGameTime=_maxGameTime;
            this._curGameTime = _curGameTime;
        }
        /// <summary>
        /// The full form adds the current status and the window it runs in. The status fields use
        /// the same double time values as maxGameTime and curGameTime.
        /// </summary>
        public Game(int _roundId, int _mapId, double _maxGameTime, double _curGameTime, int _gameStatus, double _statusStartTime, double _statusSustainTime)
        {
            this._roundId = _roundId;
            this._mapId = _mapId;
            this._maxGameTime = _maxGameTime;
            this._curGameTime = _curGameTime;
            this._gameStatus = _gameStatus;
            this._statusStartTime = _statusStartTime;
            this._statusSustainTime = _statusSustainTime;
            
        }
        private int _roundId;
        private int _mapId;
        private double _maxGameTime;
        private double _curGameTime;

        private int _gameStatus;
        private double _statusStartTime;
        private double _statusSustainTime;

        public int roundId { get { return _roundId; } }
        public int mapId { get { return _mapId; } }
        public double maxGameTime { get { return _maxGameTime; } }
        public double curGameTime { get { return _curGameTime; } }
        public int gameStatus { get { return _gameStatus; } }
        public double statusStartTime { get { return _statusStartTime; } }
        public double statusSustainTime { get { return _statusSustainTime; } }


    }
}
