// Project class (was missing): the Fenrivia slot screen: starts the session through GameImpl, spins, plays free spins, the bonus and the gamble, and shows the player, the reels and the win from the data manager's messages.
using System.Collections.Generic;
using RalmeNo.Common.Connection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Slot
{
    /// <summary>
    /// Registers with the scene's SlotDataManager, which calls the OnReceive methods for the
    /// server's messages, and asks GameImpl (the host's ticket) to start the session. The player's
    /// name and credit go to the scene's slot views (OneSDK.SlotGameBehaviour.OnLoginInfoReady: the
    /// top panel shows them). A spin sends lines, bet and
    /// multiplier; the result's reels are shown one text per reel (the symbols top to bottom), its
    /// win lines summed into the win.
    /// The change mode message ([[mode, value, colour]]) switches what the buttons send: mode 0
    /// normal spins (a won spin may be gambled), 1 free spins (value = spins left; a spin asks for a
    /// free spin, answered as free-spin info in the spin result's layout), 4 bonus (value = picks
    /// left; each pick button asks for the bonus info), 2 gamble (value = stake; red or black is
    /// guessed, or the stake collected; colour is the last colour drawn).
    /// </summary>
    public class BaseController : MonoBehaviour, IConnector
    {
        public const int ModeNormal = 0;
        public const int ModeFreeSpin = (int)GameBonusEventType.FREE;
        public const int ModeGamble = 2;
        public const int ModeBonus = (int)GameBonusEventType.BONUS;

        [SerializeField] private Text winText;
        [SerializeField] private Text modeText;
        [SerializeField] private Text[] reelTexts;
        [SerializeField] private Button spinButton;
        [SerializeField] private Button gambleButton;
        [SerializeField] private Button collectButton;
        [SerializeField] private Button[] gambleColourButtons;
        [SerializeField] private Button[] bonusPickButtons;
        [SerializeField] private int lineNum = 20;
        [SerializeField] private int betValue = 1;
        [SerializeField] private int multiplier = 1;

        private SlotDataManager dataManager;
        private OneSDK.SlotGameBehaviour[] sessionViews;

        public string PlayerName { get; private set; }
        public double Credit { get; private set; }
        public double Win { get; private set; }
        public SlotSpinStartData StartData { get; private set; }
        public SlotSpinData LastSpin { get; private set; }
        public bool IsSpinning { get; private set; }
        public int Mode { get; private set; }
        /// <summary>Free spins or bonus picks left.</summary>
        public int Left { get; private set; }
        /// <summary>The free spins' or the bonus' win so far, or the gamble's stake.</summary>
        public double ModeTotal { get; private set; }
        public int LastColour { get; private set; }

        private void Awake()
        {
            spinButton.onClick.AddListener(Spin);
            gambleButton.onClick.AddListener(() => dataManager.RequestForGamble());
            collectButton.onClick.AddListener(() => dataManager.RequestCollectGambleReward());
            for (int i = 0; i < gambleColourButtons.Length; i++)
            {
                int colour = i;
                gambleColourButtons[i].onClick.AddListener(() => dataManager.RequestGambleResult(colour));
            }
            for (int i = 0; i < bonusPickButtons.Length; i++)
            {
                int pick = i;
                bonusPickButtons[i].onClick.AddListener(() => dataManager.OnRequestBonusInfo(pick));
            }
            LastColour = -1;
            ShowMode(ModeNormal, false);
            spinButton.interactable = false;
        }

        private void Start()
        {
            sessionViews = FindObjectsOfType<OneSDK.SlotGameBehaviour>();
            dataManager = FindObjectOfType<SlotDataManager>();
            dataManager.Register(this);
            GameImpl gameImpl = FindObjectOfType<GameImpl>();
            gameImpl.InitGame(dataManager);
        }

        private void OnDestroy()
        {
            if (dataManager != null)
            {
                dataManager.Unregister(this);
            }
        }

        public void Spin()
        {
            if (IsSpinning || StartData == null || (Mode != ModeNormal && Mode != ModeFreeSpin))
            {
                return;
            }
            IsSpinning = true;
            spinButton.interactable = false;
            gambleButton.interactable = false;
            Win = 0;
            winText.text = Win.ToString("#,##0.00");
            if (Mode == ModeNormal)
            {
                ModeTotal = 0;
                modeText.text = string.Empty;
            }
            if (Mode == ModeFreeSpin)
            {
                dataManager.OnRequestFreeSpinResult(lineNum, betValue, multiplier);
            }
            else
            {
                dataManager.OnRequestSpinResult(lineNum, betValue, multiplier);
            }
        }

        public void OnReceiveSystemConnected(string username, double credit)
        {
            PlayerName = username;
            ShowCredit(credit);
        }

        /// <summary>
        /// type -1 answers a spin the server refused (the credit does not cover it).
        /// </summary>
        public void OnReceivePlayerUpdate(double credit, int type)
        {
            ShowCredit(credit);
            if (type == -1 && IsSpinning)
            {
                IsSpinning = false;
                spinButton.interactable = true;
            }
        }

        public void OnReceiveStartGameData(SlotSpinStartData data)
        {
            StartData = data;
            if (!string.IsNullOrEmpty(data.playerData.playerName))
            {
                PlayerName = data.playerData.playerName;
            }
            ShowCredit(data.playerData.playerCredit);
            if (data.roundId != -1)
            {
                ShowReels(data.symbolsList);
            }
            spinButton.interactable = Mode == ModeNormal || Mode == ModeFreeSpin;
        }

        public void OnReceiveResponse(SlotSpinData data)
        {
            LastSpin = data;
            ShowReels(data.symbolsList);
            Win = data.totalWin;
            winText.text = Win.ToString("#,##0.00");
            IsSpinning = false;
            spinButton.interactable = Mode == ModeNormal;
            // A won spin that starts nothing else may be gambled.
            gambleButton.interactable = Mode == ModeNormal && Win > 0 && data.gameAction == -1;
        }

        public void OnReceiveChangeMode(JSONNode data)
        {
            JSONNode mode = data[0];
            if (mode.Count > 2)
            {
                LastColour = mode[2].AsInt;
            }
            int next = mode[0].AsInt;
            if (next == ModeGamble)
            {
                ModeTotal = mode[1].AsDouble;
            }
            else if (next == ModeNormal)
            {
                ModeTotal = mode.Count > 1 ? mode[1].AsDouble : 0;
            }
            else
            {
                Left = mode[1].AsInt;
                ModeTotal = 0;
            }
            ShowMode(next, next == ModeNormal || next == ModeFreeSpin);
        }

        /// <summary>
        /// A free spin's result: the spin result's layout, whose first field 2 marks the free-spin
        /// event.
        /// </summary>
        public void OnReceiveFreeSpinInfo(JSONNode data)
        {
            SlotSpinData spin = new SlotSpinData();
            spin.Init(data);
            LastSpin = spin;
            ShowReels(spin.symbolsList);
            Win = spin.totalWin;
            winText.text = Win.ToString("#,##0.00");
            Left = spin.freeSpinNum;
            ModeTotal = spin.curTotalWin;
            IsSpinning = false;
            ShowMode(ModeFreeSpin, Left > 0);
        }

        /// <summary>
        /// A bonus pick's result: [[4, picksLeft, pick, prize, bonusTotal]].
        /// </summary>
        public void OnReceiveBonusInfo(JSONNode data)
        {
            JSONNode info = data[0];
            Left = info[1].AsInt;
            Win = info[3].AsDouble;
            ModeTotal = info[4].AsDouble;
            winText.text = Win.ToString("#,##0.00");
            ShowMode(ModeBonus, false);
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            IsSpinning = false;
            spinButton.interactable = false;
        }

        private void ShowMode(int mode, bool canSpin)
        {
            Mode = mode;
            spinButton.interactable = canSpin && !IsSpinning && StartData != null;
            if (mode != ModeNormal)
            {
                gambleButton.interactable = false;
            }
            collectButton.interactable = mode == ModeGamble;
            foreach (Button button in gambleColourButtons)
            {
                button.interactable = mode == ModeGamble;
            }
            foreach (Button button in bonusPickButtons)
            {
                button.interactable = mode == ModeBonus && Left > 0;
            }
            if (mode == ModeFreeSpin)
            {
                modeText.text = "Free spins " + Left + " x" + (LastSpin != null && LastSpin.freeSpinMultiplier > 0 ? LastSpin.freeSpinMultiplier : 1) + " won " + ModeTotal.ToString("#,##0.00");
            }
            else if (mode == ModeBonus)
            {
                modeText.text = "Bonus picks " + Left + " won " + ModeTotal.ToString("#,##0.00");
            }
            else if (mode == ModeGamble)
            {
                modeText.text = "Gamble " + ModeTotal.ToString("#,##0.00") + (LastColour >= 0 ? " drawn " + Colour(LastColour) : string.Empty);
            }
            else
            {
                modeText.text = LastColour >= 0 ? "Drawn " + Colour(LastColour) + ", won " + ModeTotal.ToString("#,##0.00")
                    : ModeTotal > 0 ? "Won " + ModeTotal.ToString("#,##0.00") : string.Empty;
                LastColour = -1;
            }
        }

        private static string Colour(int colour)
        {
            return colour == 0 ? "red" : "black";
        }

        private void ShowCredit(double credit)
        {
            Credit = credit;
            foreach (OneSDK.SlotGameBehaviour view in sessionViews)
            {
                view.OnLoginInfoReady(PlayerName, credit);
            }
        }

        private void ShowReels(Dictionary<int, List<string>> symbols)
        {
            for (int i = 0; i < reelTexts.Length; i++)
            {
                List<string> reel;
                reelTexts[i].text = symbols.TryGetValue(i, out reel) ? string.Join(" ", reel) : string.Empty;
            }
        }
    }
}
