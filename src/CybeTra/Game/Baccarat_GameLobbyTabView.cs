// Project class (was missing): one table row of the baccarat table lists (lobby and in-game "more tables").
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Game
{
    /// <summary>
    /// Shows the table's number, limits, players and road counts; its button joins the table.
    /// The busiest table (maxTableId) gets the hot mark.
    /// </summary>
    public class Baccarat_GameLobbyTabView : MonoBehaviour
    {
        [SerializeField] private Text tableNameText;
        [SerializeField] private Text limitText;
        [SerializeField] private Text playerSizeText;
        [SerializeField] private Text roadText;
        [SerializeField] private GameObject hotMark;
        [SerializeField] private Button joinButton;

        private int tableId;

        public Baccarat_LobbyTableData Data { get; private set; }

        private void Awake()
        {
            joinButton.onClick.AddListener(JoinSelected);
        }

        public void InitTable(Baccarat_LobbyTableData data, int maxTableId)
        {
            tableId = data._tableNumber;
            hotMark.SetActive(maxTableId != 0 && maxTableId == tableId);
            UpdateTable(data);
        }

        public int GetTableId()
        {
            return tableId;
        }

        public void UpdateTable(Baccarat_LobbyTableData data)
        {
            Data = data;
            tableNameText.text = "TB" + data._tableNumber.ToString("00");
            limitText.text = AmtDisplayCalculation.CheckAmount(data._minBet) + " - " + AmtDisplayCalculation.CheckAmount(data._maxBet);
            playerSizeText.text = data._playerSize.ToString();
            Baccarat_CardHistoryData road = data._historyData;
            roadText.text = road == null ? string.Empty : "B " + road.bankerCount + "  P " + road.playerCount + "  T " + road.tieCount;
        }

        public void JoinSelected()
        {
            Baccarat_DataManager dataManager = FindObjectOfType<Baccarat_DataManager>();
            if (dataManager != null && dataManager.CurrentTableId != tableId)
            {
                dataManager.OnRequestJoinTable(tableId);
            }
        }
    }
}
