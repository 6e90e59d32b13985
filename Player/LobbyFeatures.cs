// The Player's lobby features: what the lobby scene holds for them (statement, announcements, promotions, gifts, profile, settings,
// web pages, PelveRix panels, mini game), added to the lobby scene's canvas.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using BriveMex;
using BriveMex.Language;
using BriveMex.Utils;
using static Player.SceneKit;

namespace Player
{
    /// <summary>
    /// Builds every lobby feature from code. Setup creates child objects under the lobby canvas,
    /// adds the components, and fills their members by name through Set. The bundle hook does the
    /// same for gift game prefabs when they load. A popup's show, close, target rect and dim
    /// background all go through SetPopup, and its panel starts hidden through Panel.
    /// </summary>
    public static class LobbyFeatures
    {
        /// <summary>Called at the end of the lobby scene's setup with its canvas.</summary>
        public static void Setup(GameObject canvas)
        {
            // Prefab templates: their holder is inactive so they do not run, their clones do.
            GameObject templates = Child(canvas, "Templates");
            // Deactivated before any feature adds components under it, so components on template
            // children get no Awake or Start until a clone sits in an active hierarchy. Every
            // prefab below sits under this holder: pages, bullets, banners, the gift card and the
            // statement layouts.
            templates.SetActive(false);

            GameObject side = Child(canvas, "SidePanel");
            // One text list serves the whole lobby. Label appends every keyed text to it,
            // whichever feature builds that text, so the list has to exist before the first
            // feature runs.
            LocaleDependentUITextBehaviour sideTexts = side.AddComponent<LocaleDependentUITextBehaviour>();
            sideTexts.languageDependentText = new List<LocaleDependentUITextBehaviour.LocaleDependentText>();

            LobbyLocaleDependentBehaviour lobbyLocale = Child(canvas, "LobbyLocale").AddComponent<LobbyLocaleDependentBehaviour>();
            // Each title of the lobby locale component comes from LobbyLocale with its key. The
            // same object is later handed to both logout and settings, which read it.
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

            // Features are built in this order, each inside Feature, so an exception in one leaves
            // the earlier ones built and lets the later ones run. Sound is built before profile
            // and gifts, and the gift hook is attached just before gifts.
            Feature("statement", () => SetupStatement(canvas, side, sideTexts, templates));
            Feature("logout", () => SetupLogout(canvas, side, sideTexts, lobbyLocale));
            Feature("settings", () => SetupSettings(canvas, side, sideTexts, lobbyLocale));
            Feature("sound", () => SetupSound(canvas));
            Feature("profile", () => SetupProfile(canvas, side, sideTexts));
            Feature("nickname", () => SetupNickname(canvas, sideTexts));
            Feature("announcement", () => SetupAnnouncement(canvas, side, sideTexts, templates));
            Feature("promotion", () => SetupPromotion(canvas, sideTexts, templates));
            // HookBundleAssets sits outside Feature. Because of bundleHooked it subscribes only
            // once, so StartServers calling it first adds no second handler.
            HookBundleAssets();
            Feature("gifts", () => SetupGifts(canvas, side, sideTexts, templates));
            Feature("wallet", () => SetupWallet(canvas, side, sideTexts));
            Feature("special events", () => SetupSpecialEvents(canvas, templates));
            Feature("version, about, patch notes", () => SetupInfo(canvas, side, sideTexts));
            Feature("survey", () => SetupSurvey(canvas, sideTexts));
            Feature("contact us, cash market, news", () => SetupCashMarket(canvas, side, templates));
        }

        // ---------------- contact us list, cash market and news pages (PelveRix.CashMarket) ----------------
        static void SetupCashMarket(GameObject canvas, GameObject side, GameObject templates)
        {
            // The contact list, its spinner and the row template are handed to the contact
            // controller by member name through Set.
            GameObject contactGo = Child(canvas, "ContactUs");
            PelveRix.CashMarket.ContactUsController contact = contactGo.AddComponent<PelveRix.CashMarket.ContactUsController>();
            GameObject contactPanel = Panel(contactGo, "ContactUsPanel");
            Set(contact, "refParent", Child(contactPanel, "ContactUsList").GetComponent<RectTransform>());
            Set(contact, "objSpinner", Child(contactPanel, "ContactUsSpinner"));
            // One row per channel: platform, address and the platform's icon.
            GameObject item = Child(templates, "ContactUsItem");
            PelveRix.CashMarket.ContactUsDataItem row = item.AddComponent<PelveRix.CashMarket.ContactUsDataItem>();
            Set(row, "txtPlatform", Label(item, "TxtPlatform", string.Empty, null, null));
            Set(row, "txtContent", Label(item, "TxtContent", string.Empty, null, null));
            Set(row, "imgIcon", Child(item, "Icon").AddComponent<Image>());
            // An array of twelve empty sprite slots; no sprite is loaded into it here.
            Set(row, "iconSprites", new Sprite[12]);
            Set(contact, "dataItem", row);
            // Contact Us opens from a side panel button and closes with the X inside its own
            // panel. SetPopup also adds the dim background button to that panel.
            SetPopup(contact, TextButton(side, "BtnContactUs", "Contact Us", null, null), TextButton(contactPanel, "BtnContactUsClose", "X", null, null), contactPanel);

            // Cash market and news share WebPanel's layout. They differ only in their controller
            // type, their name prefix and the button that opens them.
            WebPanel(Child(canvas, "CashMarket").AddComponent<PelveRix.CashMarket.CashMarketController>(), "CashMarket", TextButton(side, "BtnCashMarket", "Cash Market", null, null));
            // The news button shows only when a news page is set.
            Button btnNews = TextButton(side, "BtnNews", "News", null, null);
            btnNews.gameObject.SetActive(false);
            WebPanel(Child(canvas, "News").AddComponent<PelveRix.CashMarket.NewsController>(), "News", btnNews);
        }

        /// <summary>A page popup: its spinner, the reference rect the web view fits, and the web view the controller clones under it.</summary>
        static void WebPanel(PopupPanelBehaviour popup, string name, Button btnShow)
        {
            // Builds, for the name "CashMarket", a CashMarketPanel under the controller's object,
            // holding CashMarketSpinner, CashMarketWebRef, CashMarketWebView and a
            // BtnCashMarketClose button. The CanvasGroup added first sits on the popup object
            // itself, beside the panel's own group from Panel.
            popup.gameObject.AddComponent<CanvasGroup>();
            GameObject panel = Panel(popup.gameObject, name + "Panel");
            GameObject spinner = Child(panel, name + "Spinner");
            spinner.AddComponent<Image>();
            spinner.AddComponent<CanvasRenderer>();
            GameObject webRef = Child(panel, name + "WebRef");
            webRef.AddComponent<CanvasRenderer>();
            GameObject view = Child(panel, name + "WebView");
            // The view object is made inactive before its component is added, so this template
            // view does not run on its own.
            view.SetActive(false);
            Set(popup, "spinner", spinner);
            Set(popup, "webRef", webRef);
            Set(popup, "mobileWebview", view.AddComponent<UniWebView>());
            SetPopup(popup, btnShow, TextButton(panel, "Btn" + name + "Close", "X", null, null), panel);
        }

