// Project class (was missing): the landscape "reconnecting" cover; it works like the portrait one.
namespace CybeTra.Game
{
    public class Landscape_ReconnectView : Portrait_ReconnectView
    {
    }
}
