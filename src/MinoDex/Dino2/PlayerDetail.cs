/*
 * A player's name and balance as given to the constructor, both read-only afterward; neither value
 * is checked.
 */
using UnityEngine;

namespace MinoDex.Dino2
{
    public class PlayerDetail
    {
        private string _playerName;
        public string playerName { get { return _playerName; } }
        private double _balance;
        public double balance { get { return _balance; } }

        public PlayerDetail(string _playerName, double _balance, int _betAmountIndex)
        {
            this._playerName = _playerName;
            this._balance = _balance;
        }

    }
}
