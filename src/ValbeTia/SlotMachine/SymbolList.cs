// Project class (was missing): the symbol ids of room 2800's reels, including the blank cell between symbols.
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Empty (0) is the gap the reel puts between two symbols; the server's symbols start at 1.
    /// </summary>
    public enum SymbolList
    {
        Empty = 0,
        wild = 1,
        bonus = 3
    }
}
