// The Player's scene table: what each scene of the build holds (root objects, components, the inspector values a job needs),
// and the start of the stand-in servers. Scenes are not written files here: each setup builds its scene's objects.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using BriveMex;
using BriveMex.Language;

namespace Player
{
    public static class Scenes
    {
        /// <summary>A live22a production build: Configuration resolves app key _live22a and PROD from it.</summary>
        public const string AppIdentifier = "com.live22a.app";

        static GameServer.LobbyService lobbyService;

        /// <summary>The lobby stand-in this process started, or null when LOBBY_SERVER_URL named another server.</summary>
        public static GameServer.LobbyService LobbyService { get { return lobbyService; } }

        public static void Register()
        {
            Engine.SetApplicationInfo(AppIdentifier, Configuration.VERSION_STRING, "Live22", "Live22");

            Engine.RegisterScene(0, "_newAppStart", SetupAppStart);
            Engine.RegisterScene(1, "_newAppLoginMobile", SetupAppLogin);
            Engine.RegisterScene(2, "_newAppLoading", SetupAppLoading);
            Engine.RegisterScene(3, "_newAppLobbyMobile", SetupAppLobby);
            Engine.RegisterScene(4, "_newAppHtmlMobile", () => { });
            Engine.RegisterScene(5, "_newAppHtmlTournamentMobile", () => { });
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
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LOBBY_SERVER_URL")))
            {
                lobbyService = new GameServer.LobbyService();
                string url = lobbyService.Start();
                Environment.SetEnvironmentVariable("LOBBY_SERVER_URL", url);
                Console.WriteLine("[server] lobby service stand-in at " + url);
            }
            SlotScenes.StartServers(lobbyService);
            SlotScenesG2.StartServers(lobbyService);
            FishScenes.StartServers(lobbyService);
            ArcadeScenes.StartServers(lobbyService);
            TournamentScenes.StartServers(lobbyService);
            LobbyFeatures.StartServers(lobbyService);
        }

