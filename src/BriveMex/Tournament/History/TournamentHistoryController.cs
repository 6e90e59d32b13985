using UnityEngine;
using UnityEngine.UI;
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using BriveMex.Tournament.Utils;
using BriveMex.GrandTournament;

namespace BriveMex.Tournament.History
{
    /// <summary>
    /// Tournament history data.
    /// each data display as a line
    /// </summary>
    public class TournamentHistoryData
    {
        // epoch seconds
        private long tournamentStratingTs;
        // tournament type
        private TournamentType tournamentType;
        // player already earned the score
        private double playerScore;
        // participants of the tournament
        private int participants;
        // maximum participants of the tournament
        private int maxParticipants;
        // player rank
        private int playerRank;


        /// <summary>
        /// Initializes a new instance of the <see cref="TournamentHistoryData"/> class.
        /// </summary>
        /// <param name="_startTs">Start ts.</param>
        /// <param name="_tournamentType">Tournament type.</param>
        /// <param name="_playerScore">Player score.</param>
        /// <param name="_participants">Participants.</param>
        /// <param name="_maxParticipants">Max participants.</param>
        /// <param name="_rank">Rank.</param>
        public TournamentHistoryData(long _startTs, int _tournamentType, double _playerScore, int _participants, int _maxParticipants, int _rank)
        {
            // create data
            tournamentStratingTs    = _startTs;
            // The raw type number is cast without a range check, so a value with no matching
            // TournamentType member is kept as is and later gets the default room label in
            // RoomStr.
            tournamentType          = (TournamentType)_tournamentType;
            playerScore             = _playerScore;
            participants            = _participants;
            maxParticipants         = _maxParticipants;
            playerRank              = _rank;
        }

        /// <summary>
        /// Resolves the tournament history data.
        /// received from the server
        /// </summary>
        /// <returns>The tournament history data.</returns>
        /// <param name="_response">Response.</param>
        public static List<TournamentHistoryData> ResolveTournamentHistoryData(string _response)
        {
            // Starts empty, so a reply whose "Statements" array holds no entries gives an empty
            // list and the popup shows its empty state.
            List<TournamentHistoryData> histories = new List<TournamentHistoryData>();

            // The reply must be a JSON object with a "Statements" array of strings.
            SimpleJSON.JSONNode jsobj  =   SimpleJSON.JSON.Parse(_response);
            SimpleJSON.JSONNode jArray =   jsobj["Statements"];

            // Each entry is one finished tournament, encoded as a single string.
            for (int _i = 0; _i < jArray.Count; _i++)
            {
                var _data = (string)jArray[_i];

                // Field order is start epoch seconds | tournament type | score | participants |
                // max participants | rank. Any entry with fewer than six fields, or a field that
                // does not parse, throws and aborts the whole list.
                string[] splits = _data.Split('|');

                // The score field is parsed with the invariant culture, so its decimal separator
                // does not depend on the device's locale rules.
                var data = new TournamentHistoryData(
                                                        long.Parse(splits[0]),
                                                        int.Parse(splits[1]),
                                                        double.Parse(splits[2], CultureInfo.InvariantCulture),
                                                        int.Parse(splits[3]),
                                                        int.Parse(splits[4]),
                                                        int.Parse(splits[5])
                                                    );
                histories.Add(data);
            }


            // sort the list by recent to past
            histories = histories.OrderByDescending( x=> x.StartTs ).ToList();

            // The list is ordered newest first by start time. Rows are filled in this order, so
            // the first row is always the most recent tournament.
            return histories;
        }

        // public properties
        // -----------------------------------------

        /// <summary>
        /// Gets the start ts.
        /// </summary>
        /// <value>The start ts.</value>
        public long StartTs
        {
            get {
                // The raw epoch value is exposed so the list can be sorted numerically rather than
                // by the formatted date text.
                return tournamentStratingTs;
            }
        }

        /// <summary>
        /// Gets the start date.
        /// </summary>
        /// <value>The start date.</value>
        public string StartDate
        {
            get {
                // The epoch is converted and then shifted to device local time before formatting.
                // The date can therefore differ from the server's day near midnight.
                return TournamentStaticUtilities.ConvertEpoch(tournamentStratingTs).ToLocalTime().ToString("dd/MM/yyyy");
            }
        }

        /// <summary>
        /// Gets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public string StartTime
        {
            get {
                // The short time pattern comes from the current culture, so the result may be
                // 12-hour or 24-hour.
                return TournamentStaticUtilities.ConvertEpoch(tournamentStratingTs).ToLocalTime().ToShortTimeString();
            }
        }

