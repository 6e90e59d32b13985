/*
 * Shows the player's tournament history as up to ten rows in a scroll view, or an empty notice
 * when there are none. Once Start has run, OnEnable subscribes to the dispatcher's
 * tournamentHistoryResult event and OnDisable unsubscribes. When the event fires, the handler
 * copies the history from the TournamentGameManager singleton, keeps the first ten entries and
 * fills the rows. Rows are reused from earlier results by index, new ones are created as needed,
 * and spare ones are hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    public class PopupPanelHistory : BasePopupPanelPrototype
    {
        [SerializeField] CanvasGroup cgEmpty = default(CanvasGroup);
        [SerializeField] CanvasGroup cgContentParent = default(CanvasGroup);
        [SerializeField] ScrollRect parentScrollRect = default(ScrollRect);

        /* Prefab references */
        [Space(5f), Header("Prefab references")]
        [SerializeField] GameObject historyDataPrefabObject = null;
        RectTransform rtContentParent;
        bool _hasStarted;

        List<HistoryData> historyDataList = new List<HistoryData>();
        List<HistoryData> visibleDataList = new List<HistoryData>();
        List<GameObject> tournamentHistoryPrefabObjectList = new List<GameObject>();

        protected override void Start()
        {
            base.Start();

            // Until the first result arrives, the empty notice is enabled and the row container is
            // disabled.
            cgEmpty.EnableCanvasGroup(true, false);
            cgContentParent.EnableCanvasGroup(false, false);

            rtContentParent = parentScrollRect.content;

            _hasStarted = true;
            // Calling OnEnable here also runs base.OnEnable a second time, after Unity's own call
            // before Start.
            OnEnable();
        }
        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_hasStarted) return;
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.tournamentHistoryResult, OnReceiveHistoryResult);
        }
        protected override void OnDisable()
        {
            base.OnDisable();
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.tournamentHistoryResult, OnReceiveHistoryResult);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
        }
        public override void ShowPopup()
        {
            base.ShowPopup();
        }
        public override void HidePopup()
        {
            base.HidePopup();
            // Resetting the scroll on hide means the next opening starts at the first row.
            parentScrollRect.ScrollToTop();
        }

        // Custom function
        void OnReceiveHistoryResult()
        {
            // The new List copies the manager's entries, so later additions or removals there do
            // not change historyDataList. Take(10) caps the rows: 25 entries give 10 rows, 4
            // entries give 4.
            historyDataList = new List<HistoryData>(BriveMex.Singleton<TournamentGameManager>.Instance.resolvedHistoryData.historyData);
            visibleDataList = historyDataList.Take(10).ToList();

            PopulateData();
        }
        void PopulateData()
        {
            // With an empty list the empty notice shows and the pooled rows are hidden.
            cgEmpty.EnableCanvasGroup(visibleDataList.Count <= 0, false);
            cgContentParent.EnableCanvasGroup(visibleDataList.Count > 0, false);

            // Row i reuses tournamentHistoryPrefabObjectList[i] when it exists; otherwise a new
            // row is instantiated and appended, so the pool only grows.
            for (int i = 0; i < visibleDataList.Count; i++)
            {
                if (i >= tournamentHistoryPrefabObjectList.Count)
                {
                    GameObject _prefabObject = Instantiate(historyDataPrefabObject);
                    _prefabObject.transform.SetParent(rtContentParent.transform);
                    // SetParent keeps the world transform by default, so local position and scale
                    // are reset after parenting.
                    _prefabObject.transform.localPosition = Vector3.zero;
                    _prefabObject.transform.localScale = Vector3.one;

                    InsertData(_prefabObject, visibleDataList[i]);
                    // Striping is set only when a row is created; a reused row keeps it, and this
                    // still matches because index i always maps to the same row.
                    SetBg(_prefabObject, i);

                    tournamentHistoryPrefabObjectList.Add(_prefabObject);
                }
                else
                {
                    InsertData(tournamentHistoryPrefabObjectList[i], visibleDataList[i]);
                    tournamentHistoryPrefabObjectList[i].SetActive(true);
                }
            }
            // Extra rows are deactivated, not destroyed: after 10 rows were shown, a result with 3
            // entries leaves rows 3 to 9 hidden.
            for (int i = visibleDataList.Count; i < tournamentHistoryPrefabObjectList.Count; i++)
                tournamentHistoryPrefabObjectList[i].SetActive(false);
        }
        /// <summary>
        /// Index 0 shows bgDark, index 1 shows bgLight and index 2 shows bgDark again, by setting
        /// each child's CanvasRenderer alpha to 1 or 0.
        /// </summary>
        void SetBg(GameObject _dataObject, int _index)
        {
            int i = _index % 2;

            _dataObject.transform.Find("bgLight").GetComponent<CanvasRenderer>().SetAlpha(i == 0 ? 0f : 1f);
            _dataObject.transform.Find("bgDark").GetComponent<CanvasRenderer>().SetAlpha(i == 0 ? 1f : 0f);
        }
        /// <summary>
        /// Each Text is found by child path under Data. A missing child makes Find return null, and
        /// calling GetComponent on it then throws.
        /// </summary>
        void InsertData(GameObject _dataObject, HistoryData _data)
        {
            _dataObject.transform.Find("Data/Date").GetComponent<Text>().text = _data.StartDate;
            _dataObject.transform.Find("Data/Time").GetComponent<Text>().text = _data.StartTime;
            _dataObject.transform.Find("Data/Room").GetComponent<Text>().text = TournamentUtils.GetRoomStrFromType(_data.roomType);
            _dataObject.transform.Find("Data/Score").GetComponent<Text>().text = _data.PlayerScoreStr;
            _dataObject.transform.Find("Data/Participant").GetComponent<Text>().text = _data.ParticipantStr;
            _dataObject.transform.Find("Data/Rank").GetComponent<Text>().text = _data.PlayerRankStr;
        }
    }
}
