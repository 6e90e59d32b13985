// Project class (was missing): the play bar of the P-server rooms 4800-5000 (PlayControllerManagerV4 whose instant stop a room can switch off while a feature plays).
namespace ValbeTia.SlotMachine.Controller
{
    /// <summary>
    /// Same bar as V4; rooms set disableInstantStop while a feature runs, and the stop button then
    /// stays hidden.
    /// </summary>
    public class PlayControllerManagerV5 : PlayControllerManagerV4
    {
        /// <summary>
        /// The server's CurrentMode values under the names these rooms compare with.
        /// </summary>
        public class ModeType : SpinManager.ModeType
        {
        }
    }
}
