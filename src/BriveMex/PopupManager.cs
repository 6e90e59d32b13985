/*
 * Drives the shared popup dialogs and a loading screen whose progress is shown as a row of
 * animated chips. Awake fixes the layout, records where each chip should end up, hides everything,
 * and listens for scene start so it can set the blocker and load localized tips. A loading run is
 * ShowLoading, then UpdateProgressBar calls, then HideLoading; a ShowLoading call made after
 * progress has started counts as the next stage and moves the bar forward. Each popup call first
 * resets every panel, fills in the message, wires its buttons to hide the panel and then run the
 * callback, and scales the panel in.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace BriveMex
{
    public class PopupManager : Singleton<PopupManager>
    {
        [Header("Popup")]
        [SerializeField] private RectTransform popupParent;
        [SerializeField] private RectTransform loadingPanel;
        [SerializeField] private Image dimBg;

        [Header("Popup Default")]
        [SerializeField] private RectTransform popupDefaultPanel;
        [SerializeField] private Button btnDefaultOne;
        [SerializeField] private Button btnDefaultTwo;
        [SerializeField] private RectTransform panelLoadingIndicator;

        [Header("Popup Tournament")]
        [SerializeField] private RectTransform popupTournamentPanel;
        [SerializeField] private Button btnTournamentOne;

        [Space(5)]
        [Header("Loading Normal")]
        [SerializeField] private CanvasGroup parentNormal;
        [SerializeField] private Image imgLogo;
        [SerializeField] private GameObject customLoadingParent;
        [Header("Loading Progress Bar")]
        [SerializeField] private CanvasGroup parentProgressBar;
        [SerializeField] private Text txtLoadingText;
        [SerializeField] private Image progressFillerImage;
        [SerializeField] private GameObject chipsLoadingBar;
        [SerializeField] private Animator[] chips;        
        /// <summary>
        /// Overwritten in Awake with the chips' starting local positions; chips tween back to these
        /// after being parked off to the side.
        /// </summary>
        [SerializeField] private Vector3[] chipsPos;
        private float currentTargetLoading;

        [Header("IphoneX blocker")]
        [SerializeField] private RectTransform panelBlocker;
        /// <summary>
        /// Game ids for which the blocker panel is hidden when a scene starts.
        /// </summary>
        [SerializeField] private List<string> excludeGameRoom;
        /// <summary>
        /// Index of the chip reached by the last progress update.
        /// </summary>
        private int previousChipsCount;
        /// <summary>
        /// Each entry holds one tip's strings, indexed by the current locale id.
        /// </summary>
        private List<string[]> tipsList = new List<string[]>();

        /// <summary>
        /// Set to 1 by the first custom loading check and never reset, so that check runs once per
        /// instance.
        /// </summary>
        private int checkCustomLoading = 0;
        private float fillAmount;
        /// <summary>
        /// Guards SaveChipsDestinationPosition so the positions are captured only once.
        /// </summary>
        private bool isActive;
        private bool isLoadingActive;
        private bool isProgressStarted;
        /// <summary>
        /// Stages finished in the current loading run; maxLoadingCounter is the number of stages
        /// the run was opened with.
        /// </summary>
        private int currentLoadingCounter;
        private int maxLoadingCounter;

        #region Class Getter

        /// <summary>
        /// Instantiates the PopupParent prefab from Resources and returns the PopupManager on the
        /// new copy.
        /// </summary>
        public static PopupManager GetPopupResourcesInstance()
        {
            GameObject popupIns = Instantiate(Resources.Load<GameObject>("Prefabs/PopupParent"));
            return popupIns.GetComponent<PopupManager>();
        }
        #endregion
        /// <summary>
        /// Order matters: chip positions must be saved before ResetLoading runs, because its
        /// HideChips moves every chip off to the side.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();

            //set imgLogo native
            imgLogo.SetNativeSize();

            //set position of text & loading bar
            RepositionItems();

            //save destintion position for chips
            SaveChipsDestinationPosition();

            //Reset popup
            ResetPopup();

            //Reset loading
            ResetLoading();

            //deactivate parent
            popupParent.gameObject.SetActive(false);

            //Register event
            ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.sceneStart, OnSceneFinishLoading);
        }

        /// <summary>
        /// Param : counter:1 is default
        /// </summary>
        /// <param name="_counter"></param>
        public void ShowLoading(int _counter = 1)
        {
            // A repeated call while loading is shown does not restart it; once progress has
            // started, it marks one more stage finished and triggers the one-time custom loading
            // check.
            if(isLoadingActive)
            {
                if(isProgressStarted)
                {
                    currentLoadingCounter++;
                    CheckCustomLoadingStatus();
                }
                return;
            }

            //set random tips for text loading progress bar
            if(tipsList != null && tipsList.Count > 0)
            {
                // Random.Range with ints excludes the upper bound, so every index drawn is valid;
                // the locale id then picks that tip's translation.
                txtLoadingText.text = tipsList[UnityEngine.Random.Range(0,tipsList.Count)][ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleId];
            }
            
            parentProgressBar.EnableCanvasGroup(true);
            loadingPanel.gameObject.SetActive(true);
            isLoadingActive = true;
            // For example, ShowLoading(2) opens a two-stage load in which each stage fills half
            // the bar.
            maxLoadingCounter = _counter;
        }

        public void HideLoading(float _delay = 1f)
        {
            // The reset waits for the delay (1 s by default); until it runs isLoadingActive stays
            // true, so a ShowLoading call in that window returns early.
            LeanTween.delayedCall(_delay, () =>
            {
                ResetLoading();
            });
        }
        
        public void UpdateProgressBar(float _value)
        {
            if(isLoadingActive)
            {
                //ini untuk bug progress bar gamon 0% ketika loading ke lobby
                isProgressStarted = true;

                // Worked example: 2 stages, 1 finished, _value 0.5 gives (0.5 + 1) / 2 = 0.75 of
                // the full bar.
                float total = maxLoadingCounter * 1.0f;
                float current = currentLoadingCounter * 1.0f;
                fillAmount = (_value + current) / total;
                ActiveChipsAnimation(fillAmount);
            }
        }

        public void ActiveChipsAnimation(float _value)
        {
            int currentTargetId = 0;
            float oneStep = 0;
            
            //calculate the estimate current target 
            oneStep = 1.0f / chips.Length;
            // The target is the highest chip whose threshold i / n the fill has reached: with 5
            // chips, 0.75 passes 0.6 but not 0.8, so the target is chip 3.
            for (int i = 0; i < chips.Length; i++)
            {
                if(_value >= i*oneStep)
                {
                    currentTargetId = i;
                }
            }
            //Check if loading bar is moved forward?
            if (currentTargetId > previousChipsCount)
            {
                // Only forward moves animate, and the loop starts at the previous chip, so that
                // chip replays; while the fill is below the first step the target is 0, so chip 0
                // appears only together with chip 1. Each chip in range is shown and slides to its
                // saved position in 0.15 s.
                for (int i = previousChipsCount; i <= currentTargetId; i++)
                {
                    //activate chip
                    chips[i].gameObject.SetActive(true);
                    //move chip
                    LeanTween.moveLocal(chips[i].gameObject, chipsPos[i], 0.15f);
                    // Chips passed over play the effect animation, while the newly reached chip
                    // settles on idle.
                    if(i == currentTargetId) //If current target then play animation idle
                    {
                        chips[i].Play("chipsIdle");
                    }else
                    {
                        chips[i].Play("chipsEffect");
                    }
                    
                }
            }
            // This is stored even when the target drops, so a lower fill lowers the mark without
            // hiding chips that are already shown.
            previousChipsCount = currentTargetId;
        }

        #region Popup Methods
        /// <summary>
        /// Shows the default panel with its loading indicator and no buttons; it closes through
        /// HideDefaultPopup or through the next popup call, which resets all panels.
        /// </summary>
        public void ShowPopupWithLoading(string _desc)
        {
            ResetPopup();
            popupDefaultPanel.Find("parent/message").GetComponent<Text>().text = _desc;
            panelLoadingIndicator.gameObject.SetActive(true);
            ShowPopup(popupDefaultPanel);
            
        }

        /// <summary>
        /// Message-only variant with no buttons; it closes the same ways as the loading variant.
        /// </summary>
        public void ShowPopup(string _desc)
        {
            ResetPopup();
            popupDefaultPanel.Find("parent/message").GetComponent<Text>().text = _desc;
            ShowPopup(popupDefaultPanel);
        }

        public void ShowPopup(string _desc, string _button1Text, Action _button1Callback)
        {
            ResetPopup();
            popupDefaultPanel.Find("parent/message").GetComponent<Text>().text = _desc;
            btnDefaultOne.gameObject.SetActive(true);
            btnDefaultOne.GetComponentInChildren<Text>().text = _button1Text;
            // The same button is reused by every popup, so its listeners are cleared first;
            // otherwise callbacks from earlier popups would also fire.
            btnDefaultOne.onClick.RemoveAllListeners();
            btnDefaultOne.onClick.AddListener(() =>
            {
                // The callback runs only after the hide tween has completed and the panels have
                // been reset.
                HidePopup(popupDefaultPanel, _button1Callback);
            });
            ShowPopup(popupDefaultPanel);
        }

        public void ShowPopup(string _desc, string _button1Text, Action _button1Callback, string _button2Text, Action _button2Callback)
        {
            ResetPopup();
            popupDefaultPanel.Find("parent/message").GetComponent<Text>().text = _desc;
            btnDefaultOne.gameObject.SetActive(true);
            btnDefaultOne.GetComponentInChildren<Text>().text = _button1Text;
            btnDefaultOne.onClick.RemoveAllListeners();
            btnDefaultOne.onClick.AddListener(() =>
            {
                HidePopup(popupDefaultPanel, _button1Callback);
            });
            btnDefaultTwo.gameObject.SetActive(true);
            btnDefaultTwo.GetComponentInChildren<Text>().text = _button2Text;
            btnDefaultTwo.onClick.RemoveAllListeners();
            btnDefaultTwo.onClick.AddListener(() =>
            {
                HidePopup(popupDefaultPanel, _button2Callback);
            });
            ShowPopup(popupDefaultPanel);
        }

        public void ShowTournamentPopup(string _desc, string _button1Text, Action _button1Callback)
        {
            ResetPopup();
            popupTournamentPanel.Find("parent/message").GetComponent<Text>().text = _desc;
            btnTournamentOne.gameObject.SetActive(true);
            btnTournamentOne.GetComponentInChildren<Text>().text = _button1Text;
            btnTournamentOne.onClick.RemoveAllListeners();
            btnTournamentOne.onClick.AddListener(() =>
            {
                HidePopup(popupTournamentPanel, _button1Callback);
            });
            ShowPopup(popupTournamentPanel);
        }

        /// <summary>
        /// Plays the hide tween on the default panel and then runs _onComplete, which may be null.
        /// </summary>
        public void HideDefaultPopup(Action _onComplete)
        {
            HidePopup(popupDefaultPanel, _onComplete);
        }

        /// <summary>
        /// Check if customLoading in event exist
        /// </summary>
        public void CheckCustomLoadingStatus()
        {
            // Returns at once after the first call, whatever that call did.
            if (checkCustomLoading > 0) return;
            
            checkCustomLoading++;
            if (Singleton<ValbeTiaGameManager>.Instance.specialEventIds.Count > 0)
            {
                // specialEventIds is read as a pair: element 0 is used as the code and id, element
                // 1 as the version.
                CustomLoadingData customLoadingData = CustomLoadingData.CopyFromResponse(Singleton<ValbeTiaGameManager>.Instance.specialEventIds[0], Singleton<ValbeTiaGameManager>.Instance.specialEventIds[1]);
                // An empty entry is registered for the code before the prefab is requested; the
                // prefab arrives in OnCustomLoadingPrefabReceived.
                ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(customLoadingData, 0);
                ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(Singleton<ValbeTiaGameManager>.Instance.specialEventIds[0], RequestType.loadingAssetPrefab, OnCustomLoadingPrefabReceived);
            }
        }

        private void ShowPopup(RectTransform _panel)
        {
            // Starting from zero scale lets the ease-out-back tween pop the panel to full size
            // over 0.3 s.
            _panel.localScale = Vector3.zero;
            _panel.gameObject.SetActive(true);
            dimBg.gameObject.SetActive(true);
            popupParent.gameObject.SetActive(true);
            LeanTween.scale(_panel.gameObject, Vector3.one, 0.3f).setEase(LeanTweenType.easeOutBack);
        }
        private void HidePopup(RectTransform _panel, Action _onComplete)
        {
            LeanTween.scale(_panel.gameObject, Vector3.zero, 0.2f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                _panel.gameObject.SetActive(false);
                // ResetPopup runs before the callback, so a popup the callback opens is not
                // cleared straight away.
                ResetPopup();
                if (_onComplete != null) _onComplete();
            });
        }

        private void ResetPopup()
        {
            // This also hides the loading panel but leaves the loading flags as they are; only
            // ResetLoading clears those.
            loadingPanel.gameObject.SetActive(false);
            dimBg.gameObject.SetActive(false);

            //[POPUP DEFAULT]
            popupDefaultPanel.gameObject.SetActive(false);
            btnDefaultOne.gameObject.SetActive(false);
            btnDefaultTwo.gameObject.SetActive(false);
            panelLoadingIndicator.gameObject.SetActive(false);

            //[POPUP TOURNAMENT]
            popupTournamentPanel.gameObject.SetActive(false);
            btnTournamentOne.gameObject.SetActive(false);
        }

        private void ResetLoading()
        {
            // Clearing the counter and flags here is what allows the next ShowLoading to open the
            // screen again.
            currentLoadingCounter = 0;
            isLoadingActive = false;
            isProgressStarted = false;
            HideChips();
            parentNormal.EnableCanvasGroup(false, true);
            parentProgressBar.EnableCanvasGroup(false, true);
            loadingPanel.gameObject.SetActive(false);
        }
        #endregion

        #region Support Method
        public void SetBlockerActive(bool isActive)
        {
            panelBlocker.gameObject.SetActive(isActive);
        }

        private void OnSceneFinishLoading()
        {

            string _roomId = Singleton<ValbeTiaGameManager>.Instance.CurrentGameId;
            
            // The blocker is hidden for excluded rooms and shown otherwise; the lobby scene check
            // below overrides both and hides it.
            if(!string.IsNullOrEmpty(_roomId) && excludeGameRoom.Contains(_roomId))
            {
                panelBlocker.gameObject.SetActive(false);
            }else
            {
                panelBlocker.gameObject.SetActive(true);
            }

            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == (int)Scenes.SlotLobbyRoom)
            {
                panelBlocker.gameObject.SetActive(false);
            }

            //get tips from language in local each load game room
            if (tipsList.Count == 0)
            {
                // Tips load once, on the first scene start: keys from loading_tip001 up to
                // loading_tip099 are tried in order, stopping at the first key that is not valid.
                for (int i = 1; i < 100; i++)
                {
                    // The 000 format pads the number to three digits, so 7 gives loading_tip007.
                    string key = "loading_tip" + i.ToString("000");
                    bool isValid = ValbeTiaGameManager.mLocalizationManagerHandler.CheckValidKey(key);
                    if (isValid)
                    {
                        string[] tips = ValbeTiaGameManager.mLocalizationManagerHandler.GetLocaleStrings(key);
                        tipsList.Add(tips);
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Used to save chips destination position
        /// Call this before deactivate chips in HideChips Method to save destination position
        /// </summary>
        private void SaveChipsDestinationPosition()
        {
            if (isActive) return;
            isActive = true;

            // This replaces any inspector values in chipsPos with the chips' current local
            // positions.
            chipsPos = new Vector3[chips.Length];
            for (int i = 0; i < chips.Length; i++)
            {
                chipsPos[i] = chips[i].transform.localPosition;
            }
        }

        private void HideChips()
        {
            for (int i = 0; i < chips.Length; i++)
            {
                // A hidden chip is parked at x = i + 330 (chip 2 at 332) with its y and z kept,
                // and ActiveChipsAnimation later tweens it back to chipsPos.
                chips[i].transform.localPosition = new Vector3(i+330,chips[i].transform.localPosition.y,chips[i].transform.localPosition.z);
                chips[i].gameObject.SetActive(false);
            }

            //reset
            previousChipsCount = 0;
            fillAmount = 0;
        }

        //Method to reposition items by specified app key
        private void RepositionItems()
        {
            Vector3 newPosTxtLoading;
            newPosTxtLoading = new Vector3();
            Vector3 newPosLoadingBar;
            newPosLoadingBar = new Vector3();
            Vector3 newPosImgLogo;
            newPosImgLogo = new Vector3();

            // Only _talbevel and _telderen move the tip text and chip bar to fixed y values, and
            // _telderen also sets the logo's x and y scale to 0.6; every other key writes the
            // current values back unchanged.
            switch (Configuration.CurrentAppKey)
            {
                case AppKey._melrorel:
                    newPosTxtLoading = txtLoadingText.transform.localPosition;
                    newPosLoadingBar = chipsLoadingBar.transform.localPosition;
                    newPosImgLogo = imgLogo.transform.localScale;
                    break;
                case AppKey._calmebex:
                    newPosTxtLoading = txtLoadingText.transform.localPosition;
                    newPosLoadingBar = chipsLoadingBar.transform.localPosition;
                    newPosImgLogo = imgLogo.transform.localScale;
                    break;
                case AppKey._belsavio:
                    newPosTxtLoading = txtLoadingText.transform.localPosition;
                    newPosLoadingBar = chipsLoadingBar.transform.localPosition;
                    newPosImgLogo = imgLogo.transform.localScale;
                    break;
                case AppKey._talbevel:
                    newPosTxtLoading = new Vector3(txtLoadingText.transform.localPosition.x, -275, txtLoadingText.transform.localPosition.z);
                    newPosLoadingBar = new Vector3(chipsLoadingBar.transform.localPosition.x, -240.5f, chipsLoadingBar.transform.localPosition.z);
                    newPosImgLogo = imgLogo.transform.localScale;
                    break;
                case AppKey._telderen:
                    newPosTxtLoading = new Vector3(txtLoadingText.transform.localPosition.x, -267f, txtLoadingText.transform.localPosition.z);
                    newPosLoadingBar = new Vector3(chipsLoadingBar.transform.localPosition.x, -228.0f, chipsLoadingBar.transform.localPosition.z);
                    newPosImgLogo = new Vector3(0.6f,0.6f, imgLogo.transform.localPosition.z);
                    break;
                default:
                    newPosTxtLoading = txtLoadingText.transform.localPosition;
                    newPosLoadingBar = chipsLoadingBar.transform.localPosition;
                    newPosImgLogo = imgLogo.transform.localScale;
                    break;
            }

            txtLoadingText.transform.localPosition = newPosTxtLoading;
            chipsLoadingBar.transform.localPosition = newPosLoadingBar;
            imgLogo.transform.localScale = newPosImgLogo;
        }

        private void OnCustomLoadingPrefabReceived(string _id, StreamedContentManager.RequestData _data)
        {
            GameObject tempPrefab = StreamedContentManager.HandleRequestPrefabData(_data);
            GameObject instantiatedPrefab = Instantiate(tempPrefab, customLoadingParent.transform);
            // The instance is placed at the parent's origin at unit scale, whatever the prefab's
            // own transform is.
            instantiatedPrefab.transform.localPosition = Vector3.zero;
            instantiatedPrefab.transform.localScale = Vector3.one;
        }

        #endregion
    }
}
