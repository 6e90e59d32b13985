/*
 * Turns the lobby's JSON game catalogue into GameData records, keeps filtered views of them, and
 * tracks favourite and recently played game ids saved in PlayerPrefs. ResolveGameData parses five
 * sections of the response into fullGameDataList and builds the hot and per-category lists from
 * it. It then calls the abstract OnPopulateGameList and dispatches the gamelistReady lobby event.
 * FilterGame later points filteredGameDataList at one of those lists and calls OnRefreshGameList,
 * or OnRefreshExternalGameList for filter types it has no case for. The static cachedFilterType
 * carries the chosen filter across controller instances: OnDestroy writes it and the next
 * FilterGame call uses it once. Start registers the controller for locale changes, and Initialize
 * has to run before a locale change also refreshes content and thumbnails.
 */
using System;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using ValbeTia.SlotMachine.UnityUI.Utils;
using BriveMex.Language;

namespace BriveMex.Game
{
    /// <summary>
    /// Abstract lobby game-list base that subclasses give a UI through three refresh hooks. It
    /// implements ILocaleUpdated so that OnLocaleUpdated is called once Start has registered it
    /// with the localization handler.
    /// </summary>
    public abstract class BaseGameListController : MonoBehaviour, ILocaleUpdated
    {
        /// <summary>
        /// Serializable so it can be set up in the inspector. It binds one Button to a FilterType
        /// and swaps the button's base and icon sprites between a default and a clicked pair
        /// according to isActive.
        /// </summary>
        [Serializable]
        protected class FilterButton
        {
            public Button targetButton;
            public FilterType filterType;
            public bool isActive;
            public int filterPriority = -1;

            /// <summary>
            /// The base pair goes on the Image of the button itself, and it is applied only when
            /// both sprites are assigned.
            /// </summary>
            [Header("Base sprite assets")]
            [SerializeField]
            private Sprite baseDefault;

            [SerializeField]
            private Sprite baseClicked;

            /// <summary>
            /// The icon pair goes on the Image of a child named Icon, and it is applied only when
            /// both sprites are assigned.
            /// </summary>
            [Space(10.0f)]
            [Header("Icon sprite assets")]
            [SerializeField]
            private Sprite iconDefault;

            [SerializeField]
            private Sprite iconClicked;

            /// <summary>
            /// Optional animation component on the button. When its playback finishes, the sprites
            /// for the current isActive state are applied again.
            /// </summary>
            UIImageAnimation spriteAnimation;

            Image btnImg;

            int tweenId = -1;

            /// <summary>
            /// When set, the button is hidden while it is active and shown while it is inactive.
            /// </summary>
            [SerializeField]
            private bool isHideActive;

            /// <summary>
            /// Must run before SwapSprite, because it finds btnImg and wires the animation
            /// callback. btnImg is found only when the button has a child named Icon, yet
            /// SwapSprite reads it whenever both icon sprites are assigned.
            /// </summary>
            public void Init()
            {
                spriteAnimation = targetButton.GetComponent<UIImageAnimation>();
                if (spriteAnimation != null)
                {
                    // Plain assignment, so it replaces any callback set earlier on that animation
                    // component instead of adding to it.
                    spriteAnimation.onAnimationPlayFinished = OnAnimationPlayed;
                }

                if (isHideActive)
                {
                    // Init hides a button that starts active by deactivating its GameObject. Later
                    // changes in SwapSprite work only through the scale tween, which does not
                    // reactivate the GameObject.
                    targetButton.gameObject.SetActive(!isActive);
                }

                if (targetButton.transform.Find("Icon") != null)
                {
                    btnImg = targetButton.transform.Find("Icon").GetComponent<Image>();
                }
            }

            /// <summary>
            /// The listener passes this FilterButton to the handler, so one handler can serve every
            /// button. Each call adds another listener, so calling it twice fires the handler twice
            /// per click.
            /// </summary>
            public void SetOnClicked(Action<FilterButton> _buttonClicked)
            {
                targetButton.onClick.AddListener(() =>
                {
                    _buttonClicked(this);
                });
            }

            /// <summary>
            /// Stores the state first, so the animation callback replays the same state. Example:
            /// SwapSprite(true) with all four sprites assigned shows baseClicked and iconClicked,
            /// and with isHideActive set it shrinks the button to zero scale.
            /// </summary>
            public void SwapSprite(bool _value)
            {
                isActive = _value;

                if (baseDefault != null && baseClicked != null)
                {
                    targetButton.transform.GetComponent<Image>().sprite = _value ? baseClicked : baseDefault;
                }

                if (iconDefault != null && iconClicked != null)
                {
                    btnImg.sprite = _value ? iconClicked : iconDefault;
                }

                if (isHideActive)
                {
                    OnShowButton(!isActive);
                }
            }

            private void OnAnimationPlayed()
            {
                SwapSprite(isActive);
            }

            /// <summary>
            /// Scales over 0.25 seconds, to one with easeOutBack when showing and to zero with
            /// easeInBack when hiding.
            /// </summary>
            private void OnShowButton(bool _show)
            {
                LeanTween.scale(targetButton.gameObject, _show ? Vector3.one : Vector3.zero, 0.25f)
                    .setEase(_show ? LeanTweenType.easeOutBack : LeanTweenType.easeInBack);
            }
        }

        /// <summary>
        /// Non-generic UnityEvent subclasses, giving concrete event types for game-room clicks and
        /// for favourite and recent-played updates.
        /// </summary>
        public class UnityAssetStateEvent : UnityEngine.Events.UnityEvent<GameAssetState>
        {
        }
        public class UnityBoolEvent : UnityEngine.Events.UnityEvent<bool>
        {
        }

        /// <summary>
        /// CreateChildFromPool and Recycle dereference poolController, so it has to be set before
        /// either of them runs.
        /// </summary>
        protected AppLobbyController appLobbyController;
        protected ResourcePoolController poolController;

        /// <summary>
        /// When true, DoGameRoomClicked treats every game as playable, requests login directly and
        /// does not record the game as recently played.
        /// </summary>
        [SerializeField]
        private bool isIgnoreLoadAssetBundle = false;

