// Project class (was missing): the chat bubbles over the landscape seats.
namespace CybeTra.Game
{
    public class Landscape_SeatEmojiManager : Baccarat_SeatEmojiBase
    {
    }
}
