/*
 * Turns a server history response into rows of a scrolling list. When the tournament event
 * dispatcher raises the history-result event, OnReceiveHistoryResult reads the game manager's
 * current history string. ResolveTournamentHistoryData parses that string into
 * TournamentHistoryData records, newest first, and PopulateData shows them. InitGrand adds the
 * listener and Cleanup removes it. Row objects are pooled across refreshes: existing rows are
 * reused and refilled, new ones are instantiated only when the data outgrows the pool, and extra
 * rows are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.GrandTournament;
using BriveMex.Tournament.Utils;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine.Events;
using SimpleJSON;

namespace BriveMex.GrandTournament
{
    /// <summary>
    /// One past tournament entry; it keeps the raw parsed values and builds every display string on
    /// demand in its getters.
    /// </summary>
    public class TournamentHistoryData
    {
        private long tournamentStratingTs;
        private TournamentType tournamentType;
        private double playerScore;
        private int participants;
        private int maxParticipants;
        private int playerRank;

        /// <summary>
        /// The type arrives as an int and is cast to TournamentType without a range check, so an
        /// unknown value reaches the default branch of RoomStr and shows the ordinary-room label.
        /// </summary>
        public TournamentHistoryData(long _startTs, int _tournamentType, double _playerScore, int _participants, int _maxParticipants, int _rank)
        {
            tournamentStratingTs = _startTs;
            tournamentType = ((TournamentType)_tournamentType);
            playerScore = _playerScore;
            participants = _participants;
            maxParticipants = _maxParticipants;
            playerRank = _rank;
        }

        /// <summary>
        /// Expects a "Statements" array of pipe-separated strings whose fields are start timestamp,
        /// type, score, participants, max participants and rank; "100|1|12345.5|40|50|3" becomes
        /// start 100, type 1, score 12345.5, 40 of 50 players, rank 3. A statement with fewer than
        /// six fields, or a field that doesn't parse, throws, and this ends the whole parse.
        /// </summary>
        public static List<TournamentHistoryData> ResolveTournamentHistoryData(string _response)
        {

            List<TournamentHistoryData> parsedDataList = new List<TournamentHistoryData>();

            JSONNode decodedData = JSON.Parse(_response);


            JSONNode statementsData = decodedData["Statements"];

            for (int i = 0, c = statementsData.Count; i < c; i++)
            {

                string resultStatement = statementsData[i];
                string[] splitedData = resultStatement.Split('|');

                // Only the score is parsed with InvariantCulture, so its decimal point is always
                // '.' whatever the device locale; the integer fields use the current culture.
                TournamentHistoryData statelmentData = new TournamentHistoryData(long.Parse(splitedData[0]), int.Parse(splitedData[1]), double.Parse(splitedData[2], CultureInfo.InvariantCulture), int.Parse(splitedData[3]), int.Parse(splitedData[4]), int.Parse(splitedData[5]));

                parsedDataList.Add(statelmentData);
            }

            // Newest first by start timestamp; OrderByDescending is a stable sort, so entries with
            // equal timestamps keep the server's order.
            parsedDataList = parsedDataList.OrderByDescending(x => x.StartTs).ToList();


            return parsedDataList;
        }

        public long StartTs { get { return tournamentStratingTs; } }

        /// <summary>
        /// The epoch value is shifted to device local time before being shown as day/month/year.
        /// </summary>
        public string StartDate
        {
            get
            {

                return TournamentStaticUtilities.ConvertEpoch(tournamentStratingTs).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }

        public string StartTime
        {
            get
            {
                return TournamentStaticUtilities.ConvertEpoch(tournamentStratingTs).ToLocalTime().ToShortTimeString();
            }
        }

        public string RoomStr
        {
            get
            {
                switch (tournamentType)
                {
                    default:
                    case TournamentType.Classic:
                        return GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_ordinary");
                    case TournamentType.Heroic:
                        return GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_premier");
                    case TournamentType.Mytical:
                        return GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_mythical");
                    case TournamentType.Vip:
                        return GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_vip");
                    case TournamentType.Pro:
                        return GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_pro");
                }
            }
        }

        /// <summary>
        /// The score is cast to ulong before formatting, which drops the fraction, so 12345.7 is
        /// formatted as 12345.
        /// </summary>
        public string PlayerScoreStr
        {
            get
            {
                return TournamentStaticUtilities.ConvertToFormat((ulong)playerScore, "###,###,###,##0");
            }
        }

        /// <summary>
        /// Shows the participant count over the maximum, for example 40 and 50 give "40/50".
        /// </summary>
        public string ParticipantStr
        {
            get
            {
                string currentPar = participants.ToString();
                string maxPar = maxParticipants.ToString();

                return currentPar + "/" + maxPar;
            }
        }

        public string PlayerRankStr
        {
            get
            {
                string returnString = TournamentStaticUtilities.GetRankString(playerRank);

                return returnString;

            }
        }

    }

    public class GrandTournamentHistoryController : PopupPanelBehaviour
    {

        [Space(5)]
        [Header("UI info references")]
        [SerializeField]
        private CanvasGroup cgEmpty;
        [SerializeField]
        private CanvasGroup cgContentParent;
        [SerializeField]
        private ScrollRect parentScrollRect;

        [Space(5)]
        [Header("Prefab references")]
        [SerializeField]
        private GameObject historyDataPrefabObject;

        private GrandTournamentController mTournamentController;
        /// <summary>
        /// Set by InitGrand; Close uses it to return to the previous popup.
        /// </summary>
        private GrandTournamentController mGrandTournamentController;
        private RectTransform rtContentParent;

        private List<TournamentHistoryData> tournamentHistoryDataList = new List<TournamentHistoryData>();
        /// <summary>
        /// Pooled row objects, matched to the data list by index; the pool only grows, and rows
        /// past the current data count are hidden, not destroyed.
        /// </summary>
        private List<GameObject> tournamentHistoryPrefabObjectList = new List<GameObject>();

        /// <summary>
        /// Shows the empty-state group until the first history result arrives.
        /// </summary>
        protected override void Start()
        {
            base.Start();

            cgEmpty.EnableCanvasGroup(true, false);
            cgContentParent.EnableCanvasGroup(false, false);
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

            // Resets the scroll so the next opening starts at the newest entry.
            parentScrollRect.ScrollToTop();
        }

        /// <summary>
        /// Must run before any history result arrives, because it caches the content transform that
        /// PopulateData parents new rows under; call Cleanup to drop the listener.
        /// </summary>
        public void InitGrand(GrandTournamentController _sceneController)
        {
            mGrandTournamentController = _sceneController;

            rtContentParent = parentScrollRect.content;

            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.tournamentHistoryResult, OnReceiveHistoryResult);
        }

        public void Cleanup()
        {

            GrandTournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.tournamentHistoryResult, OnReceiveHistoryResult);
        }


        void Close()
        {
            if (mTournamentController != null)
            {
                mTournamentController.ShowPreviousPopup();
            }

            if (mGrandTournamentController != null)
            {
                mGrandTournamentController.ShowPreviousPopup();
            }
        }


        void OnReceiveHistoryResult()
        {
            // Replaces the list as a whole with the newly parsed response, so earlier results are
            // not merged in.
            tournamentHistoryDataList = TournamentHistoryData.ResolveTournamentHistoryData(Singleton<GrandTournamentGameManager>.Instance.currentHistoryString);

            PopulateData();
        }

        void PopulateData()
        {

            // Exactly one of the empty group and the list group is visible, depending on whether
            // any entries were parsed.
            cgEmpty.EnableCanvasGroup(tournamentHistoryDataList.Count <= 0, false);
            cgContentParent.EnableCanvasGroup(tournamentHistoryDataList.Count > 0, false);

            for (int i = 0; i < tournamentHistoryDataList.Count; i++)
            {
                if (i >= tournamentHistoryPrefabObjectList.Count)
                {
                    GameObject instanceObject = Instantiate(historyDataPrefabObject);
                    // SetParent keeps world position by default, so local position and scale are
                    // reset afterwards to place the row in the content's own space.
                    instanceObject.transform.SetParent(rtContentParent.transform);
                    instanceObject.transform.localPosition = Vector3.zero;
                    instanceObject.transform.localScale = Vector3.one;

                    InsertData(instanceObject, tournamentHistoryDataList[i]);
                    // The stripe is set only when a row is created; a pooled row always serves the
                    // same index, so its stripe stays correct on reuse.
                    SetBg(instanceObject, i);

                    tournamentHistoryPrefabObjectList.Add(instanceObject);
                }
                else
                {
                    tournamentHistoryPrefabObjectList[i].SetActive(true);
                    InsertData(tournamentHistoryPrefabObjectList[i], tournamentHistoryDataList[i]);
                }
            }

            // With 10 pooled rows and 6 entries, rows 6 to 9 are hidden and kept for a later,
            // longer result.
            for (int i = tournamentHistoryDataList.Count; i < tournamentHistoryPrefabObjectList.Count; i++)
            {
                tournamentHistoryPrefabObjectList[i].SetActive(false);
            }

        }

        /// <summary>
        /// Alternating stripes: an even index shows the dark background and an odd one the light;
        /// index 3 gives 3 % 2 = 1, so light alpha 1 and dark alpha 0.
        /// </summary>
        void SetBg(GameObject _dataObject, int _index)
        {
            int index = _index % 2;
            _dataObject.transform.Find("bgLight").GetComponent<CanvasRenderer>().SetAlpha(index == 0 ? 0f : 1f);
            _dataObject.transform.Find("bgDark").GetComponent<CanvasRenderer>().SetAlpha(index == 0 ? 1f : 0f);
        }

        /// <summary>
        /// Every child path must exist in the row prefab; Find returns null for a missing one and
        /// the GetComponent call then throws.
        /// </summary>
        void InsertData(GameObject _dataObject, TournamentHistoryData _data)
        {
            _dataObject.transform.Find("Data/Date").GetComponent<Text>().text = _data.StartDate;
            _dataObject.transform.Find("Data/Time").GetComponent<Text>().text = _data.StartTime;
            _dataObject.transform.Find("Data/Room").GetComponent<Text>().text = _data.RoomStr;
            _dataObject.transform.Find("Data/Score").GetComponent<Text>().text = _data.PlayerScoreStr;
            _dataObject.transform.Find("Data/Participant").GetComponent<Text>().text = _data.ParticipantStr;
            _dataObject.transform.Find("Data/Rank").GetComponent<Text>().text = _data.PlayerRankStr;
        }
    }
}
