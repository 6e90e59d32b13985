// Project class (was missing): the landscape betting countdown.
namespace CybeTra.Game
{
    public class Landscape_TimerView : Baccarat_TimerBase
    {
    }
}
