// Project class (was missing): room 3900's play bar; its caller (CustomBigWinRoom3900) uses only the base play controller's members.
namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Uses the base play controller unchanged for this room.
    /// </summary>
    public class Room3900PlayController : PlayControllerManagerV4
    {
    }
}
