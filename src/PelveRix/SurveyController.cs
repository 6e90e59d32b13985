/*
 * Asks the lobby service for survey data on Start when surveys are supported, and hides itself
 * otherwise. The response comes back through OnDataReceived into ResolveSurveyData, which parses
 * it with SurveyDataItem.CreateSurvey and looks only at the first survey. Unless PlayerPrefs
 * already holds that survey's id plus "Submitted", it copies the form entry ids and URL into this
 * component, loads one image per answer toggle, and queues the popup with the game manager. Answer
 * images are read from a "surveys" folder under persistentDataPath or downloaded and written
 * there; once every URL has been handled, files not in use are deleted. Submitting posts the
 * player id, name and chosen answer label as form fields, and on success stores the submitted
 * marker so that survey is skipped on later responses.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using BestHTTP;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils;
using BriveMex;
using BriveMex.Network;
using UnityEngine.Networking;
using SimpleJSON;
using ValbeTia.SlotMachine;

namespace PelveRix
{
	/// <summary>
	/// Survey Controller
	/// </summary>
	public class SurveyController : PopupPanelBehaviour, ILanguageManager, LobbyServiceManager.IServiceDataResolver
	{
		/* Private */
		
		private const string KEY_DISPLAY_SURVEY = "Display Survey";
		/// <summary>
		/// PlayerPrefs key behind IsNewSurvey; it holds either a bare survey id (shown, not yet
		/// submitted) or the id followed by strSubmitted.
		/// </summary>
		private const string KEY_NEW_SURVEY = "New Survey";

		/// <summary>
		/// Appended to a survey id once the form is posted. For id "12" the stored value becomes
		/// "12Submitted", and only that exact value stops ResolveSurveyData from showing survey
		/// "12" again.
		/// </summary>
		const string strSubmitted = "Submitted";
		
		[SerializeField] private GameObject dimImage;
		[SerializeField] private GameObject obAlert;
		[SerializeField] private Text txtTitle;
		[SerializeField] private Text txtSuccess;
		[SerializeField] private Text txtFail;
		/// <summary>
		/// Parallel to imgBaseFrame and strAnswerLabels by index: CheckToggleStatus colours frame i
		/// for toggle i, and Submit posts label i for toggle i, so both arrays need at least as
		/// many entries as there are toggles.
		/// </summary>
		[SerializeField] private Toggle[] toggleAnswer;
		[SerializeField] private Image[] imgBaseFrame;
		[SerializeField] private Button btnSubmit;
		[SerializeField] private Button btnClose;
		[SerializeField] private Button btnOk;
		[SerializeField] private Button btnFail;
		[SerializeField] private CanvasGroup cgSuccess;
		[SerializeField] private CanvasGroup cgFail;
		
		[SerializeField] private string[] strAnswerLabels;
		/// <summary>
		/// Seconds the "choose an answer" alert stays up, with the submit button disabled for the
		/// same time.
		/// </summary>
		[SerializeField] private float waitTime;
		
		/// <summary>
		/// Kept so a second start can stop the running coroutine first instead of running two at
		/// once.
		/// </summary>
		private Coroutine coShowAlert;
		private Coroutine coCloseSuccess;
		
		/* Field */
		public string requestURL = string.Empty;
		/// <summary>
		/// Inspector values; Submit replaces them with the login data whenever that data is
		/// non-empty.
		/// </summary>
		public string playerID = string.Empty;
		public string playerName = string.Empty;
		
		/* Serialize Field */
		[SerializeField] private string _entry = "entry.";
		/// <summary>
		/// Each form field name is a prefix plus one of these ids, for example _entry +
		/// fieldPlayerID. InitSurvey replaces all three ids with the entry ids from the received
		/// survey.
		/// </summary>
		[SerializeField] private string fieldPlayerID = "1564694861";
		[SerializeField] private string fieldPlayerName = "1925592705";
		
		[SerializeField] private string _entryAnswer = "entry.";
		[SerializeField] private string fieldAnswer = "433009511";
		
		/* Data */
		
		private SurveyDataItem[] surveyDataInfo;
		
		/// <summary>
		/// All parsed surveys; only element 0 is ever used.
		/// </summary>
		private List<SurveyDataItem> surveyDataList;
		
		/// <summary>
		/// Full local paths of every image this component has handled, with no duplicates. Its
		/// count triggers the cache cleanup, and the same list is the set of files that cleanup
		/// keeps.
		/// </summary>
		private List<string> surveyPathList = new List<string>();
		
		/// <summary>
		/// Rebuilt on every RemoveUnusedSprite call; holds file names relative to the surveys
		/// folder.
		/// </summary>
		private List<string> targetDeleteList = new List<string>();
		
		/// <summary>
		/// These listeners are added in OnEnable only when surveys are supported. Removing a listener
		/// that was never added does nothing.
		/// </summary>
		private void OnEnable()
		{
			if (Configuration.SupportSurvey)
			{
				btnSubmit.onClick.AddListener(SubmitSurvey);
				btnClose.onClick.AddListener(HideSurvey);
				btnOk.onClick.AddListener(HideSurvey);
				btnFail.onClick.AddListener(HideFailPopUp);
			}
		}

		/// <summary>
		/// Removes all four listeners whether or not OnEnable added them.
		/// </summary>
		private void OnDisable()
		{
			btnSubmit.onClick.RemoveListener(SubmitSurvey);
			btnClose.onClick.RemoveListener(HideSurvey);
			btnOk.onClick.RemoveListener(HideSurvey);
			btnFail.onClick.RemoveListener(HideFailPopUp);
		}

		private void Start()
		{
			if (Configuration.SupportSurvey)
			{
				EnableCanvas(cgSuccess, false);
				EnableCanvas(cgFail, false);
				obAlert.SetActive(false);
				// Passes this object as the resolver, so the reply arrives through OnDataReceived.
				Singleton<LobbyServiceManager>.Instance.DoConnection(LobbyServiceAPI.survey, HTTPMethods.Get, this);
			}
			else
			{
				// With surveys off the object is deactivated and no request is sent.
				gameObject.SetActive(false);
			}
		}

		/// <summary>
		/// Only the survey service is handled; any other type reports false so the service manager
		/// knows this resolver did not take it.
		/// </summary>
		public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
		{
			if (_serviceType == LobbyServiceAPI.survey)
			{
				_resolveResult = ResolveSurveyData(_response);
			}
			else
			{
				_resolveResult = false;
			}
		}

		public void ChangeLanguage(LanguageData _data)
		{
			
		}

		/// <summary>
		/// Check toggle status
		/// </summary>
		public void CheckToggleStatus()
		{
			// Highlights the frame of every selected toggle and clears the rest; it depends on
			// imgBaseFrame having an entry for each toggle.
			for(int i = 0; i < toggleAnswer.Length; i++)
			{
				if (toggleAnswer[i].isOn)
				{
					imgBaseFrame[i].color = Color.white;
				}
				else
				{
					imgBaseFrame[i].color = Color.clear;
				}
			}
		}

		/// <summary>
		/// Cache a new (latest) survey
		/// </summary>
		public string IsNewSurvey
		{
			get { return PlayerPrefs.GetString(KEY_NEW_SURVEY); }
			set
			{
				// Saving right away writes the marker to storage at once instead of waiting for
				// PlayerPrefs to save on its own.
				PlayerPrefs.SetString(KEY_NEW_SURVEY, value.ToString());
				PlayerPrefs.Save();
			}
		}

		//If we detect new survey, we will show survey pop up
		private bool ResolveSurveyData(object response)
		{
			//SimpleJSON parser
			JSONNode node = JSON.Parse((string)response);

			// Yields an empty list when the JSON has no "Survey" key, which leads to the CleanUp
			// branch below.
			surveyDataList = SurveyDataItem.CreateSurvey((string)response);
			surveyDataInfo = surveyDataList.ToArray();
			if(surveyDataList == null || surveyDataInfo == null)
			{
				return false;
			}
			if (surveyDataInfo.Length > 0)
			{
				//is new result
				bool theOne = false;
				// Example: first id "12" gives "12Submitted". If the stored value differs, the
				// stored value becomes "12" and the popup opens. Because the bare id does not
				// match the check, the survey keeps appearing on each response until a submit
				// succeeds.
				string surveyIdCheck = surveyDataInfo[0].GetSurveyId + strSubmitted;
				if (!IsNewSurvey.Equals(surveyIdCheck))
				{
					theOne = true;
					IsNewSurvey = surveyDataInfo[0].GetSurveyId;
					//show survey
					InitSurvey(surveyDataInfo);
				}
			}
			else
			{
				// No survey in the data: the popup's own CanvasGroup is hidden.
				CleanUp();
			}
			// Reports success for any parsed response, whether or not the popup was shown.
			return true;
		}
		
		private void CleanUp()
		{
			ExtensionMethod.EnableCanvasGroup(GetComponent<CanvasGroup>(), false);
		}

		/// <summary>
		/// Init Survey
		/// </summary>
		private void InitSurvey(SurveyDataItem[] surveyDataInfo)
		{
			if (surveyDataInfo.Length > 0)
			{
				SurveyDataItem surveyDataItem = surveyDataInfo[0];
				// These overwrite the serialized entry ids and the URL, so Submit always posts to
				// the fields of the survey currently shown.
				fieldPlayerID = surveyDataItem.GetIdEntry;
				fieldPlayerName = surveyDataItem.GetNameEntry;
				fieldAnswer = surveyDataItem.GetAnswerEntry;
				requestURL = surveyDataItem.GetRequestUrl;
				btnSubmit.gameObject.SetActive(true);
				ContentSectionItem[] comp = new ContentSectionItem[toggleAnswer.Length];
				// Every frame starts cleared; frames are only lit again by CheckToggleStatus.
				for(int m = 0; m < imgBaseFrame.Length; m++)
				{
					imgBaseFrame[m].color = Color.clear;
				}
				for(int k = 0; k < toggleAnswer.Length; k++)
				{
					comp[k] = toggleAnswer[k].GetComponent<ContentSectionItem>();
				}

				// The bound is totalAns from the JSON, not the image count, and j indexes both
				// toggleAnswer and the URL array. A toggle whose URL is empty keeps its current
				// state.
				for(int j = 0; j < surveyDataItem.GetAnswerLength; j++)
				{
					if (string.IsNullOrEmpty(surveyDataItem.GetImageURL[j]) == false)
					{
						toggleAnswer[j].gameObject.SetActive(true);
						EnableCanvas(toggleAnswer[j].GetComponent<CanvasGroup>());

						// The total URL count is passed on so SetupSurveyImage knows when every
						// image has been handled.
						AssignImage(comp[j], surveyDataItem.GetImageURL.Length, surveyDataItem.GetImageURL[j]);
					}
				}
				// The popup is queued only after its toggles and images are set up.
				Singleton<ValbeTiaGameManager>.Instance.AddPopup(this);
			}
		}
		
		/// <summary>
		/// Alpha, raycast blocking and interactivity are switched together; calling with only the
		/// group shows it.
		/// </summary>
		private void EnableCanvas(CanvasGroup cgCanvas, bool isActive = true)
		{
			cgCanvas.alpha = isActive ? 1 : 0;
			cgCanvas.blocksRaycasts = isActive ? true : false;
			cgCanvas.interactable = isActive ? true : false;
		}
		
		private void ShowAlert()
		{
			// Stopping the previous run restarts the timer. Otherwise an earlier run could
			// re-enable submit and hide the alert early.
			if (coShowAlert != null) StopCoroutine(coShowAlert);
			coShowAlert = StartCoroutine(ShowAlertPopup());
		}
		
		private IEnumerator ShowAlertPopup()
		{
			obAlert.SetActive(true);
			btnSubmit.interactable = false;
			yield return new WaitForSeconds(waitTime);
			btnSubmit.interactable = true;
			obAlert.SetActive(false);
		}

		private void HideSurvey()
		{
			HidePopup();
		}

		private void HideFailPopUp()
		{
			// The fail canvas and the dim are hidden in the callback, after the fail text has
			// faded.
			CommonFunction.TweenAlpha(txtFail, 1, 0, .5f, 1.5f, () =>
			{
				EnableCanvas(cgFail, false);
				ActiveDim(false);
			});			
		}

		private void ActiveDim(bool isActive = true)
		{
			dimImage.SetActive(isActive);
		}
		
		private void SubmitSurvey()
		{
			// With no toggle selected the alert is shown and nothing is sent.
			if (!isChoose())
			{
				// Show alert 
				ShowAlert();
				return;
			}
			StartCoroutine(Submit());
		}

		private bool isChoose()
		{
			for(int i = 0; i < toggleAnswer.Length; i++)
			{
				if (toggleAnswer[i].isOn)
				{
					return true;
				}
			}
			return false;
		}
		
		IEnumerator Submit()
		{
			btnSubmit.interactable = false;
			WWWForm form = new WWWForm();
			
			string targetChoice = string.Empty;
			// Builds the full field names, for example "entry." followed by the survey's player-id
			// entry.
			string _idField = _entry + fieldPlayerID;
			string _nameField = _entry + fieldPlayerName;
			string _answerField = _entryAnswer + fieldAnswer;
			
			// Login values replace playerID and playerName only when they are non-empty; otherwise
			// the current values are posted.
			if(string.IsNullOrEmpty(Singleton<ValbeTiaGameManager>.Instance.loginData.playerId) == false)
			{
				playerID = Singleton<ValbeTiaGameManager>.Instance.loginData.playerId;
			}
			if(string.IsNullOrEmpty(Singleton<ValbeTiaGameManager>.Instance.loginData.playerName) == false)
			{
				playerName = Singleton<ValbeTiaGameManager>.Instance.loginData.playerName;
			}

			// There is no break, so if several toggles are on, the last one wins. With toggles 1
			// and 3 on, strAnswerLabels[3] is sent.
			for(int i = 0; i < toggleAnswer.Length; i++)
			{
				if (toggleAnswer[i].isOn)
				{
					targetChoice = strAnswerLabels[i];
				}
			}
			form.AddField(_idField, playerID);
			form.AddField(_nameField, playerName);
			form.AddField(_answerField, targetChoice);
			
			UnityWebRequest www = UnityWebRequest.Post(requestURL, form);
			yield return www.SendWebRequest();

			// On failure the fail canvas is shown and immediately starts fading out through
			// HideFailPopUp. Submit is enabled again so the player can retry, and the survey is
			// not marked.
			if (www.isNetworkError || www.isHttpError)
			{
				EnableCanvas(cgFail);
				HideFailPopUp();
				btnSubmit.interactable = true;
				Debug.Log(www.error);
			}
			else
			{
				// Storing the marker makes ResolveSurveyData skip this survey on later responses.
				IsNewSurvey = surveyDataInfo[0].GetSurveyId + strSubmitted;
				//show success
				if(coCloseSuccess != null)
				{
					StopCoroutine(coCloseSuccess);
				}
				coCloseSuccess = StartCoroutine(CloseSuccessSubmit());
				Debug.Log("Form upload complete!");
			}
		}

		/// <summary>
		/// The success canvas shows for two seconds, then the popup closes. The submit button is
		/// hidden so the same answer cannot be posted twice.
		/// </summary>
		private IEnumerator CloseSuccessSubmit()
		{
			EnableCanvas(cgSuccess);
			btnSubmit.gameObject.SetActive(false);
			yield return new WaitForSeconds(2);
			HidePopup();
		}

		#region Image

		private void AssignImage(ContentSectionItem item, int dataLength, string url)
		{
			ContentSectionItem target = item;
			StartCoroutine(SetupSurveyImage(target, dataLength, url));
		}

		private IEnumerator SetupSurveyImage(ContentSectionItem item, int dataLength, string imgUrl)
		{
			// Waits for this image's load to finish. Each image counts once toward surveyPathList.
			// Example: three URLs, and the third finished load brings the count to 3, which starts
			// the cleanup.
			Coroutine coLoadSurvey = StartCoroutine(LoadOrDownloadImage(imgUrl, item));
			yield return coLoadSurvey;
			if (surveyPathList.Count == dataLength)
			{
				RemoveUnusedSprite(surveyPathList);
			}
		}

		
		IEnumerator LoadOrDownloadImage(string filename, ContentSectionItem item)
		{
			item.GetPropertiesComponent("Loading").gameObject.SetActive(true);
			// The cache file name is the text after the last "/", so ".../img/a.png" becomes
			// "a.png". With no "/", LastIndexOf gives -1 and the whole string is used.
			int fileNameIndex = filename.LastIndexOf("/");
			string surveysStr = "surveys";
			string actualFileName = filename.Substring(filename.LastIndexOf("/") + 1, (filename.Length - fileNameIndex - 1));
			string fullPathFileName = Application.persistentDataPath + "/" + surveysStr + "/" + actualFileName;
			// Creates the cache folder on first use so the later WriteAllBytes has a folder to
			// write into.
			bool directoryExists = System.IO.Directory.Exists(Application.persistentDataPath + "/" + surveysStr);
			if (!directoryExists)
				System.IO.Directory.CreateDirectory(Application.persistentDataPath + "/" + surveysStr);

			if (System.IO.File.Exists(fullPathFileName))
			{
				WWW localfile = new WWW("file://" + fullPathFileName);

				yield return localfile;
				
				//if error, try reload from url
				if (localfile.error != null)
				{
					Debug.LogError(localfile.error);
					WWW www = null;
					Texture2D tex;
					// A 4x4 placeholder; LoadImageIntoTexture replaces its size and contents with
					// the decoded image.
					tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
					// if file error let's reload from url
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
						// Rewrites the cache with the freshly downloaded bytes, replacing the file
						// that failed to load.
						System.IO.File.WriteAllBytes(fullPathFileName, www.bytes);
						CommonFunction.TweenAlpha(item.GetPropertiesComponent("Img").GetComponent<RawImage>(), 0, 1, 1, 0);
					}
				}
				else
				{
					Texture2D texTmp = new Texture2D(4, 4);
					localfile.LoadImageIntoTexture(texTmp);
					item.SetProperties("Img", texTmp);
					CommonFunction.TweenAlpha(item.GetPropertiesComponent("Img").GetComponent<RawImage>(), 0, 1, 1, 0);
				}
			}
			else
			{
				WWW www = null;
				Texture2D tex;
				tex = new Texture2D(4, 4, TextureFormat.DXT1, false);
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
                    
					CommonFunction.TweenAlpha(item.GetPropertiesComponent("Img").GetComponent<RawImage>(), 0, 1, 1, 0);
					// Saves the download under the cache name so the next launch reads it from
					// disk.
					System.IO.File.WriteAllBytes(fullPathFileName, www.bytes);
				}
			}
			
			// The path is recorded even if loading failed, so the cleanup count still reaches the
			// URL total.
			if(surveyPathList.Contains(fullPathFileName) == false)
			{
				surveyPathList.Add(fullPathFileName);
			}
			item.GetPropertiesComponent("Loading").gameObject.SetActive(false);
		}
		
		private void RemoveUnusedSprite(List<string> keepPath)
		{
			string surveysStr = "surveys";
			string checkPath = Application.persistentDataPath + "/" + surveysStr;
			// Deletes every file in the surveys folder whose name is not in keepPath. Example:
			// folder holds a.png, b.png and c.png, keep is a and c, so only b.png is removed.
			string[] allFiles = System.IO.Directory.GetFiles(checkPath);
			int allFilesLength = allFiles.Length;
			
			List<string> allFileList = new List<string>();
			List<string> cleanKeepPath = new List<string>();

			for(int i = 0; i < keepPath.Count; i++)
			{
				// Removes the folder path and its separator, so cached and kept entries compare by
				// bare file name.
				cleanKeepPath.Add(keepPath[i].Substring(checkPath.Length + 1));
			}
			for(int i = 0; i < allFiles.Length; i++)
			{
				allFileList.Add(allFiles[i].Substring(checkPath.Length + 1));
			}

			targetDeleteList = new List<string>(allFileList);
			for(int i = 0; i < cleanKeepPath.Count; i++)
			{
				if(allFileList.Contains(cleanKeepPath[i]))
				{
					targetDeleteList.Remove(cleanKeepPath[i]);
				}
			}

			if (targetDeleteList.Count > 0)
			{
				for (int i = 0; i < targetDeleteList.Count; i++)
				{
					if (System.IO.File.Exists(checkPath + "/" + targetDeleteList[i]))
					{
						System.IO.File.Delete(checkPath + "/" + targetDeleteList[i]);
					}
				}
			}
		}
		#endregion
	}
	
	/// <summary>
	/// Survey Data Item
	/// </summary>
	public class SurveyDataItem
	{
		/// <summary>
		/// One survey record parsed from the service JSON. Fields start empty and totalAns starts
		/// at -1 until CreateSurvey fills them.
		/// </summary>
		[SerializeField] private Image imgContent;
		[SerializeField] private Text txtContent;

		public string[] imageURL;
		public string requestUrl = string.Empty;
		public string urlHeader = string.Empty;
		public string answerEntry = string.Empty;

		public string nameEntry = string.Empty;

		public string idEntry = string.Empty;
		public string id = string.Empty;
		public int totalAns = -1;

		public static List<SurveyDataItem> CreateSurvey(string node)
		{
			List<SurveyDataItem> dataItem = new List<SurveyDataItem>();
			JSONNode parseData = JSON.Parse(node);
			
			if(parseData["Survey"] != null)
			{
				// Count of entries in the "Survey" array; each entry becomes one item in the same
				// order.
				int imgTotal = parseData["Survey"].Count;
				for(int i = 0; i < imgTotal; i++)
				{
					JSONNode arrayData = parseData["Survey"];
					SurveyDataItem item = new SurveyDataItem();
					item.requestUrl = arrayData[i]["reUrl"];
					item.id = arrayData[i]["Id"];
					item.idEntry = arrayData[i]["pIDEntry"];
					item.nameEntry = arrayData[i]["pNameEntry"];
					item.answerEntry = arrayData[i]["ansEntry"];
					item.urlHeader = arrayData[i]["urlHeader"];
					// AsInt turns the JSON value into the loop bound InitSurvey uses for the
					// toggles.
					item.totalAns = arrayData[i]["totalAns"].AsInt;
					// The "imgAns" text is a comma-separated list that becomes full image URLs.
					item.imageURL = AssignImages(item.urlHeader, arrayData[i]["imgAns"]);
					dataItem.Add(item);
				}
			}
			return dataItem;
		}

		public static string[] AssignImages(string header, string urlArrays)
		{
			// Splits on commas and puts the header in front of each non-empty part. Empty parts
			// stay empty so InitSurvey skips those toggles. Example: header "H" with
			// "a.png,,b.png" gives ["Ha.png", "", "Hb.png"].
			string[] tempUrl = urlArrays.Split(',');
			for(int i = 0; i < tempUrl.Length; i++)
			{
				if(string.IsNullOrEmpty(tempUrl[i]) == false)
				{
					string newUrl = header + tempUrl[i];
					tempUrl[i] = newUrl;
				}
			}
			return tempUrl;
		}
		
		public string GetRequestUrl
		{
			get
			{
				return requestUrl;
			}
		}
		
		public string[] GetImageURL
		{
			get
			{
				return imageURL;
			}
		}

		public string GetUrlHeader
		{
			get
			{
				return urlHeader;
			}
		}

		public string GetAnswerEntry
		{
			get
			{
				return answerEntry;
			}
		}

		public string GetNameEntry
		{
			get
			{
				return nameEntry;
			}
		}

		public string GetIdEntry
		{
			get
			{
				return idEntry;
			}
		}

		public string GetSurveyId
		{
			get
			{
				return id;
			}
		}

		public int GetAnswerLength
		{
			get
			{
				return totalAns;
			}
		}
	}
}
