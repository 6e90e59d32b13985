// Project class (was missing): the kind of special event a Fenrivia slot result starts.
namespace Fenrivia.Slot
{
    /// <summary>
    /// The event numbers follow the round ids of the start data (SlotSpinStartData): 0 special
    /// game, 1 free spins, 4 bonus. A spin result whose first field is 2 starts free spins, 3 a
    /// bonus.
    /// </summary>
    public enum GameBonusEventType
    {
        SPECIAL = 0,
        FREE = 1,
        BONUS = 4
    }
}
