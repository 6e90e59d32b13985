/*
 * Holds one paying line: its index, how many symbols hit, the coins won and the direction, plus
 * optional symbol, metadata and multiplier. Each constructor fills a different subset and leaves
 * the rest at 0 or null, and only Symbol can change afterwards. Coordinates keeps its default text
 * until BuildCoordinatesWith replaces it with one row index per reel.
 */
using UnityEngine;

namespace ValbeTia.SlotMachine.Model
{
    public class WinningLine
    {
        private int direction; // it indicates which direction the line hits the reel
        private double coinWon; // how much coin the player won
        private int line; // which line the player won
        private int numberOfSymbol; // how many symbol are hit. e.g. :// Three of a Kind
        private int multiplier;
        private string metadata;
        private int symbol;
        private string coordinates = "0,-1,0,-1,0";

        /// <summary>
        /// Direction values are 0 for any, 1 from left (the constructors' default) and -1 from
        /// right.
        /// </summary>
        public const int LINE_FROM_ANY = 0;
        public const int LINE_FROM_LEFT = 1;
        public const int LINE_FROM_RIGHT = -1;

        /// <summary>
        /// Leaves symbol at 0, metadata null and multiplier 0.
        /// </summary>
        public WinningLine(int line, int numberOfSymbol, double coinWon, int direction = LINE_FROM_LEFT)
        {
            this.line = line;
            this.numberOfSymbol = numberOfSymbol;
            this.coinWon = coinWon;
            this.direction = direction;
        }

        public WinningLine(int line, int numberOfSymbol, double coinWon, int symbol, int direction = LINE_FROM_LEFT)
        {
            this.line = line;
            this.symbol = symbol;
            this.numberOfSymbol = numberOfSymbol;
            this.coinWon = coinWon;
            this.direction = direction;
        }

        /// <summary>
        /// Sets metadata and multiplier but leaves symbol at 0.
        /// </summary>
        public WinningLine(int line, int numberOfSymbol, double coinWon, string metadata, int multiplier, int direction = LINE_FROM_LEFT)
        {
            this.direction = direction;
            this.coinWon = coinWon;
            this.line = line;
            this.numberOfSymbol = numberOfSymbol;
            this.metadata = metadata;
            this.multiplier = multiplier;
        }

        public string Coordinates { get { return coordinates; } }


        /// <summary>
        /// Records, for each reel, the last row whose symbol is in the given set, or -1 if none:
        /// reels {3,7,9} and {7,1,7} with symbol 7 give "1,2". The string has one entry per reel in
        /// masterSymbolsList, and each call overwrites the last result.
        /// </summary>
        public void BuildCoordinatesWith(int[][] masterSymbolsList, params int[] symbol)
        {
            string[] coordinateArray = new string[masterSymbolsList.Length];

            for (int reelIndex = 0; reelIndex < masterSymbolsList.Length; reelIndex++)
            {
                int indexInReel = -1;
                for (int j = 0; j < masterSymbolsList[reelIndex].Length; j++)
                {
                    int currentSymbol = masterSymbolsList[reelIndex][j];
                    if (CheckArrayContain(symbol, currentSymbol))
                    {
                        indexInReel = j;
                    }
                    // This write sits inside the row loop, so a reel with no rows leaves its slot
                    // null, and string.Join writes that as empty text.
                    coordinateArray[reelIndex] = indexInReel.ToString();
                }
            }
            coordinates = string.Join(",", coordinateArray);

            Debug.Log("build coordinates: " + coordinates);
        }

        /// <summary>
        /// A linear search; an empty symbols array matches nothing, so every reel records -1.
        /// </summary>
        private bool CheckArrayContain(int[] symbols, int targetSymbol)
        {
            foreach (var symbol in symbols)
            {
                if (symbol == targetSymbol)
                {
                    return true;
                }
            }
            return false;
        }

        public string Metadata
        {
            get
            {
                return metadata;
            }
        }

        public int Multiplier
        {
            get
            {
                return multiplier;
            }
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
        
        public int Symbol
        {
            get
            {
                return symbol;
            }
            set
            {
                symbol = value;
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
