// Project class (was missing): the baccarat lobby screen: the player's name and credit and the list of tables to join.
using System.Collections.Generic;
using System.Linq;
using CybeTra.Game;
using RalmeNo.Common.Connection;
using UnityEngine;
using UnityEngine.UI;

namespace CybeTra.Lobby
{
    /// <summary>
    /// Root view of "SM_TB_Baccarat_Lobby". It registers with Baccarat_DataManager, which sends
    /// it the connection, the credit and the table list; each table is a row (a copy of
    /// tableTemplate, a Baccarat_GameLobbyTabView) whose button joins it.
    /// </summary>
    public class Baccarat_LobbyMainView : MonoBehaviour, IConnector
    {
        [SerializeField] private Text playerNameText;
        [SerializeField] private Text creditText;
        [SerializeField] private GameObject tableListParent;
        [SerializeField] private GameObject tableTemplate;
        [SerializeField] private LoadingView loadingView;
        [SerializeField] private Baccarat_LobbyErrorView errorView;

        /// <summary>
        /// Filled by OnReceiveTableList in ascending table number. OnReceiveTableUpdate finds rows
        /// here by their table id.
        /// </summary>
        private readonly List<Baccarat_GameLobbyTabView> tableList = new List<Baccarat_GameLobbyTabView>();
        /// <summary>
        /// Looked up once in Start. OnDestroy unregisters only when the lookup found one.
        /// </summary>
        private Baccarat_DataManager dataManager;

        public double Credit { get; private set; }
        public int TableCount { get { return tableList.Count; } }

        /// <summary>
        /// The loading view is shown before Register, so a connection callback that arrives
        /// afterwards hides it through OnReceiveSystemConnected. When the manager is already
        /// connected, no loading view is shown.
        /// </summary>
        private void Start()
        {
            dataManager = FindObjectOfType<Baccarat_DataManager>();
            if (dataManager == null)
            {
                Debug.LogError("Baccarat lobby: no Baccarat_DataManager in the scene");
                // Without a manager the view never registers, so no connection, credit or table
                // callbacks reach it.
                return;
            }
            if (!dataManager.IsConnected)
            {
                loadingView.Show();
            }
            dataManager.Register(this);
        }

        /// <summary>
        /// Unregisters so the manager stops calling into this view after it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (dataManager != null)
            {
                dataManager.Unregister(this);
            }
        }

        /// <summary>
        /// Hides the loading view and shows the username and credit; id is not displayed.
        /// </summary>
        public void OnReceiveSystemConnected(long id, string username, double credit)
        {
            loadingView.Hide();
            playerNameText.text = username;
            UpdateCredit(credit);
        }

        public void UpdateCredit(double credit)
        {
            Credit = credit;
            creditText.text = AmtDisplayCalculation.SplitAmount(credit);
        }

        /// <summary>
        /// Rebuilds the whole list on every call: old rows are destroyed and the row list is
        /// cleared before one row is built per received table.
        /// </summary>
        public void OnReceiveTableList(List<Baccarat_LobbyTableData> tables)
        {
            foreach (Transform row in tableListParent.transform)
            {
                Destroy(row.gameObject);
            }
            tableList.Clear();
            // The busiest table (10 players or more) is marked.
            int maxTableId = 0;
            // OrderByDescending is stable, so among tables tied for the most players the first one
            // in the received order is picked. Example: sizes 4, 12, 12 pick the first 12. If the
            // largest size is 9, or the list is empty, maxTableId stays 0.
            Baccarat_LobbyTableData busiest = tables.OrderByDescending(x => x._playerSize).FirstOrDefault();
            if (busiest != null && busiest._playerSize >= 10)
            {
                maxTableId = busiest._tableNumber;
            }
            foreach (Baccarat_LobbyTableData table in tables.OrderBy(x => x._tableNumber))
            {
                GameObject row = Instantiate(tableTemplate, tableListParent.transform);
                // Rows are named by table number, so the hierarchy reads Table1, Table2 and so on.
                row.name = "Table" + table._tableNumber;
                row.SetActive(true);
                Baccarat_GameLobbyTabView tab = row.GetComponent<Baccarat_GameLobbyTabView>();
                // Every row gets the same maxTableId, which stays 0 when no table reached 10
                // players.
                tab.InitTable(table, maxTableId);
                tableList.Add(tab);
            }
        }

        public void OnReceiveTableUpdate(Baccarat_LobbyTableData table)
        {
            // Every row whose id matches is updated. An update for a table not in the list changes
            // nothing until the next full list arrives.
            foreach (Baccarat_GameLobbyTabView tab in tableList)
            {
                if (tab.GetTableId() == table._tableNumber)
                {
                    tab.UpdateTable(table);
                }
            }
        }

        public void JoinTable(int tableId)
        {
            // The scene-change loading view goes up before the join request is sent to the
            // manager.
            loadingView.ShowChangeScene();
            dataManager.OnRequestJoinTable(tableId);
        }

        public void OnConnectionClosed(GSConnectionErrorType type, GSGameState gameState)
        {
            loadingView.Hide();
            // NONE shows an empty message; any other error type shows its enum name.
            errorView.Show(type == GSConnectionErrorType.NONE ? string.Empty : type.ToString());
        }
    }
}