        // ---------------- picture poll popup with its form POST (PelveRix.SurveyController) ----------------
        static void SetupSurvey(GameObject canvas, LocaleDependentUITextBehaviour sideTexts)
        {
            GameObject popup = Child(canvas, "Survey");
            PelveRix.SurveyController survey = popup.AddComponent<PelveRix.SurveyController>();
            GameObject panel = Panel(popup, "SurveyPanel");
            Set(survey, "txtTitle", Label(panel, "TxtSurveyTitle", "Which game do you like best?", sideTexts, "survey_title"));
            // The labels fix the number of answers: three toggles, three frames and three items
            // named SurveyAnswerA to SurveyAnswerC. The same array is handed over as
            // strAnswerLabels, so adding a label adds an answer everywhere.
            string[] labels = { "A", "B", "C" };
            Toggle[] answers = new Toggle[labels.Length];
            Image[] frames = new Image[labels.Length];
            for (int i = 0; i < labels.Length; i++)
            {
                GameObject answer = Child(panel, "SurveyAnswer" + labels[i]);
                answer.AddComponent<CanvasGroup>();
                answers[i] = answer.AddComponent<Toggle>();
                frames[i] = Child(answer, "Frame").AddComponent<Image>();
                ContentSectionItem item = answer.AddComponent<ContentSectionItem>();
                // Each answer's item registers its picture under "Img" and its loading mark under
                // "Loading" in a single properties array.
                Set(item, "properties", new[]
                {
                    Property("Img", Child(answer, "Img").AddComponent<RawImage>(), ContentSectionItem.PropertiesType.RawImage),
                    Property("Loading", Child(answer, "Loading").AddComponent<Image>(), ContentSectionItem.PropertiesType.Image),
                });
                // Answers start inactive, each keeping its own CanvasGroup.
                answer.SetActive(false);
            }
            // One answer at a time, and the frames follow the choice.
            ToggleGroup group = panel.AddComponent<ToggleGroup>();
            // allowSwitchOff lets every toggle be off at once, both at the start and after the
            // chosen toggle is clicked again.
            group.allowSwitchOff = true;
            foreach (Toggle t in answers)
            {
                t.group = group;
                // The listener drops the bool, so CheckToggleStatus runs on every change.
                // Switching from A to B fires it twice: once for A going off and once for B going
                // on.
                t.onValueChanged.AddListener(_ => survey.CheckToggleStatus());
            }
            Set(survey, "toggleAnswer", answers);
            Set(survey, "imgBaseFrame", frames);
            Set(survey, "strAnswerLabels", labels);
            Set(survey, "waitTime", 1.5f);
            // Submit and the poll's texts carry keys, so they follow the locale; the X close
            // button keeps its fixed text.
            Set(survey, "btnSubmit", TextButton(panel, "BtnSurveySubmit", "Submit", sideTexts, "survey_submit"));
            Set(survey, "btnClose", TextButton(panel, "BtnSurveyClose", "X", null, null));
            GameObject success = Child(panel, "SurveySuccess");
            // The success and fail parts each get a CanvasGroup, a text and an OK button, handed
            // over as separate members.
            Set(survey, "cgSuccess", success.AddComponent<CanvasGroup>());
            Set(survey, "txtSuccess", Label(success, "Text", "Thank you!", sideTexts, "survey_thanks"));
            Set(survey, "btnOk", TextButton(success, "BtnSurveyOk", "OK", null, null));
            GameObject fail = Child(panel, "SurveyFail");
            Set(survey, "cgFail", fail.AddComponent<CanvasGroup>());
            Set(survey, "txtFail", Label(fail, "Text", "Please try again.", sideTexts, "survey_failed"));
            Set(survey, "btnFail", TextButton(fail, "BtnSurveyFailOk", "OK", null, null));
            Set(survey, "obAlert", Label(panel, "SurveyAlert", "Please pick an answer.", sideTexts, "survey_pick").gameObject);
            Set(survey, "dimImage", Child(panel, "SurveyDim"));
            Set(survey, "targetRectTransform", panel.GetComponent<RectTransform>());
        }

        // ---------------- wallet, top-up, transfer, gift code, live support... pages (WalletController) ----------------
        static void SetupWallet(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts)
        {
            // Every wallet button sits on the side panel. Labels with a key follow the locale
            // through sideTexts; the Fan Page label has none and keeps its English text.
            WalletController wallet = Child(canvas, "Wallet").AddComponent<WalletController>();
            Set(wallet, "btnActiveWallet", TextButton(side, "BtnWallet", "Wallet", sideTexts, "lobby_wallet"));
            Set(wallet, "btnActiveTopup", TextButton(side, "BtnTransfer", "Transfer", sideTexts, "lobby_transfer"));
            Set(wallet, "btnActiveReload", TextButton(side, "BtnTopUp", "Top Up", sideTexts, "lobby_topUp"));
            Set(wallet, "btnActiveGiftCode", TextButton(side, "BtnGiftCode", "Gift Code", sideTexts, "lobby_giftCode"));
            Set(wallet, "btnActiveFb", TextButton(side, "BtnFanPage", "Fan Page", null, null));
            Set(wallet, "btnActiveSupportUrl", TextButton(side, "BtnLiveSupport", "Live Support", sideTexts, "login_liveSupport"));
            // These three carry an icon and a description (the tournament one a glow too), which the controller greys out.
            Set(wallet, "btnActiveLiveShow", IconButton(side, "BtnLiveShow", "Live Show", sideTexts, "lobby_liveShow"));
            Button tourShow = IconButton(side, "BtnTourReplay", "Tournament Replay", sideTexts, "lobby_tourReplay");
            Child(tourShow.gameObject, "imgGlow").AddComponent<Image>();
            Set(wallet, "btnTournamentShow", tourShow);
            // The giveaway button is built inactive, unlike the other wallet buttons.
            Button freeGift = IconButton(side, "BtnFreeGift", "Giveaway", sideTexts, "lobby_freeGift");
            freeGift.gameObject.SetActive(false);
            Set(wallet, "btnFreeGift", freeGift);
        }

        /// <summary>
        /// Works like TextButton, but the label child is named txtDesc rather than Text, and an
        /// Icon image child is added. Click by shown text still reaches the button, because the
        /// search climbs from the label to the Button on this object.
        /// </summary>
        static Button IconButton(GameObject parent, string name, string text, LocaleDependentUITextBehaviour texts, string key)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Child(go, "Icon").AddComponent<Image>();
            Label(go, "txtDesc", text, texts, key);
            return button;
        }

        // ---------------- special-event banners (SpecialEventController, SpecialEventListController, SpecialEventNode) ----------------
        static void SetupSpecialEvents(GameObject canvas, GameObject templates)
        {
            // The root holds the list, the events button, the theme decoration and the thumbnails;
            // banners, bullets and pages come from the inactive templates.
            GameObject root = Child(canvas, "SpecialEvents");
            SpecialEventController events = root.AddComponent<SpecialEventController>();
            GameObject listGo = Child(root, "EventList");
            SpecialEventListController list = listGo.AddComponent<SpecialEventListController>();
            GameObject pages = Child(listGo, "EventPages");
            UnityEngine.UI.Extensions.HorizontalScrollSnap snap = pages.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
            // The ScrollRect is taken with GetComponent after the snap is added, not added here.
            // Its content is the Content child.
            pages.GetComponent<ScrollRect>().content = Child(pages, "Content").GetComponent<RectTransform>();
            // The events button sits under the special events root, not on the side panel, and its
            // label has no key.
            Set(list, "btnActiveSpecialEvent", TextButton(root, "BtnSpecialEvents", "Events", null, null));
            Set(list, "mTargetParent", listGo.GetComponent<RectTransform>());
            Set(list, "mHorizontalScrollSnap", snap);
            GameObject paginationGo = Child(listGo, "EventPagination");
            ScrollSnapPagination pagination = paginationGo.AddComponent<ScrollSnapPagination>();
            GameObject bullets = Child(paginationGo, "Bullets");
            bullets.AddComponent<ToggleGroup>();
            bullets.AddComponent<CanvasGroup>();
            GameObject bullet = Child(templates, "EventBullet");
            bullet.AddComponent<Toggle>();
            // Bullets are cloned from the EventBullet template into Bullets, which carries the
            // toggle group and its CanvasGroup.
            Set(pagination, "paginationBullet", bullet);
            Set(pagination, "paginationParent", bullets.GetComponent<RectTransform>());
            Set(list, "mPagination", pagination);
            // EventPage is a bare template object; no components are added to it here.
            Set(list, "eventDataPage", Child(templates, "EventPage"));

            // A banner: a button that starts the event, its image and its "new" mark.
            GameObject node = Child(templates, "EventBanner");
            node.AddComponent<Image>();
            node.AddComponent<Button>();
            SpecialEventNode eventNode = node.AddComponent<SpecialEventNode>();
            Set(eventNode, "imgThumbnail", Child(node, "Thumbnail").AddComponent<Image>());
            Set(eventNode, "notificationObject", Child(node, "New"));
            GameObject countDown = Child(node, "CountDown");
            Set(eventNode, "cgCountDown", countDown.AddComponent<CanvasGroup>());
            Set(eventNode, "txtCountDown", Label(countDown, "Text", string.Empty, null, null));
            // Both clip arrays are empty, so the banner has no music or effects of its own.
            Set(eventNode, "bgmClips", new AudioClip[0]);
            Set(eventNode, "sfxClips", new NewAppLobbySoundController.AudioClipProperties[0]);
            // Three banner sprites, loaded in the order en, cn, th. Resources.Load gives null for
            // a path with no asset, which leaves that slot empty.
            Set(eventNode, "spriteLocaleComponent", new[] { Resources.Load<Sprite>("Events/banner_en"), Resources.Load<Sprite>("Events/banner_cn"), Resources.Load<Sprite>("Events/banner_th") });
            // The controller's prefab is the banner's SpecialEventNode component, under the
            // inactive templates holder.
            Set(events, "eventNodePrefab", eventNode);
            Set(events, "eventListController", list);
            Set(events, "themeDecorationHolder", Child(root, "ThemeDecoration"));
            Set(events, "thumbnailButtonContainer", Child(root, "Thumbnails"));
        }

