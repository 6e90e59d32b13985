/*
 * Shows the cut card at the start of a new shoe. GenerateCutValue sets the card's sprite, stores
 * the remaining-card count and picks an animation clip from the card's rank. ShowMainCutCards and
 * ShowSubCutCards play clips on this object's Animator, and ShowCurrentCardValue passes the stored
 * count to the card view. GenerateCutValue must run first, because the other two methods use the
 * values it stores.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_CutCardView : MonoBehaviour
    {
        [SerializeField] private GameObject shuffleCards;
        [SerializeField] private SpriteController spriteController;
        [SerializeField] private Portrait_CardView cardView;

        /// <summary>
        /// This stays empty until a rank matches. If a later card matches no rank, the clip from
        /// the previous call is kept.
        /// </summary>
        private string animation = string.Empty;
        private int remaining;

        public void GenerateCutValue(string card, int remaining)
        {
            this.remaining = remaining;
            shuffleCards.GetComponent<Image>().sprite = spriteController.CheckCardSprite(card);

            // The two arrays line up by index. A card is matched by the first code it starts with.
            // For example, "Q..." matches index 11 and gives CutCard10Animation. T, J, Q and K all
            // share the last clip.
            string[] cardNumber = { "A", "2", "3", "4", "5", "6", "7", "8", "9", "T", "J", "Q", "K" };
            string[] cardAnimation = {
            "CutCard01Animation","CutCard02Animation","CutCard03Animation","CutCard04Animation","CutCard05Animation",
            "CutCard06Animation","CutCard07Animation","CutCard08Animation","CutCard09Animation","CutCard10Animation",
            "CutCard10Animation","CutCard10Animation","CutCard10Animation"};

            for (int i =0; i< cardNumber.Length; i++)
            {
                // Codes are checked in array order, and break keeps the first match.
                if (card.StartsWith(cardNumber[i]))
                {
                    animation = cardAnimation[i];
                    break;
                }

            }
        }

        public void ShowMainCutCards()
        {
            GetComponent<Animator>().Play("MainCutCardAnimation");
        }

        public void ShowSubCutCards()
        {
            GetComponent<Animator>().Play(animation);
        }

        public void ShowCurrentCardValue()
        {
            cardView.InitCardCount(remaining);
        }
    }
}
