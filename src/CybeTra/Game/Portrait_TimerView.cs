// Project class (was missing): the portrait betting countdown.
namespace CybeTra.Game
{
    public class Portrait_TimerView : Baccarat_TimerBase
    {
    }
}