        /// <summary>
        /// Gets the room string.
        /// </summary>
        /// <value>The room string.</value>
        public string RoomStr
        {
            get {

                // Each room label is a localization key lookup, so the text follows the lobby's
                // current locale.
                switch (tournamentType)
                {
                    case TournamentType.Classic :
                    // Classic shares its branch with default, so any unrecognised type number also
                    // shows the ordinary room label.
                    default :
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_ordinary");

                    case TournamentType.Heroic :
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_premier");

                    case TournamentType.Mytical :
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_mythical");

                    case TournamentType.Vip :
                        return TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_vip");
                }
            }
        }

        /// <summary>
        /// Gets the player score string.
        /// </summary>
        /// <value>The player score string.</value>
        public string PlayerScoreStr
        {
            get {
                
                // The cast to ulong drops the fractional part. The trailing 0 in the pattern keeps
                // a zero score visible as "0". Example: 1234567.8 shows as "1,234,567", with the
                // group separator set by the culture.
                return TournamentStaticUtilities.ConvertToFormat((ulong)playerScore, "###,###,###,##0");
            }
        }

        /// <summary>
        /// Gets the participant string.
        /// </summary>
        /// <value>The participant string.</value>
        public string ParticipantStr
        {
            get {

                string strParticipants      = participants.ToString();
                string strMaxparticipants   = maxParticipants.ToString();

                // Example: 12 joined out of a cap of 50 gives "12/50".
                return strParticipants + "/" + strMaxparticipants;
            }
        }

        /// <summary>
        /// Gets the player rank string.
        /// </summary>
        /// <value>The player rank string.</value>
        public string PlayerRankStr
        {
            get {

                // Rank text formatting is delegated to the shared utility, so it matches rank
                // display elsewhere.
                string rankStr = TournamentStaticUtilities.GetRankString(playerRank);

                return rankStr;
            }
        }
    }

    /// <summary>
    /// Tournament history controller.
    /// </summary>
    public class TournamentHistoryController : PopupPanelBehaviour
    {
        [Space(5)]
        [Header("UI info references")]

        /// <summary>
        /// The cg empty.
        /// </summary>
        [SerializeField]
        CanvasGroup cgEmpty;

        /// <summary>
        /// The cg content parent.
        /// </summary>
        [SerializeField]
        CanvasGroup cgContentParent;

        /// <summary>
        /// The parent scroll rect.
        /// </summary>
        [SerializeField]
        ScrollRect parentScrollRect;

        [Space(5)]
        [Header("Prefab references")]

        /// <summary>
        /// The history data prefab object.
        /// </summary>
        [SerializeField]
        GameObject  historyDataPrefabObject;


        // normal private variables
        // -----------------------------------------

        /// <summary>
        /// reference to tournament controller
        /// </summary>
        TournamentController mTournamentController;


        /// <summary>
        /// reference to grand tournament controller
        /// </summary>
        GrandTournamentController mGrandTournamentController;



        /// <summary>
        /// list of tournament history data
        /// </summary>
        List<TournamentHistoryData> tournamentHistoryDataList   = new List<TournamentHistoryData>();
        // content parent rect transform
        RectTransform rtContentParent;
        /// <summary>
        /// list of tournament history data prefab object
        /// </summary>
        List<GameObject> tournamentHistoryPrefabObjectList      = new List<GameObject>();

        /// <summary>
        /// Start this instance.
        /// </summary>
        protected override void Start()
        {
            // call base start
            base.Start();

            // The empty panel shows first, so the popup looks empty until a history result
            // arrives.
            cgEmpty.EnableCanvasGroup(true);
            cgContentParent.EnableCanvasGroup(false);
        }

        /// <summary>
        /// Raises the destroy event.
        /// </summary>
        protected override void OnDestroy()
        {
            // call base destroy
            base.OnDestroy();
        }

        // PopupPanelBehaviour implementation
        // -----------------------------------------

        /// <summary>
        /// Shows the popup.
        /// </summary>
        public override void ShowPopup()
        {
            base.ShowPopup();
        }

        /// <summary>
        /// Hides the popup.
        /// </summary>
        public override void HidePopup()
        {
            // The scroll is reset on hide so the next opening starts at the newest entry.
            base.HidePopup();

            // scroll to the top
            parentScrollRect.ScrollToTop();
        }

        /// <summary>
        /// Init the specified _sceneController.
        /// </summary>
        /// <param name="_sceneController">Scene controller.</param>
        public void Init(TournamentController _sceneController)
        {
            // set instance
            mTournamentController = _sceneController;

            // content transform
            rtContentParent = parentScrollRect.content;

            // subscribe event
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.tournamentHistoryResult, OnReceiveHistoryResult);
        }

        /// <summary>
        /// Inits the grand.
        /// </summary>
        /// <param name="_sceneController">Scene controller.</param>
        public void InitGrand(GrandTournamentController _sceneController)
        {
            // set instance
            mGrandTournamentController = _sceneController;

            // content transform
            rtContentParent = parentScrollRect.content;
        }

