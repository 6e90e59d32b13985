// Project class (was missing): the symbol ids the line managers compare win lines with, per room.
namespace ValbeTia.SlotMachine
{
    public static class SlotIconEnum
    {
        /// <summary>The ids shared by the rooms (SymbolManager's constants).</summary>
        public enum Common
        {
            WILD = SymbolManager.WILD_ICON
        }

        /// <summary>
        /// Room 3700: the Spartan wilds x1, x2, x5 are 201..203 (their sticky forms 6201..6203), the
        /// second wild 204, the select symbol 205; SPECIAL marks a line of only select/special icons.
        /// </summary>
        public enum Room3700
        {
            FREESPIN = SymbolManager.FREE_SPIN,
            WILD_1 = 201,
            WILD_1_2 = 202,
            WILD_1_5 = 203,
            WILD_2 = 204,
            SELECT = 205,
            SPECIAL = 8210
        }

        /// <summary>Room 3700, later server version: the special symbol's id.</summary>
        public enum Room3700Var
        {
            SPECIAL = 8212
        }
    }
}