        /// <summary>
        /// Set by DoGameRoomClicked before it requests login, so it holds the last game the player
        /// clicked.
        /// </summary>
        protected GameData currentSelectedGameData;

        /// <summary>
        /// Cap on favourites. Adding past it shows a popup and drops the last entry, which is the
        /// oldest one.
        /// </summary>
        protected const int MAX_FAVOURITE = 12;
        /// <summary>
        /// PlayerPrefs keys. Each holds a pipe-joined id list, or "-" when the list is empty.
        /// </summary>
        protected const string KEY_FAVOURITE = "key_favourite";
        protected const string KEY_RECENT = "key_recent";

        /// <summary>
        /// Updated on every locale change and passed to the content manager whenever content is
        /// registered. It is 0 until the first locale update arrives.
        /// </summary>
        protected int CurrentLocaleId {
            get;
            private set;
        }

        /// <summary>
        /// The filter FilterGame last resolved, including external types. OnDestroy copies it into
        /// the static cache.
        /// </summary>
        protected FilterType CurrentFilterType {
            get;
            private set;
        }

        /// <summary>
        /// Static so the values outlive this controller. Because the cache starts as All, the first
        /// FilterGame call in a session shows All whatever it is asked for. Unassigned means no
        /// cached filter is pending.
        /// </summary>
        public static FilterType cachedFilterType = FilterType.All;
        public static int cachedGameListPage = -1;

        /// <summary>
        /// Set in Start from Configuration. ResolveGameData reads Configuration.SupportCasino
        /// directly rather than this field.
        /// </summary>
        protected bool isSupportCasino = false;

        /// <summary>
        /// Serialized, so entries can be preset in the inspector. ResolveGameData appends to this
        /// list and never clears it.
        /// </summary>
        [SerializeField]
        protected List<GameData> fullGameDataList = new List<GameData>();

        /// <summary>
        /// The list currently on show. FilterGame assigns references to the other lists rather than
        /// copies, so for All it is the very same object as fullGameDataList.
        /// </summary>
        protected List<GameData> filteredGameDataList = new List<GameData>();
        /// <summary>
        /// These hot and per-category lists are built once at the end of ResolveGameData. Games
        /// added to fullGameDataList later do not appear in them.
        /// </summary>
        protected List<GameData> filteredHotGameDataList = new List<GameData>();
        protected List<GameData> filteredCategorySlotGameDataList = new List<GameData>();
        protected List<GameData> filteredCategoryLiveCasinoGameDataList = new List<GameData>();
        protected List<GameData> filteredCategoryArcadeGameDataList = new List<GameData>();
        protected List<GameData> filteredCategoryFunGameDataList = new List<GameData>();
        protected List<GameData> filteredCategoryTableGameDataList = new List<GameData>();
        protected List<GameData> filteredCategoryTournamentGameDataList = new List<GameData>();
        protected List<GameData> filteredCategoryMiniGameDataList = new List<GameData>();

        /// <summary>
        /// OnRefreshGameThumbnail walks this list when the locale changes.
        /// </summary>
        protected List<GameRoom> activeGameRoom = new List<GameRoom>();
        /// <summary>
        /// Both ignore lists are filled in Start, and DoGameRoomClicked reads them.
        /// </summary>
        protected List<GameData.Category> recentPlayedIgnoreCategoryList = new List<GameData.Category>();
        protected List<GameData.Category> clickToPlayIgnoreCategoryList = new List<GameData.Category>();

        /// <summary>
        /// Ids ordered most recent first, with index 0 the newest. The filters use this order to
        /// sort their results.
        /// </summary>
        protected List<string> favouriteGameIdList = new List<string>();
        protected List<string> recentPlayedGameIdList = new List<string>();

        protected AppKey currentAppKey = AppKey._calmebex;

        /// <summary>
        /// Fallback images. GetUnknownSprite returns their textures, and thumbnail refresh passes
        /// them along too.
        /// </summary>
        [Space(10.0f)]
        [Header("Sprites and textures reference")]
        [SerializeField]
        protected Sprite unknownSmall;

        [SerializeField]
        protected Sprite unknownLarge;

        [SerializeField]
        protected Sprite labelIsComingSoon;

        [SerializeField]
        protected Sprite labelIsHot;

        [SerializeField]
        protected Sprite labelIsNew;

        protected UnityAssetStateEvent OnGameRoomClicked = new UnityAssetStateEvent();
        protected UnityBoolEvent OnUpdateFavouriteGame = new UnityBoolEvent();
        protected UnityBoolEvent OnUpdateRecentPlayedGame = new UnityBoolEvent();

        /// <summary>
        /// Restores the static cache to its start state, so the next FilterGame call shows All
        /// again.
        /// </summary>
        public static void ResetCacheGameFilter()
        {
            cachedFilterType = FilterType.All;
            cachedGameListPage = -1;
        }

        protected virtual void Awake()
        {
        }

        /// <summary>
        /// Registers for locale changes before anything else. This means OnLocaleUpdated can run
        /// before Initialize, and in that case only CurrentLocaleId is stored.
        /// </summary>
        protected virtual void Start()
        {
            ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);

            isSupportCasino = Configuration.SupportCasino;
            currentAppKey = Configuration.CurrentAppKey;

            // A Playable game in one of these categories is not recorded as recently played,
            // except by the HTML5 clause in DoGameRoomClicked.
            recentPlayedIgnoreCategoryList = new[] {
                GameData.Category.NONE,
                GameData.Category.MINI_GAME,
                GameData.Category.LIVE_CASINO,
                GameData.Category.CASINO_SELECTOR,
                GameData.Category.TOURNAMENT_SELECTOR
            }.ToList();

            // Clicking a game in one of these selector categories raises the click event but does
            // not request game login.
            clickToPlayIgnoreCategoryList = new[] {
                GameData.Category.CASINO_SELECTOR,
                GameData.Category.TOURNAMENT_SELECTOR
            }.ToList();
        }

        protected virtual void OnEnable()
        {

        }

        protected virtual void OnDisable()
        {

        }

