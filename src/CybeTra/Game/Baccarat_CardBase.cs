// Shared part of missing project classes (a base written with them, not in the code): the dealt hands and the shoe counter, shared by the landscape and portrait card views.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// Cards are "rank + suit" strings ("Th" = ten of hearts). They are turned in dealing order
    /// (player, banker, player, banker, then the third cards), each revealDelay seconds apart, with
    /// the running points shown; then the subclass shows the result. Points are the card values
    /// (ace 1, ten and faces 0) summed modulo 10.
    /// </summary>
    public abstract class Baccarat_CardBase : MonoBehaviour
    {
        [SerializeField] protected Image[] playerCardImages;
        [SerializeField] protected Image[] bankerCardImages;
        [SerializeField] protected Text playerPointText;
        [SerializeField] protected Text bankerPointText;
        [SerializeField] protected Text remainingCardText;
        [SerializeField] protected SpriteController spriteController;
        [SerializeField] protected float revealDelay = 0.6f;

        private Coroutine reveal;

        public int RemainingCards { get; private set; }
        public bool IsRevealing { get { return reveal != null; } }

        public void InitCardCount(int remaining)
        {
            RemainingCards = remaining;
            remainingCardText.text = remaining.ToString();
        }

        public void ResetCards()
        {
            if (reveal != null)
            {
                StopCoroutine(reveal);
                reveal = null;
            }
            foreach (Image image in playerCardImages)
            {
                image.gameObject.SetActive(false);
            }
            foreach (Image image in bankerCardImages)
            {
                image.gameObject.SetActive(false);
            }
            playerPointText.text = string.Empty;
            bankerPointText.text = string.Empty;
        }

        protected void StartReveal(List<string> playerCards, List<string> bankerCards, List<int> resultType)
        {
            ResetCards();
            if (gameObject.activeInHierarchy)
            {
                reveal = StartCoroutine(Reveal(playerCards, bankerCards, resultType));
            }
            else
            {
                // Nothing can be animated on a hidden view: show all cards at once.
                for (int i = 0; i < playerCards.Count; i++)
                {
                    Turn(playerCardImages, i, playerCards);
                }
                for (int i = 0; i < bankerCards.Count; i++)
                {
                    Turn(bankerCardImages, i, bankerCards);
                }
                ShowPoints(playerCards, playerCards.Count, bankerCards, bankerCards.Count);
                OnRevealFinished(resultType, Wins(resultType));
            }
        }

        private IEnumerator Reveal(List<string> playerCards, List<string> bankerCards, List<int> resultType)
        {
            int shownPlayer = 0;
            int shownBanker = 0;
            int max = Mathf.Max(playerCards.Count, bankerCards.Count);
            for (int i = 0; i < max; i++)
            {
                if (i < playerCards.Count)
                {
                    Turn(playerCardImages, i, playerCards);
                    shownPlayer++;
                    ShowPoints(playerCards, shownPlayer, bankerCards, shownBanker);
                    yield return new WaitForSeconds(revealDelay);
                }
                if (i < bankerCards.Count)
                {
                    Turn(bankerCardImages, i, bankerCards);
                    shownBanker++;
                    ShowPoints(playerCards, shownPlayer, bankerCards, shownBanker);
                    yield return new WaitForSeconds(revealDelay);
                }
            }
            reveal = null;
            OnRevealFinished(resultType, Wins(resultType));
        }

        private void Turn(Image[] images, int index, List<string> cards)
        {
            if (index >= images.Length)
            {
                return;
            }
            images[index].gameObject.SetActive(true);
            images[index].sprite = spriteController.CheckCardSprite(cards[index]);
        }

        private void ShowPoints(List<string> playerCards, int playerCount, List<string> bankerCards, int bankerCount)
        {
            playerPointText.text = Points(playerCards, playerCount).ToString();
            bankerPointText.text = Points(bankerCards, bankerCount).ToString();
        }

        /// <summary>
        /// Index i is true when result code i (0 banker, 1 player, 2 tie, 3 player pair, 4 banker
        /// pair) is in the result.
        /// </summary>
        public static bool[] Wins(List<int> resultType)
        {
            bool[] win = new bool[5];
            foreach (int code in resultType)
            {
                if (code >= 0 && code < win.Length)
                {
                    win[code] = true;
                }
            }
            return win;
        }

        public static int CardValue(string card)
        {
            if (string.IsNullOrEmpty(card))
            {
                return 0;
            }
            char rank = card[0];
            if (rank == 'A')
            {
                return 1;
            }
            if (rank >= '2' && rank <= '9')
            {
                return rank - '0';
            }
            return 0;
        }

        public static int Points(List<string> cards, int count)
        {
            int sum = 0;
            for (int i = 0; i < count && i < cards.Count; i++)
            {
                sum += CardValue(cards[i]);
            }
            return sum % 10;
        }

        protected abstract void OnRevealFinished(List<int> resultType, bool[] win);
    }
}
