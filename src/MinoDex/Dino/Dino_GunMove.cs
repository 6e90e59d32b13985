namespace MinoDex.Dino
{
	/// <summary>
	/// Immutable gun rotation data for one seat: move rate and start and end angles, all fixed at
	/// construction.
	/// </summary>
	public class Dino_GunMove
	{
		private int _gunSeatNum;
		public int gunSeatNum
		{
			get { return _gunSeatNum; }
		}

		private float _moveRate;

		/// <summary>
		/// Gets the move rate.
		/// </summary>
		/// <value>The move rate.</value>
		public float moveRate
		{
			get { return _moveRate; }
		}

		private float _startingAngle;

		/// <summary>
		/// Gets the starting angle.
		/// </summary>
		/// <value>The starting angle.</value>
		public float startingAngle
		{
			get { return _startingAngle; }
		}

		private float _endingAngle;

		/// <summary>
		/// Gets the ending angle.
		/// </summary>
		/// <value>The ending angle.</value>
		public float endingAngle
		{
			get { return _endingAngle; }
		}

		public Dino_GunMove(int _gunSeatNum, float _moveRate, float _startingAngle, float _endingAngle)
		{
			this._gunSeatNum = _gunSeatNum;
			this._moveRate = _moveRate;
			this._startingAngle = _startingAngle;
			this._endingAngle = _endingAngle;
		}

	}
}
