// Project class (was missing): a drop-down room that animates its own symbol clearing and dropping (DropDownSpinManager asks the machine).
using System;
using UnityEngine;

namespace ValbeTia.SlotMachine
{
    public interface ICustomDropDown
    {
        /// <summary>
        /// Clears the symbols off the reels, then calls onCompleteAction.
        /// </summary>
        void ClearingSymbols(GameObject[] reelObject, Action onCompleteAction);

        /// <summary>
        /// Drops one symbol to targetPointY; returns how long the drop takes.
        /// </summary>
        float DropInSymbol(GameObject targetSymbol, int symbolIndex, bool isLastOne, float targetPointY);
    }
}
