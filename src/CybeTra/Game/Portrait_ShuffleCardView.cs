/*
 * Swaps the deck image between its two sprites and plays the shuffle animation; filling the deck
 * also shows the cut cards.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Portrait_ShuffleCardView : MonoBehaviour
    {
        [SerializeField] private GameObject cardDeck;
        [SerializeField] private Sprite[] cardDeckSprite;
        [SerializeField] private Portrait_CutCardView cutCardView;

        public void ShowShuffleDeck()
        {
            this.GetComponent<Animator>().Play("ShuffleCard01Animation");
        }

        public void EmptyDeck()
        {
            // Index 0 is the empty-deck sprite and index 1 the full one, so the array needs at
            // least two entries.
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[0];
        }

        public void FillDeck()
        {
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[1];
            cutCardView.ShowMainCutCards();
        }
    }
}
