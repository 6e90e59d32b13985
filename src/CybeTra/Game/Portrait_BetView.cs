// Project class (was missing): the portrait betting panel: chip choice and the five bet areas, shown while betting is open.
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// A tap on an area sends the chosen chip to the server (areas: 0 banker, 1 player, 2 tie,
    /// 3 player pair, 4 banker pair); the chips appear with the server's bet event.
    /// </summary>
    public class Portrait_BetView : MonoBehaviour
    {
        [SerializeField] private GameObject betContent;
        [SerializeField] private Text balanceText;
        [SerializeField] private Button[] betAreaButtons;
        [SerializeField] private Button[] chipButtons;
        [SerializeField] private int[] chipValues = { 10, 50, 100, 500, 1000 };
        [SerializeField] private Button undoButton;

        private int selectedChip;

        public double Balance { get; private set; }
        public bool IsOpen { get { return betContent.activeSelf; } }

        private void Awake()
        {
            for (int i = 0; i < betAreaButtons.Length; i++)
            {
                int area = i;
                betAreaButtons[i].onClick.AddListener(() => PlaceBet(area));
            }
            for (int i = 0; i < chipButtons.Length; i++)
            {
                int chip = i;
                chipButtons[i].onClick.AddListener(() => selectedChip = chip);
            }
            undoButton.onClick.AddListener(UndoBet);
        }

        public void UpdateBalance(double credit)
        {
            Balance = credit;
            balanceText.text = AmtDisplayCalculation.SplitAmount(credit);
        }

        public void ShowBetContent()
        {
            betContent.SetActive(true);
        }

        public void HideBetContent()
        {
            betContent.SetActive(false);
        }

        public void PlaceBet(int area)
        {
            if (!IsOpen)
            {
                return;
            }
            int[] bet = new int[5];
            bet[area] = chipValues[selectedChip];
            FindObjectOfType<Baccarat_DataManager>().OnRequestPlaceBet(bet);
        }

        public void UndoBet()
        {
            if (IsOpen)
            {
                FindObjectOfType<Baccarat_DataManager>().OnRequestUndoBet();
            }
        }
    }
}
