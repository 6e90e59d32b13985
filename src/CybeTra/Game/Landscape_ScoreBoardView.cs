// Project class (was missing): the landscape road of the shoe.
namespace CybeTra.Game
{
    public class Landscape_ScoreBoardView : Baccarat_ScoreBoardBase
    {
    }
}
