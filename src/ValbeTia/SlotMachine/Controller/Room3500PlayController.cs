// Project class (was missing): room 3500's play bar; its callers (Room3500SpinManager, SlotRoom3500Mulan, CustomBigWinRoom3500) use only the base play controller's members.
namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Uses the base play controller unchanged for this room.
    /// </summary>
    public class Room3500PlayController : PlayControllerManagerV4
    {
    }
}
