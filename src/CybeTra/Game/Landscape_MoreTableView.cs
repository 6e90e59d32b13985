/*
 * Runs the slide-in "more tables" panel. Show slides it in from x = -430 and only then asks the
 * data manager for the table list. InitTableList rebuilds one tab per table, alternating between
 * two row prefabs, and updates the title count. OnReceiveTableUpdate then refreshes matching tabs
 * in place. Hide clears the tabs and slides the panel back out before deactivating it.
 */
using System.Collections.Generic;
using CybeTra.Sound;
using UnityEngine;
using WelleNia.Localization;
using UnityEngine.UI;
using System.Linq;

namespace CybeTra.Game
{
    public class Landscape_MoreTableView : MonoBehaviour
    {
        //**
        //* Internal
        // Serialize Field
        [SerializeField] private GameObject loadingObj;
        [SerializeField] private GameObject[] closeBtn;
        [SerializeField] private GameObject baseContent;
        [SerializeField] private GameObject moreTableText;
        [SerializeField] private GameObject tableListParent;
        [SerializeField] private GameObject[] tableListColumn;

        List<GameObject> tableList;
        /// <summary>
        /// Maps the column index 0 or 1 to the row prefab used from tableListColumn.
        /// </summary>
        int[] arr = { 0, 1 };
        bool count;
        /// <summary>
        /// While count is true, Update lowers countDown by Time.fixedDeltaTime each frame and sets
        /// it back to 5 once it reaches zero or below. It starts at 0, so the first counting frame
        /// sets it to 5.
        /// </summary>
        float countDown;
        // External
        private Baccarat_DataManager dataManager;
        private Baccarat_SfxController sfxController;
        // Member variable
        private int tweenId = 0;

        private void Awake()
        {
            sfxController = FindObjectOfType<Baccarat_SfxController>();
            closeBtn[0].GetComponent<Button>().onClick.AddListener(Hide);
            closeBtn[1].GetComponent<Button>().onClick.AddListener(Hide);
            dataManager = FindObjectOfType<Baccarat_DataManager>();
        }

        private void Update()
        {
            if (count)
            {
                countDown -= Time.fixedDeltaTime;
                if (countDown <= 0)
                {
                    countDown = 5f;
                }
            }
        }

        //**
        //* Public Friend Function
        // Show / Hide
        public void Show()
        {
            // Ignores repeat calls while the panel is already showing, so the slide and the table
            // request do not restart.
            if (!gameObject.activeInHierarchy)
            {
                LeanTween.cancel(tweenId);
                gameObject.SetActive(true);
                loadingObj.SetActive(true);
                // Places the panel 430 units to the left, which is also the x that Hide slides it
                // back to.
                baseContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-430, 0);
                // The table list is requested only after the slide-in completes, so the reply
                // arrives once the panel is in place.
                tweenId = LeanTween.moveX(baseContent.GetComponent<RectTransform>(), 0, 0.5f).setOnComplete(() => {
                    count = true;
                    dataManager.OnRequestTableList();
                }).id;
                sfxController.PlayOpenMoreTable();
            }

        }

        public void Hide()
        {
            sfxController.PlayCloseMoreTable();
            count = false;
            // Resets the list so OnReceiveTableUpdate finds no tabs while the panel is closing.
            tableList = new List<GameObject>();
            foreach (Transform tran in tableListParent.transform)
            {
                Destroy(tran.gameObject);
            }
            LeanTween.moveX(baseContent.GetComponent<RectTransform>(), -430, 0.5f).setOnComplete(() =>
            {
                gameObject.SetActive(false);
            });

        }
        public void InitTableList(List<Baccarat_LobbyTableData> lobbyTableDataList)
        {
            // Replies that arrive after the panel has been hidden are dropped.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            loadingObj.SetActive(false);
            int index = 0;
            tableList = new List<GameObject>();
            // Destroy takes effect at the end of the frame, and the new rows are added to the same
            // parent after this.
            foreach (Transform tran in tableListParent.transform)
            {
                Destroy(tran.gameObject);
            }


            List<Baccarat_LobbyTableData> tmpMinBetList = new List<Baccarat_LobbyTableData>(lobbyTableDataList);
            // Sorts a copy by player count, largest first, so the busiest table can be found
            // without changing the display order.
            tmpMinBetList = tmpMinBetList.OrderByDescending(x => x._playerSize).ToList();
            // Tables are shown ordered by _tableType, highest first.
            lobbyTableDataList = lobbyTableDataList.OrderByDescending(x => x._tableType).ToList();
            int maxTableId = 0;
            // The busiest table's number is passed to each tab only if it has 10 or more players.
            // For example, sizes 12 and 8 pass the number of the 12-player table, while sizes 9
            // and 4 pass 0.
            if (tmpMinBetList.Count > 0 && tmpMinBetList[0]._playerSize >= 10)
            {
                maxTableId = tmpMinBetList[0]._tableNumber;
            }

            for (int i = 0; i < lobbyTableDataList.Count; i++)
            {
                // Rows alternate prefabs: the first, third and so on use tableListColumn[0], and
                // the second, fourth and so on use tableListColumn[1].
                int column = index % 2;
                GameObject p = Instantiate(tableListColumn[arr[column]]);
                p.SetActive(true);
                p.transform.SetParent(tableListParent.transform);
                p.transform.localPosition = new Vector3(0f, 0f, 0f);
                p.transform.localScale = new Vector3(1f, 1f, 1f);
                p.GetComponent<Baccarat_GameLobbyTabView>().InitTable(lobbyTableDataList[i], maxTableId);
                tableList.Add(p);
                index++;
            }
            moreTableText.GetComponent<UILocalization>().englishText = "More Tables (" + lobbyTableDataList.Count + ")";
            moreTableText.GetComponent<UILocalization>().chineseText = "更多桌子 (" + lobbyTableDataList.Count + ")";
            moreTableText.GetComponent<UILocalization>().ReceiveLocalization();
        }

        public void OnReceiveTableUpdate(Baccarat_LobbyTableData lobbyTableData)
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }
            // tableList stays null until the first InitTableList or Hide runs.
            if (tableList == null)
            {
                return;
            }
            // Does not stop at the first match, so every tab with this table number is updated.
            for (int i = 0; i < tableList.Count; i++)
            {
                if (tableList[i].gameObject.GetComponent<Baccarat_GameLobbyTabView>().GetTableId() == lobbyTableData._tableNumber)
                {
                    tableList[i].gameObject.GetComponent<Baccarat_GameLobbyTabView>().UpdateTable(lobbyTableData);
                }
            }
        }
    }
}
