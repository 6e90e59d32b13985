// Project class (was missing): the client-side symbols of room 2900 that no server reply holds (sticky and pending wilds).
namespace ValbeTia.SlotMachine
{
    /// <summary>
    /// PW1 is a wild waiting to become a sticky wild (Room2900ReelManager turns it into W1);
    /// IW1..IW4 are the sticky wilds as they stay on the reels. Ids above the server's range.
    /// </summary>
    public enum VirtualSymbol
    {
        IW1 = 101,
        IW2 = 102,
        IW3 = 103,
        IW4 = 104,
        PW1 = 105
    }
}
