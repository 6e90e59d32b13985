// Project class (was missing): the landscape bottom bar: the number of players at the table and the chat and player-list buttons.
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    public class Landscape_BottomView : MonoBehaviour
    {
        [SerializeField] private Text playerAmountText;
        [SerializeField] private GameObject playerListButton;
        [SerializeField] private GameObject chatButton;
        [SerializeField] private Landscape_PlayerListManager playerListManager;
        [SerializeField] private Landscape_EmojiView emojiView;

        public int PlayerAmount { get; private set; }

        private void Awake()
        {
            playerListButton.GetComponent<Button>().onClick.AddListener(playerListManager.Show);
            chatButton.GetComponent<Button>().onClick.AddListener(emojiView.Show);
        }

        public void UpdatePlayerAmount(int amount)
        {
            PlayerAmount = amount;
            playerAmountText.text = amount.ToString();
        }
    }
}
