// Project class (was missing): the reel symbol ids of room 3600's server replies, as its line manager compares them.
namespace ValbeTia.SlotMachine.Response
{
    /// <summary>
    /// JOKER is the wild, SCATTER and BONUS the feature symbols (common ids 1, 2, 3); SC1..SC4 are
    /// the scatter pieces that, like them, are drawn without a win frame.
    /// </summary>
    public enum REEL_ICONS
    {
        JOKER = 1,
        SCATTER = 2,
        BONUS = 3,
        SC1 = 11,
        SC2 = 12,
        SC3 = 13,
        SC4 = 14
    }
}
