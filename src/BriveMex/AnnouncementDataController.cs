/*
 * Shows a swipeable popup of announcements fetched from the lobby service, and keeps two choices
 * in PlayerPrefs: whether the player hid the popup and which announcement was newest. When
 * announcements are supported and not yet shown this session, Start sends one request through the
 * lobby service manager. The reply comes back through OnDataReceived and is parsed into
 * AnnouncementData entries, and each entry becomes a generated ContentSectionItem page with a
 * localized title, description and image. Images are read from an "announcements" cache folder
 * under persistentDataPath, or downloaded and written there, and cache files no longer in use are
 * then deleted. The popup is queued with the game manager unless the hide toggle is on, and the
 * read-more button acts on the current page.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using ValbeTia.Utils;
using BriveMex.Network;

namespace BriveMex
{
	public class AnnouncementDataController : PopupPanelBehaviour, ILanguageManager, LobbyServiceManager.IServiceDataResolver
	{
		/// <summary>
		/// Stored as the string form of a bool, so bool.Parse reads back what bool.ToString wrote,
		/// and a missing key parses as "false", leaving the toggle off. Each set calls
		/// PlayerPrefs.Save so the choice persists at once.
		/// </summary>
		public bool IsHideAnnouncement 
		{
			get {return bool.Parse (PlayerPrefs.GetString (KEY_DISPLAY_ANNOUNCEMENT, "false"));}
			set {PlayerPrefs.SetString(KEY_DISPLAY_ANNOUNCEMENT, value.ToString());
				PlayerPrefs.Save ();} 
		}
		/// <summary>
		/// Holds the ID of the first announcement from the last response, which
		/// ResolveAnnouncementData compares against to detect a new announcement.
		/// </summary>
		public string IsNewAnnouncement 
		{
			get {return PlayerPrefs.GetString (KEY_NEW_ANNOUNCEMENT);}
			set {PlayerPrefs.SetString(KEY_NEW_ANNOUNCEMENT, value.ToString());
				PlayerPrefs.Save ();} 
		}
		private const string KEY_DISPLAY_ANNOUNCEMENT = "display announcement";
		private const string KEY_NEW_ANNOUNCEMENT = "New announcement";

		[SerializeField] private UIContentGenerator uiContentGenerator;
		[SerializeField] private HorizontalScrollSnap mHorizontalScrollSnap;
		[SerializeField] private ScrollSnapPagination mScrollSnapPagination;
		[SerializeField] private GameObject eventMsgPopup;
		[Header("Announcement UI references")]
		public Button btnClose;
        public Button btnReadMore;
        public Toggle toggleDisplay;
		/// <summary>
		/// Guards OnActiveAnnouncementClicked so the popup is shown once, until the close button
		/// resets the flag.
		/// </summary>
		private bool isActiveAnnouncement;
		private AnnouncementData[] announceDataInfo;
		private List<AnnouncementData> announcementDataList;
		/// <summary>
		/// Full cache paths of the images loaded so far. When its count equals the page count,
		/// RemoveUnusedSprite uses it as the list of files to keep.
		/// </summary>
		private List<string> announcementPathList = new List<string>();
		private List<string> targetDeleteList = new List<string>();

		private void ActiveEventPopUp(bool isActive = true)
        {
            if (eventMsgPopup != null)
            {
                eventMsgPopup.SetActive(isActive);
            }
        }

		protected override void Start()
		{
			// ResolveAnnouncementData sets IsShownAnnouncement, so any later Start in the same
			// session disables this object instead of requesting again. In that branch base.Start
			// is skipped.
			if (Configuration.SupportAnnouncement && !Singleton<ValbeTiaGameManager>.Instance.IsShownAnnouncement)
			{
				base.Start ();
				// Reflects the saved preference before the reply arrives, and
				// ResolveAnnouncementData may reset it when a new announcement is found.
				this.toggleDisplay.isOn = this.IsHideAnnouncement;
                ActiveEventPopUp(false);
				CreateAnnouncementRequest();
			}
			else
            {
				this.gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Listeners are added here and all removed in OnDisable, so repeated enable and disable
		/// cycles do not stack duplicate handlers.
		/// </summary>
		protected override void OnEnable ()
		{
			base.OnEnable ();
			if (this.btnClose != null) {
				this.btnClose.onClick.AddListener (OnButtonCloseClicked);
			}
			if (this.btnReadMore != null) {
				this.btnReadMore.onClick.AddListener (OnButtonReadMoreClicked);
			}
			if (this.toggleDisplay != null) {
				this.toggleDisplay.onValueChanged.AddListener (OnToggleDisplayChanged);
			}
		}

		protected override void OnDisable ()
		{
			base.OnDisable ();
			if (this.btnClose != null) {
				this.btnClose.onClick.RemoveAllListeners ();
			}
			if (this.btnReadMore != null) {
				this.btnReadMore.onClick.RemoveAllListeners ();
			}
			if (this.toggleDisplay != null) {
				this.toggleDisplay.onValueChanged.RemoveAllListeners ();
			}
		}

		#region LobbyServiceManager.IServiceDataResolver implementation

		/// <summary>
		/// Called back for the request made with this as resolver. _resolveResult tells the service
		/// manager whether the reply was handled.
		/// </summary>
		public void OnDataReceived (LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			if (_serviceType == LobbyServiceAPI.announcement) {
				_resolveResult = this.ResolveAnnouncementData(_response);
			} else {
				this.CleanUp();
				_resolveResult = false;
			}
		}

		#endregion

		#region ILanguageManager implementation

		/// <summary>
		/// Matches pages to announcements by index, which relies on PopulateContents having
		/// generated the pages in the same order as announceDataInfo.
		/// </summary>
		public void ChangeLanguage(LanguageData _data)
		{
			if (announceDataInfo.Length > 0 && uiContentGenerator.GeneratedObjects.Count > 0)
			{
				for (int i = 0; i < announceDataInfo.Length; i++)
				{
					SetContentLanguage (uiContentGenerator.GeneratedObjects [i].GetComponent<ContentSectionItem> (), announceDataInfo [i], _data.localeCode);
				}
			}
		}

		#endregion

		/// <summary>
		/// Creates a announcement request.
		/// </summary>
		private void CreateAnnouncementRequest ()
		{
			// Passing this registers the controller as the resolver, so the reply arrives through
			// OnDataReceived.
			Singleton<LobbyServiceManager>.Instance.DoConnection(LobbyServiceAPI.announcement, BestHTTP.HTTPMethods.Get, this, false, null);
		}

		private bool ResolveAnnouncementData (object _response)
		{
			// Set before parsing, so the announcement is not requested again this session even if
			// the reply is empty.
			Singleton<ValbeTiaGameManager>.Instance.IsShownAnnouncement = true;
			this.announcementDataList = AnnouncementData.CreateAnnouncement ((string)_response);
			this.announceDataInfo = this.announcementDataList.ToArray ();
			if (this.announcementDataList == null || this.announceDataInfo == null) {
				return false;
			}
			if (announceDataInfo.Length > 0) {
				// A different first ID clears the hide preference, so a new announcement is shown
				// even if the player hid the last one. For example, if the saved ID is "A" and the
				// reply starts with "B", the toggle turns off, "B" is saved and the popup is
				// queued.
				bool isSame = this.IsNewAnnouncement.Equals (announceDataInfo [0].GetAnnouncementID);
				if (!isSame) {
					this.IsHideAnnouncement = false;
					this.toggleDisplay.isOn = false;
					this.IsNewAnnouncement = announceDataInfo [0].GetAnnouncementID;
				}
				this.InitializeAnnouncement (this.announceDataInfo);
				// The popup is queued with the game manager rather than shown directly, and the
				// pages are built either way.
				if (!this.toggleDisplay.isOn)
				{
					Singleton<ValbeTiaGameManager>.Instance.AddPopup(this);
				}
			} else {
				this.CleanUp ();
			}
			return true;
		}

		/// <summary>
		/// Old pages are destroyed before new ones are made, so GeneratedObjects indices line up
		/// with the array that ChangeLanguage walks.
		/// </summary>
		private void InitializeAnnouncement (AnnouncementData[] _data)
		{
			ClearContents ();
			PopulateContents (_data);
			this.ChangeLanguage (LanguageManager.CurrentLocaleData ());
		}

		private void CleanUp ()
		{
			if (this.gameObject != null) {
			}
		}

		private void OnActiveAnnouncementClicked ()
		{
			if (this.isActiveAnnouncement) {
				return;
			}
			this.isActiveAnnouncement = true;
			this.ShowPopup ();
		}

		/// <summary>
		/// Hides this popup and reveals the event message popup that Start hid.
		/// </summary>
		private void OnButtonCloseClicked ()
		{
			this.isActiveAnnouncement = false;
			this.HidePopup ();
            ActiveEventPopUp(true);
		}

		private void OnButtonReadMoreClicked ()
		{
			// Reads the page currently snapped in the scroll view. A button type of 1 launches the
			// page's parameter in the app as an HTML5 game through the lobby controller, and any
			// other type opens the description URL.
			if(this.announceDataInfo[this.mHorizontalScrollSnap.CurrentPage].GetBtnType == 1)
			{
				GameData _data = new GameData();
				_data.gameId = this.announceDataInfo[this.mHorizontalScrollSnap.CurrentPage].GetBtnParam;
				_data.type = GameData.Type.HTML5;
				_data.webContentHandle = GameData.WebContentHandling.OpenInApp;
				FindObjectOfType<AppLobbyController>().TriggerDoGameLogin(_data);
			}
			else
			{
				Application.OpenURL (this.announceDataInfo[this.mHorizontalScrollSnap.CurrentPage].GetDescriptionURL);
			}
		}

		private void OnToggleDisplayChanged (bool _value)
		{
			IsHideAnnouncement = _value;
		}

		private void PopulateContents (AnnouncementData[] datas)
		{
			LocaleCode locale = LanguageManager.Locale;
			if (locale != LocaleCode.CN || locale != default(LocaleCode)) {
				locale = LocaleCode.EN;
			}
			// Makes one page per announcement in array order, then sizes the pagination to the
			// same count.
			for (int i = 0; i < datas.Length; i++) {
				this.GenerateContent (datas [i], locale, datas.Length);
			}
			mScrollSnapPagination.Init (mHorizontalScrollSnap, datas.Length);
		}

		private void ClearContents ()
		{
			this.uiContentGenerator.CleanUp ();
		}

		private void GenerateContent (AnnouncementData data, LocaleCode localeCode, int dataLength)
		{
			ContentSectionItem newContentObj = this.uiContentGenerator.Generate().GetComponent<ContentSectionItem> ();
            // Refreshes the scroll snap after each new child so that its layout includes the new
            // page.
            mHorizontalScrollSnap.UpdateLayout();
            this.SetContentProperties (newContentObj, data, localeCode, dataLength);
		}

		private void SetContentProperties (ContentSectionItem item, AnnouncementData data, LocaleCode localeCode, int dataLength)
		{
			Dictionary<string, object> _params = new Dictionary<string, object> ();
			// Title, description and image URL are arrays indexed by the locale's numeric enum
			// value.
			_params.Add ("Title", data.GetTitle [(int)localeCode]);
			_params.Add ("Desc", data.GetDescription [(int)localeCode]);
			item.SetupProperties (_params);
			// The image loads in a coroutine, so this method returns before the image is set.
			StartCoroutine (this.SetupAnnouncementImage(item, data, localeCode, dataLength));
		}

		private void SetContentLanguage (ContentSectionItem item, AnnouncementData data, LocaleCode localeCode)
		{
			Dictionary<string, object> _params = new Dictionary<string, object> ();
			_params.Add ("Title", data.GetTitle [(int)localeCode]);
			_params.Add ("Desc", data.GetDescription [(int)localeCode]);
			item.SetupProperties (_params);
		}

		private IEnumerator SetupAnnouncementImage(ContentSectionItem item, AnnouncementData data, LocaleCode localeCode, int dataLength)
		{
			Coroutine coAnnoucement = StartCoroutine (this.LoadOrDownloadImage(data.GetImageURL [(int)localeCode], item));
			// Waits for this page's image, then runs the cache cleanup once the number of recorded
			// paths equals the page count.
			yield return coAnnoucement;
			if (this.announcementPathList.Count == dataLength) {
				this.RemoveUnusedSprite (this.announcementPathList);
			}
		}

		private IEnumerator LoadOrDownloadImage (string filename, ContentSectionItem item)
		{
			item.GetPropertiesComponent("Loading").gameObject.SetActive(true);
			int fileNameIndex = filename.LastIndexOf ("/");
			string announcementStr = "announcements";
			// When the string has no "/", LastIndexOf returns -1 and the whole string is taken, as
			// Substring(0, Length).
			string actualFileName = filename.Substring (filename.LastIndexOf ("/") + 1, filename.Length - fileNameIndex - 1);
			string fullPathFileName = Application.persistentDataPath + "/" + announcementStr + "/" + actualFileName;
			bool directoryExists = Directory.Exists(Application.persistentDataPath + "/" + announcementStr);
			if (!directoryExists) {
				Directory.CreateDirectory (Application.persistentDataPath + "/" + announcementStr);
			}
			if (File.Exists (fullPathFileName)) {
				WWW tempWww = new WWW ("file://" + fullPathFileName);
				yield return tempWww;
				if (tempWww.error != null) {
					Debug.LogError (tempWww.error);
					WWW www = null;
					// The 4x4 size is only a starting size, because LoadImageIntoTexture resizes
					// the texture to fit the image.
					Texture2D tex = new Texture2D (4, 4, TextureFormat.DXT1, false);
					www = new WWW (filename);
					yield return www;
					if (www.error != null) {
						Debug.LogError ("logged error:" + www.error + " | was trying for:" + filename);
					} else {
						www.LoadImageIntoTexture (tex);
						item.SetProperties ("Img", tex);
						File.WriteAllBytes (fullPathFileName, www.bytes);
						ValbeTia.Utils.CommonFunction.TweenAlpha(item.GetPropertiesComponent ("Img").GetComponent<RawImage> (), 0f, 1f, 1f, 0f);
					}
				} else {
					Texture2D tex = new Texture2D (4, 4);
					tempWww.LoadImageIntoTexture (tex);
					item.SetProperties ("Img", tex);
                    ValbeTia.Utils.CommonFunction.TweenAlpha(item.GetPropertiesComponent("Img").GetComponent<RawImage>(), 0f, 1f, 1f, 0f);
                }
			} else {
				WWW www = null;
				Texture2D tex = new Texture2D (4, 4, TextureFormat.DXT1, false);
				www = new WWW (filename);
				yield return www;
				if (www.error != null) {
					Debug.LogError ("logged error:" + www.error + " | was trying for:" + filename);
				} else {
					www.LoadImageIntoTexture (tex);
					item.SetProperties ("Img", tex);
                    ValbeTia.Utils.CommonFunction.TweenAlpha(item.GetPropertiesComponent ("Img").GetComponent<RawImage> (), 0f, 1f, 1f, 0f);
					File.WriteAllBytes (fullPathFileName, www.bytes);
				}
			}
			// The Contains check keeps the list distinct, so two pages that share a file count
			// once.
			if (!this.announcementPathList.Contains (fullPathFileName)) {
				this.announcementPathList.Add (fullPathFileName);
			}
			item.GetPropertiesComponent("Loading").gameObject.SetActive(false);
		}

		/// <summary>
		/// Deletes every file in the cache folder whose name is not in keepPath. Names are compared
		/// after removing the folder and its separator, so ".../announcements/banner.png" becomes
		/// "banner.png".
		/// </summary>
		private void RemoveUnusedSprite (List<string> keepPath)
		{
			string announcementStr = "announcements";
			string folderPath = Application.persistentDataPath + "/" + announcementStr;
			string[] fileEntries = Directory.GetFiles (folderPath);
			int fileCount = fileEntries.Length;
			List<string> targetList = new List<string> ();
			List<string> keepList = new List<string> ();
			for (int i = 0; i < keepPath.Count; i++) {
				keepList.Add (keepPath [i].Substring (folderPath.Length + 1));
			}
			for (int i = 0; i < fileEntries.Length; i++) {
				targetList.Add (fileEntries [i].Substring (folderPath.Length + 1));
			}
			this.targetDeleteList = new List<string> (targetList);

			for (int i = 0; i < keepList.Count; i++) {
				if (targetList.Contains (keepList [i])) {
					this.targetDeleteList.Remove (keepList[i]);
				}
			}
			if (this.targetDeleteList.Count > 0) {
				for (int i = 0; i < this.targetDeleteList.Count; i++) {
					if (File.Exists (folderPath + "/" + this.targetDeleteList [i])) {
						File.Delete (folderPath + "/" + this.targetDeleteList [i]);
					}
				}
			}
		}
	}
}
