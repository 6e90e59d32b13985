/*
 * Holds a snapshot of one round: round and map identifiers plus the maximum and current game time.
 * Each value sits in a private field, is set once by the constructor and is read through
 * getter-only properties.
 */
using UnityEngine;

namespace MinoDex.MicroFish
{
    public class Game
    {
        private int _roundId;
        public int roundId { get { return _roundId; } }

        private int _mapId;
        public int mapId { get { return _mapId; } }

        private double _maxGameTime;
        public double maxGameTime { get { return _maxGameTime; } }

        private double _curGameTime;
        public double curGameTime { get { return _curGameTime; } }

        /// <summary>
        /// The parameter names shadow the fields, so each assignment needs "this." to reach the
        /// field rather than the parameter.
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
