// Stand-in for a slot game server's room maths: the reel strips, paylines, paytable and feature symbols of one room,
// the seeded reel draw and the win evaluation (left to right on the room's lines, wild substitutes, scatters anywhere).
using System;
using System.Collections.Generic;

namespace GameServer.Slot
{
    public class SlotRoomSpec
    {
        /// <summary>The 20 standard paylines of a 5x3 slot: the row (0 = top) on each reel.</summary>
        public static readonly int[][] StandardLines =
        {
            new[] { 1, 1, 1, 1, 1 }, new[] { 0, 0, 0, 0, 0 }, new[] { 2, 2, 2, 2, 2 }, new[] { 0, 1, 2, 1, 0 },
            new[] { 2, 1, 0, 1, 2 }, new[] { 1, 0, 0, 0, 1 }, new[] { 1, 2, 2, 2, 1 }, new[] { 0, 0, 1, 2, 2 },
            new[] { 2, 2, 1, 0, 0 }, new[] { 1, 2, 1, 0, 1 }, new[] { 1, 0, 1, 2, 1 }, new[] { 0, 1, 1, 1, 0 },
            new[] { 2, 1, 1, 1, 2 }, new[] { 0, 1, 0, 1, 0 }, new[] { 2, 1, 2, 1, 2 }, new[] { 1, 1, 0, 1, 1 },
            new[] { 1, 1, 2, 1, 1 }, new[] { 0, 0, 2, 0, 0 }, new[] { 2, 2, 0, 2, 2 }, new[] { 0, 2, 2, 2, 0 },
        };

        public string SlotId;
        public int Reels = 5;
        public int Rows = 3;
        /// <summary>Symbols are 1..SymbolCount.</summary>
        public int SymbolCount = 10;
        public int WildId = 1;
        public int ScatterId = 2;
        /// <summary>3+ anywhere gives BonusAmount (BonusMultiplier x total bet); 0 = none. Both clients count symbol 3
        /// as the bonus symbol (G2 SpinManager.ProcessSpinResult, G3 DefaultSpec.Symbol.bonusId default).</summary>
        public int BonusId = 3;
        /// <summary>3+ anywhere wins a jackpot tier (3 Mini, 4 Minor, 5 Major); 0 = none.</summary>
        public int JackpotId = 0;
        public int[][] Lines = StandardLines;
        /// <summary>1 when the client counts lines from one (G3 LineController), 0 for G2.</summary>
        public int LineBase = 1;
        /// <summary>True when the client reads each reel's Symbols and Pos rows bottom row first and flips them
        /// (G3 NetworkRequestHandler.ResolveReelResult / ResolveWinLineResult); G2 reads them top row first.</summary>
        public bool RowsBottomFirst = true;
        public long[] LineBets = { 1, 2, 5, 10, 20, 50, 100 };
        public int FreeSpinCount = 10;
        public int FreeSpinMultiplier = 2;
        /// <summary>When true, 3+ scatters ask the player to choose (PreFreeSpin) before the free spins start.</summary>
        public bool PreFreeSpinChoice = false;
        /// <summary>PreFreeSpin choices: FreeType → (spins, multiplier).</summary>
        public int[][] FreeSpinChoices = { new[] { 15, 1 }, new[] { 10, 2 }, new[] { 5, 3 } };
        /// <summary>With PreFreeSpinChoice: the trigger already awards FreeSpinCount spins, pending (CurrentMode 2) until the
        /// PreFreeSpin request, whose FreeType then sets only the multiplier.</summary>
        public bool PreFreeSpinCountFirst = false;
        /// <summary>When true, a wild of the trigger spin or landed in a free spin stays on its place for the rest of the free spins.</summary>
        public bool StickyWildsInFreeSpins = false;
        public int BonusMultiplier = 5;
        /// <summary>When true, a reel landing all wilds is held and the next Spin is a re-spin with it (no bet; NextRespin 1).</summary>
        public bool WildReelRespin = false;
        /// <summary>Wilds in a row added to each strip at a random place (Rows of them can land a reel of wilds); 0 = none.</summary>
        public int WildStack = 0;
        /// <summary>Pays per line bet for 3, 4, 5 of a kind, indexed by symbol id.</summary>
        public int[][] Paytable;
        /// <summary>Scatter pays per total bet for 3, 4, 5 scatters.</summary>
        public int[] ScatterPays = { 2, 10, 50 };
        public int[][] Strips;

        public SlotRoomSpec(string slotId)
        {
            SlotId = slotId;
        }

