/*
 * Holds a player's name and balance as a fixed pair, set once in the constructor and read through
 * two properties.
 */
using UnityEngine;

namespace MinoDex.Fish5{
    public class PlayerDetail
    {
        private string _playerName;
        private double _balance;

        public PlayerDetail(string _playerName, double _balance, int _betAmountIndex){
            this._playerName = _playerName;
            this._balance = _balance;
        }

        public string playerName{
            get{
                return _playerName;
            }
        }

        public double balance{
            get{
                return _balance;
            }
        }
    }
}
