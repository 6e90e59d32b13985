/*
 * Shows the lobby announcement panel. When announcements are supported, Start requests the
 * announcement list from the lobby service, and OnDataReceived parses it into announcementDataList
 * and its array copy announceDataInfo. Each announcement becomes one content section and one page
 * toggle, and the scroll snap and the toggle group drive each other through callbacks, while
 * currentDisplayedContentIndex tracks the page that Read More acts on. Images are read from an
 * announcements folder under persistentDataPath or downloaded into it, and once every image path
 * is recorded, the folder is purged of other files. The panel opens automatically unless the
 * player chose to hide it, and that choice resets whenever the first announcement's ID changes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;
using ValbeTia.Utils.UI;
using UnityEngine;
using UnityEngine.UI;

namespace ValbeTia.Lobby
{
    public class LobbyAnnouncementManager : MonoBehaviour, ILanguageManager, OneSDK.StarterPack.Net.IRequester, BriveMex.Network.LobbyServiceManager.IServiceDataResolver
    {
        /// <summary>
        /// PlayerPrefs keys: the first stores the player's hide choice as "True"/"False" text, the
        /// second the ID of the first announcement last received.
        /// </summary>
        public const string KEY_DISPLAY_ANNOUNCEMENT = "display announcement";
        public const string KEY_NEW_ANNOUNCEMENT = "New announcement";

        /// <summary>
        /// Open state of the panel; ActiveAnnouncement flips it and CloseBtnOnClick clears it.
        /// </summary>
        private bool isActiveAnnouncement = false;
        /// <summary>
        /// Array copy of announcementDataList; entry i matches the i-th generated section, which
        /// ChangeLanguage and ReadMoreOnClick rely on.
        /// </summary>
        [SerializeField] public AnnouncementData[] announceDataInfo;
        [SerializeField] public List<AnnouncementData> announcementDataList;

        [Header("Announcement Button")]
        public GameObject announcementBtn;
        [Header("Button Object")]
        public GameObject closeBtn;
        public GameObject readMoreBtn;
        public GameObject announcementInfo;
        [Header("Toggle Object")]
        public Toggle displayObjectToggle;

        /// <summary>
        /// Reads back as false when the key was never written, because the stored default is
        /// "false"; bool.Parse accepts the "True"/"False" text that bool.ToString writes.
        /// </summary>
        public bool IsHideAnnouncement
        {
            get
            {
                return bool.Parse(PlayerPrefs.GetString(KEY_DISPLAY_ANNOUNCEMENT, "false"));
            }
            set
            {
                PlayerPrefs.SetString(KEY_DISPLAY_ANNOUNCEMENT, value.ToString());
                PlayerPrefs.Save();
            }
        }
        /// <summary>
        /// Compared with the first announcement's ID in OnDataReceived; a mismatch means a new
        /// announcement list has arrived.
        /// </summary>
        public string IsNewAnnouncement
        {
            get
            {
                return PlayerPrefs.GetString(KEY_NEW_ANNOUNCEMENT);
            }
            set
            {
                PlayerPrefs.SetString(KEY_NEW_ANNOUNCEMENT, value.ToString());
                PlayerPrefs.Save();
            }
        }

        /// <summary>
        /// Index of the page the scroll rect last snapped to; it starts at 0, matching the page
        /// selected in SetupPageToogle.
        /// </summary>
        private int currentDisplayedContentIndex;
        /// <summary>
        /// Found once in Awake; when present, it is disabled while the panel is open and re-enabled
        /// on close.
        /// </summary>
        private SwipeInputDetector lobbyContentSwipeInputDetector;

        [SerializeField]
        private bool showLog;
        [SerializeField]
        private UIContentGenerator uiContentGenerator;

        [SerializeField]
        private SnappableScrollRect snappableScrollRect;
        /// <summary>
        /// Full cache paths of the images loaded so far, each recorded once; SetupAnnouncementImage
        /// compares its count with the announcement count to decide when to purge the cache.
        /// </summary>
        [SerializeField]
        private List<string> announcementPathList;
        [SerializeField]
        private UIContentGenerator pageToggleContentGenerator;
        [SerializeField]
        private ToggleGroup pageToggleGroup;
        [SerializeField]
        private SingleActiveToggleGroup singleActiveToggleGroup;

        /// <summary>
        /// File names, relative to the cache folder, that RemoveUnusedSprite deletes; the list is
        /// rebuilt on each purge.
        /// </summary>
        [SerializeField] private List<string> targetDeleteList = new List<string>();

        #region Public Callbacks
        /// <summary>
        /// The listener additions here mirror the removals in OnDisable, so disabling and
        /// re-enabling the object leaves each handler registered once.
        /// </summary>
        private void OnEnable()
        {
            if (closeBtn != null)
            {
                closeBtn.GetComponent<Button>().onClick.AddListener(CloseBtnOnClick);
            }
            if (readMoreBtn != null)
            {
                readMoreBtn.GetComponent<Button>().onClick.AddListener(ReadMoreOnClick);
            }
            if (displayObjectToggle != null)
            {
                displayObjectToggle.onValueChanged.AddListener(ToggleBtnOnValueChange);
            }
        }
        private void OnDisable()
        {
            if (closeBtn != null)
            {
                closeBtn.GetComponent<Button>().onClick.RemoveListener(CloseBtnOnClick);
            }
            if (readMoreBtn != null)
            {
                readMoreBtn.GetComponent<Button>().onClick.RemoveListener(ReadMoreOnClick);
            }
            if (displayObjectToggle != null)
            {
                displayObjectToggle.onValueChanged.RemoveListener(ToggleBtnOnValueChange);
            }
        }
        /// <summary>
        /// Callbacks are wired before any data arrives, and announceDataInfo starts empty so
        /// ChangeLanguage returns early until OnDataReceived fills it.
        /// </summary>
        private void Awake()
        {
            announceDataInfo = new AnnouncementData[0];

            snappableScrollRect.SetupCallBacks(OnContentSnapped);
            singleActiveToggleGroup.RegisterCallback(PageNumberSelected);

            lobbyContentSwipeInputDetector = FindObjectOfType<SwipeInputDetector>();

            announcementPathList = new List<string>();
            targetDeleteList = new List<string>();
        }
        /// <summary>
        /// The request passes this object as resolver, so the response comes back through
        /// OnDataReceived, and the button stays non-interactable until InitializeAnnouncement
        /// enables it. Without announcement support, the button is hidden and the panel closed.
        /// </summary>
        private void Start()
        {
            if (Configuration.SupportAnnouncement)
            {
                LanguageManager.Register(this);
                announcementBtn.GetComponent<Button>().interactable = false;

                if (announcementBtn != null)
                {
                    announcementBtn.GetComponent<Button>().onClick.AddListener(ActiveAnnouncement);
                }

                BriveMex.Singleton<BriveMex.Network.LobbyServiceManager>.Instance.DoConnection(
                    BriveMex.Network.LobbyServiceAPI.announcement
                    , BestHTTP.HTTPMethods.Get
                    , this
                    , true
                    , null);
            }
            else
            {
                this.announcementBtn.SetActive(false);
                CloseBtnOnClick();
            }
        }

        public void OnDataReceived(BriveMex.Network.LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            // Responses for other services are reported as unresolved and leave the state
            // untouched.
            if (_serviceType != BriveMex.Network.LobbyServiceAPI.announcement)
            {
                _resolveResult = false;
                return;
            }

            announcementDataList = AnnouncementData.CreateAnnouncement((string)_response);
            announceDataInfo = announcementDataList.ToArray();
            if (announceDataInfo.Length > 0)
            {
                // Only the first announcement's ID is tracked. If it differs from the stored one
                // (stored A, received B first), the hide choice is cleared and B is stored, so the
                // panel opens even for a player who hid the previous list.
                var hasSameAnnouncement = IsNewAnnouncement.Equals(announceDataInfo[0].GetAnnouncementID);
                if (!hasSameAnnouncement)
                {
                    IsHideAnnouncement = false;
                    IsNewAnnouncement = announceDataInfo[0].GetAnnouncementID;
                }
                InitializeAnnouncement(announceDataInfo);
            }
            else
            {
                // An empty list hides the panel and disables the button, the same as a failed
                // request.
                CleanUp();
            }

            _resolveResult = true;
        }

        public void OnRequestSuccess(string response, string connectorId)
        {
        }

        public void OnRequestFailed(int code, string message, string connectorId)
        {
            CleanUp();
        }
        #endregion

        #region Private Callbacks


        /// <summary>
        /// The Animator plays the closing state at once, while the CanvasGroup is made transparent
        /// and click-through only 0.15 s later.
        /// </summary>
        private void CloseBtnOnClick()
        {
            isActiveAnnouncement = false;
            CommonFunction.DelayCall(this, 0.15f, () =>
            {
                announcementInfo.GetComponent<CanvasGroup>().alpha = 0;
                announcementInfo.GetComponent<CanvasGroup>().blocksRaycasts = false;
            });
            this.gameObject.GetComponent<Animator>().Play("DeactiveLobbyAnnouncement");

            if (lobbyContentSwipeInputDetector != null)
            {
                lobbyContentSwipeInputDetector.enabled = true;
            }
        }

        private void ActiveAnnouncement()
        {
            // Each call flips the open state, so the same button both opens and closes the panel.
            isActiveAnnouncement = (!isActiveAnnouncement) ? true : false;

            // Syncs the toggle with the stored hide choice; if that changes the toggle's value,
            // ToggleBtnOnValueChange writes the same value back.
            displayObjectToggle.isOn = IsHideAnnouncement;
            if (isActiveAnnouncement == true)
            {
                announcementInfo.GetComponent<CanvasGroup>().alpha = 1;
                announcementInfo.GetComponent<CanvasGroup>().blocksRaycasts = true;
                this.gameObject.GetComponent<Animator>().Play("ActiveLobbyAnnouncement");

                if (lobbyContentSwipeInputDetector != null)
                {
                    lobbyContentSwipeInputDetector.enabled = false;
                }
            }
            else
            {
                CloseBtnOnClick();
            }
        }

        private void ReadMoreOnClick()
        {
            // Button type 1 opens in-app web content through LobbyManager, with the button
            // parameter as the GameData id; any other type opens the description URL outside the
            // app. Needs announceDataInfo to hold an entry at the current index.
            if(announceDataInfo[currentDisplayedContentIndex].GetBtnType == 1)
            {
                var gameData = new GameData();
                gameData.id = announceDataInfo[currentDisplayedContentIndex].GetBtnParam;

                var lobbyMgr = FindObjectOfType<LobbyManager>();
                if (lobbyMgr != null)
                    lobbyMgr.WebContentOpenInApp(gameData);
            }
            else
            {
                Application.OpenURL(announceDataInfo[currentDisplayedContentIndex].GetDescriptionURL);
            }
        }

        private void ToggleBtnOnValueChange(bool isOn)
        {
            IsHideAnnouncement = isOn;
        }

        #endregion

        #region Processes
        private void DisplayAnnouncement()
        {
            // Because ActiveAnnouncement flips the open state, the else branch opens the panel
            // only when it is currently closed.
            if (IsHideAnnouncement)
            {
                CloseBtnOnClick();
            }
            else
            {
                ActiveAnnouncement();
            }
        }
        /// <summary>
        /// Not Used Yet
        /// </summary>
        private bool ValidateNewAnnouncement(string announcementID)
        {
            return IsNewAnnouncement.Equals(announcementID);
        }
        private void InitializeAnnouncement(AnnouncementData[] data)
        {
            // Order matters: the panel is shown or closed first, old sections are destroyed before
            // new ones are generated, and ChangeLanguage runs last so it finds one generated
            // section per announcement.
            announcementBtn.GetComponent<Button>().interactable = true;

            DisplayAnnouncement();

            ClearContents();
            PopulateContents(data);

            ChangeLanguage(LanguageManager.CurrentLocaleData());
        }

        private void CleanUp()
        {
            // The Unity null check skips the UI changes when the component's object has already
            // been destroyed.
            if (this.gameObject != null)
            {
                announcementInfo.SetActive(false);
                announcementBtn.GetComponent<Button>().interactable = false;
            }
        }

        public void ChangeLanguage(LanguageData langData)
        {
            // Returns early before data or sections exist. Only titles and descriptions are
            // refreshed; images keep the locale they were loaded with.
            if (announceDataInfo.Length == 0 || uiContentGenerator.GeneratedObjects.Count == 0)
                return;

            for (var i = 0; i < announceDataInfo.Length; i++)
            {
                // Assumes generated object i belongs to announcement i, since PopulateContents
                // creates the sections in data order.
                SetContentLanguage(uiContentGenerator.GeneratedObjects[i].GetComponent<ContentSectionItem>(), announceDataInfo[i], langData.localeCode);
            }
        }

        private void PopulateContents(AnnouncementData[] datas)
        {
            LocaleCode currentLanguage = LanguageManager.Locale;

            for (var i = 0; i < datas.Length; i++)
            {
                GenerateContent(datas[i], currentLanguage, datas.Length);
            }
            // One page toggle per announcement, with page 0 selected.
            SetupPageToogle(datas.Length, 0);
        }

        private void ClearContents()
        {
            uiContentGenerator.CleanUp();
        }
        private void GenerateContent(AnnouncementData data, LocaleCode localeCode, int dataLength)
        {
            ContentSectionItem newSection = uiContentGenerator.Generate().GetComponent<ContentSectionItem>();
            SetContentProperties(newSection, data, localeCode, dataLength);
        }

        private void SetContentProperties(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode, int dataLength)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();
            // The title, description and image URL arrays are indexed by the locale's enum value,
            // so a locale whose value is 1 reads element 1 of each.
            properties.Add("Title", data.GetTitle[(int)localeCode]);
            properties.Add("Desc", data.GetDescription[(int)localeCode]);
            item.SetupProperties(properties);

            // Each section starts its own image coroutine, so images load concurrently and can
            // finish in any order.
            StartCoroutine(SetupAnnouncementImage(item, data, localeCode, dataLength));
        }

        private void SetContentLanguage(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode)
        {
            Dictionary<string, object> properties = new Dictionary<string, object>();

            properties.Add("Title", data.GetTitle[(int)localeCode]);
            properties.Add("Desc", data.GetDescription[(int)localeCode]);
            item.SetupProperties(properties);
        }

        private IEnumerator SetupAnnouncementImage(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode, int dataLength)
        {
            var coAnnoucement = StartCoroutine(LoadOrDownloadImage(data.GetImageURL[(int)localeCode], item));
            yield return coAnnoucement;

            // Whichever load completes the count triggers the purge: with three announcements, the
            // coroutines see counts 1, 2 and 3, and only the last deletes the other cached files.
            if (announcementPathList.Count == dataLength)
            {
                RemoveUnusedSprite(announcementPathList);
            }
        }

        private IEnumerator LoadOrDownloadImage(string filename, ContentSectionItem item)
        {
            item.GetPropertiesComponent("Loading").gameObject.SetActive(true);

            var fileNameIndex = filename.LastIndexOf("/");
            var announcementStr = "announcements";

            if (showLog)
                Debug.Log("filename last index: " + fileNameIndex);

            // Keeps the text after the last slash: a URL ending in "/img/banner.png" yields
            // "banner.png", cached as persistentDataPath/announcements/banner.png. With no slash,
            // the index is -1 and the whole string is kept.
            var actualFileName = filename.Substring(filename.LastIndexOf("/") + 1, filename.Length - fileNameIndex - 1);
            var fullPathFileName = Application.persistentDataPath + "/" + announcementStr + "/" + actualFileName;

            if (showLog)
                Debug.Log("fullPathFileName:" + fullPathFileName + "|");

            if (showLog)
                Debug.Log("Exist?" + File.Exists(fullPathFileName));

            bool directoryExists = System.IO.Directory.Exists(Application.persistentDataPath + "/" + announcementStr);
            if (showLog)
                Debug.Log("Folder exists?" + directoryExists);

            // The folder must exist before File.WriteAllBytes below writes into it.
            if (!directoryExists)
            {
                System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + announcementStr);
                if (showLog)
                    Debug.Log("created necessary directory");
            }

            if (File.Exists(fullPathFileName))
            {
                if (showLog)
                    Debug.Log("load file from cache");

                var tempWww = new WWW("file://" + fullPathFileName);
                yield return tempWww;

                if (tempWww.error != null)
                {
                    Debug.LogError(tempWww.error);

                    WWW www = null;
                    Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
                    www = new WWW(filename);
                    yield return www;
                    if (www.error != null)
                    {
                        Debug.LogError("logged error:" + www.error + " | was trying for:" + filename);
                    }
                    else
                    {
                        www.LoadImageIntoTexture(tex);
                        item.SetProperties("Img", tex);

                        File.WriteAllBytes(fullPathFileName, www.bytes);

                        CommonFunction.TweenAlpha(
                             item.GetPropertiesComponent("Img").GetComponent<RawImage>(),
                             0, 1, 1, 0
                        );
                    }
                }
                else
                {
                    var textureTest = new Texture2D(4, 4);
                    tempWww.LoadImageIntoTexture(textureTest);

                    if (showLog)
                        Debug.Log("loaded from speedy local cache.");
                    item.SetProperties("Img", textureTest);

                    CommonFunction.TweenAlpha(
                        item.GetPropertiesComponent("Img").GetComponent<RawImage>(),
                        0, 1, 1, 0
                    );
                }
            }
            else
            {
                // Not cached: download the image, show it, then store its bytes in the cache
                // folder.
                WWW www = null;
                Texture2D tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
                www = new WWW(filename);
                yield return www;
                if (www.error != null)
                {
                    Debug.LogError("logged error:" + www.error + " | was trying for:" + filename);
                }
                else
                {
                    www.LoadImageIntoTexture(tex);
                    item.SetProperties("Img", tex);

                    CommonFunction.TweenAlpha(
                        item.GetPropertiesComponent("Img").GetComponent<RawImage>(),
                        0, 1, 1, 0
                    );
                    File.WriteAllBytes(fullPathFileName, www.bytes);
                }
            }

            // The path is recorded whether or not the image loaded, so the count checked in
            // SetupAnnouncementImage still reaches the announcement count after a failed download.
            if (!announcementPathList.Contains(fullPathFileName))
            {
                announcementPathList.Add(fullPathFileName);
            }

            // The loading indicator shown at the start is hidden on every path.
            item.GetPropertiesComponent("Loading").gameObject.SetActive(false);
        }

        private void RemoveUnusedSprite(List<string> keepPath)
        {
            var announcementStr = "announcements";
            string fileDirectory = Application.persistentDataPath + "/" + announcementStr;
            string[] tempFiles = System.IO.Directory.GetFiles(fileDirectory);


            int fileCount = tempFiles.Length;
            List<string>allFiles = new List<string>();
            List<string> keepFile = new List<string>();
            for (int i = 0; i< keepPath.Count; i++)
            {
                // Both lists are reduced to names relative to the folder by cutting off the folder
                // path and its separator, so they compare as plain file names.
                keepFile.Add(keepPath[i].Substring(fileDirectory.Length +1));
            }

            for (int i = 0; i < tempFiles.Length; i++)
            {
                allFiles.Add(tempFiles[i].Substring(fileDirectory.Length+1));
            }
            // Starts from every file and removes the ones to keep: with files a.png, b.png and
            // c.png, and a.png and c.png kept, only b.png is deleted.
            targetDeleteList = new List<string>(allFiles);
            for (int i = 0; i < keepFile.Count; i++)
            {
                if (allFiles.Contains(keepFile[i]))
                {
                    targetDeleteList.Remove(keepFile[i]);
                }

            }

            if (targetDeleteList.Count > 0)
            {
                for (int i = 0; i < targetDeleteList.Count; i++)
                {
                    if (File.Exists(fileDirectory + "/" + targetDeleteList[i])) {
                        File.Delete(fileDirectory + "/" + targetDeleteList[i]);
                    }
                }
            }
        }

        private void ManualSnapContent(int targetedIndex)
        {
            snappableScrollRect.SnapContentHolderByPosIndex(targetedIndex);
        }
        #region Snappable Callback
        private void OnContentSnapped(int index)
        {
            // Only a changed index is passed to the toggle group, and ReadMoreOnClick then reads
            // the new index.
            if (currentDisplayedContentIndex != index)
            {
                currentDisplayedContentIndex = index;
                ExternalSetPageIndex(currentDisplayedContentIndex);
            }
        }
        #endregion

        #region Page Number Toggle
        private void SetupPageToogle(int maxPage, int initialPage)
        {
            // Old toggles are removed before maxPage new ones are generated and handed to the
            // toggle group.
            pageToggleContentGenerator.CleanUp();

            List<GameObject> massGeneratedPageToogles = pageToggleContentGenerator.MassGenerate(maxPage);
            List<Toggle> pagerToggles = new List<Toggle>();
            for(int i = 0; i < massGeneratedPageToogles.Count; i++)
            {
                pagerToggles.Add(massGeneratedPageToogles[i].GetComponent<Toggle>());
            }

            singleActiveToggleGroup.Setup(pagerToggles);
            ExternalSetPageIndex(initialPage);
        }

        #region Callbacks
        private void PageNumberSelected(int pageIndex)
        {
            // A page toggle chosen by the player snaps the scroll rect to that page, and the snap
            // then reports back through OnContentSnapped.
            ManualSnapContent(pageIndex);
        }
        #endregion

        #endregion
        
        private void ExternalSetPageIndex(int pageIndex)
        {
            singleActiveToggleGroup.ManualSetActive(pageIndex);
        }
        #endregion
    }
}
