/*
 * Holds a player's name and balance. The constructor takes a third argument, a bet amount index,
 * that nothing in this class keeps.
 */
namespace MinoDex.Fish9
{
	public class PlayerDetail
	{
        public PlayerDetail(string _playerName, double _balance, int _betAmountIndex)
        {
            this._playerName = _playerName;
            this._balance = _balance;
        }

        private string _playerName; public string playerName { get { return _playerName; } }
        private double _balance; public double balance { get { return _balance; } }
    }
}
