/*
 * Holds a player's display name and balance. Each is set once by the constructor and read through
 * getter-only properties.
 */
using UnityEngine;

namespace MinoDex.MicroFish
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
