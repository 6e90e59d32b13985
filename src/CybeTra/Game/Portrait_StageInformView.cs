// Project class (was missing): the portrait round prompts (waiting, place your bets, no more bets); the landscape prompts without the place-bet voice.
namespace CybeTra.Game
{
    public class Portrait_StageInformView : Landscape_StageInformView
    {
        public void ShowPlaceBet()
        {
            ShowPlaceBet(false);
        }
    }
}
