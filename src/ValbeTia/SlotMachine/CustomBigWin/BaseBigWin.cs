// Project class (was missing): base of the rooms' big win overlays (the spin manager they report to).
using UnityEngine;

namespace ValbeTia.SlotMachine.CustomBigWin
{
    /// <summary>
    /// A big win overlay: the room's ShowBigWin opens it, it counts the win up and, when it
    /// closes, raises SlotMachineEvent.DoBigWinEvent(false) so the spin flow goes on
    /// (spinManager.inBigWin is cleared by the overlay).
    /// </summary>
    public class BaseBigWin : MonoBehaviour
    {
        protected SpinManager spinManager;

        protected virtual void Awake()
        {
            spinManager = FindObjectOfType<SpinManager>();
        }
    }
}
