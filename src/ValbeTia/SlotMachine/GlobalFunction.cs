// Project class (was missing): the server's CurrentMode values under the names room 3000 compares with.
namespace ValbeTia.SlotMachine
{
    public static class GlobalFunction
    {
        public const int MODE_NORMAL = 0;
        public const int MODE_FREESPIN = 1;
    }
}
