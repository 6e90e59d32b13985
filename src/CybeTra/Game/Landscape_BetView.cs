// Project class (was missing): the landscape betting panel: chip choice, the five bet areas, undo, and the player's balance.
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// A tap on an area bets the chosen chip there: the chips are drawn at once (the main view's
    /// local echo), the bet goes to the server, and the areas stay locked until the server's answer
    /// re-opens them (EnableNextBet). Undo asks the server to take back the last bet. Areas:
    /// 0 banker, 1 player, 2 tie, 3 player pair, 4 banker pair.
    /// </summary>
    public class Landscape_BetView : MonoBehaviour
    {
        [SerializeField] private Landscape_GameMainView mainView;
        [SerializeField] private Text balanceText;
        [SerializeField] private Text totalBetText;
        [SerializeField] private Button[] betAreaButtons;
        [SerializeField] private Button[] chipButtons;
        [SerializeField] private int[] chipValues = { 10, 50, 100, 500, 1000 };
        [SerializeField] private Button undoButton;

        private readonly int[] roundBets = new int[5];
        private int selectedChip;
        private int tableMaxBet;
        private bool betting;
        private bool waitingAnswer;
        private double balance;

        public double Balance { get { return balance; } }
        public int SelectedChipValue { get { return chipValues[selectedChip]; } }
        public int GetRoundBet(int area) { return roundBets[area]; }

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
                chipButtons[i].onClick.AddListener(() => SelectChip(chip));
            }
            undoButton.onClick.AddListener(UndoBet);
        }

        public void UpdateBalance(double credit)
        {
            balance = credit;
            balanceText.text = AmtDisplayCalculation.SplitAmount(credit);
        }

        /// <summary>
        /// Opens betting for a round; maxBet is the table's limit per area.
        /// </summary>
        public void StartBet(int maxBet)
        {
            tableMaxBet = maxBet;
            betting = true;
            waitingAnswer = false;
            for (int i = 0; i < roundBets.Length; i++)
            {
                roundBets[i] = 0;
            }
            ShowTotal();
            SetInteractable(true);
        }

        public void StopBet()
        {
            betting = false;
            waitingAnswer = false;
            SetInteractable(false);
        }

        /// <summary>
        /// Forgets the round's bets once betting is closed (they stay on the table as chips).
        /// </summary>
        public void ClearBet()
        {
            for (int i = 0; i < roundBets.Length; i++)
            {
                roundBets[i] = 0;
            }
            ShowTotal();
        }

        /// <summary>
        /// The server took these amounts back (undo or refusal).
        /// </summary>
        public void VoidBet(int[] betList)
        {
            for (int i = 0; i < roundBets.Length && i < betList.Length; i++)
            {
                roundBets[i] = Mathf.Max(0, roundBets[i] - betList[i]);
            }
            waitingAnswer = false;
            ShowTotal();
        }

        public void DisableBetButton()
        {
            SetInteractable(false);
        }

        public void EnableNextBet()
        {
            waitingAnswer = false;
            if (betting)
            {
                SetInteractable(true);
            }
        }

        public void SelectChip(int index)
        {
            if (index >= 0 && index < chipValues.Length)
            {
                selectedChip = index;
            }
        }

        public void PlaceBet(int area)
        {
            if (!betting || waitingAnswer)
            {
                return;
            }
            int amount = chipValues[selectedChip];
            // The table limit is per area; the balance is the server's to check.
            if (tableMaxBet > 0 && roundBets[area] + amount > tableMaxBet)
            {
                amount = tableMaxBet - roundBets[area];
                if (amount <= 0)
                {
                    return;
                }
            }
            int[] bet = new int[5];
            bet[area] = amount;
            roundBets[area] += amount;
            ShowTotal();
            waitingAnswer = true;
            SetInteractable(false);
            mainView.OnReceiveMyBet(bet, 0, (int[])roundBets.Clone());
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestPlaceBet(bet);
        }

        public void UndoBet()
        {
            if (!betting || waitingAnswer)
            {
                return;
            }
            int total = 0;
            foreach (int bet in roundBets)
            {
                total += bet;
            }
            if (total == 0)
            {
                return;
            }
            waitingAnswer = true;
            SetInteractable(false);
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            dataManager.OnRequestUndoBet();
        }

        private void SetInteractable(bool on)
        {
            foreach (Button button in betAreaButtons)
            {
                button.interactable = on;
            }
            undoButton.interactable = on;
        }

        private void ShowTotal()
        {
            int total = 0;
            foreach (int bet in roundBets)
            {
                total += bet;
            }
            totalBetText.text = AmtDisplayCalculation.SplitAmount(total);
        }
    }
}
