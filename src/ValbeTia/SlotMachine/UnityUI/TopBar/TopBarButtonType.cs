using System; using System.Collections; using System.Collections.Generic;
using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.TopBar
{
    /// <summary>
    /// Buttons on the top bar; a click raises Generic_TopBarButtonClicked.
    /// </summary>
    public enum TopBarButtonType
    {
        Setting,
        Help,
        Jackpot,
        Home,
        Expand,
    }
}
