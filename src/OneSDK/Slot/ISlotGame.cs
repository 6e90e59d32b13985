// Project class (was missing): marks a slot room as a game that a host can start.
namespace OneSDK.Slot
{
    public interface ISlotGame
    {
    }
}
