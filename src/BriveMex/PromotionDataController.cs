/*
 * Shows promotions as a swipeable popup of pages, once per session and only when the configuration
 * supports promotions. Start sends the promotion request, and the response returns through
 * OnDataReceived into ResolvePromotionData. That method parses the response with
 * PromotionData.CreatePromotion and compares the first promotion's id with the one saved in
 * PlayerPrefs, so a new promotion clears the player's "hide" choice. It then builds one page per
 * promotion and queues the popup unless hiding is chosen. Each page's image is loaded from a cache
 * folder under persistentDataPath or downloaded and cached. Once every page has recorded its path,
 * cached files not in use are deleted.
 */
using ValbeTia.Lobby.Model;
using ValbeTia.Utils;
using BriveMex.Network;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace BriveMex
{
	public class PromotionDataController : PopupPanelBehaviour, ILanguageManager, LobbyServiceManager.IServiceDataResolver
	{
		/// <summary>
		/// PlayerPrefs keys. The display key stores a bool as its ToString text, which bool.Parse
		/// reads back.
		/// </summary>
		private const string KEY_DISPLAY_PROMOTION = "display promotion";
		private const string KEY_NEW_PROMOTION = "New promotion";

		/// <summary>
		/// Both hold the same parsed promotions. The array is indexed by page and by generated-item
		/// position, so its order must match the generated items.
		/// </summary>
		private PromotionData[] promotionDataInfo;
		private List<PromotionData> promotionDataList;

		/// <summary>
		/// To determine if currently the Announcement is being shown. To throttle multiple activation issues.
		/// </summary>
		private bool isActivePromotion = false;

		[SerializeField]
		private UIContentGenerator 			uiContentGenerator;

		[SerializeField]
		private HorizontalScrollSnap mHorizontalScrollSnap;

		[SerializeField]
		private ScrollSnapPagination mScrollSnapPagination;

		[Header("Promotion UI references")]
		public Button btnClose;
		public Button btnReadMore;
		public Toggle toggleDisplay;

		/// <summary>
		/// Cache paths of every image load attempt. When their count reaches the number of
		/// promotions, RemoveUnusedSprite deletes any other files in the folder.
		/// </summary>
		private List<string> promotionPathList = new List<string>();
		private List<string> targetDeleteList = new List<string>();

		/// <summary>
		/// Reads false when the key has never been set. Each write is saved at once.
		/// </summary>
		public bool IsHidePromotion
		{
			get
			{
				return bool.Parse (PlayerPrefs.GetString (KEY_DISPLAY_PROMOTION, false.ToString ()));
			}
			set
			{
				PlayerPrefs.SetString (KEY_DISPLAY_PROMOTION, value.ToString ());
				PlayerPrefs.Save ();
			}
		}

		/// <summary>
		/// Holds the id of the first promotion last seen, as a string, and is used to detect a new
		/// promotion.
		/// </summary>
		public string IsNewPromotion
		{
			get
			{
				return PlayerPrefs.GetString (KEY_NEW_PROMOTION);
			}
			set
			{
				PlayerPrefs.SetString (KEY_NEW_PROMOTION, value.ToString ());
				PlayerPrefs.Save ();
			}
		}

		// Use this for initialization
		protected override void Start ()
		{
			// base.Start runs only on this branch, so the show and close buttons are wired only
			// when promotions will be shown.
			if (Configuration.SupportPromotion && !Singleton<ValbeTiaGameManager>.Instance.IsShownPromotion)
			{
				base.Start ();

				// Restores the saved choice before the request, so ResolvePromotionData sees the
				// persisted value unless a new promotion resets it.
				toggleDisplay.isOn = IsHidePromotion;
				CreatePromotionRequest ();
			}
			else
			{
				this.gameObject.SetActive (false);
			}
		}

		/// <summary>
		/// Implementations can rebind the events on start() if they stripped the event binding from OnDisable() .
		/// </summary>
		protected override void OnEnable()
		{
			base.OnEnable ();

			// Listeners are added on every enable, and OnDisable clears all listeners on these
			// three controls, so each enable cycle leaves one binding.
			if (btnClose != null)
			{
				btnClose.onClick.AddListener(OnButtonCloseClicked);
			}

			if (btnReadMore != null)
			{
				btnReadMore.onClick.AddListener(OnButtonReadMoreClicked);
			}

			if (toggleDisplay != null)
			{
				toggleDisplay.onValueChanged.AddListener(OnToggleDisplayChanged);
			}
		}

		/// <summary>
		/// Implementation can strip out the event binding if needed from OnDisable().
		/// </summary>
		protected override void OnDisable()
		{
			base.OnDisable ();

			if (btnClose != null)
			{
				btnClose.onClick.RemoveAllListeners();
			}

			if (btnReadMore != null)
			{
				btnReadMore.onClick.RemoveAllListeners();
			}

			if (toggleDisplay != null)
			{
				toggleDisplay.onValueChanged.RemoveAllListeners();
			}
		}

		#region LobbyServiceManager.IServiceDataResolver implementation

		/// <summary>
		/// Receives the data from the external service, and returns the booleanic operation result that the implementation used the data provided.
		/// </summary>
		/// <returns><c>true</c>, if service type requires your data and you have performed your own data resolution, <c>false</c> otherwise.</returns>
		/// <param name="_serviceType">Service type.</param>
		/// <param name="_response">Service response object.</param>
		/// <param name="_resolveResult">If set to <c>true</c> _resolve result.</param>
		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			// Only promotion responses are parsed here.
			if (_serviceType == LobbyServiceAPI.promotion) 
			{
				_resolveResult = ResolvePromotionData (_response);
			} 
			else 
			{
				CleanUp ();
				_resolveResult = false;
			}
		}

		#endregion

		#region ILanguageManager implementation

		/// <summary>
		/// Action happens in response to a valid Language Change action.
		/// </summary>
		/// <param name="_data">Data.</param>
		public void ChangeLanguage(LanguageData _data)
		{
			// Nothing is applied until both data and generated pages exist. Index i addresses both
			// collections, so their order must agree.
			if (promotionDataInfo.Length == 0 || uiContentGenerator.GeneratedObjects.Count == 0)
			{
				return;
			}

			for (int i = 0; i < promotionDataInfo.Length; i++) 
			{
				SetContentLanguage (uiContentGenerator.GeneratedObjects [i].GetComponent<ContentSectionItem> (), promotionDataInfo [i], _data.localeCode);
			}
		}

		#endregion

		#region Methods

		private void CreatePromotionRequest ()
		{
			// The response comes back to OnDataReceived with this object as resolver.
			Singleton<LobbyServiceManager>.Instance.DoConnection(LobbyServiceAPI.promotion, BestHTTP.HTTPMethods.Get, this, false, null);
		}

		/// <summary>
		/// Resolves the Announcement json object, and returns the booleanic operation result of the execution.
		/// </summary>
		/// <returns><c>true</c>, if announcement data was resolved, <c>false</c> otherwise.</returns>
		/// <param name="_response">Response.</param>
		private bool ResolvePromotionData(object _response)
		{
			// Marked as shown before parsing, so later Starts in the session deactivate the object
			// even if this response holds no promotions.
			Singleton<ValbeTiaGameManager>.Instance.IsShownPromotion = true;

			promotionDataList = PromotionData.CreatePromotion ((string)_response);
			promotionDataInfo = promotionDataList.ToArray ();

			if (promotionDataList == null || promotionDataInfo == null)
			{
				return false;
			}

			if (promotionDataInfo.Length > 0)
			{
				// For example, if the saved id is "A" and the first promotion's id is "B", the
				// hide flag and toggle are reset to false and "B" is saved. A matching id keeps
				// the player's earlier choice.
				bool isSameAnnoncement = IsNewPromotion.Equals (promotionDataInfo [0].GetAnnouncementID);
				if (!isSameAnnoncement)
				{
					IsHidePromotion = false;
					toggleDisplay.isOn = false;
					IsNewPromotion = promotionDataInfo [0].GetAnnouncementID;
				}

				// Pages are built before the popup is queued, so the popup never opens empty.
				InitializePromotion(promotionDataInfo);

				// The toggle was restored from IsHidePromotion in Start. It is read here after a
				// possible reset. The reset above also clears the toggle UI.
				if (!toggleDisplay.isOn) {
					// The popup is handed to the game manager only when the player has not chosen
					// to hide promotions.
					Singleton<ValbeTiaGameManager>.Instance.AddPopup (this);
				}
			} 
			else 
			{
				CleanUp ();
			}
			return true;
		}

		private void InitializePromotion(PromotionData[] _data)
		{
			// Old pages are removed before new ones are added, and the current language is applied
			// to every page last.
			ClearContents();
			PopulateContents(_data);
			ChangeLanguage(LanguageManager.CurrentLocaleData());
		}

		private void CleanUp ()
		{
		}

		#endregion

		#region Methods - Input Handlers
		/// <summary>
		/// Action in response to button user interaction activated the announcement descriptor.
		/// </summary>
		private void OnActiveAnnouncementClicked()
		{
			// Announcement is already popped-up. Ignoring interaction.
			if (isActivePromotion)
			{
				return;
			}

			// Ignores repeated activations until OnButtonCloseClicked clears the flag.
			isActivePromotion = true;
			ShowPopup();
		}

		private void OnButtonCloseClicked()
		{
			isActivePromotion = false;
			HidePopup();
		}

		private void OnButtonReadMoreClicked()
		{
			// 0 - open URL
			// 1 - open Game
			if (promotionDataInfo [mHorizontalScrollSnap.CurrentPage].GetBtnType == 1) 
			{
				GameData _aData = new GameData ();
				_aData.gameId = promotionDataInfo [mHorizontalScrollSnap.CurrentPage].GetBtnParam;
				_aData.type = GameData.Type.HTML5;
				_aData.webContentHandle = GameData.WebContentHandling.OpenInApp;
				FindObjectOfType<AppLobbyController> ().TriggerDoGameLogin (_aData);
			} 
			else 
			{
				Application.OpenURL (promotionDataInfo [mHorizontalScrollSnap.CurrentPage].GetDescriptionURL);
			}
		}

		private void OnToggleDisplayChanged(bool _value)
		{
			// The player's choice is saved immediately, so it persists across sessions.
			IsHidePromotion = _value;
		}
		#endregion

		private void PopulateContents(PromotionData[] datas)
		{
			LocaleCode _localeCode = LanguageManager.Locale;
			// Only CN and EN are used for the first build; any other locale falls back to EN. The
			// locale enum's integer value indexes the title, description and image arrays.
			if (_localeCode != LocaleCode.CN && _localeCode != LocaleCode.EN)
			{
				_localeCode = LocaleCode.EN;
			}

			for (int i = 0; i < datas.Length; i++) 
			{
				GenerateContent (datas [i], _localeCode, datas.Length);
			}

			// Pagination is set up once, after all pages exist, with the final page count.
			mScrollSnapPagination.Init (mHorizontalScrollSnap, datas.Length);
		}

		private void ClearContents()
		{
			uiContentGenerator.CleanUp ();
		}

		private void GenerateContent(PromotionData data, LocaleCode localeCode, int dataLength)
		{
			// The scroll snap layout is updated after each new item so that it counts the item as
			// a page.
			ContentSectionItem _newItem = uiContentGenerator.Generate ().GetComponent<ContentSectionItem>();
			mHorizontalScrollSnap.UpdateLayout ();
			SetContentProperties (_newItem, data, localeCode, dataLength);
		}

		private void SetContentProperties(ContentSectionItem item, PromotionData data, LocaleCode localeCode, int dataLength)
		{
			Dictionary<string, object> _properties = new Dictionary<string, object> ();
			_properties.Add ("Title", data.GetTitle[(int)localeCode]);
			_properties.Add ("Desc", data.GetDescription[(int)localeCode]);
			item.SetupProperties (_properties);

			// load image now
			StartCoroutine (SetupAnnouncementImage (item, data, localeCode, dataLength));
		}

		private void SetContentLanguage(ContentSectionItem item, PromotionData data, LocaleCode localeCode)
		{
			Dictionary<string, object> _properties = new Dictionary<string, object> ();
			_properties.Add ("Title", data.GetTitle[(int)localeCode]);
			_properties.Add ("Desc", data.GetDescription[(int)localeCode]);
			item.SetupProperties (_properties);
		}
			
		private IEnumerator SetupAnnouncementImage (ContentSectionItem item, PromotionData data, LocaleCode localeCode, int dataLength)
		{
			// Waits for this page's image to finish, whether or not it succeeded, before checking
			// whether every page is done.
			Coroutine coAnnoucement = StartCoroutine (LoadOrDownloadImage (data.GetImageURL[(int)localeCode], item));
			yield return coAnnoucement;

			// With 3 promotions, whichever page's load completes third triggers cleanup. Since
			// paths are added only once each, two promotions sharing a file name keep the count
			// below dataLength, and cleanup does not run.
			if (promotionPathList.Count == dataLength)
			{
				RemoveUnusedSprite (promotionPathList);
			}
		}

		private IEnumerator LoadOrDownloadImage(string filename, ContentSectionItem item)
		{
			item.GetPropertiesComponent ("Loading").gameObject.SetActive (true);
			// The cache name is the text after the last '/': "x/y/b.png" becomes "b.png", stored
			// at persistentDataPath/promotions/b.png.
			int fileNameIndex = filename.LastIndexOf ("/");
			string promotionStr = "promotions";
			string actualFileName = filename.Substring (filename.LastIndexOf ("/") + 1, filename.Length - fileNameIndex - 1);
			string fullPathFileName = Application.persistentDataPath + "/" + promotionStr + "/" + actualFileName;

			bool directoryExists = Directory.Exists (Application.persistentDataPath + "/" + promotionStr);
			if (!directoryExists) 
			{
				Directory.CreateDirectory (Application.persistentDataPath + "/" + promotionStr);
			}

			WWW www;
			if (File.Exists (fullPathFileName)) 
			{
				WWW tempWww = new WWW ("file://" + fullPathFileName);
				yield return tempWww;

				if (tempWww.error != null) 
				{
					Debug.LogError (tempWww.error);

					www = null;
					Texture2D tex = new Texture2D (4, 4, TextureFormat.DXT1, false);

					www = new WWW (filename);
					yield return www;

					if (www.error != null)
					{
						Debug.LogError ("logged error:" + www.error + " | was trying for:" + filename);
					} 
					else 
					{
						www.LoadImageIntoTexture (tex);
						item.SetProperties ("Img", tex);
						File.WriteAllBytes (fullPathFileName, www.bytes);
						item.GetPropertiesComponent ("Img").GetComponent<RawImage> ().TweenAlpha (0f, 1f, 1f);
					}
				} 
				else 
				{
					// The cached copy loaded, so it is shown without any network access.
					Texture2D _t = new Texture2D(4, 4);
					tempWww.LoadImageIntoTexture (_t);
					item.SetProperties ("Img", _t);
					item.GetPropertiesComponent ("Img").GetComponent<RawImage> ().TweenAlpha (0f, 1f, 1f);
				}
			}
			else 
			{
				// With no cached copy, the image is downloaded; on success it is shown and its
				// bytes are written to the cache.
				www = null;
				Texture2D tex = new Texture2D (4, 4, TextureFormat.DXT1, false);

				www = new WWW (filename);
				yield return www;

				if (www.error != null)
				{
					Debug.LogError ("logged error:" + www.error + " | was trying for:" + filename);
				}
				else 
				{
					www.LoadImageIntoTexture (tex);
					item.SetProperties ("Img", tex);
					item.GetPropertiesComponent ("Img").GetComponent<RawImage> ().TweenAlpha (0f, 1f, 1f);; 
					File.WriteAllBytes (fullPathFileName, www.bytes);
				}
			}

			// The path is recorded even after a failed download, so the page still counts toward
			// the cleanup trigger.
			if (!promotionPathList.Contains (fullPathFileName)) 
			{
				promotionPathList.Add (fullPathFileName);
			}
			// The loading indicator is hidden on every path, whether the load succeeded or failed.
			item.GetPropertiesComponent("Loading").gameObject.SetActive (false);
		}

		private void RemoveUnusedSprite(List<string> keepPath)
		{
			string promotionStr = "promotions";
			string fileLocation = Application.persistentDataPath + "/" + promotionStr;
			// Keeps only the files named in keepPath. For example, if the folder holds a.png,
			// b.png and c.png and keepPath names a.png and c.png, only b.png is deleted.
			string[] fileList = Directory.GetFiles (fileLocation);
			int filesCount = fileList.Length;

			List<string> promotionString = new List<string> ();
			List<string> keepString = new List<string> ();

			for (int i = 0; i < keepPath.Count; i++) 
			{
				// Removes the folder path and its separator, so kept paths and listed files
				// compare by file name alone.
				keepString.Add (keepPath [i].Substring (fileLocation.Length + 1));
			}

			for (int i = 0; i < fileList.Length; i++) 
			{
				promotionString.Add (fileList [i].Substring (fileLocation.Length + 1));
			}

			targetDeleteList = new List<string> (promotionString);
			for (int i = 0; i < keepString.Count; i++) 
			{
				if (promotionString.Contains (keepString [i])) 
				{
					targetDeleteList.Remove (keepString [i]);
				}
			}

			if (targetDeleteList.Count > 0) 
			{
				for (int i = 0; i < targetDeleteList.Count; i++) 
				{
					if (File.Exists (fileLocation + "/" + targetDeleteList [i])) 
					{
						File.Delete (fileLocation + "/" + targetDeleteList [i]);
					}
				}
			}
		}
	}
}
