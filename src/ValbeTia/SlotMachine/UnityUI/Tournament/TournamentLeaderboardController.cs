/*
 * Drives a tournament leaderboard panel of pooled rows plus the local rank, viewer and player
 * counts, countdown, action bar and result panel. Setup must run first: it prepares the row pool
 * and picture cache, builds one row per entry, finds the layout and tween helpers on the item
 * holder, and stores the slot machine controller last, which OnLoadingCompleted and
 * ApplyResultPanelData read. Later SetDisplayData calls resize the rows to the data, flip
 * on-screen rows in a staggered sequence and write off-screen rows at once. Each frame, indicators
 * are toggled to point toward the first row or the local player's row when it leaves view.
 */
namespace ValbeTia.SlotMachine.UnityUI.Tournament
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using ValbeTia.SlotMachine.UnityUI.Utils;
    using ValbeTia.SlotMachine.UnityUI.Tournament.Grand;
    using ValbeTia.Utils.UI;
    using UnityEngine.Events;
    using BriveMex;
    using BriveMex.Tournament;
    using static ValbeTia.SlotMachine.UnityUI.Tournament.TournamentResultPanelController;
    using UnityEngine.UI;
    using ContentSectionItem = ValbeTia.Utils.UI.ContentSectionItem;

    public class TournamentLeaderboardController : MonoBehaviour
    {
        #region Serialize Fields
        /// <summary>
        /// Optional; when assigned it receives "Show" or "Hide" on every toggle.
        /// </summary>
        [SerializeField]
        private GenericUnityEventTriggerHandler stateReporter;
        [SerializeField]
        private Transform itemHolder;
        /// <summary>
        /// Every non-null entry shows the same formatted viewer count; a null first entry skips the
        /// update entirely.
        /// </summary>
        [SerializeField]
        private Text[] viwerCountText;
        [SerializeField]
        private RawImage playerProfileImage;
        [SerializeField]
        private Text playerCountText;
        [SerializeField]
        private TextComponentTimerCountdown timerComponent;
        [SerializeField]
        private Text localRankText;
        [SerializeField]
        private Text localRankSuffix;
        [SerializeField]
        private TournamentResultPanelController resultPanelController;
        [SerializeField]
        private TournamentRewardPanelController rewardPanelController;
        [SerializeField]
        private TournamentActionBarController actionBarController;
        /// <summary>
        /// Shown in a row or action bar slot whenever no downloaded texture is cached for its URL,
        /// and substituted when a download hands back null.
        /// </summary>
        [SerializeField]
        private Texture defaultProfilePicTexture;
        [SerializeField]
        private DataSender dataSender;
        [SerializeField]
        private AudioHandler audioHandler = new AudioHandler();
        [SerializeField]
        private ObjectPool objectPool = new ObjectPool();
        [SerializeField]
        private KeyProperties keyProperties = new KeyProperties();
        /// <summary>
        /// Delay in seconds between starting the flip of one visible row and the next.
        /// </summary>
        [SerializeField]
        private float flipInterval = 0.05f;
        /// <summary>
        /// Seconds the toggle lock stays on after a toggle; AttemptToggle is ignored during this
        /// window.
        /// </summary>
        [SerializeField]
        private float panelPopDuration = 0.333333f;
        /// <summary>
        /// Its cache is keyed by profile URL for rows and by "Own" for the local player's picture.
        /// </summary>
        [SerializeField]
        private ProfilePicDownloadHandler profilePicDownloadHandler = new ProfilePicDownloadHandler();
        #endregion

        #region Private Members

        /// <summary>
        /// Denominator of the player count text shown by SetDisplayData.
        /// </summary>
        private int maxParticipantCount;
        /// <summary>
        /// The rank index on this player's start (offset 1)
        /// </summary>
        private int selfRankIndex;
        /// <summary>
        /// Whether the panel is slid in; flipped by ExecuteToggle and reset to false by Setup.
        /// </summary>
        private bool isShow;
        /// <summary>
        /// True from a toggle until TransitingCompleted runs panelPopDuration seconds later.
        /// </summary>
        private bool panelTransiting;
        /// <summary>
        /// The nodes that are already generated
        /// </summary>
        private List<ContentSectionItem> generatedNodes;
        /// <summary>
        /// The profile picture URL last applied to each row
        /// </summary>
        private Dictionary<ContentSectionItem, string> nodeProfileUrls = new Dictionary<ContentSectionItem, string>();
        /// <summary>
        /// Both helpers are looked up on the item holder in Setup; visibility checks and focusing
        /// call them, so they must exist there.
        /// </summary>
        private RectTransformContainerHelper containerHelper;
        private LeanTweenMotionHelper containerMovementHelper;
        private SlotMachineController slotMachineController;

        #endregion

        /// <summary>
        /// Order matters here: the pool and picture cache must exist before rows are built, and the
        /// container helper must be found before SetDisplayData, which asks it which rows are
        /// visible.
        /// </summary>
        public void Setup(int maxParticipantCount, 
                        DisplayData[] displayDatas, 
                        int selfRankIndex, 
                        int viewerCount, 
                        float totalDuration,
						string profilePictureBaseUrl,
                        SlotMachineController smc,
                        SyncUIElementAgent syncUIElementAgent
                        )
        {
            isShow = false;
            this.selfRankIndex = selfRankIndex;
            this.maxParticipantCount = maxParticipantCount;

            // Update checks this list for null, so indicator handling stays idle until Setup has
            // run at least once.
            if (generatedNodes == null)
                generatedNodes = new List<ContentSectionItem>();
            objectPool.Setup();
            profilePicDownloadHandler.Setup(profilePictureBaseUrl, this);
            // Rows are built from the data first; SetDisplayData then finds a matching count, so
            // it only flips the visible rows and writes the rest.
            GenerateNodes(displayDatas);
            SetViwerCount(viewerCount);

            containerHelper = itemHolder.GetComponent<RectTransformContainerHelper>();
            if (containerHelper == null)
                Debug.LogError("RectTransformContainerHelper is missing on " + itemHolder.name);

            containerMovementHelper = itemHolder.GetComponent<LeanTweenMotionHelper>();
            if (containerMovementHelper == null)
                Debug.LogError("LeanTweenMotionHelper is missing on " + itemHolder.name);

            SetDisplayData(displayDatas);
            // selfRankIndex already equals rankIndex here, so the enter-top-3 sound cannot play
            // during Setup.
            SetPlayerRank(selfRankIndex);

            timerComponent.Setup(totalDuration);
            actionBarController.Setup();
            resultPanelController.Setup();
            InitIndicators();

            // The local player's picture is cached under the fixed key "Own" and fetched from the
            // login URL as given, without the base URL prefix; on success it fills both the result
            // panel and the header image.
            profilePicDownloadHandler.DownloadProfilePic(
                "Own", 
                ValbeTiaGameManager.Instance.loginData.profileImgUrl, 
                (string key, Texture texture) =>
                {
                    resultPanelController.ApplyProfileImage(texture);
                    playerProfileImage.texture = texture;
                },
                false);


            // Only Grand tournaments start the data sender; CleanUp stops it in every case.
            if (smc.GetTournamentHandler.TournamentDataInterface.CurrentTournamentType == TournamentType.Grand)
            {
                dataSender.Setup(smc, syncUIElementAgent);
            }

            InvokeTournamentTypeEvents(smc.GetTournamentHandler.TournamentDataInterface);


            // Stored only here, so OnLoadingCompleted and ApplyResultPanelData need Setup to have
            // completed.
            slotMachineController = smc;
        }

        /// <summary>
        /// Runs every frame; the indicator handler returns early until at least three rows exist.
        /// </summary>
        void Update()
        {
            IndicatorUpdateHandler();
        }

        public void OnLoadingCompleted ()
        {
            if (slotMachineController.GetTournamentHandler.TournamentDataInterface.CurrentTournamentType == TournamentType.Grand)
            {
                // Grand tournaments replace the top bar's user name with the name the tournament
                // data supplies.
                slotMachineController.GetTopBarController.SetUserName(slotMachineController.GetTournamentHandler.TournamentDataInterface.OverrideUserName);
            }
        }

        /// <summary>
        /// Focus on top 3 player scores
        /// </summary>
        public void FocusTop3Content()
        {
            // Always targets row index 1, the second-place row; FocusOnGeneratedNode treats index
            // 0 the same way.
            FocusOnGeneratedNode(1);
        }

        /// <summary>
        /// Focus on self score
        /// </summary>
        public void FocusSelfContent()
        {
            // selfRankIndex counts from 1, so rank 5 focuses row index 4; rank 1 gives index 0,
            // which the focus routine moves to 1.
            FocusOnGeneratedNode(selfRankIndex - 1);
        }

        public void AttemptToggle()
        {

            // Ignored while the lock from a previous toggle is still on.
            if (panelTransiting == false)
            {
                ExecuteToggle();
            }
        }

        /// <summary>
        /// Bypasses the lock but restarts it, so calls through AttemptToggle stay blocked for
        /// another panelPopDuration.
        /// </summary>
        public void ExecuteToggle()
        {
            audioHandler.PlaySlide();
            StartTransitHandler();
            isShow = !isShow;
            if (stateReporter != null)
                stateReporter.TriggerEvent(isShow ? "Show" : "Hide");
            // Opening the panel scrolls the list to the local player's row.
            if (isShow)
            {
                FocusSelfContent();
            }
        }

        /// <summary>
        /// Toggles only when shown, so calling it on a hidden panel does nothing.
        /// </summary>
        public void AttempHide()
        {
            if (isShow)
            {
                ExecuteToggle();
            }
        }

        #region SFX

        public void PlayTimeCounterSFX()
        {
            audioHandler.PlayTimeCount();
        }

        /// <summary>
        /// Each sound is optional: an unassigned source is skipped silently.
        /// </summary>
        [Serializable]
        public class AudioHandler
        {
            [SerializeField]
            private AudioSource slideSource;
            [SerializeField]
            private AudioSource top3Source;
            [SerializeField]
            private AudioSource focusNodeSource;
            [SerializeField]
            private AudioSource timeCountSource;

            public void PlaySlide()
            {
                if (slideSource != null)
                    slideSource.Play();
            }

            public void PlayEnterTop3()
            {
                if (top3Source != null)
                    top3Source.Play();
            }

            public void PlayFocusNode()
            {
                if (focusNodeSource != null)
                    focusNodeSource.Play();
            }

            public void PlayTimeCount()
            {
                if (timeCountSource != null)
                    timeCountSource.Play();
            }
        }

        #endregion

        #region Result panel

        public void SetResultPanelExitCallback(Action exitCallback)
        {
            resultPanelController.SetExitCallback(exitCallback);
        }

        public void ShowResultPanel()
        {

            Debug.Log("TournamentLeaderboardController -> ShowResultPanel");

            resultPanelController.ShowPanel();
        }

        /// <summary>
        /// Needs Setup to have stored the slot machine controller, which supplies the tournament
        /// type passed along with the data.
        /// </summary>
        public void ApplyResultPanelData(ResultData resultData)
        {
            resultPanelController.ApplyData(resultData, slotMachineController.GetTournamentHandler.TournamentDataInterface.CurrentTournamentType);
        }

        public void SetResultPanelToTimeOut()
        {
            resultPanelController.SetTimeOut();
        }


        #endregion

        #region Indicators

        public enum IndicatorType
        {
            Section_Top,
            Self_Top,
            Self_Btm
        }

        [Serializable]
        public class IndicatorReference
        {
            public IndicatorType indicatorType;
            public GameObject targetObject;
        }

        [SerializeField]
        private IndicatorReference[] indicatorReferences;
        /// <summary>
        /// The item holder's parent; its world Y is the midpoint used to decide whether an
        /// off-screen self row lies above or below.
        /// </summary>
        private RectTransform indicatorCenterPointRef;

        private void InitIndicators()
        {
            // + Container
            // - item holder
            indicatorCenterPointRef = itemHolder.transform.parent.GetComponent<RectTransform>();
        }

        private void IndicatorUpdateHandler()
        {

            // With fewer than three rows every indicator keeps its current state.
            if (generatedNodes == null
                || generatedNodes.Count < 3)
                return;

            // Row 0 is the first-place row; when it is outside the container, the Section_Top
            // indicator shows.
            bool isSectionBarOutOfBound = !IsNodeContainedInRect(0);

            SetIndicatorActive(IndicatorType.Section_Top, isSectionBarOutOfBound);
            if (isSectionBarOutOfBound == false)
            {
                // Compute Self socre exceed boundary
                List<ContentSectionItem> inRectNodes = GetInRectNodes();

                // selfRankIndex - 1 turns the 1-based rank into a row index, e.g. rank 7 checks
                // row 6.
                if (!IsNodeContainedInRect(selfRankIndex - 1))
                {
                    // Node is stand outside rect
                    float offsetY = generatedNodes[selfRankIndex -1].transform.position.y - indicatorCenterPointRef.position.y;
                    // A positive difference means the row's world Y is above the center reference,
                    // so the upward arrow shows; zero or negative picks the downward one.
                    if (offsetY > 0)
                    {
                        // Player is above
                        SetIndicatorActive(IndicatorType.Self_Top, true);
                        SetIndicatorActive(IndicatorType.Self_Btm, false);
                    }
                    else
                    {
                        // Player is below
                        SetIndicatorActive(IndicatorType.Self_Top, false);
                        SetIndicatorActive(IndicatorType.Self_Btm, true);
                    }
                }
                else
                {
                    // Node is inside rect, no need to indacte off-screen postion
                    SetIndicatorActive(IndicatorType.Self_Top, false);
                    SetIndicatorActive(IndicatorType.Self_Btm, false);
                }
            }
            else
            {
                // SectionBar is exceed
                // No need to show indicator for self
                SetIndicatorActive(IndicatorType.Self_Top, false);
            }
        }

        /// <summary>
        /// Only the first reference of the given type is toggled; a type with no reference changes
        /// nothing.
        /// </summary>
        private void SetIndicatorActive(IndicatorType indicatorType, bool toActive)
        {
            for (int i = 0; i < indicatorReferences.Length; i++)
            {
                if (indicatorReferences[i].indicatorType == indicatorType)
                {
                    indicatorReferences[i].targetObject.SetActive(toActive);
                    break;
                }
            }
        }

        #endregion

        #region Tournament Type Events

        [Serializable]
        public class TournamentTypeEvent
        {
            public TournamentType tournamentType;
            public UnityEvent eventTrigger;
        }

        [SerializeField]
        private TournamentTypeEvent[] tournamentTypeEvents;
        private void InvokeTournamentTypeEvents(TournamentGameInterface tournamentInterface)
        {
            // Every entry whose type matches fires, so several events can be bound to one
            // tournament type.
            for (int i = 0; i < tournamentTypeEvents.Length; i++)
            {
                if (tournamentTypeEvents[i].tournamentType == tournamentInterface.CurrentTournamentType)
                {
                    tournamentTypeEvents[i].eventTrigger.Invoke();
                }
            }
        }

        #endregion

        public void SetDisplayData(DisplayData[] displayDatas)
        {

            // Row count follows the data: missing rows are added at the end as blank placeholders,
            // each taking the variant for its position, and surplus rows return to the pool from
            // the end. E.g. 5 rows and 7 entries add rows 5 and 6 as Normal; 5 rows and 2 entries
            // remove rows 4, 3 and 2.
            if (generatedNodes.Count != displayDatas.Length)
            {
                int diffCount = displayDatas.Length - generatedNodes.Count;

                if (diffCount != 0)
                {
                    if (diffCount > 0)
                    {
                        for (int i = 0; i < diffCount; i++)
                        {
                            GenerateNode(
                                new DisplayData(
                                    0,
                                    0,
                                    string.Empty,
                                    0,
                                    0,
                                    false,
                                    string.Empty
                                ),
                                generatedNodes.Count
                            );
                        }

                    }
                    else
                    {
                        diffCount = Mathf.Abs(diffCount);
                        for (int i = 0; i < diffCount; i++)
                        {
                            RemoveNode(generatedNodes.Count - 1);
                        }
                    }
                }

            }

            // Visibility is sampled once before the loop, so only rows on screen now are flipped;
            // the others get their data immediately.
            List<ContentSectionItem> inRectItems = GetInRectNodes();
            List<int> flippingcache = new List<int>();
            for (int i = 0; i < displayDatas.Length; i++)
            {
                if (inRectItems.Contains(generatedNodes[i]))
                {
                    // Do flip
                    flippingcache.Add(i);
                }
                else
                {
                    // Just set data
                    SetNodeData(i, displayDatas[i]);
                }
            }

            // Flipped rows receive their new data later, after each row's flip-out wait.
            StartCoroutine(FlipNodes(flippingcache, displayDatas));

            // E.g. 12 entries with a maximum of 50 shows "12/50".
            playerCountText.text = displayDatas.Length.ToString() + "/" + maxParticipantCount.ToString();

            // Action bar entries mirror the data in order, pairing each name and action type with
            // a picture.
            var datas = new TournamentActionBarController.RawData[displayDatas.Length];
            for (int i = 0; i < datas.Length; i++)
            {
                // The cache is keyed by URL, so a picture still downloading or never fetched
                // yields null and the default texture is used instead.
                var tex = profilePicDownloadHandler.GetProfilePic(displayDatas[i].ProfilePicUrl);
                datas[i] = new TournamentActionBarController.RawData(
                    displayDatas[i].PlayerName,
                    displayDatas[i].ActionType,
                    tex != null ? tex : defaultProfilePicTexture
                );
            }

            actionBarController.ApplyData(datas);
        }

        public void SetViwerCount(int count)
        {
            // Only the first slot is tested before formatting; later slots are null-checked one by
            // one below.
            if (viwerCountText[0] == null)
                return;

            string viewerFormat = string.Empty;
            float value = 0f;
            // A decimal is shown only when the remainder past the unit exceeds a tenth of it:
            // 1,500 leaves 500 > 100, giving "1.5K"; 1,050 leaves 50, so 1.05 is floored to "1K".
            if (count >= 1000 && count < 1000000)
            { // 1K+
                value = (float)count / 1000;
                if (count % 1000f > 100f)
                    viewerFormat = value.ToString("F1") + "K";
                else
                    viewerFormat = Mathf.FloorToInt(value).ToString() + "K";
            }
            else if (count >= 1000000 && count < 1000000000)
            { // 1M+
                // Same rule for millions: 2,300,000 gives "2.3M", 2,050,000 gives "2M".
                value = (float)count / 1000000;
                if (count % 1000000f > 100000f)
                    viewerFormat = value.ToString("F1") + "M";
                else
                    viewerFormat = Mathf.FloorToInt(value).ToString() + "M";
            }
            else if (count >= 1000000000)
            {// 1B+
                // An int tops out near 2.1 billion, which leaves 147,483,647 > 100,000,000 and
                // formats as "2.1B".
                value = (float)count / 1000000000;
                if (count % 1000000000f > 100000000f)
                    viewerFormat = value.ToString("F1") + "B";
                else
                    viewerFormat = Mathf.FloorToInt(value).ToString() + "B";
            }
            else
            { // <1K
                // Below 1,000, including zero and negatives, the count is shown as is.
                viewerFormat = count.ToString();
            }

            for (int i = 0; i < viwerCountText.Length; i++)
            {
                if (viwerCountText[i] != null)
                    viwerCountText[i].text = viewerFormat;
            }
        }

        public void SetRemainingTime(float remainingSecs)
        {
            // No-op when no timer is assigned.
            if (timerComponent == null)
                return;
            timerComponent.Execute(remainingSecs);
        }

        public void SetPlayerRank(int rankIndex)
        {
            // Compared against the old rank before it is overwritten, so the sound plays only on
            // moving from 4th or lower into the top three, e.g. 5 to 3, not 3 to 2.
            if (selfRankIndex > 3 && rankIndex <= 3)
            {
                audioHandler.PlayEnterTop3();
            }

            selfRankIndex = rankIndex;
            localRankText.text = rankIndex.ToString();
            localRankSuffix.text = GetRankSuffix(rankIndex);
        }

        #region Utils

        /// <summary>
        /// Get the suffix for the incoming number as a string.
        /// 1, 21 -> "st"
        /// 2, 22 -> "nd"
        /// 3, 33 -> "rd"
        /// 11,12,13 -> "th"
        /// the rest are all "th"
        /// </summary>
        private string GetRankSuffix(int rank)
        {
            // Works on the decimal text, so the teens test covers any hundreds: 112 gives "th",
            // 122 gives "nd", 103 gives "rd".
            string rankStr = rank.ToString();
            if (rankStr.EndsWith("11"))
                return "th";
            else if (rankStr.EndsWith("12"))
                return "th";
            else if (rankStr.EndsWith("13"))
                return "th";
            else if (rankStr.EndsWith("1"))
                return "st";
            else if (rankStr.EndsWith("2"))
                return "nd";
            else if (rankStr.EndsWith("3"))
                return "rd";
            else
                return "th";
        }

        #endregion

        public void CleanUp()
        {
            // Stops the data sender even for tournaments where Setup did not set it up.
            dataSender.StopSend();
        }

        void OnDestroy()
        {
            // Downloaded textures are destroyed before the sender is stopped.
            profilePicDownloadHandler.CleanUp();
            CleanUp();
        }

        /// <summary>
        /// Keeps rows per variant under a holder transform; an object is reusable only while
        /// inactive and parented to the holder, which DisposeObject restores.
        /// </summary>
        [Serializable]
        public class ObjectPool
        {
            [Serializable]
            public class ObjectReference
            {
                public NodeVariant variant;
                public ContentSectionItem reference;
                public int baseGenerateCount;
            }

            [SerializeField]
            private Transform holder;

            private Dictionary<NodeVariant, List<ContentSectionItem>> objectPool;
            [SerializeField]
            private ObjectReference[] objectReferences = new ObjectReference[0];

            public void Setup()
            {
                // Rebuilt on every Setup call, with each variant getting its own list and
                // baseGenerateCount prewarmed instances; Dictionary.Add throws if two references
                // share a variant.
                objectPool = new Dictionary<NodeVariant, List<ContentSectionItem>>();
                for (int i = 0; i < objectReferences.Length; i++)
                {
                    ObjectReference reference = objectReferences[i];

                    objectPool.Add(reference.variant, new List<ContentSectionItem>());
                    for (int j = 0; j < reference.baseGenerateCount; j++)
                    {
                        AppendNewSymbolObj(reference.variant);
                    }
                }
            }

            public ContentSectionItem AcquireObject(NodeVariant targetVariant)
            {
                if (!objectPool.ContainsKey(targetVariant))
                {
                    Debug.LogError("trying to get unexisted object in pool! NodeVariant: " + targetVariant);
                    return null;
                }

                List<ContentSectionItem> symbolObjects = objectPool[targetVariant];
                // Linear scan for the first idle object; when none is free a new instance is
                // created and added, so the pool grows as needed.
                for (int i = 0; i < symbolObjects.Count; i++)
                {
                    ContentSectionItem item = symbolObjects[i];

                    if (!item.gameObject.activeSelf &&
                        item.transform.parent == holder)
                    {
                        item.gameObject.SetActive(true);
                        return item;
                    }
                }

                return AppendNewSymbolObj(targetVariant);
            }

            public void DisposeObject(ContentSectionItem targetObj)
            {
                // Deactivating and reparenting together make the object pass AcquireObject's idle
                // test again.
                targetObj.gameObject.SetActive(false);
                targetObj.transform.SetParent(holder);
            }

            private ContentSectionItem AppendNewSymbolObj(NodeVariant targetVariant)
            {
                ContentSectionItem newSymbolObject = CreateObject(targetVariant);
                objectPool[targetVariant].Add(newSymbolObject);
                return newSymbolObject;
            }

            private ContentSectionItem CreateObject(NodeVariant targetVariant)
            {
                // Instantiated under the holder at unit scale; its active state is whatever the
                // prefab has.
                GameObject newObj = Instantiate(GetPrefab(targetVariant).gameObject);
                newObj.transform.SetParent(holder);
                newObj.transform.localScale = Vector3.one;
                return newObj.GetComponent<ContentSectionItem>();
            }

            private ContentSectionItem GetPrefab(NodeVariant targetVariant)
            {
                // The first reference with the variant wins; null comes back when none matches.
                for (int i = 0; i < objectReferences.Length; i++)
                {
                    if (objectReferences[i].variant == targetVariant)
                    {
                        return objectReferences[i].reference;
                    }
                }

                return null;
            }
        }

        #region Nodes

        /// <summary>
        /// Picked from a row's position: rows 0, 1 and 2 use the placer variants, all later rows
        /// Normal.
        /// </summary>
        public enum NodeVariant
        {
            Normal,
            FirstPlacer,
            SecondPlacer,
            ThirdPlacer
        }

        /// <summary>
        /// Property names passed to each row's SetProperties for its name, coins, rank and picture
        /// fields.
        /// </summary>
        [Serializable]
        public class KeyProperties
        {
            public string nodeNameKey;
            public string nodeCoinsKey;
            public string nodeRankNumberKey;
            public string NodeProfilePicKey;
        }

        /// <summary>
        /// Generate nodes for the record display
        /// </summary>
        /// <param name="displayDatas">Datas which will be displayed from 1st to last.</param>
        private void GenerateNodes(DisplayData[] displayDatas)
        {
            // Existing rows go back to the pool before a new list replaces the old one.
            ClearGeneratedNodes();

            generatedNodes = new List<ContentSectionItem>();

            for (int i = 0; i < displayDatas.Length; i++)
            {
                GenerateNode(displayDatas[i], i);
            }
        }

        /// <summary>
        /// Generate a node following the variant of it
        /// </summary>
        /// <param name="index">Indicate the position of the node. Index number start from 0</param>
        private ContentSectionItem GenerateNode(DisplayData displayData, int index)
        {
            NodeVariant variant;

            // The variant depends on position only, e.g. index 2 is ThirdPlacer and index 3 is
            // Normal.
            switch (index)
            {
                case 0:
                    variant = NodeVariant.FirstPlacer;
                    break;
                case 1:
                    variant = NodeVariant.SecondPlacer;
                    break;
                case 2:
                    variant = NodeVariant.ThirdPlacer;
                    break;
                default:
                    variant = NodeVariant.Normal;
                    break;
            }

            ContentSectionItem newNode = objectPool.AcquireObject(variant);
            // Reparenting under the item holder takes the row out of the pool's idle set, since
            // AcquireObject reuses only objects under the pool holder.
            newNode.transform.SetParent(itemHolder);
            SetNodeData(newNode, displayData);
            generatedNodes.Add(newNode);

            return newNode;
        }

        /// <summary>
        /// Dispose the node from the generated nodes.
        /// </summary>
        /// <param name="index">Index inside the generatedNodes member</param>
        private void RemoveNode(int index)
        {
            // Out-of-range indexes are ignored.
            if (index >= generatedNodes.Count)
                return;

            ContentSectionItem node = generatedNodes[index];
            objectPool.DisposeObject(node);
            generatedNodes.RemoveAt(index);
        }

        private void ClearGeneratedNodes()
        {
            for (int i = 0; i < generatedNodes.Count; i++)
            {
                objectPool.DisposeObject(generatedNodes[i]);
            }
        }

        private void SetNodeData(int targetIndex, DisplayData targetData)
        {
            if (targetIndex >= generatedNodes.Count)
                return;

            ContentSectionItem item = generatedNodes[targetIndex];
            SetNodeData(item, targetData);
        }

        private void SetNodeData(ContentSectionItem targetItem, DisplayData targetData)
        {

            string name = targetData.PlayerName;
            // Names over 8 characters are cut to 8 plus an ellipsis, e.g. "Alexandria" becomes
            // "Alexandr...".
            if (name.Length > 8)
            {
                name = name.Substring(0, 8) + "...";
            }

            targetItem.SetProperties(keyProperties.nodeNameKey, name);
            targetItem.SetProperties(keyProperties.nodeCoinsKey, targetData.Coins.ToString());
            targetItem.SetProperties(keyProperties.nodeRankNumberKey, targetData.RankNumber.ToString());

            // Profile Picture is processed in Texture mode
            nodeProfileUrls[targetItem] = targetData.ProfilePicUrl;
            // The URL recorded just above lets a finished download find whichever row shows that
            // URL at that time; a pending or unfetched picture returns null here.
            var profileTex = profilePicDownloadHandler.GetProfilePic(targetData.ProfilePicUrl);
            if (profileTex == null)
            {
                // Start to acquire profile image
                profileTex = defaultProfilePicTexture;
                // The URL doubles as cache key and gets the base URL prepended; an empty URL
                // starts nothing and the row keeps the default picture.
                profilePicDownloadHandler.DownloadProfilePic(
                    targetData.ProfilePicUrl,
                    targetData.ProfilePicUrl,
                   (string key, Texture texture) =>
                   {
                       AssignDownloadedProfile(targetData, key, texture);
                   }
               );
            }
            targetItem.SetProperties(keyProperties.NodeProfilePicKey, profileTex);
            // Further states come in three independent groups, movement, bet and win pop-out, each
            // reporting the first flag that matches in the order written.
            targetItem.ReportState(targetData.IsSelf ? "IsSelf" : "NotSelf");

            // Change UI for movement up/down/same
            if(HasFlag(targetData.ActionType, TournamentPlayerActionType.MovedUp))
            {
                // Checked up, then down, then unchanged; with none of these flags set, no movement
                // state is reported.
                targetItem.ReportState("Movement_Up");
            }
            else if(HasFlag(targetData.ActionType, TournamentPlayerActionType.MovedDown))
            {
                targetItem.ReportState("Movement_Down");
            }else if(HasFlag(targetData.ActionType, TournamentPlayerActionType.NoChanged))
            {
                targetItem.ReportState("Movement_Remain");
            }

            // Change UI for Bet up/down/same
            if (HasFlag(targetData.ActionType, TournamentPlayerActionType.BetUp))
            {
                targetItem.ReportState("Bet_Up");
            }
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.BetDown))
            {
                targetItem.ReportState("Bet_Down");
            }else
            {
                // Reported whenever neither bet flag is set, so the bet group always sets some
                // state.
                targetItem.ReportState("Bet_Remain");
            }
            
            
            // Change UI for Win types
            if(HasFlag(targetData.ActionType, TournamentPlayerActionType.BigWin))
            {
                // Win pop-outs are checked from BigWin down to FreeSpin; only the first set flag
                // shows, and none shows when no win flag is set.
                targetItem.ReportState("PopOut_BigWin");
            }
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.MegaWin))
            {
                targetItem.ReportState("PopOut_MegaWin");
            }
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.SuperWin))
            {
                targetItem.ReportState("PopOut_SuperWin");
            }
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.UltraWin))
            {
                targetItem.ReportState("PopOut_UltraWin");
            }
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.Bonus))
            {
                targetItem.ReportState("PopOut_Bonus");
            }
            else if (HasFlag(targetData.ActionType, TournamentPlayerActionType.FreeSpin))
            {
                targetItem.ReportState("PopOut_FreeSpin");
            }
        }

        private void AssignDownloadedProfile(DisplayData displayData, string key, Texture texture)
        {
            // A null texture falls back to the default picture.
            if (texture == null)
            {
                texture = defaultProfilePicTexture;
            }

            // Only the first matching row is updated; a row reused for another player since the
            // request no longer matches and keeps its picture.
            for (int i = 0; i < generatedNodes.Count; i++)
            {
                // Compares each row's current URL with the key, so the matching row gets the
                // texture.
                string rowUrl;
                if (nodeProfileUrls.TryGetValue(generatedNodes[i], out rowUrl) && rowUrl == key)
                {
                    generatedNodes[i].SetProperties(keyProperties.NodeProfilePicKey, texture);
                    break;
                }
            }
        }

        #endregion

        #region Focus On Specific Element
        private List<ContentSectionItem> GetInRectNodes()
        {
            List<ContentSectionItem> inRectNodes = new List<ContentSectionItem>();

            // Visible rows are the children the container helper reports inside the container
            // along Y, converted to their row components.
            List<RectTransform> inCoords = containerHelper.GetChildsInsideContainerByY();

            for (int i = 0; i < inCoords.Count; i++)
            {
                inRectNodes.Add(inCoords[i].GetComponent<ContentSectionItem>());
            }

            return inRectNodes;
        }

        private void FocusOnGeneratedNode(int nodeIndex)
        {
            // Does nothing when the container has no rows.
            if (!containerHelper.HasChild())
                return;

            // Index 0 is focused as 1, so the first-place player's self focus lands on the second
            // row.
            if(nodeIndex == 0)
            {
                nodeIndex = 1;
            }

            audioHandler.PlayFocusNode();

            // The target world point is converted into the item holder's parent space before being
            // handed to the local-position tween.
            RectTransform rectContainer = containerMovementHelper.transform.parent.GetComponent<RectTransform>();

            Vector3 nodeToFocusPos = containerHelper.GetContentOffsetDestinatedWorldPos(
                    nodeIndex
                );

            // The tween runs only when the helper's point differs from Vector3.negativeInfinity
            // and its localised x is not NaN.
            if (nodeToFocusPos != Vector3.negativeInfinity)
            {
                Vector3 focusPosLocalised = rectContainer.InverseTransformPoint(nodeToFocusPos);

                if (!float.IsNaN(focusPosLocalised.x)) // For avoiding exception
                {
                    containerMovementHelper.TweenMoveLocalPos(focusPosLocalised);
                }
            }
        }

        #endregion

        #region Utils
        private bool IsNodeContainedInRect(int targetNodeIndex)
        {
            List<ContentSectionItem> inRectNodes = GetInRectNodes();

            // Expects a valid row index; the callers pass 0 or selfRankIndex - 1.
            return inRectNodes.Contains(generatedNodes[targetNodeIndex]);
        }
        #endregion


        #region Toggle Handler

        private void StartTransitHandler()
        {
            panelTransiting = true;
            // Cancelling the pending reset first means repeated toggles restart the lock window
            // rather than ending at the earliest one.
            CancelInvoke("TransitingCompleted");
            Invoke("TransitingCompleted", panelPopDuration);
        }

        /// <summary>
        /// Called by name through Invoke and CancelInvoke, so renaming it means updating both
        /// strings.
        /// </summary>
        private void TransitingCompleted()
        {
            panelTransiting = false;
        }

        private bool HasFlag(TournamentPlayerActionType _playerAction, TournamentPlayerActionType _targetAction)
        {
            // True only when every bit of the target is set, so a multi-bit target needs all of
            // its bits present in the action.
            return (_playerAction & _targetAction) == _targetAction;
        }

        #endregion

        #region Flip

        /// <summary>
        /// Starts one flip per visible row, spaced by flipInterval; e.g. five rows at 0.05 s start
        /// from 0 to 0.2 s, and the last writes its data about 0.53 s in.
        /// </summary>
        IEnumerator FlipNodes(List<int> indexes, DisplayData[] displayDatas)
        {
            for (int i = 0; i < indexes.Count; i++)
            {
                StartCoroutine(FlipNode(generatedNodes[indexes[i]], displayDatas[indexes[i]]));
                yield return new WaitForSeconds(flipInterval);
            }
        }

        IEnumerator FlipNode(ContentSectionItem targetItem, DisplayData targetData)
        {
            // Data is written between the out and in states, after a fixed 0.33333 s wait that is
            // independent of flipInterval.
            targetItem.ReportState("Flip_Out");
            yield return new WaitForSeconds(0.33333f);
            SetNodeData(targetItem, targetData);
            targetItem.ReportState("Flip_In");
        }

        #endregion
    }
}