        // ---------------- version tag, about, patch notes (VersionTag, PagesAboutController, BasePatchNoteController) ----------------
        static void SetupInfo(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts)
        {
            GameObject tagGo = Child(canvas, "VersionTag");
            // This label and the other "{0}" format labels below have no key, so sideTexts never
            // rewrites them; only the controllers they are handed to can change them.
            Text version = Label(tagGo, "TxtVersion", "v{0} ({1})", null, null);
            GameObject env = Child(tagGo, "Environment");
            env.AddComponent<Image>();
            VersionTag tag = tagGo.AddComponent<VersionTag>();
            Set(tag, "environment", env);
            Set(tag, "textVersion", version);
            // Easter is a plain child object handed to the version tag.
            Set(tag, "easterObject", Child(tagGo, "Easter"));

            GameObject aboutGo = Child(canvas, "About");
            BriveMex.Lobby.About.PagesAboutController about = aboutGo.AddComponent<BriveMex.Lobby.About.PagesAboutController>();
            GameObject aboutPanel = Panel(aboutGo, "AboutPanel");
            Text aboutVersion = Label(aboutPanel, "TxtAboutVersion", "Version {0} build {1}", null, null);
            Set(about, "txtVersionNumber", aboutVersion);
            // Two about pages, each a keyed label whose rectTransform is handed over, so their
            // text follows the locale.
            Set(about, "aboutContent", new[]
            {
                Label(aboutPanel, "AboutPage1", "About this app", sideTexts, "about_page1").rectTransform,
                Label(aboutPanel, "AboutPage2", "Play responsibly", sideTexts, "about_page2").rectTransform,
            });
            Set(about, "btnNext", TextButton(aboutPanel, "BtnAboutNext", ">", null, null));
            Set(about, "btnPrevious", TextButton(aboutPanel, "BtnAboutPrevious", "<", null, null));
            // The font array is empty.
            Set(about, "fontType", new Font[0]);
            // About and patch notes both open from side panel buttons, and each has its own X
            // inside its panel.
            SetPopup(about, TextButton(side, "BtnAbout", "About", sideTexts, "lobby_about"), TextButton(aboutPanel, "BtnAboutClose", "X", null, null), aboutPanel);

            GameObject notesGo = Child(canvas, "PatchNotes");
            BriveMex.Lobby.PatchNote.BasePatchNoteController notes = notesGo.AddComponent<BriveMex.Lobby.PatchNote.BasePatchNoteController>();
            GameObject notesPanel = Panel(notesGo, "PatchNotesPanel");
            Text notesVersion = Label(notesPanel, "TxtPatchVersion", "What's new in {0} ({1})", null, null);
            Set(notes, "txtVersionNumber", notesVersion);
            Set(notes, "txtContent", Label(notesPanel, "TxtPatchNotes", string.Empty, null, null));
            SetPopup(notes, TextButton(side, "BtnPatchNotes", "What's New", sideTexts, "lobby_patchNotes"), TextButton(notesPanel, "BtnPatchNotesClose", "X", null, null), notesPanel);

            // The version texts are formatted once the lobby's texts are in (after a locale update), as the scene wires them.
            sideTexts.onPostTextChangedEvent = new UnityEngine.Events.UnityEvent();
            sideTexts.onPostTextChangedEvent.AddListener(tag.PostLocaleChanged);
            sideTexts.onPostTextChangedEvent.AddListener(about.PostLocaleChanged);
            sideTexts.onPostTextChangedEvent.AddListener(notes.PostLocaleChanged);
        }

        /// <summary>Builds one feature's objects; a failure leaves the others standing and is printed.</summary>
        static void Feature(string name, Action setup)
        {
            // The name only labels the console line, as in "[lobby] gifts setup failed: " followed
            // by the exception. Objects the setup created before the throw stay in the scene,
            // partly wired.
            try { setup(); }
            catch (Exception e) { Console.WriteLine("[lobby] " + name + " setup failed: " + e); }
        }

        // ---------------- lobby sound (NewAppLobbySoundController): the gift music and coin sounds play through it ----------------
        static void SetupSound(GameObject canvas)
        {
            // One lobby sound controller (the gift panel finds it by type): the game list's, when the scene has it.
            Transform gameList = canvas.transform.Find("GameList");
            // Transform.Find with a plain name looks only at the canvas's direct children.
            BriveMex.Game.LobbyMobileGameListPanelController list = gameList == null ? null : gameList.GetComponent<BriveMex.Game.LobbyMobileGameListPanelController>();
            // Get reads the game list's soundController by name. A missing game list, a missing
            // component or an empty member all lead to building a new LobbySound object.
            NewAppLobbySoundController sound = list == null ? null : Get(list, "soundController") as NewAppLobbySoundController;
            if (sound == null)
            {
                GameObject own = Child(canvas, "LobbySound");
                sound = own.AddComponent<NewAppLobbySoundController>();
                sound.baseAudio = new ValbeTia.SlotMachine.Sound.AudioManager.BaseAudio();
                sound.baseAudio.asSfx = Child(own, "Sfx").AddComponent<AudioSource>();
                sound.baseAudio.asBGM = Child(own, "BGM").AddComponent<AudioSource>();
                Set(sound, "audioClips", new NewAppLobbySoundController.AudioClipProperties[0]);
                // The new controller is written back to the game list, so both use this one
                // instance.
                if (list != null) Set(list, "soundController", sound);
            }
            // Both paths, the found controller or the new one, get the two extra sources and the
            // lobby music below. This overwrites what the game list's controller held in those
            // members.
            GameObject go = sound.gameObject;
            Set(sound, "asMultiSource", new[] { Child(go, "Multi0").AddComponent<AudioSource>(), Child(go, "Multi1").AddComponent<AudioSource>() });
            Set(sound, "clipBgm", new[] { Resources.Load<AudioClip>("Audio/lobby_bgm") });
            Set(sound, "dailyQuestbgm", Resources.Load<AudioClip>("Audio/daily_quest_bgm"));
            // A separate lobby audio manager gets its own effect and music sources and five multi
            // sources, Multi0 to Multi4. It is independent of the controller above.
            GameObject fx = Child(canvas, "LobbyAudio");
            ValbeTia.SlotMachine.Sound.NewLobbyAudioManager audio = fx.AddComponent<ValbeTia.SlotMachine.Sound.NewLobbyAudioManager>();
            audio.baseAudio = new ValbeTia.SlotMachine.Sound.AudioManager.BaseAudio();
            audio.baseAudio.asSfx = Child(fx, "Sfx").AddComponent<AudioSource>();
            audio.baseAudio.asBGM = Child(fx, "BGM").AddComponent<AudioSource>();
            AudioSource[] multi = new AudioSource[5];
            for (int i = 0; i < multi.Length; i++) multi[i] = Child(fx, "Multi" + i).AddComponent<AudioSource>();
            audio.asMultiSource = multi;
        }

        /// <summary>
        /// Looks only at the canvas's direct child named PlayerData. It returns null when that
        /// child or its component is missing, and profile and gifts then skip handing their
        /// controllers to it.
        /// </summary>
        static LobbyPlayerDataController PlayerData(GameObject canvas)
        {
            Transform t = canvas.transform.Find("PlayerData");
            return t == null ? null : t.GetComponent<LobbyPlayerDataController>();
        }

        // ---------------- profile: nickname, status, avatar (LobbyProfileDataController) ----------------
        static void SetupProfile(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts)
        {
            Button btnShow = TextButton(side, "BtnProfile", "Profile", sideTexts, "lobby_profile");
            GameObject popup = Child(canvas, "Profile");
            // The crop view asks the canvas it sits in for its camera.
            popup.AddComponent<Canvas>();
            LobbyProfileDataController profile = popup.AddComponent<LobbyProfileDataController>();
            GameObject panel = Panel(popup, "ProfilePanel");
            Button btnClose = TextButton(panel, "BtnProfileClose", "X", null, null);

            // Each tab is a TextButton, white when active and grey otherwise, as Tab sets them.
            Set(profile, "btnActivePlayerInfo", Tab(panel, "TabPlayerInfo", "Player Info", sideTexts, "profile_playerInfo"));
            Set(profile, "btnActiveAchievement", Tab(panel, "TabAchievement", "Achievements", sideTexts, "profile_achievement"));
            GameObject info = Child(panel, "PlayerInfoPage");
            CanvasGroup infoGroup = info.AddComponent<CanvasGroup>();
            GameObject achievement = Child(panel, "AchievementPage");
            CanvasGroup achievementGroup = achievement.AddComponent<CanvasGroup>();
            // The achievement page starts at alpha 0, while player info keeps its group's default
            // alpha of 1, so the info page shows first.
            achievementGroup.alpha = 0f;
            Set(profile, "cgPlayerInfo", infoGroup);
            Set(profile, "cgAchivement", achievementGroup);

            Set(profile, "txtPlayerId", Label(info, "TxtProfileId", "ID", null, null));
            Set(profile, "txtPlayerPoints", Label(info, "TxtProfilePoints", string.Empty, null, null));
            Set(profile, "txtPlayerWallets", Label(info, "TxtProfileWallet", string.Empty, null, null));
            Set(profile, "imgPlayerFlag", Child(info, "ImgFlag").AddComponent<Image>());
            // Nickname and status are InputBox fields. The type command picks their InputField and
            // fires onValueChanged and onEndEdit on it.
            Set(profile, "ifPlayerNickname", InputBox(info, "InputNickname"));
            Set(profile, "ifPlayerStatus", InputBox(info, "InputStatus"));
            Set(profile, "btnChangePlayerName", TextButton(info, "BtnEditNickname", "Edit", null, null));
            Set(profile, "btnChangePlayerDescription", TextButton(info, "BtnEditStatus", "Edit", null, null));

            Set(profile, "btnChangePlayerAvatar", TextButton(info, "BtnChangeAvatar", "Change Avatar", sideTexts, "profile_changeAvatar"));
            Set(profile, "imagePlayerAvatar", Child(info, "ImgAvatar").AddComponent<RawImage>());
            GameObject crop = Child(panel, "CropAvatar");
            CanvasGroup cropGroup = crop.AddComponent<CanvasGroup>();
            // The crop view starts hidden at alpha 0.
            cropGroup.alpha = 0f;
            GameObject viewport = Child(crop, "CropViewport");
            // The viewport and the crop image are both 200 by 200, so the image starts exactly
            // filling the viewport; the pinchable scroll rect on the viewport moves it.
            viewport.GetComponent<RectTransform>().sizeDelta = new Vector2(200f, 200f);
            RawImage cropImage = Child(viewport, "CropImage").AddComponent<RawImage>();
            cropImage.rectTransform.sizeDelta = new Vector2(200f, 200f);
            PinchableScrollRect cropScroll = viewport.AddComponent<PinchableScrollRect>();
            cropScroll.content = cropImage.rectTransform;
            Set(profile, "cropScrollRect", cropScroll);
            Set(profile, "cgCropImageParent", cropGroup);
            Set(profile, "imageCropPlayerAvatar", cropImage);
            Set(profile, "btnCropPlayerAvatar", TextButton(crop, "BtnCropAvatar", "OK", null, null));
            // No currency or achievement entries are set up: both arrays are empty.
            Set(profile, "currencyDetails", new LobbyProfileDataController.CurrencyDetails[0]);
            Set(profile, "achievementDetails", new LobbyProfileDataController.AchievementDetails[0]);
            SetPopup(profile, btnShow, btnClose, panel);

            LobbyPlayerDataController playerData = PlayerData(canvas);
            // The profile controller is handed to the player data only when the scene has one.
            if (playerData != null) Set(playerData, "profileController", profile);
        }

