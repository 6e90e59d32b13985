using UnityEngine;

namespace ValbeTia.SlotMachine.UnityUI.PopOut.HoneyGold
{
    /// <summary>
    /// States advance from idle to opening to presenting; CMS_Idle is pinned at 0 so default fields
    /// are idle.
    /// </summary>
    public enum ECellManagerState
    {
        CMS_Idle        = 0     //not initializing
    ,   CMS_OpeningCell         //when something from server triggers to open a cell(s)
    ,   CMS_Presenting          //after it validated, that it will open and wait for its turn to do the show off
    }
}
