// Project class (was missing): the landscape hands: turns the cards, has the dealer react, then lets the main view pay out.
using System.Collections.Generic;
using UnityEngine;

namespace CybeTra.Game
{
    public class Landscape_CardView : Baccarat_CardBase
    {
        [SerializeField] private Landscape_GameMainView mainView;
        [SerializeField] private Landscape_DealerView dealerView;

        /// <summary>
        /// Clears the hands and the counter text for a new table.
        /// </summary>
        public void Reset()
        {
            ResetCards();
            remainingCardText.text = string.Empty;
        }

        public void InsertCards(List<string> playerCards, List<string> bankerCards, List<int> resultType)
        {
            StartReveal(playerCards, bankerCards, resultType);
        }

        protected override void OnRevealFinished(List<int> resultType, bool[] win)
        {
            if (win[2])
            {
                dealerView.ShowTieWin();
            }
            else if (win[0])
            {
                dealerView.ShowBankerWin();
            }
            else if (win[1])
            {
                dealerView.ShowPlayerWin();
            }
            mainView.ShowWinLose(win);
        }
    }
}