        /// <summary>
        /// Saves the current filter so the next FilterGame call on a new controller applies it in
        /// place of its argument.
        /// </summary>
        protected virtual void OnDestroy()
        {
            cachedFilterType = CurrentFilterType;
        }

        public bool IsIgnoreLoadAssetBundle { get { return isIgnoreLoadAssetBundle; } }

        /// <summary>
        /// Becomes true in Initialize. Until then, locale updates skip the content and thumbnail
        /// refresh.
        /// </summary>
        bool hasInitialized;
        bool isExternalFilter;
        /// <summary>
        /// Counts DEFAULT-type games that need neither a download nor an update. It is never reset,
        /// so it keeps adding up across ResolveGameData calls.
        /// </summary>
        int downloadedGameCount;

        /// <summary>
        /// Stores the lobby controller, which DoGameRoomClicked uses for login. It also enables the
        /// refresh on locale changes.
        /// </summary>
        public virtual void Initialize(AppLobbyController _appLobby)
        {
            appLobbyController = _appLobby;
            hasInitialized = true;
        }

        /// <summary>
        /// Parses the sections in a fixed order: casino, MiniGame, Tournament, Event, then Assets.
        /// That order is the order games take in fullGameDataList and in every list derived from
        /// it. An entry is kept only if it is online for the current client platform, and each kept
        /// entry is registered with the content manager under the current locale before being
        /// added.
        /// </summary>
        public void ResolveGameData(string _response)
        {
            JSONNode rootData = JSON.Parse(_response);

            // Get server timestamp
            if (rootData["ts"] != null)
            {
                // A ts value that is not numeric makes long.Parse throw, which stops the rest of
                // the parse.
                string timestamp = (string)rootData["ts"];
                Singleton<ValbeTiaGameManager>.Instance.CurrentServerTS = long.Parse(timestamp);
            }

            // Profile Casino
            if (Configuration.SupportCasino)
            {
                // Casino entries are read only when the configuration supports casino.
                JSONNode casinoNode = rootData["Special"]["casino"];

                if (casinoNode != null)
                {
                    int totalCasinoCount = 0;
                    for (int i = 0, iLen = casinoNode.Count; i < iLen; i++)
                    {
                        GameData gameData = new GameData();

                        JSONNode casino = casinoNode[i];

                        gameData.gameId = (string)casino["id"];
                        // Casino entries carry no locale array, so the same title string fills
                        // both slots.
                        gameData.title = new string[] { (string)casino["title"], (string)casino["title"] };
                        gameData.SetCategory(casino["c"].AsInt);
                        gameData.thumbnailVersion = casino["thumbVersion"].AsInt;
                        gameData.customValue = (string)casino["customValue"];
                        gameData.webContentHandle = ProcessWebContentHandlingSetting(
                            (string)casino["webHnd"], Configuration.ClientPlatform);
                        gameData.isNew = casino["isNew"].AsBool;

                        gameData.type = GameData.Type.HTML5;

                        // Example: isOnline "Android|iOS" keeps the entry on iOS and drops it on
                        // PC, while "true" keeps it on every platform.
                        gameData.isOnline = AdvancedOnlineCheck((string)casino["isOnline"], Configuration.ClientPlatform.ToString());

                        if (gameData.isOnline)
                        {
                            // Registration comes before the entry is added to the list, so every
                            // listed game already has a content entry for the current locale.
                            ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(gameData, CurrentLocaleId);

                            fullGameDataList.Add(gameData);

                            if (gameData.type == GameData.Type.DEFAULT && GetIsGamePlayable(gameData))
                            {
                                downloadedGameCount += 1;
                            }
                        }

                        totalCasinoCount++;
                    }
                }
            }

            // Parse Mini Game data
            string VERSION = "version";

            JSONNode miniGames = rootData["Special"]["MiniGame"];
            if (miniGames != null)
            {
                for (int i = 0, iLen = miniGames.Count; i < iLen; i++)
                {
                    JSONNode miniGame = miniGames[i];
                    GameData gameData = new GameData();

                    gameData.version = miniGame[VERSION].AsInt;
                    gameData.gameId = (string)miniGame["id"];
                    gameData.title = ReadTitleLocaleArray(miniGame["titleLocale"].AsArray);
                    gameData.originalTitle = (string)miniGame["title"];
                    gameData.Scene = (string)miniGame["scene"];
                    gameData.Prefab = (string)miniGame["prefab"];
                    // Bundle names always get the android prefix, whatever the platform. Example:
                    // scene "lobby, bonus" becomes android_lobby.unity3d and
                    // android_bonus.unity3d.
                    gameData.platformBundles = ProcessDelimiterString((string)miniGame["scene"], "android");
                    gameData.isSpecial = miniGame["isSpecial"].AsBool;
                    gameData.isNew = miniGame["isNew"].AsBool;
                    gameData.isHot = miniGame["isHot"].AsBool;
                    gameData.isDevMode = miniGame["isDevMode"].AsBool;
                    gameData.thumbnailVersion = miniGame["thumbVersion"].AsInt;
                    gameData.webContentHandle = ProcessWebContentHandlingSetting(
                        (string)miniGame["webHnd"], Configuration.ClientPlatform);
                    // Every mini game is loaded as a prefab, and its type is set to MINIGAME
                    // below.
                    gameData.gameContentHandle = GameData.GameContentHandling.LoadPrefab;
                    gameData.SetCategory(miniGame["c"].AsInt);
                    gameData.isComingSoon = miniGame["isComingSoon"].AsBool;
                    gameData.ComingSoonText = (string)miniGame["comingSoonText"];
                    gameData.isOnline = AdvancedOnlineCheck((string)miniGame["isOnline"], Configuration.ClientPlatform.ToString());
                    gameData.type = GameData.Type.MINIGAME;

                    if (gameData.isOnline)
                    {
                        ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(gameData, CurrentLocaleId);

                        fullGameDataList.Add(gameData);

                        if (gameData.type == GameData.Type.DEFAULT && GetIsGamePlayable(gameData))
                        {
                            downloadedGameCount += 1;
                        }
                    }
                }
            }

            // Parse Tournament data
            JSONNode tournaments = rootData["Special"]["Tournament"];
            if (tournaments != null)
            {
                for (int i = 0, iLen = tournaments.Count; i < iLen; i++)
                {
                    JSONNode tournament = tournaments[i];
                    GameData gameData = new GameData();

                    gameData.version = tournament[VERSION].AsInt;
                    gameData.gameId = (string)tournament["id"];
                    gameData.title = ReadTitleLocaleArray(tournament["titleLocale"].AsArray);
                    gameData.originalTitle = (string)tournament["title"];
                    gameData.Scene = (string)tournament["scene"];
                    gameData.platformBundles = ProcessDelimiterString((string)tournament["scene"], "android");
                    gameData.isDevMode = tournament["isDevMode"].AsBool;
                    gameData.isHot = tournament["isHot"].AsBool;
                    gameData.thumbnailVersion = tournament["thumbVersion"].AsInt;
                    gameData.SetCategory(tournament["c"].AsInt);
                    gameData.isComingSoon = tournament["isComingSoon"].AsBool;
                    gameData.ComingSoonText = (string)tournament["comingSoonText"];
                    gameData.isOnline = AdvancedOnlineCheck((string)tournament["isOnline"], Configuration.ClientPlatform.ToString());
                    // TOURNAMENT stays the type unless both the isTournament and isWeb keys are
                    // present, in which case isWeb picks HTML5 or DEFAULT.
                    gameData.type = GameData.Type.TOURNAMENT;

                    if (tournament["isTournament"] != null)
                    {
                        gameData.isTour = tournament["isTournament"].AsBool;

                        if (tournament["isWeb"] != null)
                        {
                            gameData.type = DetectTypeHTML5(tournament["isWeb"].AsBool);
                        }

                        // webHnd is read only inside the isTournament branch. Otherwise the entry
                        // keeps whatever default GameData gives it.
                        gameData.webContentHandle = ProcessWebContentHandlingSetting(
                            (string)tournament["webHnd"], Configuration.ClientPlatform);
                    }

                    // The presence of the key alone turns on the animated thumbnail. The entry's
                    // id and the nested versionHash identify it.
                    if (tournament["animatedThumbnail"] != null)
                    {
                        gameData.isThumbnailAnimated = true;
                        gameData.animatedThumbnailData.gameId = (string)tournament["id"];
                        gameData.animatedThumbnailData.versionHash = (string)tournament["animatedThumbnail"]["versionHash"];
                    }

                    if (tournament["customData"] != null)
                    {
                        gameData.customData.serviceUrl = (string)tournament["customData"]["serviceUrl"];
                    }

                    if (gameData.isOnline)
                    {
                        ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(gameData, CurrentLocaleId);

                        fullGameDataList.Add(gameData);
                    }
                }
            }

            // Parse Event data
            JSONNode events = rootData["Special"]["Event"];
            if (events != null)
            {
                for (int i = 0, iLen = events.Count; i < iLen; i++)
                {
                    JSONNode eventObj = events[i];
                    GameData gameData = new GameData();

                    gameData.version = eventObj[VERSION].AsInt;
                    gameData.gameId = (string)eventObj["id"];
                    gameData.title = ReadTitleLocaleArray(eventObj["titleLocale"].AsArray);
                    gameData.originalTitle = (string)eventObj["title"];
                    gameData.Scene = (string)eventObj["scene"];
                    gameData.platformBundles = ProcessDelimiterString((string)eventObj["scene"], "android");
                    gameData.isDevMode = eventObj["isDevMode"].AsBool;
                    gameData.isHot = eventObj["isHot"].AsBool;
                    gameData.thumbnailVersion = eventObj["thumbVersion"].AsInt;
                    gameData.webContentHandle = ProcessWebContentHandlingSetting(
                        (string)eventObj["webHnd"], Configuration.ClientPlatform);
                    gameData.isComingSoon = eventObj["isComingSoon"].AsBool;
                    gameData.ComingSoonText = (string)eventObj["comingSoonText"];
                    gameData.isOnline = AdvancedOnlineCheck((string)eventObj["isOnline"], Configuration.ClientPlatform.ToString());
                    gameData.type = GameData.Type.HTML5;
                    // The event category is fixed here rather than read from c, and every event
                    // entry is HTML5.
                    gameData.category = GameData.Category.EVENT;

                    if (eventObj["animatedThumbnail"] != null)
                    {
                        gameData.isThumbnailAnimated = true;
                        gameData.animatedThumbnailData.gameId = (string)eventObj["id"];
                        gameData.animatedThumbnailData.versionHash = (string)eventObj["animatedThumbnail"]["versionHash"];
                    }

                    if (eventObj["customData"] != null)
                    {
                        gameData.customData.externalUrl = (string)eventObj["customData"]["externalUrl"];
                        gameData.customData.isLoginRequired = eventObj["customData"]["isLoginRequired"].AsBool;
                    }

                    if (gameData.isOnline)
                    {
                        ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(gameData, CurrentLocaleId);

                        fullGameDataList.Add(gameData);
                    }
                }
            }

            // Assets is List of Game 
            JSONNode assets = rootData["Assets"];
            if (assets != null)
            {
                for (int i = 0, iLen = assets.Count; i < iLen; i++)
                {
                    JSONNode asset = assets[i];
                    GameData gameData = new GameData();

                    gameData.version = asset[VERSION].AsInt;
                    gameData.gameId = (string)asset["id"];
                    gameData.title = ReadTitleLocaleArray(asset["titleLocale"].AsArray);
                    gameData.originalTitle = (string)asset["title"];
                    gameData.Scene = (string)asset["scene"];
                    gameData.platformBundles = ProcessDelimiterString((string)asset["scene"], "android");
                    gameData.isSpecial = asset["isSpecial"].AsBool;
                    gameData.isNew = asset["isNew"].AsBool;
                    gameData.isHot = asset["isHot"].AsBool;
                    gameData.isDevMode = asset["isDevMode"].AsBool;
                    gameData.thumbnailVersion = asset["thumbVersion"].AsInt;
                    gameData.webContentHandle = ProcessWebContentHandlingSetting(
                        (string)asset["webHnd"], Configuration.ClientPlatform);

                    if (asset["isVertical"] != null)
                    {
                        gameData.isVertical = asset["isVertical"].AsBool;
                    }

                    if (asset["isTournament"] != null)
                    {
                        gameData.isTour = asset["isTournament"].AsBool;
                    }

                    // Only a true isWeb gives HTML5, and every other value gives DEFAULT. Only
                    // DEFAULT entries take part in the downloaded-game count below.
                    gameData.type = DetectTypeHTML5(asset["isWeb"].AsBool);

                    if (asset["mode"] != null)
                    {
                        // mode holds "index|endTime". Example: "2|86400" calls SetGameMode(2) and
                        // sets gameModeEndTime to 86400. A value without a pipe throws at spl[1].
                        string gameModeData = null;
                        gameModeData = (string)asset["mode"];

                        if (!string.IsNullOrEmpty(gameModeData))
                        {
                            var spl = gameModeData.Split(new char[] { '|' });

                            gameData.SetGameMode(int.Parse(spl[0]));
                            gameData.gameModeEndTime = long.Parse(spl[1]);
                        }
                    }

                    gameData.SetCategory(asset["c"].AsInt);
                    gameData.isComingSoon = asset["isComingSoon"].AsBool;
                    gameData.IsHideMiniGame = asset["isHideMiniGame"].AsBool;
                    gameData.ComingSoonText = asset["comingSoonText"];
                    gameData.isOnline = AdvancedOnlineCheck((string)asset["isOnline"], Configuration.ClientPlatform.ToString());

                    // Assets are the only section that allows favourites.
                    gameData.isFavouriteAllowed = true;
                    
                    if (asset["animatedThumbnail"] != null)
                    {
                        gameData.isThumbnailAnimated = true;
                        gameData.animatedThumbnailData.versionHash = (string)asset["animatedThumbnail"]["versionHash"];
                    }

                    if (gameData.isOnline)
                    {
                        ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(gameData, CurrentLocaleId);

                        fullGameDataList.Add(gameData);

                        if (gameData.type == GameData.Type.DEFAULT && GetIsGamePlayable(gameData))
                        {
                            downloadedGameCount += 1;
                        }
                    }
                }
            }

            // DEBUG CODE
            Debug.LogFormat("<color=yellow>Downloaded game: {0}</color>", downloadedGameCount);
            // When no DEFAULT game is ready to play, this requests a scene download for the first
            // DEFAULT entry in list order, if there is one.
            if (downloadedGameCount == 0)
            {
                var firstGame = fullGameDataList.FirstOrDefault(x => x.type == GameData.Type.DEFAULT);

                if (firstGame != null)
                {
                    Debug.LogFormat("<color=yellow>No game found, automatic download first game: {0}</color>", firstGame.title[0]);
                    ValbeTiaGameManager.mStreamedContentManager.CreateDownloadSceneRequest(firstGame.gameId);
                }
            }

            // Built only after all five sections are parsed, so every category list sees the whole
            // catalogue.
            filteredHotGameDataList = FilterGameDataByHot();
            filteredCategorySlotGameDataList = FilterGameDataByGameCategories(GameData.Category.SLOT);
            filteredCategoryArcadeGameDataList = FilterGameDataByGameCategories(GameData.Category.ARCADE);
            filteredCategoryFunGameDataList = FilterGameDataByGameCategories(GameData.Category.FUN_GAME);
            filteredCategoryTableGameDataList = FilterGameDataByGameCategories(GameData.Category.TABLE);
            filteredCategoryTournamentGameDataList = FilterGameDataByGameCategories(GameData.Category.TOURNAMENT);
            filteredCategoryLiveCasinoGameDataList = FilterGameDataByGameCategories(GameData.Category.LIVE_CASINO);
            filteredCategoryMiniGameDataList = FilterGameDataByGameCategories(GameData.Category.MINI_GAME);

            // Save game lists para kung sakali icallback na ilan ang nagawa
            Singleton<ValbeTiaGameManager>.Instance.FullGameList = fullGameDataList;

            // The subclass builds its UI before the gamelistReady event goes out, so listeners of
            // that event find the list populated.
            OnPopulateGameList();

            ValbeTiaGameManager.mLobbyEventDispatcherHandler.Dispatch(LobbyEventType.gamelistReady);
        }

