// Project class (was missing): room 3900's free-spin bar; its caller (CustomBigWinRoom3900) uses only the base free-spin controller's members.
namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Uses the base free-spin controller unchanged for this room.
    /// </summary>
    public class Room3900FreeSpinController : SM_FreeSpinControllerManagerV3
    {
    }
}
