/*
 * Picks a cut-card animation clip from a card's rank and keeps the remaining-card count for later
 * display. GenerateCutValue must run first: ShowSubCutCards plays the clip it chose, and
 * ShowCurrentCardValue passes on the count it stored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_CutCardView : MonoBehaviour
    {
        [SerializeField] private GameObject shuffleCards;
        [SerializeField] private SpriteController spriteController;
        [SerializeField] private Landscape_CardView cardView;
        private string animation = string.Empty;
        private int remaining;

        public void GenerateCutValue(string card, int remaining)
        {
            this.remaining = remaining;
            shuffleCards.GetComponent<Image>().sprite = spriteController.CheckCardSprite(card);
            string[] cardValueList = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };
            string[] cardAnimationList = { "CutCard01Animation", "CutCard02Animation", "CutCard03Animation", "CutCard04Animation", "CutCard05Animation", "CutCard06Animation", "CutCard07Animation", "CutCard08Animation", "CutCard09Animation", "CutCard10Animation", "CutCard10Animation", "CutCard10Animation", "CutCard10Animation" };
            // Only the leading character is compared, and each rank is a distinct single
            // character, so at most one entry matches. A card starting with 7 gives
            // CutCard07Animation, and T, J, Q and K all give CutCard10Animation. Without a match,
            // the earlier clip name stays.
            for (int i = 0; i < cardValueList.Length; i++)
            {
                if (card.StartsWith(cardValueList[i]))
                {
                    this.animation = cardAnimationList[i];
                }
            }
        }

        public void ShowMainCutCards() => GetComponent<Animator>().Play("MainCutCardAnimation");
        public void ShowSubCutCards() => GetComponent<Animator>().Play(animation);

        public void ShowCurrentCardValue() => cardView.InitCardCount(this.remaining);

    }
}
