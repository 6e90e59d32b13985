// Project class (was missing): the MonkeyKing bet panel: chips, the icon and side bet cells, the player's name, balance and win.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Arcade.MonkeyKing
{
    /// <summary>
    /// Each BetObject under betCellParent is a bet cell (icon, or side bet when its iconId is 0).
    /// A tap bets the chosen chip on the cell through the game controller; the cell shows the
    /// amount once the service accepted it (one bet at a time). Betting closes when the timer
    /// reaches -1.
    /// </summary>
    public class MonkeyKingBetPanelManager : MonoBehaviour
    {
        [SerializeField] private GameObject betPanel;
        [SerializeField] private GameObject betCellParent;
        [SerializeField] private Button[] chipButtons;
        /// <summary>
        /// Indexed by selectedChip, which starts at 0, so the first chip (10 here) is used until a
        /// chip button is pressed.
        /// </summary>
        [SerializeField] private double[] chipValues = { 10, 50, 100, 500 };
        [SerializeField] private Text playerNameText;
        [SerializeField] private Text balanceText;
        [SerializeField] private Text winText;
        [SerializeField] private Text roundIdText;
        [SerializeField] private Text totalBetText;

        private MonkeyKingGameController gameController;
        private readonly List<BetObject> betCells = new List<BetObject>();
        /// <summary>
        /// Accepted amounts per cell this round; the total bet text is their sum.
        /// </summary>
        private readonly Dictionary<BetObject, double> cellAmounts = new Dictionary<BetObject, double>();
        /// <summary>
        /// The cell whose bet awaits the service's answer; while it is set further taps are
        /// ignored, so only one bet is ever in flight.
        /// </summary>
        private BetObject pendingCell;
        private double pendingAmount;
        private int selectedChip;
        private bool betEnabled;

        public double Balance { get; private set; }
        public double Win { get; private set; }
        public bool BetEnabled { get { return betEnabled; } }

        private void Awake()
        {
            gameController = FindObjectOfType<MonkeyKingGameController>();
            // The true argument includes inactive cells, so hidden cells also get listeners.
            betCells.AddRange(betCellParent.GetComponentsInChildren<BetObject>(true));
            foreach (BetObject cell in betCells)
            {
                BetObject target = cell;
                Button button = cell.GetComponent<Button>();
                if (button == null)
                {
                    // A cell without a Button gets one, so every cell can be tapped.
                    button = cell.gameObject.AddComponent<Button>();
                }
                button.onClick.AddListener(() => OnBetCellClick(target));
            }
            for (int i = 0; i < chipButtons.Length; i++)
            {
                int chip = i;
                // The copy into chip is needed because the lambda would otherwise read i after the
                // loop, when it equals chipButtons.Length.
                chipButtons[i].onClick.AddListener(() => selectedChip = chip);
            }
        }

        private void OnEnable()
        {
            // Relies on Awake having set gameController, which Unity runs before OnEnable;
            // handlers are removed again in OnDisable.
            gameController.onTimerTick += OnTimerTick;
            gameController.onErrorOccur += OnError;
        }

        private void OnDisable()
        {
            gameController.onTimerTick -= OnTimerTick;
            gameController.onErrorOccur -= OnError;
        }

        public void PlayerInfo(string playerName, double balance, int roundId)
        {
            playerNameText.text = playerName;
            roundIdText.text = roundId.ToString();
            Balance = balance;
            // Two decimals with group separators, so 12345.5 shows as 12,345.50 in an English
            // culture.
            balanceText.text = balance.ToString("#,##0.00");
        }

        /// <summary>
        /// Opens a new round's betting: the cells are cleared and undimmed.
        /// </summary>
        public void EnableBetState()
        {
            betEnabled = true;
            // A reply still pending from the last round is dropped, so it cannot add to the new
            // round's cells.
            pendingCell = null;
            cellAmounts.Clear();
            foreach (BetObject cell in betCells)
            {
                cell.Reset();
                cell.DimImage().SetActive(false);
            }
            ShowTotal();
        }

        public void DisableBetState()
        {
            betEnabled = false;
            foreach (BetObject cell in betCells)
            {
                cell.DisableBetState();
            }
        }

        public void DisplayBetPanel()
        {
            betPanel.GetComponent<CanvasGroup>().alpha = 1;
        }

        public void UpdateBalanceWin(double balance, double win)
        {
            Balance = balance;
            Win = win;
            balanceText.text = balance.ToString("#,##0.00");
            winText.text = win.ToString("#,##0.00");
        }

        public void UpdateBalanceOnBetSuccess(double balance)
        {
            Balance = balance;
            balanceText.text = balance.ToString("#,##0.00");
            // The accepted chip adds to what the cell already shows: 50 then 100 on one cell shows
            // 150. With no pending cell only the balance changes.
            if (pendingCell != null)
            {
                double amount;
                cellAmounts.TryGetValue(pendingCell, out amount);
                amount += pendingAmount;
                cellAmounts[pendingCell] = amount;
                pendingCell.hasBet = true;
                pendingCell.BetCoin().SetActive(true);
                pendingCell.BetAmountTxt().text = amount.ToString("#,##0");
                pendingCell = null;
            }
            ShowTotal();
        }

        /// <summary>
        /// Plays the win animation of the cells whose icon won.
        /// </summary>
        public void ActivateIconBetAnimation(GameData data)
        {
            foreach (BetObject cell in betCells)
            {
                // Side bet cells (iconId 0) are skipped; ActivateSideBetAnimation handles them.
                if (cell.IconID() == 0)
                {
                    continue;
                }
                foreach (GameData.ResultIconListData result in data.resultIconList)
                {
                    if (result.Icon == cell.IconID())
                    {
                        cell.IconAnimator().SetTrigger("Win");
                        // The pay text is "x" followed by the value GetPayoutForIcon returns for
                        // the cell's icon.
                        cell.PayTxt().text = "x" + data.GetPayoutForIcon(cell.IconID());
                    }
                }
            }
        }

        public void ActivateSideBetAnimation(GameData data, string sideBet)
        {
            foreach (BetObject cell in betCells)
            {
                if (cell.IconID() == 0 && cell.SideBetType() == sideBet)
                {
                    cell.IconAnimator().SetTrigger("Win");
                }
            }
        }

        /// <summary>
        /// Shows only the bets the service accepted this round (after a refused bet).
        /// </summary>
        public void ResetBetPanel()
        {
            pendingCell = null;
            cellAmounts.Clear();
            foreach (BetObject cell in betCells)
            {
                cell.Reset();
            }
            // Rebuilds the display from the controller's accepted bets; a bet with no matching
            // cell is dropped by AddShown, and two bets on one cell add up.
            foreach (GameData.BetIconData bet in gameController.RoundIconBets)
            {
                AddShown(betCells.Find(c => c.IconID() == bet.Icon), bet.Amount);
            }
            foreach (GameData.SideBetData bet in gameController.RoundSideBets)
            {
                AddShown(betCells.Find(c => c.IconID() == 0 && c.SideBetType() == bet.Type), bet.Amount);
            }
            ShowTotal();
        }

        private void AddShown(BetObject cell, double amount)
        {
            if (cell == null)
            {
                return;
            }
            double shown;
            cellAmounts.TryGetValue(cell, out shown);
            cellAmounts[cell] = shown + amount;
            cell.hasBet = true;
            cell.BetCoin().SetActive(true);
            cell.BetAmountTxt().text = (shown + amount).ToString("#,##0");
        }

        public void OnBetCellClick(BetObject cell)
        {
            // Ignored when betting is closed here or at the controller, or while a bet awaits its
            // answer.
            if (!betEnabled || pendingCell != null || !gameController.IsBetOpen)
            {
                return;
            }
            pendingCell = cell;
            // The chip is read at tap time; changing chips while a bet is pending does not alter
            // pendingAmount.
            pendingAmount = chipValues[selectedChip];
            if (cell.IconID() != 0)
            {
                gameController.PlaceIconBet(cell.IconID(), pendingAmount);
            }
            else
            {
                gameController.PlaceSideBet(cell.SideBetType(), pendingAmount);
            }
        }

        private void OnTimerTick(int time)
        {
            if (time == -1)
            {
                // Only -1 closes betting; every other tick is ignored here.
                DisableBetState();
            }
        }

        private void OnError(int status, bool isDisplay)
        {
            // Any error clears the pending cell so taps work again; the refused amount is never
            // shown.
            pendingCell = null;
        }

        private void ShowTotal()
        {
            double total = 0;
            foreach (double amount in cellAmounts.Values)
            {
                total += amount;
            }
            // Whole-number format, so fractional bets are rounded in the total.
            totalBetText.text = total.ToString("#,##0");
        }
    }
}