        /// <summary>
        /// Builds one tab entry: the button and its two colors.
        /// </summary>
        static LobbyProfileDataController.TabButton Tab(GameObject parent, string name, string text, LocaleDependentUITextBehaviour texts, string key)
        {
            LobbyProfileDataController.TabButton tab = new LobbyProfileDataController.TabButton();
            tab.targetButton = TextButton(parent, name, text, texts, key);
            tab.activeColor = Color.white;
            tab.deactiveColor = Color.grey;
            return tab;
        }

        // ---------------- nickname popup for players still without a display name (PelveRix.NicknameController) ----------------
        static void SetupNickname(GameObject canvas, LocaleDependentUITextBehaviour sideTexts)
        {
            // Unlike the side panel popups, this popup gets no SetPopup call, so no show, close or
            // dim button is wired here.
            GameObject popup = Child(canvas, "Nickname");
            PelveRix.NicknameController nickname = popup.AddComponent<PelveRix.NicknameController>();
            GameObject panel = Panel(popup, "NicknamePanel");
            // The title is not handed to the controller; its text changes only through sideTexts.
            Label(panel, "Title", "Choose your nickname", sideTexts, "lobby_nameTitle");
            Set(nickname, "ifPlayerNickname", InputBox(panel, "InputNewNickname"));
            Set(nickname, "txtEnterText", Label(panel, "TxtEnter", string.Empty, null, null));
            Set(nickname, "btnRegister", TextButton(panel, "BtnRegisterNickname", "OK", sideTexts, "general_okay"));
            GameObject success = Child(panel, "NicknameSuccess");
            success.AddComponent<CanvasGroup>();
            Label(success, "Text", "Nickname saved.", sideTexts, "lobby_nameSuccess");
            Set(nickname, "btnSuccessOk", TextButton(success, "BtnNicknameSuccessOk", "OK", null, null));
            GameObject fail = Child(panel, "NicknameFail");
            fail.AddComponent<CanvasGroup>();
            Set(nickname, "txtNotifyFail", Label(fail, "TxtNicknameFail", string.Empty, null, null));
            Set(nickname, "btnFailOk", TextButton(fail, "BtnNicknameFailOk", "OK", null, null));
            // The success and fail groups added above are fetched back with GetComponent for the
            // controller.
            Set(nickname, "cgSuccess", success.GetComponent<CanvasGroup>());
            Set(nickname, "cgFail", fail.GetComponent<CanvasGroup>());
            Set(nickname, "targetRectTransform", panel.GetComponent<RectTransform>());
        }

        // ---------------- announcements popup with "don't show again" (AnnouncementDataController) ----------------
        static void SetupAnnouncement(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts, GameObject templates)
        {
            GameObject popup = Child(canvas, "Announcement");
            AnnouncementDataController announcement = popup.AddComponent<AnnouncementDataController>();
            GameObject panel = Panel(popup, "AnnouncementPanel");
            // Builds AnnouncementPages, the AnnouncementPage template and AnnouncementPagination
            // with PageBullet bullets, and hands them to this controller.
            Pages(announcement, panel, templates, "Announcement", "PageBullet");
            // The events button goes with the announcement object, which turns itself off once shown and in the brands without announcements.
            Button btnEvents = TextButton(popup, "BtnEventMessages", "Events", sideTexts, "lobby_events");
            // The scene's onClick: the events button opens the announcements again.
            PersistentCalls.Add(btnEvents.onClick, announcement, "ShowPopup");
            // The events button itself, not just its component, is handed over as eventMsgPopup.
            Set(announcement, "eventMsgPopup", btnEvents.gameObject);
            // Close, read more and the toggle are public fields set directly. There is no SetPopup
            // call here, so no show button or dim background is wired.
            announcement.btnClose = TextButton(panel, "BtnAnnouncementClose", "X", null, null);
            announcement.btnReadMore = TextButton(panel, "BtnAnnouncementReadMore", "Read more", sideTexts, "announcement_readMore");
            GameObject toggleGo = Child(panel, "ToggleDontShowAgain");
            announcement.toggleDisplay = toggleGo.AddComponent<Toggle>();
            Label(toggleGo, "Label", "Don't show again", sideTexts, "announcement_dontShow");
            Set(announcement, "targetRectTransform", panel.GetComponent<RectTransform>());
        }

        /// <summary>A carousel of pages (title, description, image and its loading mark, keyed as the controllers set them), its arrows and bullets.</summary>
        static void Pages(PopupPanelBehaviour controller, GameObject panel, GameObject templates, string name, string bulletName)
        {
            // With name "Promotion" this builds PromotionPages with its Content, the PromotionPage
            // template and PromotionPagination.
            GameObject pages = Child(panel, name + "Pages");
            UnityEngine.UI.Extensions.HorizontalScrollSnap snap = pages.AddComponent<UnityEngine.UI.Extensions.HorizontalScrollSnap>();
            GameObject content = Child(pages, "Content");
            pages.GetComponent<ScrollRect>().content = content.GetComponent<RectTransform>();
            // The snap's arrow buttons are children of the pages object itself; the snap takes
            // their GameObjects.
            snap.NextButton = TextButton(pages, "NextButton", ">", null, null).gameObject;
            snap.PrevButton = TextButton(pages, "PrevButton", "<", null, null).gameObject;

            GameObject page = Child(templates, name + "Page");
            ContentSectionItem item = page.AddComponent<ContentSectionItem>();
            Text title = Label(page, "Title", string.Empty, null, null);
            Text desc = Label(page, "Desc", string.Empty, null, null);
            RawImage img = Child(page, "Img").AddComponent<RawImage>();
            Image loading = Child(page, "Loading").AddComponent<Image>();
            // A page's four parts are registered under the keys Title, Desc, Img and Loading, all
            // in one properties array.
            Set(item, "properties", new[]
            {
                Property("Title", title, ContentSectionItem.PropertiesType.Text),
                Property("Desc", desc, ContentSectionItem.PropertiesType.Text),
                Property("Img", img, ContentSectionItem.PropertiesType.RawImage),
                Property("Loading", loading, ContentSectionItem.PropertiesType.Image),
            });
            // The generator gets Content as its holder and the page template as its prefab.
            UIContentGenerator generator = pages.AddComponent<UIContentGenerator>();
            Set(generator, "holder", content);
            Set(generator, "prefab", page);

            GameObject paginationGo = Child(panel, name + "Pagination");
            ScrollSnapPagination pagination = paginationGo.AddComponent<ScrollSnapPagination>();
            // The bullet template goes under templates; Bullets holds the toggle group and
            // CanvasGroup its clones go into.
            GameObject bullet = Child(templates, bulletName);
            bullet.AddComponent<Toggle>();
            Set(pagination, "paginationBullet", bullet);
            GameObject bullets = Child(paginationGo, "Bullets");
            bullets.AddComponent<ToggleGroup>();
            bullets.AddComponent<CanvasGroup>();
            Set(pagination, "paginationParent", bullets.GetComponent<RectTransform>());

            // The three members are filled by name, so any controller passed in has to have
            // members with these names.
            Set(controller, "uiContentGenerator", generator);
            Set(controller, "mHorizontalScrollSnap", snap);
            Set(controller, "mScrollSnapPagination", pagination);
        }

