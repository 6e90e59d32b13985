/*
 * Concrete navigator that leaves the abstract base unchanged so it can be used as a component.
 */
namespace WelroRio
{
    public class DefaultTournamentNavigator : BaseTournamentNavigatorPrototype
    {
    }
}
