using System; using System.Collections; using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.Line
{
    /// <summary>
    /// Reel lookups are addressed by reel set first, then column x and row y within that set.
    /// </summary>
    public delegate Reel.ReelObjectSymbol SymbolObjectAcquireFunction(int reelSetIndex, int xIndex, int yIndex);
    public delegate Vector3 SymbolPosAcquireFunction(int reelSetIndex, int xIndex, int yIndex);
    /// <summary>
    /// Returns the symbol ids of one reel set as a jagged array, one inner array per index.
    /// </summary>
    public delegate int[][] AcquireAllSymbolIdFunction(int reelSetIndex);
    public delegate bool IsTargetedSymbolCheckingFunction(int symbolId, int reelSetIndex, int xIndex, int yIndex);
    /// <summary>
    /// Chooses how win lines are shown; only Full also flashes the losing symbols.
    /// </summary>
    public enum LinePresentVariant
    {
        /// <summary>
        /// a idle, a typical presentation per win line, the lose symbol would stay the same while win symbols flash.
        /// </summary>
        Normal,

        /// <summary>
        /// All the same as normal except for the first win line, which would reveal all win lines, which looks better when no one is winning on last line     
        /// </summary>
        ShowAll,  

        ///<summary>
        ///full means the lose symbol would also flash, this could be used for rare win line only presentation to give player a chance to see it.
        /// </summary>
        Full,
    }

    /// <summary>
    /// ShowGeneral and ShowIndividual name the two kinds of present step an executor can run.
    /// </summary>
    public enum PresentExecutorActionIdentifier
    {
        ShowGeneral,
        ShowIndividual
    }
}