        // ---------------- promotions popup with "don't show again" (PromotionDataController) ----------------
        static void SetupPromotion(GameObject canvas, LocaleDependentUITextBehaviour sideTexts, GameObject templates)
        {
            GameObject popup = Child(canvas, "Promotion");
            PromotionDataController promotion = popup.AddComponent<PromotionDataController>();
            GameObject panel = Panel(popup, "PromotionPanel");
            // Builds the same carousel as the announcements, under Promotion names, with its own
            // bullet template, PromotionBullet.
            Pages(promotion, panel, templates, "Promotion", "PromotionBullet");
            promotion.btnClose = TextButton(panel, "BtnPromotionClose", "X", null, null);
            // Read more reuses the announcement_readMore key, so both read-more buttons show the
            // same localized text.
            promotion.btnReadMore = TextButton(panel, "BtnPromotionReadMore", "Read more", sideTexts, "announcement_readMore");
            GameObject toggleGo = Child(panel, "TogglePromotionDontShowAgain");
            promotion.toggleDisplay = toggleGo.AddComponent<Toggle>();
            Label(toggleGo, "Label", "Don't show again", sideTexts, "announcement_dontShow");
            Set(promotion, "targetRectTransform", panel.GetComponent<RectTransform>());
        }

        /// <summary>
        /// Packs one keyed part of a content item: the key, its graphic and how it is filled.
        /// </summary>
        static ContentSectionItem.Properties Property(string key, MaskableGraphic component, ContentSectionItem.PropertiesType type)
        {
            ContentSectionItem.Properties p = new ContentSectionItem.Properties();
            p.key = key;
            p.component = component;
            p.propertiesType = type;
            return p;
        }

        // ---------------- gifts: the list of gift cards and the gift games (BriveMex.Lobby.Gift.LobbyGiftController) ----------------
        static void SetupGifts(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts, GameObject templates)
        {
            // The gift button is the controller's: it goes with the Gift object, which the brands without gifts turn off.
            GameObject popup = Child(canvas, "Gift");
            Button btnShow = TextButton(popup, "BtnGift", "Gifts", sideTexts, "lobby_gift");
            GameObject badge = Child(btnShow.gameObject, "GiftBadge");
            // The badge's CanvasGroup becomes the notification dot, and its Count label starts at
            // "0".
            badge.AddComponent<CanvasGroup>();
            Label(badge, "Count", "0", null, null);

            // The AudioSource is added to the popup before the controller.
            popup.AddComponent<AudioSource>();
            BriveMex.Lobby.Gift.LobbyGiftController gift = popup.AddComponent<BriveMex.Lobby.Gift.LobbyGiftController>();
            GameObject panel = Panel(popup, "GiftPanel");
            Button btnClose = TextButton(panel, "BtnGiftClose", "X", null, null);
            Text total = Label(panel, "TxtTotalGift", string.Empty, null, null);
            GameObject empty = Child(panel, "GiftEmpty");
            empty.AddComponent<CanvasGroup>();
            Label(empty, "Text", "No gifts", sideTexts, "lobbyGift_empty");
            GameObject list = Child(panel, "GiftList");
            // The gift list is a scroll rect with its Content child and a vertical scrollbar. The
            // scrollbar's CanvasGroup is handed over as cgScrollBar.
            ScrollRect scroll = list.AddComponent<ScrollRect>();
            scroll.content = Child(list, "Content").GetComponent<RectTransform>();
            GameObject bar = Child(list, "Scrollbar");
            bar.AddComponent<CanvasGroup>();
            scroll.verticalScrollbar = bar.AddComponent<Scrollbar>();
            GameObject games = Child(panel, "GiftGames");
            GameObject loading = Child(panel, "GiftLoading");
            loading.AddComponent<CanvasGroup>();
            GameObject overlay = Child(panel, "GiftOverlayBalance");
            overlay.AddComponent<CanvasGroup>();
            Label(overlay, "Balance", string.Empty, null, null);
            GameObject active = Child(panel, "GiftActiveBackground");
            active.AddComponent<CanvasGroup>();
            GameObject fireworks = Child(panel, "Fireworks");
            // The fireworks object starts inactive.
            fireworks.SetActive(false);

            // The groups created above are fetched back by GetComponent. Each of these objects got
            // exactly one CanvasGroup, so each lookup finds that one.
            Set(gift, "cgEmptyParent", empty.GetComponent<CanvasGroup>());
            Set(gift, "cgGiftObjectParent", games.GetComponent<RectTransform>());
            Set(gift, "crNotificationDot", badge.GetComponent<CanvasGroup>());
            Set(gift, "crLoadingPanel", loading.GetComponent<CanvasGroup>());
            Set(gift, "txtTotalQuest", total);
            Set(gift, "srContentParent", scroll);
            Set(gift, "cgScrollBar", bar.GetComponent<CanvasGroup>());
            Set(gift, "cgOverlayPlayerBalanceContainer", overlay.GetComponent<CanvasGroup>());
            Set(gift, "cgGiftActiveBackground", active.GetComponent<CanvasGroup>());
            Set(gift, "giftAnimator", panel.AddComponent<Animator>());
            Set(gift, "particlesFirework", fireworks);
            // The card template is built by GiftCard under the inactive templates holder.
            Set(gift, "scratchCardUIObjectPrefab", GiftCard(templates));
            SetPopup(gift, btnShow, btnClose, panel);

            // The inspector's gift game references stay unused by this copy (the games come as prefabs): inactive.
            Set(gift, "scratchCardGameController", Child(templates, "ScratchCardGame").AddComponent<BriveMex.Lobby.Gift.ScratchCardGiftGameController>());
            Set(gift, "chickyScratchGameController", Child(templates, "ChickyScratchGame").AddComponent<BriveMex.Lobby.Gift.ChickyScratchGiftGameController>());
            Set(gift, "angpaoGameController", Child(templates, "AngpaoGame").AddComponent<BriveMex.Lobby.Gift.AngpaoGiftGameController>());

            LobbyPlayerDataController playerData = PlayerData(canvas);
            if (playerData != null)
            {
                // The player data gets this gift controller only when PlayerData exists; without
                // it, neither this nor the quest manager is set.
                Set(playerData, "giftController", gift);
                // The older quest-based gift panel is not the one this lobby shows.
                Set(playerData, "questManager", Child(templates, "QuestManager").AddComponent<BriveMex.LobbyGiftController>());
            }
        }

        // ---------------- the gift games: the prefabs of the gift bundles ({giftUrl}/android_{code}.unity3d) ----------------
        static bool bundleHooked;

        /// <summary>Fills a bundle's blank prefab with what it holds, once, when the code loads it from its bundle.</summary>
        static void HookBundleAssets()
        {
            // Set before subscribing and never cleared, so the handler is added at most once per
            // process, whether Setup or StartServers calls first.
            if (bundleHooked) return;
            bundleHooked = true;
            BundleAssets.Loaded += (name, asset) =>
            {
                GameObject root = asset as GameObject;
                // Assets that are not GameObjects, and roots that already carry a gift game
                // controller, are left alone. The scratch card builders add such a controller, so
                // loading those prefabs again does not build them twice.
                if (root == null || root.GetComponent<BriveMex.Lobby.Gift.BaseGiftGameController>() != null) return;
                // Names not listed here are ignored. The loading prefab's name comes from
                // LobbyService.LoadingPrefab, and its builder has its own check.
                switch (name)
                {
                    case "AngpaoGiftGame": BuildAngpao(root); break;
                    case "GachaponGiftGame": BuildGachapon(root); break;
                    case "ScratchCardGiftGame": BuildScratchCard(root, false); break;
                    case "ChickyScratchGiftGame": BuildScratchCard(root, true); break;
                    case GameServer.LobbyService.LoadingPrefab: BuildEventLoading(root); break;
                }
            };
        }

        /// <summary>The event's loading screen: its themed picture and banner, shown in the loading panel.</summary>
        static void BuildEventLoading(GameObject root)
        {
            // An Image already on the root marks it as built, so loading it again leaves it as it
            // is.
            if (root.GetComponent<Image>() != null) return;
            root.AddComponent<RectTransform>();
            root.AddComponent<Image>();
            Label(root, "TxtEventLoading", "Festival of Luck", null, null);
        }