        /// <summary>
        /// Removes the event listener.
        /// </summary>
        public void Cleanup()
        {
            // unsubscribe event
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.tournamentHistoryResult, OnReceiveHistoryResult);
        }

        /// <summary>
        /// Close button event listener
        /// </summary>
        void Close()
        {
            // Both controllers are checked because either Init or InitGrand may have set one. The
            // popup returns to whichever previous popup those controllers hold.
            if (mTournamentController != null)
            {
                mTournamentController.ShowPreviousPopup();
            }

            if (mGrandTournamentController != null)
            {
                mGrandTournamentController.ShowPreviousPopup();
            }
        }

        /// <summary>
        /// Raises the receive history result event.
        /// when server returns tournament history data
        /// prepare the data for display
        /// </summary>
        void OnReceiveHistoryResult()
        {
            // convert received string to list of  tournament history data
            tournamentHistoryDataList           = TournamentHistoryData.ResolveTournamentHistoryData(Singleton<TournamentGameManager>.Instance.currentHistoryString);

            // populate the data
            PopulateData();
        }

        /// <summary>
        /// Populates the data.
        /// </summary>
        void PopulateData()
        {
            // The empty panel and the list are shown mutually exclusively, based on whether any
            // entries were resolved.
            cgEmpty.EnableCanvasGroup(tournamentHistoryDataList.Count <= 0 ? true : false);
            cgContentParent.EnableCanvasGroup(tournamentHistoryDataList.Count > 0 ? true : false);

            for (int _i = 0; _i < tournamentHistoryDataList.Count; _i++)
            {
                // Row objects are reused across results. A new row is instantiated only when this
                // result has more entries than there are existing rows.
                if (_i >= tournamentHistoryPrefabObjectList.Count)
                {
                    GameObject prefabObject = Instantiate(historyDataPrefabObject);
                    // After reparenting, position and scale are reset so the row sits at the
                    // content origin at unit scale inside the scroll content.
                    prefabObject.transform.SetParent(rtContentParent.transform);
                    prefabObject.transform.localPosition    = Vector3.zero;
                    prefabObject.transform.localScale       = Vector3.one;

                    // insert data
                    InsertData(prefabObject, tournamentHistoryDataList[_i]);

                    // update bg
                    SetBg(prefabObject, _i);

                    // The background is set only when a row is created. A reused row keeps the
                    // same index, so its stripe stays correct.
                    tournamentHistoryPrefabObjectList.Add(prefabObject);
                }
                else
                {
                    // insert data
                    tournamentHistoryPrefabObjectList[_i].SetActive(true);
                    InsertData(tournamentHistoryPrefabObjectList[_i], tournamentHistoryDataList[_i]);
                }
            }

            for (int _j = tournamentHistoryDataList.Count; _j < tournamentHistoryPrefabObjectList.Count; _j++)
            {
                tournamentHistoryPrefabObjectList[_j].SetActive(false);
            }

        }

        /// <summary>
        /// sets bg alpha to display every alternative line with appropriate colour
        /// </summary>
        /// <param name="_dataObject">Data object.</param>
        /// <param name="_index">Index.</param>
        void SetBg(GameObject _dataObject, int _index)
        {
            // Even indices show the dark background and odd indices the light one. Example: row 0
            // is dark, row 1 is light, row 2 is dark.
            int remainder = _index % 2;

            _dataObject.transform.Find("bgLight").GetComponent<CanvasRenderer>().SetAlpha(remainder == 0 ? 0f : 1f);
            _dataObject.transform.Find("bgDark").GetComponent<CanvasRenderer>().SetAlpha(remainder == 0 ? 1f : 0f);
        }

        /// <summary>
        /// Inserts the data.
        /// </summary>
        /// <param name="_dataObject">Data object.</param>
        /// <param name="_data">Data.</param>
        void InsertData(GameObject _dataObject, TournamentHistoryData _data)
        {
            // The row prefab must contain children at exactly these "Data/..." paths, each
            // carrying a legacy UI Text component.
            _dataObject.transform.Find("Data/Date").GetComponent<Text>().text           = _data.StartDate;
            _dataObject.transform.Find("Data/Time").GetComponent<Text>().text           = _data.StartTime;
            _dataObject.transform.Find("Data/Room").GetComponent<Text>().text           = _data.RoomStr;
            _dataObject.transform.Find("Data/Score").GetComponent<Text>().text          = _data.PlayerScoreStr;
            _dataObject.transform.Find("Data/Participant").GetComponent<Text>().text    = _data.ParticipantStr;
            _dataObject.transform.Find("Data/Rank").GetComponent<Text>().text           = _data.PlayerRankStr;
        }

    }
}
