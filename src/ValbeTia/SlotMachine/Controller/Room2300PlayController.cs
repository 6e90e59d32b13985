using UnityEngine;
using ValbeTia.Utils;

namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Uses the base play controller unchanged for this room.
    /// </summary>
    public class Room2300PlayController : PlayControllerManagerV4 
    {
        // Use this if you have custom features
    }
}