        /// <summary>Red envelope: tap the envelope (drawing, then it opens), then Collect (the coin flies to the balance).</summary>
        static void BuildAngpao(GameObject root)
        {
            // The root starts hidden: alpha 0, not interactive, no raycasts.
            Hidden(root);
            // Clips in order: idle, drawing, open, collected. The drawing clip's OnAnimeOpened
            // sits at 1 second, its full length. Open's balance event is at 0.5 seconds, and the
            // collected clip's coin event at 0.2 of its 2 seconds.
            root.AddComponent<Animator>().runtimeAnimatorController = Controller(
                Clip("AngpaoIdle", 1f),
                Clip("Angpao-drawingResult", 1f, Event("OnAnimeOpened", 1f, 0)),
                Clip("AngpaoOpen", 1f, Event("MakeOverlayPlayerBalanceVisible", 0.5f, 1)),
                Clip("Angpao-collected", 2f, Event("DoTheFlyingCoinAnimation", 0.2f, 1)));
            BriveMex.Lobby.Gift.AngpaoGiftGameController game = root.AddComponent<BriveMex.Lobby.Gift.AngpaoGiftGameController>();
            GameObject bag = Child(root, "AngpaoBag");
            bag.AddComponent<Image>();
            // Tapping the bag calls StartAngpaoQuest through a persistent onClick entry, just as
            // the Collect button below calls CollectAngpao.
            PersistentCalls.Add(bag.AddComponent<Button>().onClick, game, "StartAngpaoQuest");
            GameObject cover = Child(bag, "AngpaoCover");
            cover.AddComponent<Image>();
            Set(game, "tmPro", Tmp(root, "TxtAngpaoAmount"));
            Set(game, "angpaoBag", bag);
            Set(game, "angpaoCover", cover);
            // Sprites loads Gifts/angpao_cover_0 to _2 and, on the next line, angpao_pack_0 to _2.
            Set(game, "angpaoRarityCovers", Sprites("Gifts/angpao_cover_", 3));
            Set(game, "angpaoRarityPacks", Sprites("Gifts/angpao_pack_", 3));
            PersistentCalls.Add(TextButton(root, "BtnAngpaoCollect", "Collect", null, null).onClick, game, "CollectAngpao");
            Set(game, "coinParticle", Coin(root));
        }

        /// <summary>Capsule machine: the machine drops in, Spin draws a ball, Collect pays it (the machine's own animations end each step).</summary>
        static void BuildGachapon(GameObject root)
        {
            // Unlike the other games, no Animator is added here; the machine is an armature
            // component on its own child.
            Hidden(root);
            BriveMex.Lobby.Gift.GachaponGiftGameController game = root.AddComponent<BriveMex.Lobby.Gift.GachaponGiftGameController>();
            Set(game, "bgmGachapon", Resources.Load<AudioClip>("Gifts/gachapon_bgm"));
            Set(game, "sfxStartSpin", Resources.Load<AudioClip>("Gifts/gachapon_spin"));
            Set(game, "sfxGachaponIn", Resources.Load<AudioClip>("Gifts/gachapon_in"));
            Set(game, "sfxCollectClick", Resources.Load<AudioClip>("Gifts/gachapon_collect"));
            GameObject machine = Child(root, "GachaponMachine");
            Set(game, "gpMachine", machine.AddComponent<DragonBones.UnityArmatureComponent>());
            // Objects makes MachineType0 to 2, and DropBall, Ball and OpenBall 0 to 3, all under
            // the machine.
            Set(game, "machineTypes", Objects(machine, "MachineType", 3));
            Set(game, "machineDropBalls", Objects(machine, "DropBall", 4));
            Set(game, "machineBalls", Objects(machine, "Ball", 4));
            Set(game, "machineOpenBalls", Objects(machine, "OpenBall", 4));
            Set(game, "spinBtn", TextButton(root, "BtnGachaponSpin", "Spin", null, null));
            Set(game, "collectBtn", TextButton(root, "BtnGachaponCollect", "Collect", null, null));
            Set(game, "amountTxt", Label(root, "TxtGachaponAmount", "0", null, null));
            Set(game, "coinParticle", Coin(root));
        }

        /// <summary>
        /// Scratch card (SC01) and chicky scratch (SC03): the card flips in, a click on ScratchSurface scratches a quarter,
        /// Collect shows once some is scratched; the collect animation flies the coin and readies the next card.
        /// </summary>
        static void BuildScratchCard(GameObject root, bool chicky)
        {
            // Both variants start hidden and get an Animator. The controller type, the clips and
            // the item count differ between them.
            Hidden(root);
            Animator animator = root.AddComponent<Animator>();
            BriveMex.Lobby.Gift.BaseGiftGameController game;
            if (chicky)
            {
                // Chicky clips: start, 1 second, with OnAnimateOpened at its end; win; close, 3
                // seconds, with RunFinishAnimation at 2.5 and PrepareForNextCard at 3.
                RuntimeAnimatorController controller = Controller(
                    Clip("StartScratchGame", 1f, Event("OnAnimateOpened", 1f, 0)),
                    Clip("ScratchCardWin", 1f),
                    Clip("CloseScratchGame", 3f, Event("RunFinishAnimation", 2.5f, 0), Event("PrepareForNextCard", 3f, 0)));
                // The win animation brings the collect button in (the clip's curve on its active state).
                controller.AddState("Idle");
                // animationClips[1] is the ScratchCardWin clip, because Controller keeps clips in
                // the order passed. ShowOnState's path has to equal the collect button's name made
                // below.
                controller.AddState("ScratchCardWin", controller.animationClips[1]).behaviours.Add(new ShowOnState { path = "BtnChickyCollect" });
                animator.runtimeAnimatorController = controller;
                game = root.AddComponent<BriveMex.Lobby.Gift.ChickyScratchGiftGameController>();
            }
            else
            {
                // The collect clip's events run in time order, at 0.2, 0.3, 2.5 and 2.8 seconds of
                // its 3.
                animator.runtimeAnimatorController = Controller(
                    Clip("ShowScratchCardAnimation", 1f, Event("StartReposition", 0f, 0), Event("StartFlippingAnimation", 0.1f, 0), Event("OnAnimateOpened", 0.6f, 0)),
                    Clip("CollectScratchCardAnimation", 3f, Event("RunFireParticle", 0.2f, 1), Event("DoTheFlyingCoinAnimation", 0.3f, 1), Event("RunFinishAnimation", 2.5f, 0), Event("PrepareForNextCard", 2.8f, 0)),
                    Clip("HideScratchGame", 1f),
                    Clip("HideScratchCardAnimation", 1f));
                game = root.AddComponent<BriveMex.Lobby.Gift.ScratchCardGiftGameController>();
                GameObject parent = Child(root, "ScratchCardParent");
                Set(game, "cgScratchCardParent", parent.AddComponent<CanvasGroup>());
                Set(game, "titleBackground", Child(root, "TitleBackground").AddComponent<Image>());
                Set(game, "ticketOverlay", Child(root, "TicketOverlay").AddComponent<Image>());
                Set(game, "frameGlow", Child(root, "FrameGlow").AddComponent<Image>());
                Set(game, "overlayColors", new[] { Color.white, Color.cyan, Color.magenta });
                // Particles makes ClaimParticle0 to 2 and BgParticle0 to 2 under the root.
                Set(game, "particleClaim", Particles(root, "ClaimParticle", 3));
                Set(game, "particleBg", Particles(root, "BgParticle", 3));
            }
            // The item count sizes itemBgs, amountTxts, scratchResults and, for chicky, the
            // ResultBlink objects: 12 each for chicky and 6 for the plain card.
            int items = chicky ? 12 : 6;
            GameObject card = Child(root, "CardManager");
            ScratchCardManager manager = card.AddComponent<ScratchCardManager>();
            // The EraseProgress sits on ScratchSurface, a child of CardManager.
            EraseProgress surface = Child(card, "ScratchSurface").AddComponent<EraseProgress>();
            Set(game, "EraseProgress", surface);
            Set(game, "CardManager", manager);
            Set(game, "indicatorGlow", Child(root, "IndicatorGlow"));
            Set(game, "coinParticle", Coin(root));
            // The collect button is a direct child of the root, which is where ShowOnState's Find
            // looks for BtnChickyCollect.
            Button collect = TextButton(root, chicky ? "BtnChickyCollect" : "BtnScratchCollect", "Collect", null, null);
            collect.gameObject.AddComponent<Animator>();
            PersistentCalls.Add(collect.onClick, game, "CollectButtonClicked");
            Set(game, "collectBtn", collect);
            Set(game, "gamePanel", root);
            Set(game, "scratchHereTxtObject", Label(root, "TxtScratchHere", "Scratch here", null, null).gameObject);
            Set(game, "emptyDisplay", Child(root, "EmptyDisplay"));
            Set(game, "scratchCardList", Child(root, "ScratchCardList"));
            Set(game, "titleHolder", Child(root, "TitleHolder"));
            // Each name is both the child's name and the member it fills; the scratchTitleCN
            // child, for example, fills scratchTitleCN.
            foreach (string image in new[] { "ticketBackground", "scratchTitle", "scratchTitleCN", "scratchBaseImg", "scratchFrameImg", "scratchResultImg" })
                Set(game, image, Child(root, image).AddComponent<Image>());
            Image[] itemBgs = new Image[items];
            TMPro.TextMeshProUGUI[] amounts = new TMPro.TextMeshProUGUI[items];
            GameObject list = Child(root, "Items");
            // Builds Items/Item0 upward, each with an Image, an Animator, an ItemIcon image and an
            // Amount text.
            for (int i = 0; i < items; i++)
            {
                itemBgs[i] = Child(list, "Item" + i).AddComponent<Image>();
                itemBgs[i].gameObject.AddComponent<Animator>();
                Child(itemBgs[i].gameObject, "ItemIcon").AddComponent<Image>();
                amounts[i] = Tmp(itemBgs[i].gameObject, "Amount");
            }
            Set(game, "itemBgs", itemBgs);
            Set(game, "amountTxts", amounts);
            Set(game, "itemBgSprites", Sprites("Gifts/scratch_item_", 3));
            TMPro.TMP_SpriteAsset[] fonts = new TMPro.TMP_SpriteAsset[3];
            // Three blank sprite assets, created at run time, fill fontDatas; they hold no
            // sprites.
            for (int i = 0; i < fonts.Length; i++) fonts[i] = ScriptableObject.CreateInstance<TMPro.TMP_SpriteAsset>();
            Set(game, "fontDatas", fonts);
            Set(game, "backgroundTypes", Sprites("Gifts/scratch_bg_", 3));
            Set(game, "titleBgTypes", Sprites("Gifts/scratch_title_bg_", 3));
            Set(game, "titles", Sprites("Gifts/scratch_title_", 2));
            Set(game, "titlesCN", Sprites("Gifts/scratch_title_cn_", 2));
            Set(game, "scratchBases", Sprites("Gifts/scratch_base_", 3));
            Set(game, "scratchFrames", Sprites("Gifts/scratch_frame_", 3));
            // Loads Gifts/scratch_result_0 to _5 for the plain card and _0 to _11 for chicky.
            Set(game, "scratchResults", Sprites("Gifts/scratch_result_", items));
            Set(game, "scratchClips", new[] { Resources.Load<AudioClip>("Gifts/scratch") });
            if (chicky)
            {
                Set(game, "scratchResultsBlinkItems", Objects(root, "ResultBlink", items));
                GameObject chick = Child(root, "Chicky");
                chick.AddComponent<Animator>();
                Set(game, "chickyGO", chick);
                Set(game, "funnyChickenHolder", Child(root, "FunnyChicken").AddComponent<Animator>());
                Set(game, "rewardAmountTxt", Tmp(root, "TxtChickyReward"));
                Set(game, "waitTime", 1f);
            }
        }

