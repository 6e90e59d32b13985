// Project class (was missing): the chat bubbles over the portrait seats.
namespace CybeTra.Game
{
    public class Portrait_SeatEmojiManager : Baccarat_SeatEmojiBase
    {
    }
}