        /// <summary>
        /// A non-empty server value wins, and an empty one falls back to the stored copy. Whichever
        /// is used is written back. Example: "a|b" gives [a, b]. A stored "-" is not empty, so it
        /// becomes a one-item list holding "-", which matches no game id in the filters.
        /// </summary>
        public void ReadRecentPlayedFromServer(string _recentPlayedListRawData)
        {
            string recentPlayedListRawData = string.IsNullOrEmpty(_recentPlayedListRawData) ?
                PlayerPrefs.GetString(KEY_RECENT, string.Empty) :
                _recentPlayedListRawData;

            recentPlayedGameIdList = RawGameDataCollectionAsList(recentPlayedListRawData);

            PlayerPrefs.SetString(KEY_RECENT, recentPlayedListRawData);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Works the same way as ReadRecentPlayedFromServer, but for the favourite key and list.
        /// </summary>
        public void ReadFavouriteFromServer(string _favouriteListRawData)
        {
            string favouriteListRawData = string.IsNullOrEmpty(_favouriteListRawData) ?
                PlayerPrefs.GetString(KEY_FAVOURITE, string.Empty) :
                _favouriteListRawData;

            favouriteGameIdList = RawGameDataCollectionAsList(favouriteListRawData);

            PlayerPrefs.SetString(KEY_FAVOURITE, favouriteListRawData);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Always stores the new locale id. Content data and room thumbnails are refreshed only
        /// after Initialize.
        /// </summary>
        public void OnLocaleUpdated(LocaleDataAdapter _localeData)
        {
            CurrentLocaleId = _localeData.GetLocaleId();

            if (hasInitialized == true)
            {
                ValbeTiaGameManager.mStreamedContentManager.RefreshContentData(CurrentLocaleId);

                OnRefreshGameThumbnail();
            }
        }

        /// <summary>
        /// Returns the texture behind the chosen fallback sprite, large or small.
        /// </summary>
        public Texture2D GetUnknownSprite(bool _isLarge)
        {
            return _isLarge ? unknownLarge.texture : unknownSmall.texture;
        }

        /// <summary>
        /// Ignores ids already present. At the cap, it shows the popup and drops the oldest entry.
        /// Example: with 12 ids, adding X removes index 11 and inserts X at index 0, so the count
        /// stays 12. The list is then saved to PlayerPrefs and listeners get true.
        /// </summary>
        public void AddFavouriteGame(string _gameId)
        {
            if (!favouriteGameIdList.Contains(_gameId))
            {
                if (favouriteGameIdList.Count >= MAX_FAVOURITE)
                {
                    Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(-1,
                        LocalizationManager.Instance.GetCurrentErrorString("lobbyFavouritePopUp"),
                        ValbeTiaGameManager.ErrorAction.DoNothing);

                    favouriteGameIdList.RemoveAt(favouriteGameIdList.Count - 1);
                }

                favouriteGameIdList.Insert(0, _gameId);

                UpdateFavouriteToServer(GameDataListAsString(favouriteGameIdList));

                if (OnUpdateFavouriteGame != null)
                {
                    OnUpdateFavouriteGame.Invoke(true);
                }

                // If this is within Favourite Game category, refresh the list.
                if (CurrentFilterType == FilterType.Favourite)
                {
                    // A pending cachedFilterType would take the place of Favourite in this call.
                    FilterGame(FilterType.Favourite);
                }
            }
        }

        /// <summary>
        /// Ids that are not present are ignored, and no save or event happens for them. Otherwise
        /// the list is saved and listeners get false.
        /// </summary>
        public void RemoveFavouriteGame(string _gameId)
        {
            if (favouriteGameIdList.Contains(_gameId))
            {
                favouriteGameIdList.Remove(_gameId);

                UpdateFavouriteToServer(GameDataListAsString(favouriteGameIdList));

                if (OnUpdateFavouriteGame != null)
                {
                    OnUpdateFavouriteGame.Invoke(false);
                }

                // If this is within Favourite Game category, refresh the list.
                if (CurrentFilterType == FilterType.Favourite)
                {
                    FilterGame(FilterType.Favourite);
                }
            }
        }

        /// <summary>
        /// Bypasses FilterGame, so CurrentFilterType and the cache stay as they were, and the live
        /// casino list is rebuilt from fullGameDataList.
        /// </summary>
        public void ShowLiveCasino()
        {
            filteredGameDataList = FilterGameDataByGameCategories(GameData.Category.LIVE_CASINO);

            OnRefreshGameList();
        }

        public virtual void ShowTournamentGame()
        {
            FilterGame(FilterType.Tournament);
        }

        /// <summary>
        /// Copies the game's mode and end time into the game manager. Then, depending on the asset
        /// state, it may record the game as recent and request login. Listeners always get the
        /// click event.
        /// </summary>
        public void DoGameRoomClicked(GameAssetState _assetState, GameData _currentGameData)
        {
            GameAssetState assetState = _assetState;

            currentSelectedGameData = _currentGameData;
            Singleton<ValbeTiaGameManager>.Instance.CurrentGameMode = currentSelectedGameData.gameModeIndex;
            // ConvertToLocal adds the same offset to the end time and to the server time, so the
            // offset cancels out in the remaining time. Example: end 1000, server 400, offset 3600
            // gives 4600 - 4000 = 600.
            Singleton<ValbeTiaGameManager>.Instance.CurrentGameModeEndTime = ConvertToLocal(currentSelectedGameData.gameModeEndTime);

            Singleton<ValbeTiaGameManager>.Instance.CurrentGameModeEndTimeUTC = currentSelectedGameData.gameModeEndTime;
            Singleton<ValbeTiaGameManager>.Instance.CurrentGameModeRemainingTime = Singleton<ValbeTiaGameManager>.Instance.CurrentGameModeEndTime - ConvertToLocal(Singleton<ValbeTiaGameManager>.Instance.CurrentServerTS); ;

            // With bundle loading ignored, the event reports Playable whatever state was passed
            // in, and recent-played tracking is skipped.
            if (isIgnoreLoadAssetBundle)
            {
                assetState = GameAssetState.Playable;

                if (clickToPlayIgnoreCategoryList.Contains(currentSelectedGameData.category) == false)
                {
                    appLobbyController.TriggerDoGameLogin(currentSelectedGameData);
                }
            }
            else
            {
                // Only Playable is acted on. Other states go straight to the click event.
                switch (assetState)
                {
                    case GameAssetState.Playable:
                        {
                            // && binds tighter than ||. So a game is recorded when it is a DEFAULT
                            // game outside the ignore list, or when it is HTML5 with category
                            // NONE, ARCADE, FUN_GAME or TABLE. An HTML5 game with category NONE is
                            // therefore still recorded.
                            if (recentPlayedIgnoreCategoryList.Contains(currentSelectedGameData.category) == false &&
                                currentSelectedGameData.type == GameData.Type.DEFAULT
                                ||
                                currentSelectedGameData.type == GameData.Type.HTML5 &&
                                (currentSelectedGameData.category == GameData.Category.NONE ||
                                 currentSelectedGameData.category == GameData.Category.ARCADE ||
                                 currentSelectedGameData.category == GameData.Category.FUN_GAME ||
                                 currentSelectedGameData.category == GameData.Category.TABLE)
                               )
                            {
                                UpdateRecentPlayedToServer(currentSelectedGameData.gameId);
                            }

                            if (clickToPlayIgnoreCategoryList.Contains(currentSelectedGameData.category) == false)
                            {
                                appLobbyController.TriggerDoGameLogin(currentSelectedGameData);
                            }
                        }
                        break;
                }
            }

            // Listeners get assetState, which is forced to Playable in the ignore-bundle path.
            if (OnGameRoomClicked != null)
            {
                OnGameRoomClicked.Invoke(assetState);
            }
        }

        /// <summary>
        /// A cached filter (any but Unassigned) takes the place of _type once. The cache is then set
        /// to Unassigned. Types with no case here go to OnRefreshExternalGameList.
        /// </summary>
        public void FilterGame(FilterType _type)
        {
            // A pending cached filter replaces _type once. Example: with Slot cached,
            // FilterGame(All) shows Slot and clears the cache, and the next FilterGame(All) shows
            // All.
            FilterType filterType = cachedFilterType == FilterType.Unassigned ? _type : cachedFilterType;
            cachedFilterType = FilterType.Unassigned;

            isExternalFilter = false;

            switch (filterType)
            {
                case FilterType.All:
                    // Assigns the list itself rather than a copy, so anything that changes
                    // filteredGameDataList now changes the full list too.
                    filteredGameDataList = fullGameDataList;
                    break;

                case FilterType.Hot:
                    filteredGameDataList = filteredHotGameDataList;
                    break;

                case FilterType.Slot:
                    filteredGameDataList = filteredCategorySlotGameDataList;
                    break;

                case FilterType.Arcade:
                    filteredGameDataList = filteredCategoryArcadeGameDataList;
                    break;

                case FilterType.FunGame:
                    filteredGameDataList = filteredCategoryFunGameDataList;
                    break;

                case FilterType.Table:
                    filteredGameDataList = filteredCategoryTableGameDataList;
                    break;

                case FilterType.Tournament:
                    filteredGameDataList = filteredCategoryTournamentGameDataList;
                    break;

                case FilterType.LiveCasino:
                    filteredGameDataList = filteredCategoryLiveCasinoGameDataList;
                    break;

                // Favourite and recent lists are rebuilt on every call, so they follow the current
                // id lists, unlike the category snapshots.
                case FilterType.Favourite:
                    filteredGameDataList = FilterGameDataByFavouriteOnly();
                    break;

                case FilterType.RecentPlayed:
                    filteredGameDataList = FilterGameDataByRecentPlayedOnly();
                    break;

                // filteredGameDataList is left unchanged here, and the subclass handles the list
                // through OnRefreshExternalGameList.
                default:
                    isExternalFilter = true;
                    break;
            }

            // Recorded even for external types, so OnDestroy can cache those as well.
            CurrentFilterType = filterType;

            if (isExternalFilter)
            {
                OnRefreshExternalGameList();
            }
            else
            {
                OnRefreshGameList();
            }
        }

        /// <summary>
        /// OnPopulateGameList runs once after parsing. The two refresh hooks run after each
        /// FilterGame call, and ShowLiveCasino also calls OnRefreshGameList.
        /// </summary>
        protected abstract void OnPopulateGameList();

        protected abstract void OnRefreshGameList();

        protected abstract void OnRefreshExternalGameList();

        /// <summary>
        /// Keeps games whose category matches any argument. With no arguments the result is empty.
        /// </summary>
        protected List<GameData> FilterGameDataByGameCategories(params GameData.Category[] _categories)
        {
            return fullGameDataList.Where(x => _categories.Any(_category => _category == x.category)).ToList();
        }

        /// <summary>
        /// The complement of FilterGameDataByGameCategories. With no arguments it returns a new
        /// list holding every game.
        /// </summary>
        protected List<GameData> FilterGameDataByExcludeGameCategories(params GameData.Category[] _categories)
        {
            return fullGameDataList.Where(x => !_categories.Any(_category => _category == x.category)).ToList();
        }

        protected List<GameData> FilterGameDataByHot()
        {
            return fullGameDataList.Where(x => x.isHot == true).ToList();
        }

        protected List<GameData> FilterGameDataByNew()
        {
            return fullGameDataList.Where(x => x.isNew == true).ToList();
        }

        /// <summary>
        /// Sorting by position in the id list puts the most recently added favourite first. Ids
        /// with no matching game are skipped.
        /// </summary>
        protected List<GameData> FilterGameDataByFavouriteOnly()
        {
            return fullGameDataList.Where(x => favouriteGameIdList.Contains(x.gameId)).OrderBy(d =>
            {
                return favouriteGameIdList.IndexOf(d.gameId);
            }).ToList();
        }

        /// <summary>
        /// Same approach as the favourite filter, sorted by position in the recent-played list.
        /// </summary>
        protected List<GameData> FilterGameDataByRecentPlayedOnly()
        {
            return fullGameDataList.Where(x => recentPlayedGameIdList.Contains(x.gameId)).OrderBy(d =>
            {
                return recentPlayedGameIdList.IndexOf(d.gameId);
            }).ToList();
        }

        /// <summary>
        /// Reparents with worldPositionStays false, then resets local position and scale, so the
        /// pooled object lines up at the parent's origin.
        /// </summary>
        protected GameObject CreateChildFromPool(Transform _parent, string _prefabName)
        {
            GameObject childGO = poolController.GetObjectFromPool(_prefabName);
            childGO.transform.SetParent(_parent.transform, false);
            childGO.transform.localPosition = Vector3.zero;
            childGO.transform.localScale = Vector3.one;

            return childGO;
        }

        /// <summary>
        /// Returns children to the pool down to _step levels deep, handling grandchildren before
        /// their parents. _step 1 returns only direct children, and 0 does nothing. A negative
        /// _step never reaches 0 on the way down, so it covers the whole subtree. Walking from the
        /// last index keeps the unvisited indexes valid if returning a child detaches it.
        /// </summary>
        protected void Recycle(Transform _transform, int _step = 1)
        {
            if (_step == 0)
            {
                return;
            }

            int deeper = _step - 1;
            if (_transform.childCount > 0)
            {
                for (int n = _transform.childCount - 1; n >= 0; n--)
                {
                    Recycle(_transform.GetChild(n), deeper);
                    poolController.ReturnTransformToPool(_transform.GetChild(n));
                }
            }
        }

        /// <summary>
        /// Adds the device's UTC offset in whole seconds. Example: at UTC+8 it adds 28800 to the
        /// timestamp.
        /// </summary>
        private long ConvertToLocal(long serverTimeStamp)
        {
            TimeSpan diff = DateTime.Now - DateTime.UtcNow;

            var returnValue = serverTimeStamp + (long)diff.TotalSeconds;

            return returnValue;
        }

        /// <summary>
        /// Splits on commas along with any surrounding whitespace, adds the prefix and an
        /// underscore in front, and appends .unity3d to each part. Null data gives null.
        /// </summary>
        private string[] ProcessDelimiterString(string data, string platformPrefix)
        {
            if (data == null)
            {
                return null;
            }

            if (!platformPrefix.EndsWith("_", StringComparison.Ordinal))
            {
                platformPrefix += "_";
            }

            string postfix = ".unity3d";

            string[] gameFiles = System.Text.RegularExpressions.Regex.Split(data, @"\s*,\s*");

            for (int n = 0; n < gameFiles.Length; n++)
            {
                gameFiles[n] = string.Format("{0}{1}{2}", platformPrefix, gameFiles[n], postfix);
            }

            return gameFiles;
        }

        /// <summary>
        /// Reads a per-platform code from the string: character 0 on Android and iOS, character 1
        /// on PC and Mac. Example: "12" parses "1" on Android and "2" on PC. On a desktop platform
        /// a one-character string makes Substring throw. Any other platform gets NotApplicable.
        /// </summary>
        private GameData.WebContentHandling ProcessWebContentHandlingSetting(string data, GameClientPlatform platform)
        {
            if (string.IsNullOrEmpty(data))
            {
                return GameData.WebContentHandling.NotApplicable;
            }

            // character index starts from zero.
            if (platform == GameClientPlatform.PC || platform == GameClientPlatform.Mac)
            {
                // if desktop platform, get second character
                return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(1, 1));
            }
            else if (platform == GameClientPlatform.Android || platform == GameClientPlatform.iOS)
            {
                // if mobile platform, get first character
                return (GameData.WebContentHandling)Enum.Parse(typeof(GameData.WebContentHandling), data.Substring(0, 1));
            }

            return GameData.WebContentHandling.NotApplicable;
        }

        /// <summary>
        /// "true" in any letter case means every platform. Anything else is read as a pipe list
        /// compared case-insensitively. Example: "android|ios" with target "iOS" returns true.
        /// isOnlineString must not be null, since ToLower is called on it straight away.
        /// </summary>
        private bool AdvancedOnlineCheck(string isOnlineString, string targetPlatform)
        {
            bool result = false;

            if (isOnlineString.ToLower().Equals("true"))
            {
                result = true; // all platform
            }
            else
            {
                string[] platformArray = isOnlineString.Split(new char[] { '|' });
                foreach (string platformValue in platformArray)
                {
                    if (targetPlatform.ToLower().Equals(platformValue.ToLower()))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        private GameData.Type DetectTypeHTML5(bool isWeb)
        {
            return isWeb == true ? GameData.Type.HTML5 : GameData.Type.DEFAULT;
        }

        /// <summary>
        /// Copies each element as a string in array order. An empty array gives an empty title
        /// array.
        /// </summary>
        private string[] ReadTitleLocaleArray(JSONArray localeArray)
        {
            string[] titleLocales = new string[localeArray.Count];

            for (int Ctr = 0; Ctr < localeArray.Count; Ctr++)
            {
                titleLocales[Ctr] = localeArray[Ctr];
            }

            return titleLocales;
        }

        /// <summary>
        /// Splits on the pipe character. An empty or null input gives an empty list rather than a
        /// list holding one empty string.
        /// </summary>
        private List<string> RawGameDataCollectionAsList(string _rawDataCollection)
        {
            if (string.IsNullOrEmpty(_rawDataCollection))
            {
                return new List<string>();
            }

            var splittedRawDataCollection = _rawDataCollection.Split(new Char[] { '|' });
            return splittedRawDataCollection.ToList();
        }

        /// <summary>
        /// Joins the ids with a pipe, or returns "-" for an empty list, so the stored value is
        /// never empty.
        /// </summary>
        private string GameDataListAsString(List<string> _gameDataList)
        {
            string stringConvertedGameDataList = string.Empty;

            if (_gameDataList.Count > 0)
            {
                var gameDataListAsArray = new List<string>(_gameDataList);
                stringConvertedGameDataList = string.Join("|", gameDataListAsArray.ToArray());
            }
            else
            {
                stringConvertedGameDataList = "-";
            }

            return stringConvertedGameDataList;
        }

        /// <summary>
        /// Moves the id to the front and keeps at most four entries. Example: with [a,b,c,d],
        /// playing e gives [e,a,b,c], while playing b gives [b,a,c,d]. The list is saved to
        /// PlayerPrefs only, and no update event is raised here.
        /// </summary>
        private void UpdateRecentPlayedToServer(string _recentPlayedGameId)
        {
            if (recentPlayedGameIdList.Contains(_recentPlayedGameId))
            {
                recentPlayedGameIdList.Remove(_recentPlayedGameId);
            }

            if (recentPlayedGameIdList.Count >= 4)
            {
                recentPlayedGameIdList.RemoveAt(recentPlayedGameIdList.Count - 1);
            }

            recentPlayedGameIdList.Insert(0, _recentPlayedGameId);

            string recentPlayedListJsonData = GameDataListAsString(recentPlayedGameIdList);
            PlayerPrefs.SetString(KEY_RECENT, recentPlayedListJsonData);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Writes the favourite string to PlayerPrefs and saves it at once.
        /// </summary>
        private void UpdateFavouriteToServer(string _favouriteListRawData)
        {
            PlayerPrefs.SetString(KEY_FAVOURITE, _favouriteListRawData);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// A game counts as playable when its scene content needs neither a download nor an update.
        /// </summary>
        private bool GetIsGamePlayable(GameData _gameData)
        {
            if (
                !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, _gameData.gameId) &&
                !ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredUpdate(RequestType.scene, _gameData.gameId)
                )
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Passes the current locale and both fallback textures to every active room so it can
        /// reload its thumbnail.
        /// </summary>
        private void OnRefreshGameThumbnail()
        {
            for (var i = 0; i < activeGameRoom.Count; i++)
            {
                activeGameRoom[i].SetAnimatedThumbnailContent(CurrentLocaleId, unknownSmall.texture, unknownLarge.texture);
            }
        }
    }
}