        /// <summary>An animation clip's curve on a child's active state: the child shows when the state is entered.</summary>
        class ShowOnState : StateMachineBehaviour
        {
            /// <summary>
            /// A name relative to the Animator's own transform; without a slash, Find only looks at
            /// direct children.
            /// </summary>
            public string path;

            public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
            {
                // A missing child is ignored. The behaviour only turns the child on, never off.
                Transform child = animator.transform.Find(path);
                if (child != null) child.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Uses the same three settings as Panel. Under the show command, the root and everything
        /// beneath it are marked "(hidden)".
        /// </summary>
        static void Hidden(GameObject root)
        {
            CanvasGroup group = root.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
        }

        /// <summary>
        /// Returns an inactive CoinParticle child for the coinParticle member.
        /// </summary>
        static GameObject Coin(GameObject root)
        {
            GameObject coin = Child(root, "CoinParticle");
            coin.SetActive(false);
            return coin;
        }

        static TMPro.TextMeshProUGUI Tmp(GameObject parent, string name)
        {
            return Child(parent, name).AddComponent<TMPro.TextMeshProUGUI>();
        }

        /// <summary>
        /// Each path is the prefix plus the index: "Gifts/scratch_bg_" with 3 gives scratch_bg_0 to
        /// scratch_bg_2. A path with no asset leaves null in its slot.
        /// </summary>
        static Sprite[] Sprites(string path, int count)
        {
            Sprite[] sprites = new Sprite[count];
            for (int i = 0; i < count; i++) sprites[i] = Resources.Load<Sprite>(path + i);
            return sprites;
        }

        /// <summary>
        /// Names children with the prefix plus the index, from 0 to count minus 1.
        /// </summary>
        static GameObject[] Objects(GameObject parent, string name, int count)
        {
            GameObject[] objects = new GameObject[count];
            for (int i = 0; i < count; i++) objects[i] = Child(parent, name + i);
            return objects;
        }

        /// <summary>
        /// Same naming as Objects, with a ParticleSystem added to each child.
        /// </summary>
        static ParticleSystem[] Particles(GameObject parent, string name, int count)
        {
            ParticleSystem[] particles = new ParticleSystem[count];
            for (int i = 0; i < count; i++) particles[i] = Child(parent, name + i).AddComponent<ParticleSystem>();
            return particles;
        }

        /// <summary>
        /// The array is stored as given, so the order of clips is how callers index into
        /// animationClips.
        /// </summary>
        static RuntimeAnimatorController Controller(params AnimationClip[] clips)
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            controller.animationClips = clips;
            return controller;
        }

        /// <summary>The gift card prefab: claim button, description, expiry countdown, and one card face per gift code and rarity.</summary>
        static GameObject GiftCard(GameObject templates)
        {
            GameObject card = Child(templates, "GiftCard");
            BriveMex.Lobby.Gift.GiftDetailViewController view = card.AddComponent<BriveMex.Lobby.Gift.GiftDetailViewController>();
            Set(view, "imgDivider", Child(card, "Divider").AddComponent<Image>());
            Set(view, "btnClaim", TextButton(card, "BtnClaim", "Claim", null, null));
            Set(view, "txtGiftDesc", Label(card, "TxtGiftDesc", string.Empty, null, null));
            Set(view, "txtExpireDate", Label(card, "TxtGiftExpire", string.Empty, null, null));
            Set(view, "uniqueColorCode", "#FFD700");
            Set(view, "txtGiftDescription", new TMPro.TextMeshProUGUI[0]);
            Set(view, "thisAnimator", card.AddComponent<Animator>());

            // CardImageProperties is a non-public nested type, so it is fetched by reflection and
            // created with its non-public constructor allowed.
            Type propsType = typeof(BriveMex.Lobby.Gift.GiftDetailViewController).GetNestedType("CardImageProperties", System.Reflection.BindingFlags.NonPublic);
            string[] codes = { "AP01", "SC01", "GP01", "SC03", "FG01" };
            // Array.CreateInstance makes an array of that exact element type, which a field of
            // that array type can hold; an object[] could not be assigned to it.
            Array props = Array.CreateInstance(propsType, codes.Length);
            for (int i = 0; i < codes.Length; i++)
            {
                // Faces are named CardAP01, CardSC01 and so on, one per code. Each gets a
                // CanvasGroup and Regular, Uncommon and Epic children, in that order.
                GameObject face = Child(card, "Card" + codes[i]);
                object p = Activator.CreateInstance(propsType, true);
                Set(p, "code", codes[i]);
                Set(p, "targetParent", face.AddComponent<CanvasGroup>());
                Set(p, "targetImage", new[]
                {
                    Child(face, "Regular").AddComponent<CanvasRenderer>(),
                    Child(face, "Uncommon").AddComponent<CanvasRenderer>(),
                    Child(face, "Epic").AddComponent<CanvasRenderer>(),
                });
                props.SetValue(p, i);
            }
            Set(view, "cardImagePropertiesArr", props);
            return card;
        }

        // ---------------- statement (BaseStatementDataController / LobbyMobileStatementDataController) ----------------
        static void SetupStatement(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts, GameObject templates)
        {
            Button btnShow = TextButton(side, "BtnStatement", "Statement", sideTexts, "lobby_statement");
            GameObject popup = Child(canvas, "Statement");
            LobbyMobileStatementDataController statement = popup.AddComponent<LobbyMobileStatementDataController>();
            GameObject panel = Panel(popup, "StatementPanel");
            Label(panel, "Title", "Statement", sideTexts, "lobby_statement");
            Button btnClose = TextButton(panel, "BtnStatementClose", "X", null, null);
            GameObject container = Child(panel, "StatementContainer");

            // One parent prefab per game center: Content/Data with the RowData template (one "txt" per column) and a divider.
            Set(statement, "statementParentPrefabCash", StatementPrefab(templates, "StatementCash", "Date", "TotalBet", "TotalWin", "TotalWinLose", "TotalGame"));
            Set(statement, "statementParentPrefabSeamless", StatementPrefab(templates, "StatementSeamless", "Date", "Turnover", "ValidTurnover", "WinLose", "Settlement", "Balance"));
            Set(statement, "statementParentPrefabVietProj", StatementPrefab(templates, "StatementVietProj", "Date", "ReceiveAmount", "SendAmount", "Turnover", "ValidTurnover", "WinLose"));
            Set(statement, "statementParentContainer", container.GetComponent<RectTransform>());
            // The scroll rect is added to the container; its content is not set here.
            Set(statement, "statementScrollRect", container.AddComponent<ScrollRect>());
            SetPopup(statement, btnShow, btnClose, panel);
        }

