/*
 * Read-only round state holding round id, map id, and maximum and current game time, all fixed at
 * construction.
 */
using UnityEngine;

namespace MinoDex.Dino
{
	public class Dino_Game
	{
		private int _roundId;
		private double _maxGameTime;
		private double _curGameTime;
		private int _mapId;

		/// <summary>
		/// Arguments come in the order round, map, max time, current time, which differs from the
		/// field declaration order, so callers must follow this signature.
		/// </summary>
		public Dino_Game(int _roundId, int _mapId, double _maxGameTime, double _curGameTime)
		{
			this._roundId = _roundId;
			this._maxGameTime = _maxGameTime;
			this._curGameTime = _curGameTime;
			this._mapId = _mapId;
		}

		public int roundId
		{
			get { return _roundId; }
		}

		public double maxGameTime
		{
			get { return _maxGameTime; }
		}

		public double curGameTime
		{
			get { return _curGameTime; }
		}

		public int mapId
		{
			get { return _mapId; }
		}

	}
}