        public static void StopServers()
        {
            SlotScenes.StopServers();
            FishScenes.StopServers();
            ArcadeScenes.StopServers();
            TournamentScenes.StopServers();
            LobbyFeatures.StopServers();
            if (lobbyService != null)
            {
                lobbyService.Stop();
                lobbyService = null;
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
            Text maintenanceTitle = Label(maintenanceWin.transform, "Title", "Maintenance");
            Text maintenanceMsg = Label(maintenanceWin.transform, "Message", string.Empty);
            maintenanceWin.SetActive(false);

            LocaleDependentUITextBehaviour texts = Child(canvas.transform, "LocaleTexts").AddComponent<LocaleDependentUITextBehaviour>();
            texts.languageDependentText = new List<LocaleDependentUITextBehaviour.LocaleDependentText>
            {
                LocaleText(status, "app_checkingVersion"),
                LocaleText(maintenanceTitle, "app_maintenanceTitle"),
            };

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
            updatePanel.transform.localPosition = new Vector3(0f, -2000f, 0f);
            UpdateVersionManager updater = updatePanel.AddComponent<UpdateVersionManager>();
            Label(updatePanel.transform, "Background", string.Empty);
            Text updateDesc = Label(updatePanel.transform, "Description", string.Empty);
            Button updateButton = TextButton(updatePanel.transform, "BtnUpdate", "Update");
            GameObject indicators = Child(updatePanel.transform, "Indicators");
            GameObject spinner1 = Child(indicators.transform, "Spinner1");
            GameObject spinner2 = Child(indicators.transform, "Spinner2");
            Text percentage = Label(indicators.transform, "Percentage", "0");
            Set(updater, "updateButton", updateButton.gameObject);
            Set(updater, "titleUpdateDescription", updateDesc.gameObject);
            Set(updater, "buttonText", updateButton.GetComponentInChildren<Text>().gameObject);
            Set(updater, "background", updatePanel.transform.Find("Background").gameObject);
            Set(updater, "indicatorsParentObject", indicators);
            Set(updater, "animationObj", spinner1);
            Set(updater, "animationObj2", spinner2);
            Set(updater, "percentage", percentage.gameObject);

            AppStartController start = Child(canvas.transform, "AppStart").AddComponent<AppStartController>();
            Set(start, "maintenanceWin", maintenanceWin);
            Set(start, "maintenanceMsg", maintenanceMsg);
            Set(start, "lobbyLocale", lobbyLocale);
        }

        // ---------------- scene 1: _newAppLoginMobile ----------------
        static void SetupAppLogin()
        {
            GameObject canvas = Root("Canvas");
            GameObject loginPanel = Child(canvas.transform, "LoginPanel");

            Text lblId = Label(loginPanel.transform, "LblPlayerId", "Player ID");
            InputField inputId = InputBox(loginPanel.transform, "InputPlayerId", InputField.ContentType.Standard);
            Text lblPassword = Label(loginPanel.transform, "LblPassword", "Password");
            InputField inputPassword = InputBox(loginPanel.transform, "InputPassword", InputField.ContentType.Password);

            GameObject toggleGo = Child(loginPanel.transform, "ToggleRemember");
            Toggle toggle = toggleGo.AddComponent<Toggle>();
            toggle.isOn = false;
            Text lblRemember = Label(toggleGo.transform, "Label", "Remember me");

            Button btnLogin = TextButton(loginPanel.transform, "BtnLogin", "Login");
            Button btnRegister = TextButton(loginPanel.transform, "BtnRegister", "Register");
            Button btnLiveSupport = TextButton(loginPanel.transform, "BtnLiveSupport", "Live Support");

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
            GameObject canvas = Root("Canvas");

            // The lobby's classes join the build with the lobby issue: the scene holds those that are in it.
            Component lobby = AddByName(Child(canvas.transform, "AppLobby"), "BriveMex.AppLobbyController");
            Component playerData = AddByName(Child(canvas.transform, "PlayerData"), "BriveMex.LobbyPlayerDataController");
            Component gameList = AddByName(Child(canvas.transform, "GameList"), "BriveMex.Game.LobbyMobileGameListPanelController");
            Component jackpot = AddByName(Child(canvas.transform, "Jackpot"), "BriveMex.LobbyJackpotDataController");
            if (lobby != null)
            {
                if (playerData != null) Set(lobby, "playerDataController", playerData);
                if (gameList != null) Set(lobby, "gameListController", gameList);
                if (jackpot != null) Set(lobby, "jackpotController", jackpot);
            }
            LobbyFeatures.Setup(canvas);
        }

        static Component AddByName(GameObject go, string typeName)
        {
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
            if (root.GetComponent<PopupManager>() != null)
            {
                return;
            }
            PopupManager manager = root.AddComponent<PopupManager>();

            GameObject loading = Child(root.transform, "LoadingPanel");
            GameObject normal = Child(loading.transform, "Normal");
            normal.AddComponent<CanvasGroup>();
            Image logo = Child(normal.transform, "Logo").AddComponent<Image>();
            GameObject customLoading = Child(normal.transform, "CustomLoading");
            GameObject progress = Child(loading.transform, "ProgressBar");
            progress.AddComponent<CanvasGroup>();
            Text tip = Label(progress.transform, "TipText", string.Empty);
            Image filler = Child(progress.transform, "Filler").AddComponent<Image>();
            GameObject chipsBar = Child(progress.transform, "ChipsBar");
            Animator[] chips = new Animator[5];
            for (int i = 0; i < chips.Length; i++)
            {
                chips[i] = Child(chipsBar.transform, "Chip" + i).AddComponent<Animator>();
            }

            GameObject popup = Child(root.transform, "Popup");
            Image dim = Child(popup.transform, "DimBg").AddComponent<Image>();
            GameObject popupDefault = Child(popup.transform, "PopupDefault");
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
            Button btnTournament = TextButton(root.transform, "BtnTournamentOne", "OK");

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
            Set(manager, "chipsPos", new Vector3[0]);
            Set(manager, "panelBlocker", blocker.GetComponent<RectTransform>());
            Set(manager, "excludeGameRoom", new List<string>());
        }

        // ---------------- helpers ----------------
        static GameObject Root(string name)
        {
            return new GameObject(name, typeof(RectTransform));
        }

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

        static InputField InputBox(Transform parent, string name, InputField.ContentType contentType)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            InputField input = go.AddComponent<InputField>();
            input.textComponent = Label(go.transform, "Text", string.Empty);
            input.contentType = contentType;
            return input;
        }

        static LocaleDependentUITextBehaviour.LocaleDependentText LocaleText(Text target, string key)
        {
            LocaleDependentUITextBehaviour.LocaleDependentText entry = new LocaleDependentUITextBehaviour.LocaleDependentText();
            entry.targetTextComponent = target;
            entry.key = key;
            entry.values = new string[0];
            entry.defaultSize = target.fontSize;
            return entry;
        }

        static BaseLocaleDependentBehaviour.LobbyLocale LobbyLocale(string key)
        {
            BaseLocaleDependentBehaviour.LobbyLocale entry = new BaseLocaleDependentBehaviour.LobbyLocale();
            entry.key = key;
            entry.values = new string[0];
            return entry;
        }

        /// <summary>Sets a serialized field the way the scene file would (private [SerializeField] fields included).</summary>
        static void Set(object target, string field, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (f != null)
                {
                    f.SetValue(target, value);
                    return;
                }
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }
    }
}
