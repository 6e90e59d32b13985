/*
 * Drives the deck visuals around a shuffle. ShowShuffleDeck plays the shuffle animation on this
 * object's Animator. EmptyDeck and FillDeck swap the deck image between two sprites, and FillDeck
 * also shows the main cut cards.
 */
using UnityEngine;
using UnityEngine.UI;
using CybeTra.Sound;

namespace CybeTra.Game
{
    public class Landscape_ShuffleCardView : MonoBehaviour
    {
        // ================================= Variable =================================
        [SerializeField]
        private GameObject cardDeck;

        [SerializeField]
        private Sprite[] cardDeckSprite;

        [SerializeField]
        private Landscape_CutCardView cutCardView;


        // ================================= Public Function =================================
        public void ShowShuffleDeck()
        {
            GetComponent<Animator>().Play("ShuffleCard01Animation");
        }

        public void EmptyDeck()
        {
            // cardDeckSprite needs at least two sprites: index 0 is used for the empty deck and
            // index 1 for the full one.
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[0];
        }
        
        public void FillDeck()
        {
            cardDeck.GetComponent<Image>().sprite = cardDeckSprite[1]; 
            cutCardView.ShowMainCutCards();
        }
    }
}
