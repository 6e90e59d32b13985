// Project class (was missing): the Fenrivia slot screen: starts the session through GameImpl, spins, and shows the player, the reels and the win from the data manager's messages.
using System.Collections.Generic;
using RalmeNo.Common.Connection;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

namespace Fenrivia.Slot
{
    /// <summary>
    /// Registers with the scene's SlotDataManager, which calls the OnReceive methods for the
    /// server's messages, and asks GameImpl (the host's ticket) to start the session. A spin
    /// sends lines, bet and multiplier; the result's reels are shown one text per reel (the
    /// symbols top to bottom), its win lines summed into the win.
    /// </summary>
    public class BaseController : MonoBehaviour, IConnector
    {
        [SerializeField] private Text playerNameText;
        [SerializeField] private Text creditText;
        [SerializeField] private Text winText;
        [SerializeField] private Text[] reelTexts;
        [SerializeField] private Button spinButton;
        [SerializeField] private int lineNum = 20;
        [SerializeField] private int betValue = 1;
        [SerializeField] private int multiplier = 1;

        private SlotDataManager dataManager;

        public string PlayerName { get; private set; }
        public double Credit { get; private set; }
        public double Win { get; private set; }
        public SlotSpinStartData StartData { get; private set; }
        public SlotSpinData LastSpin { get; private set; }
        public bool IsSpinning { get; private set; }

        private void Awake()
        {
            spinButton.onClick.AddListener(Spin);
            spinButton.interactable = false;
        }

        private void Start()
        {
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
            if (IsSpinning || StartData == null)
            {
                return;
            }
            IsSpinning = true;
            spinButton.interactable = false;
            Win = 0;
            winText.text = Win.ToString("#,##0.00");
            dataManager.OnRequestSpinResult(lineNum, betValue, multiplier);
        }

        public void OnReceiveSystemConnected(string username, double credit)
        {
            PlayerName = username;
            playerNameText.text = username;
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
                playerNameText.text = PlayerName;
            }
            ShowCredit(data.playerData.playerCredit);
            if (data.roundId != -1)
            {
                ShowReels(data.symbolsList);
            }
            spinButton.interactable = true;
        }

        public void OnReceiveResponse(SlotSpinData data)
        {
            LastSpin = data;
            ShowReels(data.symbolsList);
            Win = data.totalWin;
            winText.text = Win.ToString("#,##0.00");
            IsSpinning = false;
            spinButton.interactable = true;
        }

        public void OnReceiveChangeMode(JSONNode data)
        {
            Debug.Log("Fenrivia slot: change mode " + data);
        }

        public void OnReceiveFreeSpinInfo(JSONNode data)
        {
            Debug.Log("Fenrivia slot: free spin info " + data);
        }

        public void OnReceiveBonusInfo(JSONNode data)
        {
            Debug.Log("Fenrivia slot: bonus info " + data);
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            IsSpinning = false;
            spinButton.interactable = false;
        }

        private void ShowCredit(double credit)
        {
            Credit = credit;
            creditText.text = credit.ToString("#,##0.00");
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
