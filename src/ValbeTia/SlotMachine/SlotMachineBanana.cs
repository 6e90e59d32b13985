// Project class (was missing): base of the rooms served by the Banana slot server (its protocol version comes from the connection book by this name).
namespace ValbeTia.SlotMachine
{
    public class SlotMachineBanana : SlotMachineCore
    {
    }
}
