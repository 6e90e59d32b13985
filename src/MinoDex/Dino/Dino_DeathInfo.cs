
/*
 * Holds a player id, a fish id and a win amount, all set in the constructor and read through
 * getters.
 */
namespace MinoDex.Dino {
	public class Dino_DeathInfo
	{
		public Dino_DeathInfo(int _playerId, int _fishId, double _winAmount)
		{
			this.playerId = _playerId;
			this.fishId = _fishId;
			this.winAmount = _winAmount;
		}

		public int playerId
		{
			get;
			private set;
		}

		public int fishId
		{
			get;
			private set;
		}

		public double winAmount
		{
			get;
			private set;
		}
	}
}
