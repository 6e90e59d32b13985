// Project class (was missing): the help / paytable panel of the P-server rooms 2400-3300 (HelpManagerV1 shown at the room's own height).
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// Same panel as V1; rooms set showPositionY for where the panel rests when open.
    /// </summary>
    public class HelpManagerV2 : HelpManagerV1
    {
        protected override void Awake()
        {
            base.Awake();
        }
    }
}
