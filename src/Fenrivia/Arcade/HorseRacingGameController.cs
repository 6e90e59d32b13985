// Project class (was missing): keeps the horse-racing arcade's state (player, odds, race results, history) from the server's data.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Arcade
{
    /// <summary>
    /// Six horses race; a bet is on the pair of the first two home (in any order), so there are
    /// 15 pairs: (1,2), (1,3) ... (1,6), (2,3) ... (5,6), whose odds are multiplier[0..14].
    /// OnReceiveSystemConnected starts the countdown to the next race; the start data opens the
    /// race (odds and history), the win data closes it (winners, payout, balance) and adds it to
    /// the history, newest first. Each change of state is shown on the scene's texts.
    /// </summary>
    public class HorseRacingGameController : MonoBehaviour
    {
        public const int HORSE_COUNT = 6;
        public const int HISTORY_LENGTH = 5;

        public enum RaceState
        {
            Disconnected,
            Connected,
            Betting,
            Finished
        }

        public event Action<HorseRacingGameController> onStateChanged;

        [SerializeField] private int historyLength = HISTORY_LENGTH;

        [Header("View")]
        [SerializeField] private Text stateText;
        [SerializeField] private Text playerNameText;
        [SerializeField] private Text balanceText;
        [SerializeField] private Text resultText;
        [SerializeField] private Text payoutText;
        [SerializeField] private Text historyText;

        public RaceState State { get; private set; }
        public string ConnectionMessage { get; private set; }
        public double TimeLeft { get; private set; }
        public string PlayerName { get; private set; }
        public double Balance { get; private set; }
        public double BetAmount { get; private set; }
        public double PayOut { get; private set; }
        public int BonusMultiplier { get; private set; }
        public int[] Multipliers { get; private set; }
        public ArcadeHistoryModel LastWinning { get; private set; }
        public List<ArcadeHistoryModel> History { get; private set; }

        private void Awake()
        {
            State = RaceState.Disconnected;
            Multipliers = new int[15];
            History = new List<ArcadeHistoryModel>();
            BonusMultiplier = 1;
        }

        private void Update()
        {
            if (TimeLeft > 0)
            {
                TimeLeft = Math.Max(0, TimeLeft - Time.deltaTime);
            }
        }

        /// <summary>
        /// timer is the seconds to the next race.
        /// </summary>
        public void OnReceiveSystemConnected(string message, double timer)
        {
            ConnectionMessage = message;
            TimeLeft = timer;
            SetState(RaceState.Connected);
        }

        public void OnReceiveStartGameData(HorseRacingArcadeBetModel model)
        {
            if (!string.IsNullOrEmpty(model.playerName))
            {
                PlayerName = model.playerName;
            }
            Balance = model.playerAmount;
            BetAmount = 0;
            PayOut = 0;
            BonusMultiplier = Math.Max(1, model.bonusMultiplier);
            SetMultipliers(model.multiplier);
            SetHistory(model.historyModel);
            LastWinning = null;
            SetState(RaceState.Betting);
        }

        /// <summary>
        /// Without a balance in the data, the stake is taken and the payout added to the current
        /// balance.
        /// </summary>
        public void OnReceiveWinGameData(HorseRacingArcadeBetModel model)
        {
            BetAmount = model.betAmount;
            PayOut = model.payOut;
            BonusMultiplier = Math.Max(1, model.bonusMultiplier);
            Balance = model.playerAmount > 0 ? model.playerAmount : Balance - model.betAmount + model.payOut;
            SetMultipliers(model.multiplier);
            SetHistory(model.historyModel);
            LastWinning = model.winningModel;
            if (LastWinning != null)
            {
                History.Insert(0, LastWinning);
                while (History.Count > historyLength)
                {
                    History.RemoveAt(History.Count - 1);
                }
            }
            SetState(RaceState.Finished);
        }

        /// <summary>
        /// Index of a pair of horses (1 to 6, in any order) in the odds, -1 for a bad pair.
        /// </summary>
        public static int PairIndex(int horseA, int horseB)
        {
            int low = Math.Min(horseA, horseB);
            int high = Math.Max(horseA, horseB);
            if (low < 1 || high > HORSE_COUNT || low == high)
            {
                return -1;
            }
            int index = 0;
            for (int i = 1; i < low; i++)
            {
                index += HORSE_COUNT - i;
            }
            return index + (high - low - 1);
        }

        public int GetMultiplier(int horseA, int horseB)
        {
            int index = PairIndex(horseA, horseB);
            return index >= 0 && index < Multipliers.Length ? Multipliers[index] : 0;
        }

        private void SetMultipliers(int[] multiplier)
        {
            if (multiplier != null)
            {
                Multipliers = (int[])multiplier.Clone();
            }
        }

        private void SetHistory(ArcadeHistoryModel[] history)
        {
            if (history == null)
            {
                return;
            }
            History = new List<ArcadeHistoryModel>();
            foreach (ArcadeHistoryModel model in history)
            {
                if (model != null && History.Count < historyLength)
                {
                    History.Add(model);
                }
            }
        }

        private void SetState(RaceState state)
        {
            State = state;
            Debug.Log("Horse racing: " + state);
            ShowState();
            if (onStateChanged != null)
            {
                onStateChanged(this);
            }
        }

        /// <summary>
        /// The race on the texts: state, player, balance, the last race's winners and payout, and
        /// the history (newest first, "winner1-winner2 xodds").
        /// </summary>
        private void ShowState()
        {
            SetText(stateText, State == RaceState.Connected ? State + ": " + ConnectionMessage : State.ToString());
            SetText(playerNameText, PlayerName);
            SetText(balanceText, Balance.ToString("#,##0.00"));
            SetText(resultText, LastWinning == null ? string.Empty : LastWinning.winner1 + " - " + LastWinning.winner2 + " x" + LastWinning.winnerMultiply);
            SetText(payoutText, State == RaceState.Finished ? "Bet " + BetAmount.ToString("#,##0.00") + "  Payout " + PayOut.ToString("#,##0.00") : string.Empty);
            StringBuilder history = new StringBuilder();
            foreach (ArcadeHistoryModel race in History)
            {
                history.Append(history.Length > 0 ? " | " : string.Empty).Append(race.winner1 + "-" + race.winner2 + " x" + race.winnerMultiply);
            }
            SetText(historyText, history.ToString());
        }

        private static void SetText(Text text, string value)
        {
            if (text != null)
            {
                text.text = value ?? string.Empty;
            }
        }
    }
}
