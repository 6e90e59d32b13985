/*
 * Drives the lobby gift panel. ResolveQuestData turns the player-info bonuses into GiftData, tags
 * each with rarity and asset version, and groups them by bonus code. Populate then builds or
 * reuses one GiftDetailViewController row per gift under the scroll view, so it must run after
 * ResolveQuestData. A claim from a row goes through OnStartClaimGift, which either streams the
 * gift game prefab, caches its BaseGiftGameController in giftGameDict and starts it, or finds a
 * game entry and opens it as a scene or web page. RemoveQuest drops expired gifts, and
 * OnRefreshGiftPanelData re-derives the count-driven UI after each change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using BriveMex.Network;

namespace BriveMex.Lobby.Gift
{
    /// <summary>
    /// Registers itself with the localization manager in Start, and OnLocaleUpdated is the callback
    /// that manager uses.
    /// </summary>
    public class LobbyGiftController : PopupPanelBehaviour,
                                            BriveMex.Language.ILocaleUpdated
    {
        /// <summary>
        /// Set code inspector reference in inspector
        /// </summary>
        [SerializeField]
        private ScratchCardGiftGameController scratchCardGameController;

        /// <summary>
        /// Chicky scratch inspector reference in inspector
        /// </summary>
        [SerializeField]
        private ChickyScratchGiftGameController chickyScratchGameController;

        /// <summary>
        /// angpao inspector reference in inspector
        /// </summary>
        [SerializeField]
        private AngpaoGiftGameController angpaoGameController;

        /// <summary>
        /// Canvas group for replacement of when no gift is available
        /// </summary>
        [Header("Ui Reference")]
        [SerializeField]
        private CanvasGroup cgEmptyParent;

        /// <summary>
        /// Rect transform parent for quest item
        /// </summary>
        [SerializeField]
        private RectTransform cgGiftObjectParent;

        /// <summary>
        /// Badge on the gift button that shows the gift count, or "99+" above 99; it is hidden when
        /// there are no gifts.
        /// </summary>
        [SerializeField]
        private CanvasGroup crNotificationDot;

        /// <summary>
        /// Download indicator ui
        /// </summary>
        [SerializeField]
        private CanvasGroup crLoadingPanel;

        /// <summary>
        /// Text indicator of total gift
        /// </summary>
        [SerializeField]
        private Text txtTotalQuest;

        /// <summary>
        /// Main scrolling view for gift list parent
        /// </summary>
        [SerializeField]
        private ScrollRect srContentParent;

        /// <summary>
        /// Custom scroll bar
        /// </summary>
        [SerializeField]
        private CanvasGroup cgScrollBar;

        /// <summary>
        /// Overlay player balance for animation
        /// </summary>
        [SerializeField]
        private CanvasGroup cgOverlayPlayerBalanceContainer;

        /// <summary>
        /// Animation parent canvas to ignore the layout group and use custom
        /// value to do animation
        /// </summary>
        [SerializeField]
        private CanvasGroup cgGiftActiveBackground;

        /// <summary>
        ///  Animator of this object
        /// </summary>
        [SerializeField]
        private Animator giftAnimator;

        /// <summary>
        /// Instantiated by Populate for each gift row that has no reusable view yet.
        /// </summary>
        [Header("Prefab Reference")]
        [SerializeField]
        private GameObject scratchCardUIObjectPrefab;

        /// <summary>
        /// Toggled by PlayEffectFirework.
        /// </summary>
        [Header("Effect")]
        [SerializeField]
        private GameObject particlesFirework;

        [Header("Audio Clip")]
        [SerializeField]
        private AudioClip tabClip;

        /// <summary>
        /// Clip when coin is flying and landed on our overlay balance icon
        /// </summary>
        [SerializeField]
        private AudioClip coinCountingClip;

        [SerializeField]
        private AudioClip coinCollected;

        [SerializeField]
        private AudioClip coinFlyClip;

        private AudioSource audioSource;

        /// <summary>
        /// Content transform of srContentParent, cached in Start and used as the parent of new gift
        /// rows.
        /// </summary>
        private RectTransform rtContentParent;

        private ValbeTia.SlotMachine.Sound.NewLobbyAudioManager lobbyAudioManager;

        /// <summary>
        /// Event triggered when claim gift started
        /// </summary>
        [Header("Gift Events")]
        public UnityEvent OnClaimGiftStarted = new UnityEvent();

        /// <summary>
        /// Event triggered when claim gift ended
        /// </summary>
        public UnityEvent OnClaimGiftEnded = new UnityEvent();

        /// <summary>
        /// Event triggered when current player gift and need to be updated
        /// at <see cref="LobbyMainPanelController"/> balance
        /// </summary>
        public UnityDoubleEvent OnClaimGiftUpdateCoinBalance = new UnityDoubleEvent();


        /// <summary>
        /// Language id got from <see cref="LocalizationManager"/> when starting
        /// </summary>
        public int currentLocaleId = 0;

        /// <summary>
        /// Current active gift
        /// </summary>
        public List<GiftData> giftDataList =
            new List<GiftData>();

        /// <summary>
        /// Current active gift group by each game
        /// </summary>
        public List<GiftGameData> giftGameDataList =
            new List<GiftGameData>();

        /// <summary>
        /// List of scratch card
        /// </summary>
        public List<GiftDetailViewController>
            scratchCardList = new List<GiftDetailViewController>();

        /// <summary>
        /// Total count quest data
        /// </summary>
        public int totalGiftGameCount;

        /// <summary>
        /// String total gift formatted
        /// </summary>
        private string totalGiftFormattedStr = string.Empty;


        /// <summary>
        /// Current player balance
        /// </summary>
        public double currentPlayerBalance = 0;

        /// <summary>
        /// Reads the overlay balance container's world position on every access, so the value
        /// follows the container if it moves.
        /// </summary>
        public Vector3 flyingCoinAnchor
        {
            get
            {
                return cgOverlayPlayerBalanceContainer.transform.position;
            }
        }

        #region Gift Flag

        /// <summary>
        /// Gift controller disabled flag
        /// </summary>
        private bool hasGiftStarted = false;

        /// <summary>
        /// Maps a bonus code to its instantiated gift game controller. A key with a null value
        /// means OnStartClaimGift has registered the code but its prefab has not been instantiated
        /// yet; OnGiftGamePrefabReceived fills the entry once, and later claims reuse it.
        /// </summary>
        private Dictionary<string, BaseGiftGameController> giftGameDict =
            new Dictionary<string, BaseGiftGameController>
        {
        };

        #endregion

        #region Gift asset

        /// <summary>
        /// Numeric scroll bar ref
        /// </summary>
        private int srollbarHideCounter = 0;

        /// <summary>
        /// Last reward handed over by OnGiftGameStarted.
        /// </summary>
        private GiftRewardData currentRewardData;

        #endregion

        #region Conjuction controller

        /// <summary>
        /// Sound controller found in Start; it switches the gift BGM and plays the coin-counting
        /// sound.
        /// </summary>
        NewAppLobbySoundController lobbyAudioController = null;

        #endregion

        #region Delegate

        /// <summary>
        /// Holds the start action of the claim whose request has just finished. Each prefab request
        /// restores its own action here before OnGiftGamePrefabReceived invokes it.
        /// </summary>
        private Action OnGiftAssetLoaded;

        #endregion

        #region Gift Centre Flag

        /// <summary>
        /// Current gift running game data copy
        /// from <see cref="ValbeTiaGameManager.CurrentRunningGameData"/>
        /// </summary>
        public GameData currentActiveGameData;

        #endregion

        /// <summary>
        /// The notification dot is hidden before the SupportGift check, so it stays hidden when
        /// gifts are turned off. In that case the object is deactivated and the method returns
        /// before base.Start, so no scrollbar or locale listener is registered.
        /// </summary>
        protected override void Start()
        {
            ExtensionMethod.EnableCanvasGroup(crNotificationDot, false, false);
            if (Configuration.SupportGift == false)
            {
                gameObject.SetActive(false);
                return;
            }
            base.Start();
            audioSource = GetComponent<AudioSource>();
            lobbyAudioController = FindObjectOfType<NewAppLobbySoundController>();

            currentLocaleId
                = ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId;

            rtContentParent = srContentParent.content;
            lobbyAudioManager = FindObjectOfType<NewLobbyAudioManager>();
            lobbyAudioController
                = FindObjectOfType<NewAppLobbySoundController>();
            // Any scroll movement restarts the scrollbar visibility countdown that Update reads.
            srContentParent.verticalScrollbar.onValueChanged.AddListener(
                OnScrollBarValueChanged);

            // get localization manager and register for localization event
            ValbeTiaGameManager.mLocalizationManagerHandler.RegisterListener(this);
        }

        /// <summary>
        /// Counts frames down from the 30 that OnScrollBarValueChanged sets. Once the counter
        /// reaches zero while the panel is active, the custom scrollbar is hidden, so it disappears
        /// about 30 frames after the last scroll change. The counter keeps decreasing below zero,
        /// which keeps the hide condition true.
        /// </summary>
        private void Update()
        {
            // turn off when scroll bar not used
            if (IsPanelActive == true &&
                srollbarHideCounter <= 0)
            {
                ExtensionMethod.EnableCanvasGroup(cgScrollBar,
                    false, false);
            }
            srollbarHideCounter--;
        }

        public override void ShowPopup()
        {
            base.ShowPopup();
            // Zero makes the next Update hide the scrollbar straight away until the user scrolls.
            srollbarHideCounter = 0;
            lobbyAudioController.PlayDailyQuestBgm(true);
            OnClaimGiftStarted.Invoke();
        }
        public override void HidePopup()
        {
            base.HidePopup();
            srollbarHideCounter = 0;
            lobbyAudioController.PlayDailyQuestBgm(false);
            OnClaimGiftEnded.Invoke();
        }

        /// <summary>
        /// Insert quest data from server when get player info
        /// sent by <see cref="LobbyMainPanelController"/>
        /// </summary>
        /// <param name="_playerInfo"></param>
        public void ResolveQuestData(ResponsePlayerInfo _playerInfo)
        {
            // Taken from the same response as the bonuses; the overlay text and the balance tween
            // start from this value.
            currentPlayerBalance = _playerInfo.player.coinsBalance;

            // reset gift list
            giftDataList = new List<GiftData>();
            // Both lists are replaced with new instances rather than cleared, so a caller still
            // holding the previous lists keeps their old contents.
            giftGameDataList = new List<GiftGameData>();

            // loop through array and store it in 
            // lobby gift game controller
            for (int i = 0; i < _playerInfo.bonus.Length; i++)
            {
                // Each bonus is handled in its own try block. A bonus whose code or set is absent
                // from GiftCodeMapping, or whose code has no GiftVersions entry, throws
                // KeyNotFoundException, is logged and skipped, and the loop moves on. Both lookups
                // run before the Add, so a skipped bonus ends up in neither list.
                try
                {
                    var quest = GiftData.CopyFromResponse(_playerInfo.bonus[i]);
                    // The bonus code picks the per-game dictionary and the set picks the tier; for
                    // example, code "SC01" with set "SC01-RC" gives Rarity.Uncommon.
                    quest.giftRarity =
                        GiftCodeMapping
                        .masterBonusCodeDictionary[quest.code][quest.set]
                        .m_Rarity;

                    // Asset version for this bonus code, returned later by GetRequestAssetDetails
                    // when the gift's prefab is streamed.
                    quest.assetVersion =
                        ValbeTiaGameManager.Instance
                        .GiftVersions[quest.code];

                    giftDataList.Add(quest);

                    // Groups gifts by bonus code. The first gift of a code creates a GiftGameData
                    // whose key is that gift's name, and later gifts with the same code are
                    // appended to it. For example, three SC01 gifts and one AP01 gift give two
                    // groups, of sizes 3 and 1.
                    if (giftGameDataList.Find(x => x.bonusCode.Equals(quest.code))
                        == null)
                    {
                        GiftGameData newQuestMapper = new GiftGameData();
                        newQuestMapper.bonusCode = quest.code;
                        newQuestMapper.key = quest.name;
                        newQuestMapper.miniQuestDataList = new List<GiftData>();
                        newQuestMapper.miniQuestDataList.Add(quest);
                        giftGameDataList.Add(newQuestMapper);
                    }
                    else
                    {
                        giftGameDataList.Find(x => x.bonusCode.Equals(quest.code))
                            .miniQuestDataList.Add(quest);
                    }

                    // add empty request for streamed manager
                    ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(
                        (IStreamableAsset)quest,
                        currentLocaleId);
                }
                catch (Exception e)
                {
                    Debug.LogErrorFormat(
                        "Gift Code {0} not existed in local library. \\n" +
                        " Stacktrace {1}",
                        _playerInfo.bonus[i].code, e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Called when gift has been fully assigned and resolved
        /// </summary>
        public void Populate()
        {
            // Runs first because it sets totalGiftGameCount from giftDataList.Count, and that
            // count bounds both loops below.
            OnRefreshGiftPanelData();

            // loop
            for (int i = 0; i < totalGiftGameCount; i++)
            {
                switch (giftDataList[i].code)
                {
                    // scratch card
                    case "SC01":
                    case "SC03":
                    case "GP01":
                    // angpao
                    case "AP01":

                    // free game
                    case "FG01":
                        // Rows are reused by index: existing views only get fresh data, and new
                        // ones are created while the list is shorter than the gift count.
                        // Listeners are attached only at creation, so a reused view does not
                        // receive duplicate OnClaimGift or OnExpired handlers.
                        if (i >= scratchCardList.Count)
                        {
                            // instantiate, set parent as scroll view content
                            // and do assignment
                            GameObject newScratchCardObject =
                                Instantiate(scratchCardUIObjectPrefab,
                                rtContentParent);

                            GiftDetailViewController newQuestViewController =
                                newScratchCardObject
                                .GetComponent<GiftDetailViewController>();

                            // populate data
                            newQuestViewController.InsertData(
                                giftDataList[i], currentLocaleId);
                            // Every new row except the last shows a divider; with 3 gifts, rows 0
                            // and 1 show it and row 2 does not.
                            newQuestViewController.ShowDivider(
                                (i != totalGiftGameCount - 1));
                            newQuestViewController.OnClaimGift.AddListener(OnStartClaimGift);
                            newQuestViewController.OnExpired.AddListener(OnGiftExpired);

                            scratchCardList.Add(newQuestViewController);
                        }
                        else
                        {
                            GiftDetailViewController questViewController =
                               scratchCardList[i];

                            questViewController.InsertData(
                                giftDataList[i], currentLocaleId);
                        }
                        break;
                }
            }

            // Trims surplus rows from the end; for example, 5 existing views and 3 gifts destroy
            // index 4 and then index 3. Walking backward keeps RemoveAt from shifting indices that
            // are still to be visited.
            for (int i = scratchCardList.Count - 1; i >= totalGiftGameCount; i--)
            {
                Destroy(scratchCardList[i].gameObject);
                scratchCardList.RemoveAt(i);
            }
        }

        /// <summary>
        /// Called when refreshing data
        /// </summary>
        public void RepopulateItemPanelData()
        {
        }

        public void OnGiftGameStarted(GiftRewardData data)
        {
            currentRewardData = data;
        }

        public void OnQuestAvailable(List<GiftGameData> argMasterQuestList)
        {
        }

        /// <summary>
        /// Hides the dimmed background that OnStartClaimGift turned on.
        /// </summary>
        public void OnGiftGameCompleted()
        {
            ExtensionMethod.EnableCanvasGroup(cgGiftActiveBackground,
                false, false);
        }

        /// <summary>
        /// The balance text is rewritten whether the container is being shown or hidden. It uses
        /// the same format as the tween, with grouping commas and no decimals, so 1234567.8 shows
        /// as 1,234,568.
        /// </summary>
        public void MakeOverlayPlayerBalanceVisible(bool option)
        {
            ExtensionMethod.EnableCanvasGroup(
                cgOverlayPlayerBalanceContainer,
                option, true);
            Text currentPlayerBalanceText =
                cgOverlayPlayerBalanceContainer
                .GetComponentInChildren<Text>();
            currentPlayerBalanceText.text =
                currentPlayerBalance.ToString(
                    "###,###,###,##0");
        }

        public void OnUpdateBalanceAnimationStart(
            double pendingUpdateBalance,
            float seconds)
        {
            ExtensionMethod.EnableCanvasGroup(
                cgOverlayPlayerBalanceContainer, true, true);

            Text tempBalanceText
                 = cgOverlayPlayerBalanceContainer
                 .GetComponentInChildren<Text>();

            // Tweens x from 0 to 1 over the given seconds, and each update shows the old balance
            // plus that fraction of the pending amount; for example, 1000 and 500 at x = 0.4 show
            // 1,200. currentPlayerBalance is raised only in the completion callback, so it holds
            // the old value for the whole tween.
            LeanTween.value(tempBalanceText.gameObject,
                    0, 1, seconds)
                .setOnUpdate(x =>
                {
                    tempBalanceText.text =
                        (currentPlayerBalance + (x * pendingUpdateBalance))
                        .ToString("###,###,###,##0");
                    // Requests the counting clip on audio source 0 on every tween update; the
                    // completion callback stops that source.
                    lobbyAudioController.PlaySfx(
                        coinCountingClip,
                        lobbyAudioController.GetAudioSource(0), true);
                })
                .setOnComplete(() =>
                {
                    currentPlayerBalance += pendingUpdateBalance;
                    lobbyAudioController.GetAudioSource(0).Stop();
                    // Listeners receive the new total, not the increment.
                    OnClaimGiftUpdateCoinBalance.Invoke(
                        currentPlayerBalance);
                });
        }
        public void OnUpdateBalanceAnimationEnd()
        {
            ExtensionMethod.EnableCanvasGroup(
                cgOverlayPlayerBalanceContainer,
                false, true);
        }

        public void RemoveQuest(GiftData _giftData)
        {
            // Finds the row by transaction id; First throws InvalidOperationException if no row
            // carries that tranId.
            GiftDetailViewController quest =
                scratchCardList.First(x => x.CurrentGiftData.tranId ==
                _giftData.tranId);

            // remove it from panel
            scratchCardList.Remove(quest);

            // remove from list
            giftDataList.RemoveAll(x => x.tranId == _giftData.tranId);

            // destroy it
            Destroy(quest.gameObject);

            // reset
            OnRefreshGiftPanelData();
        }

        public void PlayEffectFirework(bool _enabled)
        {
            // The firework sound plays only when the effect is switched on; switching it off just
            // hides the particles.
            particlesFirework.gameObject.SetActive(_enabled);
            if (_enabled == true)
            {
                lobbyAudioManager.PlayFireworkSfx();
            }
        }

        /// <summary>
        /// Recomputes the gift-count text from the new locale strings, then passes the new locale
        /// id to each row.
        /// </summary>
        public void OnLocaleUpdated(BriveMex.Language.LocaleDataAdapter _localeData)
        {
            // Refresh the data here ,currently we are only using this
            // step to replace locale string
            OnRefreshGiftPanelData();
            for (int i = 0; i < scratchCardList.Count; i++)
            {
                scratchCardList[i].RefreshLocaleData(_localeData.GetLocaleId());
            }
        }

        #region Private

        /// <summary>
        /// Start claiming gift flow
        /// </summary>
        private void OnStartClaimGift(GiftDetailViewController _viewController)
        {
            // Shows the dimmed background and locks scrolling while a claim runs;
            // OnGiftGameCompleted hides the background again.
            ExtensionMethod.EnableCanvasGroup(cgGiftActiveBackground,
                true, false);
            srContentParent.vertical = false;

            var refTransform = _viewController.CurrentCardRef;
            var refGiftData = _viewController.CurrentGiftData;

            float delayStart = 0.5f;
            switch (refGiftData.code)
            {
                // scratch card
                case "SC01":
                case "SC03":
                case "GP01":
                case "AP01":
                    // check existing game data in controller
                    if (!giftGameDict.ContainsKey(refGiftData.code))
                    {
                        // The null placeholder makes the giftGameDict[_id] lookup in
                        // OnGiftGamePrefabReceived valid and tells it that the prefab still needs
                        // instantiating.
                        giftGameDict.Add(refGiftData.code, null);
                    }

                    // do assignment 
                    OnGiftAssetLoaded = () =>
                    {
                        // Runs after OnGiftGamePrefabReceived has assigned the dictionary entry
                        // for this code.
                        giftGameDict[refGiftData.code].DoRequestStartGift(this,
                        refTransform, refGiftData,
                        _viewController.NotifyReceiveShowGift);

                    };


                    // download if eligible
                    if (ValbeTiaGameManager.mStreamedContentManager
                        .GetIsRequiredDownload(
                        RequestType.giftGamePrefab,
                        refGiftData.code))
                    {
                        // The loading panel is shown only when the prefab needs downloading;
                        // OnGiftGamePrefabReceived hides it in both cases before starting the
                        // game.
                        ShowDownloadingAssetPopup();
                    }

                    // Copies this claim's action into a local that the callback captures. If
                    // another claim overwrites OnGiftAssetLoaded before this request returns, the
                    // callback restores this claim's action before OnGiftGamePrefabReceived
                    // invokes it.
                    Action startGift = OnGiftAssetLoaded;
                    ValbeTiaGameManager.mStreamedContentManager
                        .CreateAssetContentRequest(
                        refGiftData.code,
                        RequestType.giftGamePrefab,
                        (_id, _data) =>
                        {
                            OnGiftAssetLoaded = startGift;
                            OnGiftGamePrefabReceived(_id, _data);
                        }, delayStart);

                    break;

                // FG01 gifts carry no game data, so the game is taken from the full game list by a
                // fixed id instead of from a streamed prefab.
                case "FG01":
                    if (!giftGameDict.ContainsKey(refGiftData.code))
                    {
                        giftGameDict.Add(refGiftData.code, null);
                    }

                    // get from game data as gift data don't contain game data
                    const string setFreegameId = "9500";
                    GameData foundGame = null;
                    // Linear search in which the first game whose gameId equals setFreegameId
                    // wins.
                    foreach (GameData game in ValbeTiaGameManager.Instance.FullGameList)
                    {
                        if (game.gameId == setFreegameId)
                        {
                            foundGame = game;
                            break;
                        }
                    }
                    // When nothing matches, the method logs and returns before any loading UI is
                    // shown.
                    if (foundGame == null)
                    {
                        Debug.LogError("Game Not Found!\n"
                            + " Error: " + setFreegameId);
                        return;
                    }
                    // Stored on the instance because OnFreeGameGiftCall and OnSceneReceived read
                    // it later.
                    currentActiveGameData = foundGame;

                    // swap with live data 
                    if (currentActiveGameData != null)
                    {
                        // do assignment 
                        OnGiftAssetLoaded = () =>
                        {
                            giftGameDict[refGiftData.code].DoRequestStartGift(this,
                            refTransform, refGiftData,
                            _viewController.NotifyReceiveShowGift);
                        };

                        // download if eligible
                        if (ValbeTiaGameManager.mStreamedContentManager
                            .GetIsRequiredDownload(
                            RequestType.scene,
                            setFreegameId))
                        {
                            // This download check is for the game's scene, keyed by the game id
                            // rather than by the bonus code.
                            ShowDownloadingAssetPopup();
                        }
                        // The loading popup appears before the scene or web page opens. The
                        // external-page path hides it after opening, and NotifyConnectionError
                        // hides it on error.
                        ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(
                            1);
                        OnFreeGameGiftCall();
                    }

                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// An expiry from a row removes the gift only when the row still holds gift data.
        /// </summary>
        private void OnGiftExpired(GiftDetailViewController _viewController)
        {
            if (_viewController.CurrentGiftData != null)
            {
                RemoveQuest(_viewController.CurrentGiftData);
            }
        }

        private void OnFreeGameGiftCall()
        {
            // HTML5 games open as web content; any other type is loaded as a scene, and only when
            // its content handling is LoadScene.
            if (currentActiveGameData.type == GameData.Type.HTML5)
            {
                // Event games set the HTML type and copy their external URL into LoginHtmlUrl
                // before the open mode is chosen.
                if (currentActiveGameData.category == GameData.Category.EVENT)
                {
                    ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.Event;
                    ValbeTiaGameManager.Instance.LoginHtmlUrl = currentActiveGameData.customData.externalUrl;
                }

                if (currentActiveGameData.webContentHandle == GameData.WebContentHandling.OpenInApp)
                {
                    // Check is game type mini or Normal
                    if (currentActiveGameData.isTour == true)
                    {
                        // Tournament games get their own HTML scene, and other games use the plain
                        // one.
                        ValbeTiaGameManager.Instance.GoToHTMLTournamentScene();
                    }
                    else
                    {
                        ValbeTiaGameManager.Instance.GoToHTMLScene();
                    }

                }
                else if (currentActiveGameData.webContentHandle == GameData.WebContentHandling.OpenExternal)
                {
                    // The URL used here is whatever LoginHtmlUrl holds at this point, which the
                    // branch above sets for EVENT games; an empty URL is reported as a connection
                    // error with code -1 instead.
                    if (!string.IsNullOrEmpty(ValbeTiaGameManager.Instance.LoginHtmlUrl))
                    {
                        ValbeTiaGameManager.Instance.GoToExternalHTMLScene(ValbeTiaGameManager.Instance.LoginHtmlUrl);
                        ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1);
                    }
                    else
                    {
                        NotifyConnectionError(-1, "");
                    }
                }
            }
            else
            {
                if (currentActiveGameData.gameContentHandle ==
                                    GameData.GameContentHandling.LoadScene)
                {
                    // OnSceneReceived switches scenes once the scene request completes.
                    ValbeTiaGameManager.mStreamedContentManager.CreateLoadSceneRequest(currentActiveGameData.gameId, OnSceneReceived);
                }
            }
        }

        /// <summary>
        /// Hides the loading popup before forwarding, so each error reported through here also
        /// clears the popup shown by OnStartClaimGift.
        /// </summary>
        private void NotifyConnectionError(int _code, string _message,
            ValbeTiaGameManager.ErrorAction _action = ValbeTiaGameManager.ErrorAction.DoNothing,
            Action _dismissAction = null)
        {
            ValbeTiaGameManager.mPopupManagerHandler.HideLoading(1f);
            ValbeTiaGameManager.Instance.NotifyConnectionError(_code, _message, _action, _dismissAction);
        }
        


        /// <summary>
        /// Re-derives all count-dependent UI from giftDataList. The locale string gets two
        /// arguments, the count clamped to 0..3 and the raw count; with 5 gifts they are 3 and 5.
        /// </summary>
        private void OnRefreshGiftPanelData()
        {
            // replace string at <see cref="LocalizationManager">
            totalGiftFormattedStr
                = ValbeTiaGameManager.mLocalizationManagerHandler.GetCurrentLocaleStrings("lobbyGift_totalGift");
            totalGiftGameCount = giftDataList.Count;
            txtTotalQuest.text
                = string.Format(totalGiftFormattedStr,
                                Mathf.Clamp(totalGiftGameCount, 0, 3),
                                totalGiftGameCount);

            // able to scroll only if gift exist and exceed viewport
            srContentParent.vertical = (totalGiftGameCount < 3) ? false : true;
            // Scrolling, set just above, turns on from 3 gifts. The empty-state group shows only
            // at zero, and the animator's "move" flag is true whenever any gift exists.
            ExtensionMethod.EnableCanvasGroup(
                cgEmptyParent, (totalGiftGameCount == 0), false);
            giftAnimator.SetBool("move", (totalGiftGameCount == 0) ? false : true);

            ExtensionMethod.EnableCanvasGroup(
                crNotificationDot, (totalGiftGameCount == 0)? false:true, true);
            // Badge text caps at "99+": a count of 42 shows "42" and a count of 120 shows "99+".
            crNotificationDot.GetComponentInChildren<Text>().text =
                    (totalGiftGameCount > 99) ?
                    "99+"
                    : totalGiftGameCount.ToString();
        }

        /// <summary>
        /// Gift game prefab get notification and assemble it at gift controller
        /// </summary>
        /// <param name="_id"></param>
        /// <param name="_data"></param>
        private void OnGiftGamePrefabReceived(string _id,
                                        StreamedContentManager.RequestData _data)
        {
            // The prefab is loaded and instantiated under cgGiftObjectParent only the first time
            // its code is claimed; later claims reuse the cached controller.
            if(giftGameDict[_id] == null)
            {
                var loadedPrefab
                    = StreamedContentManager.HandleRequestPrefabData(_data);
                var gameObject = Instantiate(loadedPrefab,
                    cgGiftObjectParent.transform);

                // assign
                giftGameDict[_id] = gameObject.GetComponent<BaseGiftGameController>();
            }

            // Hides the loading panel, then invokes the claim's start action that the request
            // callback restored.
            HideDownloadingAssetPopup(OnGiftAssetLoaded);
        }

        /// <summary>
        /// Foreach very first call
        /// </summary>
        private void ShowDownloadingAssetPopup()
        {
            ExtensionMethod.EnableCanvasGroup(crLoadingPanel, true, false);
        }
        private void HideDownloadingAssetPopup(Action _onHide)
        {
            ExtensionMethod.EnableCanvasGroup(crLoadingPanel, false, false);
            // The start action runs in the same call, right after the panel is hidden.
            _onHide.Invoke();
        }

        #endregion

        #region System

        /// <summary>
        /// When gift scroll bar value is changed we can make it temporary
        /// visible on the gift panel for better ux
        /// </summary>
        /// <param name="_pos"></param>
        private void OnScrollBarValueChanged(float _pos)
        {
            // Gives the scrollbar 30 frames of visibility, counted down by Update; each further
            // scroll change restarts the count.
            srollbarHideCounter = 30;
            ExtensionMethod.EnableCanvasGroup(cgScrollBar, true, false);
        }

        private void OnSceneReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
           // Both arguments are ignored; the scene comes from currentActiveGameData, which
           // OnStartClaimGift set before the request.
           var sceneName = currentActiveGameData.Scene;
            Debug.Log("<color=orange>CHANGE SCENE FROM GIFT >> " + sceneName + "</color>");

            ValbeTiaGameManager.Instance.CurrentRunningGameData = currentActiveGameData;
            ValbeTiaGameManager.Instance.GoToGameScene(sceneName);
        }

        #endregion

        #region Unity Event Class

        /// <summary>
        /// Concrete subclass of the generic UnityEvent so that Unity can serialize the event and
        /// show it in the inspector.
        /// </summary>
        public class UnityDoubleEvent
            : UnityEvent<double> { };

        /// <summary>
        /// Concrete subclass for the same serialization reason, carrying the row that raised the
        /// event.
        /// </summary>
        public class UnityGiftDetailViewEvent
            : UnityEvent<GiftDetailViewController> { };

        #endregion

    }
}
