// The Player's scene table: what each scene of the build holds (root objects, components, the inspector values a job needs),
// and the start of the stand-in servers. Scenes are not written files here: each setup builds its scene's objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using BriveMex;
using BriveMex.Game;
using BriveMex.Language;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Each setup runs as a callback keyed by scene index and builds its objects from scratch under
    /// its own roots. Inspector references are filled by name through Set, so a renamed field fails
    /// with MissingMemberException while the scene is being built.
    /// </summary>
    public static class Scenes
    {
        /// <summary>A live22a production build by default (the APP_IDENTIFIER setting names another brand's build):
        /// Configuration resolves the app key (_live22a) and PROD from it.</summary>
        public static readonly string AppIdentifier = Environment.GetEnvironmentVariable("APP_IDENTIFIER") ?? "com.live22a.app";

        /// <summary>
        /// Set only when StartServers starts a lobby service itself, and cleared by StopServers;
        /// while LOBBY_SERVER_URL names another server it stays null.
        /// </summary>
        static GameServer.LobbyService lobbyService;

        /// <summary>The lobby stand-in this process started, or null when LOBBY_SERVER_URL named another server.</summary>
        public static GameServer.LobbyService LobbyService { get { return lobbyService; } }

        public static void Register()
        {
            // Application info is set before any scene is registered, with the version taken from
            // Configuration.VERSION_STRING.
            Engine.SetApplicationInfo(AppIdentifier, Configuration.VERSION_STRING, "Live22", "Live22");

            // Indices 0 to 5 are fixed here, and 0 is the scene Program loads first; the part
            // tables below register their scenes after these.
            Engine.RegisterScene(0, "_newAppStart", SetupAppStart);
            Engine.RegisterScene(1, "_newAppLoginMobile", SetupAppLogin);
            Engine.RegisterScene(2, "_newAppLoading", SetupAppLoading);
            Engine.RegisterScene(3, "_newAppLobbyMobile", SetupAppLobby);
            Engine.RegisterScene(4, "_newAppHtmlMobile", SetupAppHtml);
            // Scenes 4 and 5 share one setup, so both build the same objects.
            Engine.RegisterScene(5, "_newAppHtmlTournamentMobile", SetupAppHtml);
            SlotScenes.Register();
            SlotScenesG2.Register();
            FishScenes.Register();
            ArcadeScenes.Register();
            TournamentScenes.Register();

            // PopupManager.GetPopupResourcesInstance instantiates this Resources prefab.
            BuildPopupParent(Resources.Load<GameObject>("Prefabs/PopupParent"));
        }

        /// <summary>
        /// Starts the lobby service stand-in unless LOBBY_SERVER_URL already names a server, and points
        /// the code's server URL (Configuration.GetServerUrl) at it through that variable.
        /// </summary>
        public static void StartServers()
        {
            // Unset and empty both count as no server; when a URL is given, lobbyService stays
            // null and every part below receives null.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LOBBY_SERVER_URL")))
            {
                lobbyService = new GameServer.LobbyService();
                string url = lobbyService.Start();
                // With the variable now set, a second StartServers call finds it and starts no
                // further lobby service.
                Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", url);
                Console.WriteLine("[server] lobby service stand-in at " + url);
            }
            // Every part receives the same service object (or null), in this order, after the
            // lobby service has already been started.
            SlotScenes.StartServers(lobbyService);
            SlotScenesG2.StartServers(lobbyService);
            FishScenes.StartServers(lobbyService);
            ArcadeScenes.StartServers(lobbyService);
            TournamentScenes.StartServers(lobbyService);
            LobbyFeatures.StartServers(lobbyService);
            LobbyMiniGame.StartServers(lobbyService);
        }

        /// <summary>
        /// The parts stop before the lobby service that was handed to them.
        /// </summary>
        public static void StopServers()
        {
            SlotScenes.StopServers();
            FishScenes.StopServers();
            ArcadeScenes.StopServers();
            TournamentScenes.StopServers();
            LobbyFeatures.StopServers();
            LobbyMiniGame.StopServers();
            if (lobbyService != null)
            {
                lobbyService.Stop();
                lobbyService = null;
                // Passing null removes the variable, so a later StartServers starts a fresh
                // service.
                Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", null);
            }
        }

        // ---------------- scene 0: _newAppStart ----------------
        static void SetupAppStart()
        {
            GameObject canvas = Root("Canvas");

            // Status line, and the listener the language reply is dispatched to.
            Text status = Label(canvas.transform, "StatusText", "Checking version...");

            // Maintenance window: hidden until the status reply says maintenance.
            GameObject maintenanceWin = Child(canvas.transform, "MaintenanceWindow");
            // The title and message are children of the window, so they are hidden along with it.
            Text maintenanceTitle = Label(maintenanceWin.transform, "Title", "Maintenance");
            Text maintenanceMsg = Label(maintenanceWin.transform, "Message", string.Empty);
            // The window is made inactive after its children exist, so they are created but stay
            // hidden with it.
            maintenanceWin.SetActive(false);

            // Each entry pairs a Text with a locale key; the maintenance message has no entry here
            // and only reaches the start controller.
            LocaleDependentUITextBehaviour texts = Child(canvas.transform, "LocaleTexts").AddComponent<LocaleDependentUITextBehaviour>();
            texts.languageDependentText = new List<LocaleDependentUITextBehaviour.LocaleDependentText>
            {
                LocaleText(status, "app_checkingVersion"),
                LocaleText(maintenanceTitle, "app_maintenanceTitle"),
            };

            // Each lobby locale property gets an entry holding just its key and an empty values
            // array.
            LobbyLocaleDependentBehaviour lobbyLocale = Child(canvas.transform, "LobbyLocale").AddComponent<LobbyLocaleDependentBehaviour>();
            lobbyLocale.LocaleString = LobbyLocale("locale_string");
            lobbyLocale.TitleVersion = LobbyLocale("app_version");
            lobbyLocale.TitleUpdate = LobbyLocale("app_update");
            lobbyLocale.TitleUpdateDescription = LobbyLocale("app_updateDesc");
            lobbyLocale.TitleUpdatingDescription = LobbyLocale("app_updating");
            lobbyLocale.TitleInstall = LobbyLocale("app_install");
            lobbyLocale.TitleMaintainence = LobbyLocale("app_maintenance");
            lobbyLocale.TitleLogout = LobbyLocale("lobby_logout");
            lobbyLocale.TitleOkay = LobbyLocale("general_okay");
            lobbyLocale.TitleCancel = LobbyLocale("general_cancel");
            lobbyLocale.LobbyCashOutConfirmation = LobbyLocale("lobby_cashOutConfirmation");
            lobbyLocale.LobbyCashOutLoading = LobbyLocale("lobby_cashOutLoading");
            lobbyLocale.LobbyCashOutSuccess = LobbyLocale("lobby_cashOutSuccess");
            lobbyLocale.LobbyCashOutFailed = LobbyLocale("lobby_cashOutFailed");
            lobbyLocale.LobbyCashOutConfirm = LobbyLocale("lobby_cashOutConfirm");

            // Update panel: sits off screen until OpenUpdate moves it in.
            GameObject updatePanel = Child(canvas.transform, "UpdateVersionPanel");
            // The -2000 is the panel's local y relative to the canvas; its children keep zero
            // local positions and move with it.
            updatePanel.transform.localPosition = new Vector3(0f, -2000f, 0f);
            UpdateVersionManager updater = updatePanel.AddComponent<UpdateVersionManager>();
            Label(updatePanel.transform, "Background", string.Empty);
            Text updateDesc = Label(updatePanel.transform, "Description", string.Empty);
            Button updateButton = TextButton(updatePanel.transform, "BtnUpdate", "Update");
            GameObject indicators = Child(updatePanel.transform, "Indicators");
            GameObject spinner1 = Child(indicators.transform, "Spinner1");
            GameObject spinner2 = Child(indicators.transform, "Spinner2");
            Text percentage = Label(indicators.transform, "Percentage", "0");
            // The update manager's references are set only after every child exists, and Set finds
            // each field by name whatever its access.
            Set(updater, "updateButton", updateButton.gameObject);
            Set(updater, "titleUpdateDescription", updateDesc.gameObject);
            // GetComponentInChildren finds the Text that TextButton put under the button, and the
            // field takes that label's GameObject.
            Set(updater, "buttonText", updateButton.GetComponentInChildren<Text>().gameObject);
            // Find looks up the child named Background made above; renaming either side makes Find
            // return null, and .gameObject then throws.
            Set(updater, "background", updatePanel.transform.Find("Background").gameObject);
            Set(updater, "indicatorsParentObject", indicators);
            Set(updater, "animationObj", spinner1);
            Set(updater, "animationObj2", spinner2);
            Set(updater, "percentage", percentage.gameObject);

            // The controller is added last and filled afterwards. AddComponent on an active object
            // runs Awake and OnEnable at once, so these references arrive only after those calls
            // and are in place by Start.
            AppStartController start = Child(canvas.transform, "AppStart").AddComponent<AppStartController>();
            Set(start, "maintenanceWin", maintenanceWin);
            Set(start, "maintenanceMsg", maintenanceMsg);
            Set(start, "lobbyLocale", lobbyLocale);
        }

        // ---------------- scene 1: _newAppLoginMobile ----------------
        static void SetupAppLogin()
        {
            // Every login control hangs under LoginPanel, which the controller receives as a
            // RectTransform.
            GameObject canvas = Root("Canvas");
            GameObject loginPanel = Child(canvas.transform, "LoginPanel");

            Text lblId = Label(loginPanel.transform, "LblPlayerId", "Player ID");
            InputField inputId = InputBox(loginPanel.transform, "InputPlayerId", InputField.ContentType.Standard);
            Text lblPassword = Label(loginPanel.transform, "LblPassword", "Password");
            // The Password content type masks what is typed, while the player id box uses
            // Standard.
            InputField inputPassword = InputBox(loginPanel.transform, "InputPassword", InputField.ContentType.Password);

            GameObject toggleGo = Child(loginPanel.transform, "ToggleRemember");
            Toggle toggle = toggleGo.AddComponent<Toggle>();
            // Remember me starts off.
            toggle.isOn = false;
            Text lblRemember = Label(toggleGo.transform, "Label", "Remember me");

            Button btnLogin = TextButton(loginPanel.transform, "BtnLogin", "Login");
            Button btnRegister = TextButton(loginPanel.transform, "BtnRegister", "Register");
            Button btnLiveSupport = TextButton(loginPanel.transform, "BtnLiveSupport", "Live Support");

            // The button captions are reached through GetComponentInChildren, which finds the Text
            // each TextButton made.
            LocaleDependentUITextBehaviour texts = Child(canvas.transform, "LocaleTexts").AddComponent<LocaleDependentUITextBehaviour>();
            texts.languageDependentText = new List<LocaleDependentUITextBehaviour.LocaleDependentText>
            {
                LocaleText(lblId, "login_playerId"),
                LocaleText(lblPassword, "login_password"),
                LocaleText(lblRemember, "login_remember"),
                LocaleText(btnLogin.GetComponentInChildren<Text>(), "login_btnLogin"),
                LocaleText(btnRegister.GetComponentInChildren<Text>(), "login_btnRegister"),
                LocaleText(btnLiveSupport.GetComponentInChildren<Text>(), "login_liveSupport"),
            };

            GameObject soundGo = Child(canvas.transform, "LoginSound");
            NewAppLoginSoundController sound = soundGo.AddComponent<NewAppLoginSoundController>();
            // The BaseAudio is built here, with separate AudioSources for effects and music, each
            // on its own child of the sound object.
            sound.baseAudio = new ValbeTia.SlotMachine.Sound.AudioManager.BaseAudio();
            sound.baseAudio.asSfx = Child(soundGo.transform, "Sfx").AddComponent<AudioSource>();
            sound.baseAudio.asBGM = Child(soundGo.transform, "BGM").AddComponent<AudioSource>();

            AppLoginController login = Child(canvas.transform, "AppLogin").AddComponent<AppLoginController>();
            Set(login, "loginPanel", loginPanel.GetComponent<RectTransform>());
            Set(login, "playerIdInput", inputId);
            Set(login, "playerPasswordInput", inputPassword);
            Set(login, "toggleRemember", toggle);
            Set(login, "btnLogin", btnLogin);
            Set(login, "btnRegister", btnRegister);
            Set(login, "btnLiveSupport", btnLiveSupport);
            // The controller receives the panel, both inputs, the toggle, three buttons and the
            // sound controller; each name must match a member on its type or on one of its bases.
            Set(login, "soundController", sound);
        }

        // ---------------- scene 2: _newAppLoading ----------------
        static void SetupAppLoading()
        {
            // The loading bar itself belongs to the persistent PopupManager.
            Root("AppLoading").AddComponent<AppLoadingController>();
        }

        // ---------------- scene 3: _newAppLobbyMobile ----------------
        static void SetupAppLobby()
        {
            // The canvas is the scene's live root; the prefabs root made next sits beside it, not
            // under it.
            GameObject canvas = Root("Canvas");
            // Prefabs the scene refers to (tiles, pages): held under an inactive root, so only their copies run.
            GameObject prefabs = Root("Prefabs");
            // SetActive(false) on the root leaves every prefab below it inactive in the hierarchy
            // while their own active flags stay true.
            prefabs.SetActive(false);

            // The lobby controller is added first but gets its three references only at the end,
            // once the player data, jackpot and game list controllers exist.
            AppLobbyController lobby = Child(canvas.transform, "AppLobby").AddComponent<AppLobbyController>();

            LobbyPlayerDataController playerData = Child(canvas.transform, "PlayerData").AddComponent<LobbyPlayerDataController>();
            // The refresh button (shown after 15 s without an answer) asks for the player data at once.
            Button btnRefresh = TextButton(playerData.transform, "BtnRefresh", "Refresh");
            // The listener calls StartRefreshPlayerData directly on click, and the same button is
            // also handed to the controller.
            btnRefresh.onClick.AddListener(playerData.StartRefreshPlayerData);
            Set(playerData, "btnRefresh", btnRefresh);

            LobbyJackpotDataController jackpot = Child(canvas.transform, "Jackpot").AddComponent<LobbyJackpotDataController>();
            // The jackpot label starts at 0 and sits under the jackpot controller's own object.
            Set(jackpot, "txtJackpotValue", Label(jackpot.transform, "txtJackpotValue", "0"));

            // Tiles, pages and dots go under the inactive prefabs root, while the live panel goes
            // under the canvas.
            BriveMex.Game.LobbyMobileGameListPanelController gameList = SetupGameList(canvas, prefabs);

            Set(lobby, "playerDataController", playerData);
            Set(lobby, "gameListController", gameList);
            Set(lobby, "jackpotController", jackpot);
            // The feature and mini game parts are set up only after the lobby's own references are
            // filled.
            LobbyFeatures.Setup(canvas);
            LobbyMiniGame.Setup(canvas);
            // The lobby's one sound controller (LobbyFeatures may hand the game list its own) plays the game list's effects too.
            AddGameListSounds((NewAppLobbySoundController)SceneKit.Get(gameList, "soundController"));
        }

        /// <summary>
        /// The order sets each tab's filterPriority: Hot is 0, All is 1, and GiveawayEvent, the
        /// twelfth, is 11.
        /// </summary>
        static readonly FilterType[] FilterTabs =
        {
            FilterType.Hot, FilterType.All, FilterType.Slot, FilterType.Arcade, FilterType.Table, FilterType.LiveCasino,
            FilterType.FunGame, FilterType.Tournament, FilterType.Favourite, FilterType.RecentPlayed, FilterType.SpecialEvent, FilterType.GiveawayEvent,
        };

        /// <summary>
        /// The game list panel: two page scrollers (game pages, special events), the page dots, the empty-list notes,
        /// one filter tab per FilterType (BtnFilter{type}), and the prefabs of a page, a column and a game tile.
        /// </summary>
        static BriveMex.Game.LobbyMobileGameListPanelController SetupGameList(GameObject canvas, GameObject prefabs)
        {
            // The panel and both page scrollers share one size, 1280 by 560.
            GameObject panel = Child(canvas.transform, "GameList");
            panel.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 560f);
            BriveMex.Game.LobbyMobileGameListPanelController gameList = panel.AddComponent<BriveMex.Game.LobbyMobileGameListPanelController>();

            // Pool is a live child of the panel, not part of the inactive prefabs root.
            Set(gameList, "mPoolParent", Child(panel.transform, "Pool").transform);
            // Both scrollers come from PageScroller, each with its own content, arrow buttons and
            // looping component.
            Set(gameList, "mHorizontalScrollSnap", PageScroller(panel.transform, "mHorizontalScrollSnap"));
            Set(gameList, "mSpecialEventScrollRectParent", PageScroller(panel.transform, "mSpecialEventScrollRectParent"));

            GameObject dots = Child(panel.transform, "Pagination");
            // The dot is a prefab under the inactive root, while its parent is live and groups the
            // dots with a ToggleGroup and a CanvasGroup.
            ScrollSnapPagination pagination = dots.AddComponent<ScrollSnapPagination>();
            GameObject dotParent = Child(dots.transform, "Dots");
            dotParent.AddComponent<ToggleGroup>();
            dotParent.AddComponent<CanvasGroup>();
            GameObject dot = Child(prefabs.transform, "PageDot");
            dot.AddComponent<Toggle>();
            Set(pagination, "paginationBullet", dot);
            Set(pagination, "paginationParent", dotParent.GetComponent<RectTransform>());
            Set(gameList, "mPagination", pagination);

            // Each note is a label made invisible by a zero-alpha CanvasGroup, and the controller
            // receives the CanvasGroup, not the Text.
            Set(gameList, "mComingSoon", Note(panel.transform, "ComingSoon", "Coming soon"));
            Set(gameList, "mEmptyFavorite", Note(panel.transform, "EmptyFavourite", "No favourite games yet"));
            Set(gameList, "mEmptyRecent", Note(panel.transform, "EmptyRecent", "No recently played games"));
            // Minimum and maximum padding are both 20 by 20, with 10 of spacing between items.
            Set(gameList, "LayoutPaddingMin", new Vector2Int(20, 20));
            Set(gameList, "LayoutPaddingMax", new Vector2Int(20, 20));
            Set(gameList, "LayoutSpacing", 10f);

            // Thumbnail sizes come from the unknown (placeholder) sprites: a large tile is 2 small ones high.
            Set(gameList, "unknownLarge", BlankSprite("unknownLarge", 240, 300));
            // Two small thumbnails of 145 plus the 10 of LayoutSpacing come to 300, the large
            // height; both are 240 wide.
            Set(gameList, "unknownSmall", BlankSprite("unknownSmall", 240, 145));

            // A page lays its columns out side by side and a column stacks its tiles;
            // gameDataItemParent takes the column prefab.
            GameObject page = Child(prefabs.transform, "GamePage");
            page.AddComponent<HorizontalLayoutGroup>();
            Set(gameList, "gameDataPage", page);
            GameObject column = Child(prefabs.transform, "GameColumn");
            column.AddComponent<VerticalLayoutGroup>();
            Set(gameList, "gameDataItemParent", column);
            // The field takes the tile GameObject that GameTile returns, not its GameRoom
            // component.
            Set(gameList, "gameRoomButton", GameTile(prefabs.transform));
            GameObject banner = Child(prefabs.transform, "TopGameBanner");
            banner.AddComponent<CanvasGroup>();
            // The top game banner prefab carries only a CanvasGroup.
            Set(gameList, "topGameBanner", banner);

            // FilterButton is a non-public type nested in the base game list controller. With only
            // NonPublic given, GetNestedType returns null if the type is renamed or made public,
            // and the CreateInstance calls below then throw.
            Type filterButtonType = typeof(BriveMex.Game.BaseGameListController).GetNestedType("FilterButton", BindingFlags.NonPublic);
            GameObject tabs = Child(panel.transform, "FilterTabs");
            // A typed FilterButton array, so that the controller's field can take it where an
            // object[] would not fit.
            Array filterButtons = Array.CreateInstance(filterButtonType, FilterTabs.Length);
            for (int i = 0; i < FilterTabs.Length; i++)
            {
                object filter = Activator.CreateInstance(filterButtonType, true);
                // Each tab is a TextButton named after its type under FilterTabs, for example
                // BtnFilterHot labelled Hot.
                Set(filter, "targetButton", TextButton(tabs.transform, "BtnFilter" + FilterTabs[i], FilterTabs[i].ToString()));
                Set(filter, "filterType", FilterTabs[i]);
                Set(filter, "filterPriority", i);
                filterButtons.SetValue(filter, i);
            }
            // All twelve tabs are assigned together once every one has been filled.
            Set(gameList, "filterToggleButtonArr", filterButtons);

            // This controller starts with an empty clip array; the lobby setup later adds the game
            // list's effects to whichever controller the list then holds.
            GameObject soundGo = Child(panel.transform, "GameListSound");
            NewAppLobbySoundController sound = soundGo.AddComponent<NewAppLobbySoundController>();
            sound.baseAudio = new ValbeTia.SlotMachine.Sound.AudioManager.BaseAudio();
            sound.baseAudio.asSfx = Child(soundGo.transform, "Sfx").AddComponent<AudioSource>();
            sound.baseAudio.asBGM = Child(soundGo.transform, "BGM").AddComponent<AudioSource>();
            // An empty array rather than null.
            Set(sound, "audioClips", new NewAppLobbySoundController.AudioClipProperties[0]);
            Set(gameList, "soundController", sound);
            return gameList;
        }

        /// <summary>The effects the game list plays (tile click, download, favourite, page scroll), added where missing.</summary>
        static void AddGameListSounds(NewAppLobbySoundController sound)
        {
            // The current clips are copied into a list, with a null array counting as empty.
            List<NewAppLobbySoundController.AudioClipProperties> clips = new List<NewAppLobbySoundController.AudioClipProperties>(
                (NewAppLobbySoundController.AudioClipProperties[])SceneKit.Get(sound, "audioClips") ?? new NewAppLobbySoundController.AudioClipProperties[0]);
            foreach (string key in new[] { "selectgame", "selectgame-tournament", "downloadgame", "favourite", "pagescroll" })
            {
                // A key already present is left alone, so running this twice adds no duplicates.
                if (clips.Exists(c => c.key == key)) continue;
                NewAppLobbySoundController.AudioClipProperties clip = new NewAppLobbySoundController.AudioClipProperties();
                clip.key = key;
                // Each added clip has 4410 samples on one channel at 44100 Hz, which is 0.1 s, and
                // no sample data is written to it.
                clip.clip = AudioClip.Create(key, 4410, 1, 44100, false);
                clips.Add(clip);
            }
            // The list is written back as a new array, because changes made to the copy never
            // reach the controller.
            Set(sound, "audioClips", clips.ToArray());
        }

        // A horizontal page scroller: a ScrollRect whose content holds the pages, arrow buttons, and looping pages.
        static UnityEngine.UI.Extensions.HorizontalScrollSnap PageScroller(Transform parent, string name)
        {
            GameObject go = Child(parent, name);
            go.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 560f);
            ScrollRect scroll = go.AddComponent<ScrollRect>();
            GameObject content = Child(go.transform, "Content");
            // The Content child holds the pages, and the scroller's own rect serves as the
            // viewport.
            scroll.content = content.GetComponent<RectTransform>();
            scroll.viewport = go.GetComponent<RectTransform>();
            UnityEngine.UI.Extensions.HorizontalScrollSnap snap = go.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
            // The snap keeps the arrow buttons as GameObjects; they sit beside Content, not inside
            // it.
            snap.NextButton = TextButton(go.transform, "NextButton", ">").gameObject;
            snap.PrevButton = TextButton(go.transform, "PrevButton", "<").gameObject;
            // Looping is a separate component on the same object as the snap.
            go.AddComponent<UnityEngine.UI.Extensions.UI_InfiniteScroll>();
            return snap;
        }

        /// <summary>
        /// Hidden by alpha rather than by SetActive, so the label stays active in the hierarchy.
        /// </summary>
        static CanvasGroup Note(Transform parent, string name, string text)
        {
            Text label = Label(parent, name, text);
            CanvasGroup group = label.gameObject.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            return group;
        }

        static Sprite BlankSprite(string name, int width, int height)
        {
            // The texture has the given size, and its pixels are never set. The sprite covers all
            // of it with a centre pivot, so its rect carries the thumbnail size.
            Texture2D texture = new Texture2D(width, height);
            texture.name = name;
            Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, width, height), new Vector2(0.5f, 0.5f));
            sprite.name = name;
            return sprite;
        }

        /// <summary>
        /// The game tile prefab (BriveMex.Game.GameRoom): a button over the thumbnail, with its title, label, download
        /// ring and icons, and the favourite toggle. The pool names its copies GameRoom_0, GameRoom_1...
        /// </summary>
        static GameObject GameTile(Transform prefabs)
        {
            GameObject tile = Child(prefabs, "GameRoom");
            // 240 by 300 matches the large placeholder sprite.
            tile.GetComponent<RectTransform>().sizeDelta = new Vector2(240f, 300f);
            CanvasGroup tileGroup = tile.AddComponent<CanvasGroup>();
            tile.AddComponent<Image>();
            tile.AddComponent<Button>();
            // GameRoom sits on the tile root beside its CanvasGroup, Image and Button.
            BriveMex.Game.GameRoom room = tile.AddComponent<BriveMex.Game.GameRoom>();

            GameObject container = Child(tile.transform, "Container");
            GameObject frame = Child(container.transform, "Frame");
            GameObject thumbnailParent = Child(container.transform, "ThumbnailContainer");
            RawImage thumbnail = Child(thumbnailParent.transform, "Thumbnail").AddComponent<RawImage>();
            GameObject info = Child(container.transform, "Info");
            Image label = Child(info.transform, "Label").AddComponent<Image>();
            Image progress = Child(info.transform, "DownloadProgress").AddComponent<Image>();
            GameObject title = Child(info.transform, "Title");
            CanvasGroup titleGroup = title.AddComponent<CanvasGroup>();
            Label(title.transform, "Text", string.Empty);
            GameObject favourite = Child(info.transform, "Favourite");
            CanvasGroup favouriteGroup = favourite.AddComponent<CanvasGroup>();
            // The favourite group starts at zero alpha, and its toggle starts off.
            favouriteGroup.alpha = 0f;
            GameObject toggleGo = Child(favourite.transform, "ToggleFavourite");
            toggleGo.AddComponent<Image>();
            Toggle toggle = toggleGo.AddComponent<Toggle>();
            toggle.isOn = false;

            Set(room, "thisCanvasGroup", tileGroup);
            Set(room, "thisContainer", container.GetComponent<RectTransform>());
            Set(room, "imgThumbnail", thumbnail);
            Set(room, "imgLabel", label);
            Set(room, "imgDownloadProgressFiller", progress);
            // Each icon is an Image with a zero-alpha CanvasGroup made by Icon, so every one
            // starts invisible.
            Set(room, "downloadThumbnailIndicatorContainer", Icon(info.transform, "LoadingThumbnail"));
            Set(room, "gameTitleContainer", titleGroup);
            Set(room, "toggleFavouriteContainer", favouriteGroup);
            Set(room, "cancelIconContainer", Icon(info.transform, "CancelIcon"));
            Set(room, "updateIconContainer", Icon(info.transform, "UpdateIcon"));
            Set(room, "downloadIconContainer", Icon(info.transform, "DownloadIcon"));
            Set(room, "willBeBackContainer", Icon(info.transform, "WillBeBack"));
            Set(room, "toggleFavourite", toggle);
            // The frame, thumbnail and info containers are handed over as RectTransforms.
            Set(room, "frameContainer", frame.GetComponent<RectTransform>());
            Set(room, "thumbnailContainer", thumbnailParent.GetComponent<RectTransform>());
            Set(room, "infoContainer", info.GetComponent<RectTransform>());
            // The game-mode thumbnail is a prefab of its own, beside the tile.
            GameObject gameMode = Child(prefabs, "GameModeThumbnail");
            // The room receives the handler component, not the GameObject it sits on.
            Set(room, "prefabGameMode", gameMode.AddComponent<BriveMex.Game.GameModePrefabGameRoomHandler>());
            return tile;
        }

        static CanvasGroup Icon(Transform parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            return group;
        }

        // ---------------- scenes 4 and 5: _newAppHtmlMobile, _newAppHtmlTournamentMobile ----------------
        /// <summary>
        /// The in-app web page (HTML5 game, live casino, event, register, wallet, live support): BaseHTMLController with
        /// its web view (the UniWebView stand-in), the transition cover, the error log and the buttons back to the lobby.
        /// </summary>
        static void SetupAppHtml()
        {
            // The page objects are built even when the controller type turns out to be missing.
            GameObject canvas = Root("Canvas");
            GameObject html = Child(canvas.transform, "HtmlPage");
            GameObject mobile = Child(html.transform, "MobileWebView");
            // Only the mobile side gets a web view component; the desktop browser and its controls
            // are empty objects.
            mobile.AddComponent<UniWebView>();
            GameObject desktop = Child(html.transform, "DesktopBrowser");
            GameObject desktopControls = Child(html.transform, "DesktopBrowserControls");
            // Transition and ButtonHolder each get an Animator, with no controller assigned here.
            Animator transition = Child(html.transform, "Transition").AddComponent<Animator>();
            GameObject log = Child(html.transform, "Log");
            Text message = Label(log.transform, "Message", string.Empty);
            Button btnOk = TextButton(log.transform, "BtnOk", "OK");
            GameObject buttons = Child(html.transform, "ButtonHolder");
            buttons.AddComponent<Animator>();
            Button btnLobby = TextButton(buttons.transform, "BtnLobby", "Lobby");
            GameObject navigation = Child(html.transform, "NavigationBar");
            Button btnBack = TextButton(navigation.transform, "BtnBackLobby", "Back");

            // The controller goes on its own child of the canvas; AddByName returns null when the
            // type is absent.
            Component controller = AddByName(Child(canvas.transform, "HtmlController"), "BaseHTMLController");
            if (controller == null)
            {
                // Without the controller, the scene keeps its bare objects and none of them is
                // wired.
                return;
            }
            Set(controller, "mobileWebview", mobile);
            Set(controller, "desktopBrowser", desktop);
            Set(controller, "desktopBrowserControls", desktopControls);
            Set(controller, "transitionAnimator", transition);
            Set(controller, "logObject", log);
            Set(controller, "message", message);
            Set(controller, "btnOk", btnOk);
            Set(controller, "btnLobby", btnLobby);
            Set(controller, "btnBackLobbyMobile", btnBack);
            Set(controller, "buttonHolder", buttons);
        }

        // A class of the game found by name: null while it is not in the build.
        static Component AddByName(GameObject go, string typeName)
        {
            // Searches only the assembly that holds the game manager type. The name must be
            // namespace-qualified, so BaseHTMLController is looked up in the global namespace.
            Type type = typeof(ValbeTiaGameManager).Assembly.GetType(typeName);
            return type == null ? null : go.AddComponent(type);
        }

        // ---------------- the PopupManager prefab (Resources "Prefabs/PopupParent") ----------------
        /// <summary>
        /// Fills the blank prefab with what it holds: the popup panels with "parent/message" texts and
        /// their buttons, the loading screen with its progress bar and chips, and the iPhone X blocker.
        /// </summary>
        static void BuildPopupParent(GameObject root)
        {
            // A prefab that already carries a PopupManager was filled before, so a repeat call
            // leaves it as it is.
            if (root.GetComponent<PopupManager>() != null)
            {
                return;
            }
            // The manager goes on the root, and all of its references are set at the end, once
            // every child exists.
            PopupManager manager = root.AddComponent<PopupManager>();

            GameObject loading = Child(root.transform, "LoadingPanel");
            GameObject normal = Child(loading.transform, "Normal");
            normal.AddComponent<CanvasGroup>();
            Image logo = Child(normal.transform, "Logo").AddComponent<Image>();
            GameObject customLoading = Child(loading.transform, "CustomLoading");
            GameObject progress = Child(loading.transform, "ProgressBar");
            progress.AddComponent<CanvasGroup>();
            Text tip = Label(progress.transform, "TipText", string.Empty);
            Image filler = Child(progress.transform, "Filler").AddComponent<Image>();
            GameObject chipsBar = Child(progress.transform, "ChipsBar");
            // Five chips, Chip0 to Chip4, each with its own Animator, are handed over as one
            // array.
            Animator[] chips = new Animator[5];
            for (int i = 0; i < chips.Length; i++)
            {
                chips[i] = Child(chipsBar.transform, "Chip" + i).AddComponent<Animator>();
            }

            GameObject popup = Child(root.transform, "Popup");
            Image dim = Child(popup.transform, "DimBg").AddComponent<Image>();
            GameObject popupDefault = Child(popup.transform, "PopupDefault");
            // The default and tournament panels share the same parent/message layout, but only the
            // default one has a loading indicator.
            GameObject defaultParent = Child(popupDefault.transform, "parent");
            Label(defaultParent.transform, "message", string.Empty);
            GameObject indicator = Child(defaultParent.transform, "LoadingIndicator");
            GameObject popupTournament = Child(popup.transform, "PopupTournament");
            GameObject tournamentParent = Child(popupTournament.transform, "parent");
            Label(tournamentParent.transform, "message", string.Empty);

            // The buttons sit outside the panels: ShowPopup labels them (GetComponentInChildren, active
            // objects only) while the panels are still hidden.
            Button btnOne = TextButton(root.transform, "BtnOne", "OK");
            Button btnTwo = TextButton(root.transform, "BtnTwo", "Cancel");
            // The tournament popup has one button of its own.
            Button btnTournament = TextButton(root.transform, "BtnTournamentOne", "OK");

            // The blocker is an empty object, handed over as a RectTransform.
            GameObject blocker = Child(root.transform, "Blocker");

            Set(manager, "popupParent", popup.GetComponent<RectTransform>());
            Set(manager, "loadingPanel", loading.GetComponent<RectTransform>());
            Set(manager, "dimBg", dim);
            Set(manager, "popupDefaultPanel", popupDefault.GetComponent<RectTransform>());
            Set(manager, "btnDefaultOne", btnOne);
            Set(manager, "btnDefaultTwo", btnTwo);
            Set(manager, "panelLoadingIndicator", indicator.GetComponent<RectTransform>());
            Set(manager, "popupTournamentPanel", popupTournament.GetComponent<RectTransform>());
            Set(manager, "btnTournamentOne", btnTournament);
            Set(manager, "parentNormal", normal.GetComponent<CanvasGroup>());
            Set(manager, "imgLogo", logo);
            Set(manager, "customLoadingParent", customLoading);
            Set(manager, "parentProgressBar", progress.GetComponent<CanvasGroup>());
            Set(manager, "txtLoadingText", tip);
            Set(manager, "progressFillerImage", filler);
            Set(manager, "chipsLoadingBar", chipsBar);
            Set(manager, "chips", chips);
            // chipsPos starts as an empty array and excludeGameRoom as an empty list, rather than
            // null.
            Set(manager, "chipsPos", new Vector3[0]);
            Set(manager, "panelBlocker", blocker.GetComponent<RectTransform>());
            Set(manager, "excludeGameRoom", new List<string>());
        }

        // ---------------- helpers ----------------
        static GameObject Root(string name)
        {
            // A root has no parent and carries a RectTransform from creation.
            return new GameObject(name, typeof(RectTransform));
        }

        /// <summary>
        /// Scenes declares its own Child, Label and TextButton taking a Transform, so SceneKit's
        /// GameObject overloads imported with using static are not considered inside this class;
        /// callers pass .transform instead.
        /// </summary>
        static GameObject Child(Transform parent, string name)
        {
            GameObject go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent, false);
            return go;
        }

        static Text Label(Transform parent, string name, string text)
        {
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static Button TextButton(Transform parent, string name, string text)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Label(go.transform, "Text", text);
            return button;
        }

        /// <summary>
        /// The field's text component is a Text child named Text, and contentType decides whether
        /// the input is masked.
        /// </summary>
        static InputField InputBox(Transform parent, string name, InputField.ContentType contentType)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            InputField input = go.AddComponent<InputField>();
            input.textComponent = Label(go.transform, "Text", string.Empty);
            input.contentType = contentType;
            return input;
        }
    }
}
