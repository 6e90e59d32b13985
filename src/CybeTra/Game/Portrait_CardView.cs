// Project class (was missing): the portrait hands: turns the cards, shows who opened them and the result, then lets the main view pay out.
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra.Game
{
    public class Portrait_CardView : Baccarat_CardBase
    {
        [SerializeField] private Portrait_GameMainView mainView;
        [SerializeField] private Portrait_ResultView resultView;
        [SerializeField] private Portrait_ResultPlayerAvatar bankerAvatar;
        [SerializeField] private Portrait_ResultPlayerAvatar playerAvatar;

        /// <summary>
        /// bankerIsDealer / playerIsDealer are true when no player holds the highest bet on that
        /// side, so the dealer opens it; otherwise the avatar of the seat that opens it is shown.
        /// </summary>
        public void InsertCards(List<string> playerCards, List<string> bankerCards, List<int> resultType, bool bankerIsDealer, bool playerIsDealer, Texture bankerAvatarTex, Texture playerAvatarTex)
        {
            resultView.HideResultMode();
            bankerAvatar.InsertPlayerInfo(bankerIsDealer, bankerAvatarTex);
            playerAvatar.InsertPlayerInfo(playerIsDealer, playerAvatarTex);
            StartReveal(playerCards, bankerCards, resultType);
        }

        protected override void OnRevealFinished(List<int> resultType, bool[] win)
        {
            // Result modes: 1 banker, 2 player, anything else tie.
            resultView.ShowResultMode(win[2] ? 3 : win[0] ? 1 : 2);
            mainView.ShowWinLose();
        }
    }
}
