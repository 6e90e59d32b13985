/*
 * Immutable record of one winning payline: the line number, how many matching symbols it counted,
 * the coins it paid and the direction it was read in, all set once in the constructor and exposed
 * through read-only properties.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Model
{
	public class Room2800WinningLine
	{
        private int direction;
        private double coinWon;
		private int line;
		private int numberOfSymbol;
        public const int LINE_FROM_LEFT = 1;
        public const int LINE_FROM_RIGHT = -1;

        /// <summary>
        /// Direction defaults to LINE_FROM_LEFT (1); right-to-left wins must pass LINE_FROM_RIGHT
        /// (-1) explicitly.
        /// </summary>
        public Room2800WinningLine(int line, int numberOfSymbol, double coinWon, int direction = LINE_FROM_LEFT)
		{
			this.line = line;
			this.numberOfSymbol = numberOfSymbol;
			this.coinWon = coinWon;
            this.direction = direction;
		}
        public int Direction
        {
            get
            {
                return direction;
            }
        }
		public double CoinWon
		{
            get
            {
                return coinWon;
            }
		}
        public int Line
        {
            get
            {
                return line;
            }
        }
		public int NumberOfSymbol
		{
			get
			{
				return numberOfSymbol;
			}
		}
	}
}