        /// <summary>Fills the paytable and the strips that were not set: higher ids pay less and are more frequent.</summary>
        public SlotRoomSpec Build(Random random)
        {
            if (Paytable == null)
            {
                Paytable = RankedPaytable(SymbolCount);
            }
            if (Strips == null)
            {
                Strips = new int[Reels][];
                for (int r = 0; r < Reels; r++)
                {
                    List<int> strip = new List<int>();
                    for (int s = 1; s <= SymbolCount; s++)
                    {
                        int copies = s == WildId || s == ScatterId || s == BonusId || s == JackpotId ? 2 : 2 + s / 2;
                        for (int c = 0; c < copies; c++) strip.Add(s);
                    }
                    for (int i = strip.Count - 1; i > 0; i--)
                    {
                        int j = random.Next(i + 1);
                        int t = strip[i]; strip[i] = strip[j]; strip[j] = t;
                    }
                    int stackAt = WildStack > 0 ? random.Next(strip.Count + 1) : 0;
                    for (int w = 0; w < WildStack; w++) strip.Insert(stackAt, WildId);
                    Strips[r] = strip.ToArray();
                }
            }
            return this;
        }

        /// <summary>Pays for symbols 1..symbols: higher ids pay less.</summary>
        public static int[][] RankedPaytable(int symbols)
        {
            int[][] paytable = new int[symbols + 1][];
            for (int s = 1; s <= symbols; s++)
            {
                int rank = symbols - s + 1;
                paytable[s] = new[] { 2 + rank, 5 + rank * 4, 20 + rank * 20 };
            }
            return paytable;
        }

        /// <summary>A draw: for each reel a random stop on its strip and the rows below it (grid[reel][row], row 0 = top).</summary>
        public int[][] Draw(Random random)
        {
            int[][] grid = new int[Reels][];
            for (int r = 0; r < Reels; r++)
            {
                int[] strip = Strips[r];
                int stop = random.Next(strip.Length);
                grid[r] = new int[Rows];
                for (int y = 0; y < Rows; y++) grid[r][y] = strip[(stop + y) % strip.Length];
            }
            return grid;
        }

        public class LineWin
        {
            public int Line;
            public int Symbol;
            public int Count;
            public long CoinsWin;
            public int[] Rows;
        }

        public class Evaluation
        {
            public List<LineWin> Lines = new List<LineWin>();
            public int ScatterCount;
            public long ScatterWin;
            public int BonusCount;
            public int JackpotCount;
            public long LineWin;
        }

        /// <summary>Line wins (left to right, wild substitutes, feature symbols break a line) and feature symbol counts.</summary>
        public Evaluation Evaluate(int[][] grid, long lineBet, int totalLines, int multiplier)
        {
            Evaluation e = new Evaluation();
            int lines = Math.Min(Math.Max(totalLines, 1), Lines.Length);
            for (int l = 0; l < lines; l++)
            {
                int[] line = Lines[l];
                int symbol = 0;
                int count = 0;
                for (int r = 0; r < Reels; r++)
                {
                    int s = grid[r][line[r]];
                    if (IsFeature(s)) break;
                    if (s == WildId)
                    {
                        count++;
                        continue;
                    }
                    if (symbol == 0) symbol = s;
                    else if (s != symbol) break;
                    count++;
                }
                if (symbol == 0) symbol = WildId;
                if (count < 3 || Paytable[symbol] == null) continue;
                long win = Paytable[symbol][count - 3] * lineBet * multiplier;
                int[] rows = new int[count];
                Array.Copy(line, rows, count);
                e.Lines.Add(new LineWin { Line = l + LineBase, Symbol = symbol, Count = count, CoinsWin = win, Rows = rows });
                e.LineWin += win;
            }
            for (int r = 0; r < Reels; r++)
            {
                for (int y = 0; y < Rows; y++)
                {
                    int s = grid[r][y];
                    if (s == ScatterId) e.ScatterCount++;
                    if (BonusId != 0 && s == BonusId) e.BonusCount++;
                    if (JackpotId != 0 && s == JackpotId) e.JackpotCount++;
                }
            }
            if (e.ScatterCount >= 3)
            {
                e.ScatterWin = ScatterPays[Math.Min(e.ScatterCount, 5) - 3] * lineBet * lines * multiplier;
            }
            return e;
        }

        bool IsFeature(int s)
        {
            return s == ScatterId || (BonusId != 0 && s == BonusId) || (JackpotId != 0 && s == JackpotId);
        }
    }
}
