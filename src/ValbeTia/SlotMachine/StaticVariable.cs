// Project class (was missing): the fixed values of room 5300 (Pop Kitten): its special symbol ids and rules.
namespace ValbeTia.SlotMachine
{
    public static class StaticVariable
    {
        /// <summary>Jackpot symbols needed for the climax and the jackpot.</summary>
        public const int M_DEFAULT_MINIMUM_MATCH_ICON = 3;

        /// <summary>Line id given to scatter wins, which lie on no payline.</summary>
        public const int M_SCATTER_WIN_LINE = -1;

        public const int M_SPECIAL_ICON_BONUS = 3;
        public const int M_SPECIAL_ICON_MINI_ULTIMATE_JACKPOT = 5;

        /// <summary>The large kitten symbols (drawn over several cells).</summary>
        public const int M_SPECIAL_ICON_WHEEL = 6;
        public const int M_SPECIAL_ICON_BUMMER = 7;
        public const int M_SPECIAL_ICON_1x2_SMALL = 8;

        /// <summary>Icon shown for a win made of several scatter symbols together.</summary>
        public const int M_SPECIAL_ICON_SCATTER_WIN = 100;
    }
}
