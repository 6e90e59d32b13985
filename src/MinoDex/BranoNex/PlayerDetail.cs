/*
 * Immutable pair of player name and balance, set by the constructor and exposed through read-only
 * properties.
 */
namespace MinoDex.BranoNex
{
    public class PlayerDetail
    {
        private string _playerName;
        private double _balance;

        public string playerName
        {
            get { return _playerName; }
        }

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
