// Project class (was missing): the portrait road of the shoe.
namespace CybeTra.Game
{
    public class Portrait_ScoreBoardView : Baccarat_ScoreBoardBase
    {
    }
}