        static GameObject StatementPrefab(GameObject templates, string name, params string[] columns)
        {
            // For StatementCash this builds Header with the labels Date, TotalBet, TotalWin,
            // TotalWinLose and TotalGame, then Content/Data/RowData/Date/txt and so on, plus a
            // divider under Data.
            GameObject root = Child(templates, name);
            GameObject header = Child(root, "Header");
            // The header labels use the column as both name and text, with no key, so they stay
            // untranslated.
            foreach (string column in columns) Label(header, column, column, null, null);
            GameObject data = Child(Child(root, "Content"), "Data");
            GameObject row = Child(data, "RowData");
            // Each row column is a child named after the column, holding a label named txt with
            // empty text.
            foreach (string column in columns) Label(Child(row, column), "txt", string.Empty, null, null);
            Child(data, "divider");
            return root;
        }

        // ---------------- logout and cash out (LogoutController) ----------------
        static void SetupLogout(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts, LobbyLocaleDependentBehaviour lobbyLocale)
        {
            Button btnLogout = TextButton(side, "BtnLogout", "Logout", sideTexts, "lobby_btnLogout");
            Button btnCashOut = TextButton(side, "BtnCashOut", "Cash Out", sideTexts, "lobby_btnCashOut");
            // The controller shows the one of the two that the brand uses.
            btnLogout.gameObject.SetActive(false);
            btnCashOut.gameObject.SetActive(false);
            LogoutController logout = Child(canvas, "Logout").AddComponent<LogoutController>();
            // Logout reads the same lobby locale component that settings gets.
            Set(logout, "lobbyLocale", lobbyLocale);
            Set(logout, "btnActiveLogout", btnLogout);
            Set(logout, "btnActiveCashOut", btnCashOut);
            Set(logout, "minLoadingTime", 1f);
        }

        // ---------------- settings: music, sfx, full screen, language (LobbyMobileSettingController) ----------------
        static void SetupSettings(GameObject canvas, GameObject side, LocaleDependentUITextBehaviour sideTexts, LobbyLocaleDependentBehaviour lobbyLocale)
        {
            Button btnShow = TextButton(side, "BtnSetting", "Settings", sideTexts, "lobby_setting");
            GameObject popup = Child(canvas, "Setting");
            LobbyMobileSettingController setting = popup.AddComponent<LobbyMobileSettingController>();
            GameObject panel = Panel(popup, "SettingPanel");
            Label(panel, "Title", "Settings", sideTexts, "lobby_setting");
            Button btnClose = TextButton(panel, "BtnSettingClose", "X", null, null);
            // Music and sound effects are Switch buttons with keyed labels and ON/OFF children.
            Set(setting, "btnMusic", Switch(panel, "BtnMusic", "Music", sideTexts, "setting_music"));
            Set(setting, "btnSoundEffect", Switch(panel, "BtnSoundEffect", "Sound Effects", sideTexts, "setting_sfx"));

            // Full screen: one button flipping the stored setting.
            DesktopFullScreenController fullScreen = panel.AddComponent<DesktopFullScreenController>();
            Set(fullScreen, "btnActiveFullScreen", TextButton(panel, "BtnFullScreen", "Full Screen", sideTexts, "setting_fullScreen"));

            // Language: a dropdown whose menu holds one toggle per supported locale (the first is the template).
            GameObject dropdownGo = Child(panel, "LocaleDropdown");
            DropdownMenuBehaviour dropdown = dropdownGo.AddComponent<DropdownMenuBehaviour>();
            Button btnLocale = TextButton(dropdownGo, "BtnLanguage", "Language", sideTexts, "setting_language");
            Text txtLocale = Label(dropdownGo, "TxtLocale", "English", null, null);
            GameObject menu = Panel(dropdownGo, "LocaleMenu");
            ToggleGroup group = menu.AddComponent<ToggleGroup>();
            // Only one toggle, Locale, is built. It joins the group, and the other locales come
            // from it as the template.
            GameObject first = Child(menu, "Locale");
            Toggle toggle = first.AddComponent<Toggle>();
            toggle.group = group;
            Label(first, "Label", "English", null, null);
            Set(dropdown, "targetRectTransform", menu.GetComponent<RectTransform>());
            Set(dropdown, "btnActiveDropdown", btnLocale);

            // The menu's rect goes both to the dropdown and to the settings controller.
            Set(setting, "localeMenuParent", menu.GetComponent<RectTransform>());
            Set(setting, "localeBehaviour", lobbyLocale);
            Set(setting, "txtLocaleLabel", txtLocale);
            SetPopup(setting, btnShow, btnClose, panel);
        }

        /// <summary>
        /// Builds an input field from a background image, the InputField and a child label used as
        /// its textComponent. Show prints the InputField's own text for this object.
        /// </summary>
        static InputField InputBox(GameObject parent, string name)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            InputField input = go.AddComponent<InputField>();
            input.textComponent = Label(go, "Text", string.Empty, null, null);
            return input;
        }

        /// <summary>
        /// The main label is keyed. The On and Off children each carry a fixed ON or OFF label and
        /// are handed over as the two graphics.
        /// </summary>
        static ToggleButton Switch(GameObject parent, string name, string text, LocaleDependentUITextBehaviour texts, string key)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            ToggleButton button = go.AddComponent<ToggleButton>();
            Label(go, "Text", text, texts, key);
            GameObject on = Child(go, "On");
            Label(on, "Text", "ON", null, null);
            GameObject off = Child(go, "Off");
            Label(off, "Text", "OFF", null, null);
            Set(button, "onGraphic", on);
            Set(button, "offGraphic", off);
            return button;
        }

        // ---------------- helpers ----------------
        /// <summary>A popup panel: hidden by its CanvasGroup (alpha 0) until shown.</summary>
        static GameObject Panel(GameObject parent, string name)
        {
            // The panel is hidden and takes no input. Show prints "(hidden)" for it and everything
            // under it until the group's alpha rises above 0.
            GameObject go = Child(parent, name);
            CanvasGroup group = go.AddComponent<CanvasGroup>();
            group.alpha = 0f;
            group.interactable = false;
            group.blocksRaycasts = false;
            return go;
        }

        /// <summary>
        /// Wires show, close, target rect and dim through the same member names for every popup
        /// passed in.
        /// </summary>
        static void SetPopup(PopupPanelBehaviour popup, Button btnShow, Button btnClose, GameObject panel)
        {
            Set(popup, "btnShowPopup", btnShow);
            Set(popup, "btnClosePopup", btnClose);
            Set(popup, "targetRectTransform", panel.GetComponent<RectTransform>());
            // The dim background is a button child of the panel with an empty label.
            Button dim = TextButton(panel, "Dim", string.Empty, null, null);
            Set(popup, "clickableDimBackground", dim);
        }

        /// <summary>
        /// Registers the label with the locale list only when both texts and key are given; a null
        /// in either leaves the text fixed.
        /// </summary>
        static Text Label(GameObject parent, string name, string text, LocaleDependentUITextBehaviour texts, string key)
        {
            Text label = Child(parent, name).AddComponent<Text>();
            label.text = text;
            if (texts != null && key != null) texts.languageDependentText.Add(LocaleText(label, key));
            return label;
        }

        /// <summary>
        /// The label is a child named Text, so click by the label's text climbs from it to this
        /// Button.
        /// </summary>
        static Button TextButton(GameObject parent, string name, string text, LocaleDependentUITextBehaviour texts, string key)
        {
            GameObject go = Child(parent, name);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            Label(go, "Text", text, texts, key);
            return button;
        }

        /// <summary>Starts the mini-game hub stand-in and what else the lobby features talk to (lobby is null when LOBBY_SERVER_URL named another server).</summary>
        public static void StartServers(GameServer.LobbyService lobby)
        {
            // The event loading screen's bundle comes at the app's start, before the lobby scene.
            HookBundleAssets();
            // AddFeatureTexts runs only when there is a lobby; with null, only the bundle hook
            // happens here.
            if (lobby != null) lobby.AddFeatureTexts();
            // The cash market and news pages are the lobby stand-in's own: the settings the lobby service data reads.
            if (lobby != null && lobby.BaseUrl != null)
            {
                // Environment variables are process-wide. Each one is BaseUrl followed by
                // /pages/cashmarket or /pages/news, and they are set only when the lobby has a
                // BaseUrl.
                Environment.SetEnvironmentVariable("CASH_MARKET_URL", lobby.BaseUrl + "/pages/cashmarket");
                Environment.SetEnvironmentVariable("NEWS_URL", lobby.BaseUrl + "/pages/news");
            }
        }

        public static void StopServers()
        {
            // Setting them to null removes both variables, undoing what StartServers set.
            Environment.SetEnvironmentVariable("CASH_MARKET_URL", null);
            Environment.SetEnvironmentVariable("NEWS_URL", null);
        }
    }
}
