// Project class (was missing): base of the rooms served by the Coconut slot server (its protocol version comes from the connection book by this name).
namespace ValbeTia.SlotMachine
{
    public class SlotMachineCoconut : SlotMachineCore
    {
    }
}
