/*
 * Turns one winning symbol's JSON result into plain values: a jagged int array of positions, the
 * coin amount and figures derived from them. TotalWinOfAKind is the length of the longest position
 * array, and Occurence is the number of arrays. For example, [[0,1,2],[0,1,2,3]] gives four of a
 * kind occurring twice. The second constructor also keeps the highest multiplier.
 */
using UnityEngine;
using SimpleJSON;

namespace ValbeTia.SlotMachine.Model
{
    public class WinningSymbol
    {
        private int _symbol; // Which symbol has win
        private int[][] _position; // at which position has hit
        private double _coinWon; //how much player has won
        private int _highestWinningKind; // which one is higher
        private int _highestMultiplier; // which multiplier the symbol had

        public WinningSymbol(int symbol, JSONArray position, double coinWon)
        {
            _symbol = symbol;
            _coinWon = coinWon;

            // figure out which is the highest winning kind
            for (var i = 0; i < position.Count; i++)
            {
                // Starts from 0, so an empty position array gives a kind of 0 and an empty
                // Position.
                if (position[i].AsArray.Count > _highestWinningKind)
                {
                    _highestWinningKind = position[i].AsArray.Count;
                }
            }

            //transform to jagged array of position
            _position = new int[position.Count][];
            for (var i = 0; i < position.Count; i++)
            {
                _position[i] = new int[position[i].AsArray.Count];
                for (var j = 0; j < position[i].Count; j++)
                {
                    _position[i][j] = position[i][j].AsInt;
                }
            }
        }

        public WinningSymbol(int symbol, JSONArray position, double coinWon, JSONArray multiplier)
        {
            _symbol = symbol;
            _coinWon = coinWon;

            // figure out which is the highest winning kind
            for (var i = 0; i < position.Count; i++)
            {
                if (position[i].AsArray.Count > _highestWinningKind)
                {
                    _highestWinningKind = position[i].AsArray.Count;
                }
            }

            //transform to jagged array of position
            _position = new int[position.Count][];
            for (var i = 0; i < position.Count; i++)
            {
                _position[i] = new int[position[i].AsArray.Count];
                for (var j = 0; j < position[i].Count; j++)
                {
                    _position[i][j] = position[i][j].AsInt;
                }
            }

            // The maximum starts at 0, so an empty list or values of 0 or below leave
            // HighestMultiplier at 0; the constructor without multipliers always leaves it at 0.
            for (var i = 0; i < multiplier.Count; i++)
            {
                if (multiplier[i].AsInt > _highestMultiplier)
                {
                    _highestMultiplier = multiplier[i].AsInt;
                }
            }
        }

        public int Symbol { get { return _symbol; } }
        /// <summary>
        /// Returns the internal array itself, so a caller's changes show up in later reads.
        /// </summary>
        public int[][] Position { get { return _position; } }
        public double CoinWon { get { return _coinWon; } }
        public int Occurence
        {
            get { return _position.Length; }
        }

        public int TotalWinOfAKind { get { return _highestWinningKind; } }
        public int HighestMultiplier { get { return _highestMultiplier; } }
    }
}
