// Project class (was missing): fixed values of the slot rules that room 3901's line manager compares with.
namespace ValbeTia.SlotMachine
{
    public static class SlotMachineParam
    {
        /// <summary>Symbols in a row that make a five of a kind.</summary>
        public const int FIVE_OF_KIND = 5;
    }
}
