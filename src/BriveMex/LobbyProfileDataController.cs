/*
 * Drives a lobby profile popup with two tabs, player info and achievements, that fade between
 * their pages. Player info passed to NotifyPlayerInfoUpdated fills the labels and two editable
 * fields. Valid edits are written back into that same object and build up a flag set. The flags
 * are posted as one profile update when the popup hides. A picked gallery image is shown in a
 * pinch-and-scroll crop view, cut to the visible square, scaled to 100x100 and uploaded as base64.
 * Server replies come back through OnDataReceived. A successful upload stores the new image URL
 * and reloads the avatar through the streamed content manager.
 */
using BestHTTP;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using BriveMex;
using BriveMex.Network;

namespace BriveMex
{
    /// <summary>
    /// Lobby profile configuration controller UI.
    /// Summary:
    /// 1. inherited from popup panel class
    /// 2. has 2 page, with consist of 2 tabs button, and 2 page
    /// </summary>

    public class LobbyProfileDataController : PopupPanelBehaviour, LobbyServiceManager.IServiceDataResolver
    {
        // Protected Data
        protected ResponsePlayerInfo playerInfo;
        protected ResponseUploadProfileImg uploadImgInfo;
        protected ResponseUpdatePlayerProfile updatePlayerProfile;

        const string PlayerPref_desc = "profilePlayerDesc";
        const string PlayerPref_nickname = "profilePlayerNickname";

        #region Components

        #region common

        [Space(5), Header("Page references")]
        [SerializeField]
        TabButton btnActivePlayerInfo;
        [SerializeField]
        TabButton btnActiveAchievement;
        [SerializeField]
        CanvasGroup cgPlayerInfo;
        [SerializeField]
        CanvasGroup cgAchivement;

        /// <summary>
        /// Current tab and page, with a lock that stays set while a page fade runs.
        /// isSelectingAvatar is true while the crop panel is open, and HidePopup checks it.
        /// </summary>
        TabButton currentTabButton = null;
        CanvasGroup currentCanvasGroupPage = null;
        bool isTransitioning = false;
        bool isSelectingAvatar = false;

        #endregion common

        #region player info

        [Space(5), Header("Player info UI references")]
        [SerializeField]
        Text txtPlayerId;
        [SerializeField]
        Text txtPlayerName;
        [SerializeField]
        Text txtPlayerPoints;
        [SerializeField]
        Text txtPlayerWallets;

        // button to switch the edit mode into edit mode single attribute edit mode
        [SerializeField]
        Button btnChangePlayerDescription;
        [SerializeField]
        Button btnChangePlayerName;
        [SerializeField]
        Image imgPlayerFlag;

        #endregion player info

        #region Avatar

        [Space(5), Header("Player Avatar UI References")]
        [SerializeField]
        Button btnChangePlayerAvatar;
        [SerializeField]
        RawImage imagePlayerAvatar;
        Texture2D loadedTexture = null;

        #endregion Avatar

        #region Crop Avatar

        [Space(5), Header("Crop Player Avatar UI References")]
        [SerializeField]
        CanvasGroup cgCropImageParent;
        [SerializeField]
        PinchableScrollRect cropScrollRect;
        [SerializeField]
        RawImage imageCropPlayerAvatar;
        [SerializeField]
        Button btnCropPlayerAvatar;

        #endregion Crop Avatar

        #region Achievemnt

        #endregion Achievement

        // Changeble input filed UIs
        [Space(5), Header("Changeable UI references")]
        [SerializeField]
        InputField ifPlayerStatus;
        [SerializeField]
        InputField ifPlayerNickname;

        #endregion Components

        #region Update Action

        // Force reset update action to none

        const float forceResetInterval = 30;
        float currentResetTime = 0;

        // internal counter for resolve text changed event
        bool hasInit = false;
        bool hasModified = false;

        [SerializeField]
        CurrencyDetails[] currencyDetails;

        [SerializeField]
        AchievementDetails[] achievementDetails;

        // Ensure the normal player info update not corrupt from server revert back
        UpdateActionType updateAction = UpdateActionType.undefined;

        #endregion Update Action

        #region Data Types

        [System.Serializable]
        public class TabButton
        {
            // button component
            public Button targetButton;

            // color and background
            public Sprite activeBackground;
            public Sprite deactiveBackground;
            public Color activeColor;
            public Color deactiveColor;

            // set active / deactive
            public void SetActive(bool _value)
            {
                // Swaps the sprite on the button's own Image and the colour of the first child
                // Text. Both components must exist on the button.
                targetButton.GetComponent<Image>().sprite = _value ? activeBackground : deactiveBackground;
                targetButton.GetComponentInChildren<Text>().color = _value ? activeColor : deactiveColor;
            }
        }

        [System.Serializable]
        public class CurrencyDetails // for mapping currency flag
        {
            public string currency;
            public Sprite flagImage;
        }

        [System.Serializable]
        public class AchievementDetails
        {
            [SerializeField]
            AchievementsType achievementsType;
            [SerializeField]
            Text rtTargetDataText;

            public void InsertData(ulong _value)
            {
                // Custom "#" placeholders print no digit for a zero value, so 0 shows as an empty
                // string. A value of 1234567 shows as "1,234,567".
                rtTargetDataText.text = _value.ToString("###,###,###,###");
            }
        }

        public enum AchievementsType
        {
            undefined = 0,
            Winnings = 1,
            BigWin = 2,
            MegaWin = 3,
            HighestTurnover = 4,
            HighestBet = 5,
            AngPao = 6,
            ScratchCard = 7
        }

        #endregion

    #region Gift Events

        [Header("Gift Events")]
        public UnityEvent OnPlayerProfileStart = new UnityEvent();
        /// <summary>
        /// Concrete subclasses of the generic UnityEvent let these events be declared as plain
        /// fields.
        /// </summary>
        public UnityTextureEvent OnPlayerAvatarUpdated = new UnityTextureEvent();
        public UnityStringEvent OnPlayerNickNameUpdated = new UnityStringEvent();
        public UnityEvent OnPlayerProfileClose = new UnityEvent();

    #endregion Gift Events

        #region Inner Data Types

        public class UnityTextureEvent : UnityEvent<Texture2D> { }
        public class UnityStringEvent : UnityEvent<string> { }

        #endregion Inner Data Types

    #region Player Info Editor

        /// <summary>
        /// Values are powers of two so edits can be OR-ed together. Editing both name and message
        /// gives DisplayName | PersonalMessage = 3, which is sent as updAction.
        /// </summary>
        [System.Flags]
        public enum UpdateActionType
        {
            undefined = 0,
            DisplayName = 1,
            PersonalMessage = 2,
            FavouriteGame = 4,
            ProfileImg = 8
        }

        [SerializeField]
        int maxCountCharName = 16; // the max characters before the string subcribe with ...
        [SerializeField]
        int maxCountUpperCharName = 11; // the upper char counts for both name and position

        string playerStatusPref = string.Empty; // used to track data change
        string playerNicknamePref = string.Empty;

        string tempPlayerStatusStrHolder = string.Empty;
        string tempPlayerNameStrHolder = string.Empty;

        // letters and digits only, a single space or hyphen allowed between them
        Regex regex = new Regex("(?i)^[a-z0-9\\p{L}]+(?:[ -]?[a-z0-9\\p{L}]+)*$");

    #endregion Player Info Editor

    #region Avatar Editor

        string tempProfileUrl = string.Empty;

        #endregion Avatar Editor

        #region Unity Functions
        protected override void Start()
        {
            base.Start();

            // register button listener
            btnActivePlayerInfo.SetActive(false);
            btnActivePlayerInfo.targetButton.onClick.AddListener(() =>
            {
                ChangeTabButton(btnActivePlayerInfo);
                ChangePage(cgPlayerInfo);
            });

            btnActiveAchievement.SetActive(false);
            btnActiveAchievement.targetButton.onClick.AddListener(() =>
            {
                ChangeTabButton(btnActiveAchievement);
                ChangePage(cgAchivement);
            });

            ChangeTabButton(btnActivePlayerInfo);
            ChangePage(cgPlayerInfo);

            // The edit buttons, avatar button and crop button are optional and only wired up when
            // assigned. The tab buttons are required.
            if (btnChangePlayerDescription != null)
            {
                btnChangePlayerDescription.onClick.AddListener(ifPlayerStatus.ActivateInputField);
            }
            if (btnChangePlayerName != null)
            {
                btnChangePlayerName.onClick.AddListener(ifPlayerNickname.ActivateInputField);
            }
            if (btnChangePlayerAvatar != null)
            {
                btnChangePlayerAvatar.onClick.AddListener(OnChangePlayerAvatar);
            }
            if (btnCropPlayerAvatar != null)
            {
                btnCropPlayerAvatar.onClick.AddListener(OnCropPlayerAvatar);
            }
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();

            // release player info data
            playerInfo = null;
            hasInit = false;

            // unregister
            btnActivePlayerInfo.targetButton.onClick.RemoveAllListeners();
            btnActiveAchievement.targetButton.onClick.RemoveAllListeners();
        }
        #endregion Unity Functions

        #region Interface functions

        // data communication
        public void OnDataReceived(LobbyServiceAPI _serviceType, object _response, out bool _resolveResult)
        {
            // Routes a lobby service reply by API type, and the raw response must be a JSON
            // string. Any other API reports false through the out parameter.
            switch (_serviceType)
            {
                case LobbyServiceAPI.uploadProfileImg:
                    _resolveResult = ResolveUploadImageData((string)_response);
                    break;

                case LobbyServiceAPI.updatePlayerProfile:
                    _resolveResult = ResolveUpdatePlayerProfile((string)_response);
                    break;

                default:
                    _resolveResult = false;
                    break;
            }
        }

        #endregion Interface functions

        #region Inherited Functions
        public override void ShowPopup()
        {
            // The start event fires before the base popup is shown. Init then clears the pending
            // edit state so edits from an earlier opening are not sent again.
            OnPlayerProfileStart.Invoke();
            base.ShowPopup();

            Init();
        }
        public override void HidePopup()
        {
            // While the crop panel is open, hiding only closes that panel and the popup stays
            // visible. Otherwise any accepted edit is posted once, carrying the flags collected
            // since ShowPopup, and then the popup closes.
            if (isSelectingAvatar)
            {
                StopPickAvatar();
            }
            else
            {
                // check is there any data change. if change. upload the request
                if (hasModified)
                {
                    CreateUpdatePlayerProfileRequest((int)updateAction, tempPlayerNameStrHolder, tempPlayerStatusStrHolder);
                }

                OnPlayerProfileClose.Invoke();
                base.HidePopup();
            }
        }

        #endregion Inherited Functions

        #region Public Functions
        public void NotifyPlayerInfoUpdated(ResponsePlayerInfo _info)
        {
            // Keeps the reference itself. Later nickname and status edits write straight into this
            // object, so the caller's copy changes too.
            playerInfo = _info;
            UpdatePlayerInfo();
        }
        #endregion Public Functions

        /// <summary>
        /// Misc
        /// </summary>
        #region Misc

        void Init()
        {
            hasModified = false;
            updateAction = UpdateActionType.undefined;
        }

        #endregion Misc

        #region Resolve Service Response

        bool ResolveUploadImageData(string _response)
        {
            // Success means the JSON details.status equals 200. The crop panel is closed only
            // then, so a failed upload leaves it open for another try.
            uploadImgInfo = JsonUtility.FromJson<ResponseUploadProfileImg>(_response);
            if (uploadImgInfo.details.status == 200)
            {
                StopPickAvatar();

                // The URL is stored on the login data before reloading, because
                // UpdateProfilePictureFromServer builds its request from that login data rather
                // than from the URL argument.
                Singleton<ValbeTiaGameManager>.Instance.loginData.profileImgUrl = uploadImgInfo.profile.pImgUrl;
                UpdateProfilePictureFromServer(uploadImgInfo.profile.pImgUrl);
                return true;
            }

            return false;
        }
        bool ResolveUpdatePlayerProfile(string _response)
        {
            updatePlayerProfile = JsonUtility.FromJson<ResponseUpdatePlayerProfile>(_response);
            if (updatePlayerProfile.details.status == 200)
            {
                // Only the flag set is cleared on success. hasModified stays as it is until the
                // next ShowPopup calls Init.
                updateAction = UpdateActionType.undefined;
                return true;
            }

            return false;
        }

        #endregion Resolve Service Response

        #region Profie Tab Functions

        void UpdatePlayerInfo()
        {
            if (txtPlayerId != null)
            {
                // Show the player ID on the header.
                string headerText = txtPlayerId.text.Split(':')[0];
                txtPlayerId.text = headerText + ": " + playerInfo.player.playerId;
            }

            string balance = "0";
            // Negative balances use plain two-decimal format, so -5.5 shows as "-5.50". Other
            // balances get group separators, so 1234.5 shows as "1,234.50".
            if (playerInfo.player.fundBalance < 0)
            {
                balance = playerInfo.player.fundBalance.ToString("F2");
            }
            else
            {
                balance = playerInfo.player.fundBalance.ToString("#,##0.00");
            }

            if (txtPlayerPoints != null)
            {
                // A trailing "0" keeps a zero balance visible as "0". 1234567 shows as
                // "1,234,567".
                txtPlayerPoints.text = playerInfo.player.coinsBalance.ToString("###,###,###,##0");
            }
            if (txtPlayerWallets != null)
            {
                txtPlayerWallets.text = playerInfo.player.currency + " " + balance;
            }

            if (ifPlayerStatus != null)
            {
                // The holders start from the server values so that OnEdited handlers can tell
                // whether the text actually changed.
                tempPlayerStatusStrHolder = playerInfo.player.pMsg;
                ifPlayerStatus.text = playerInfo.player.pMsg;
                ifPlayerStatus.onEndEdit.RemoveAllListeners();
                ifPlayerStatus.onEndEdit.AddListener(OnEditedPlayerStatus);
            }

            if (ifPlayerNickname != null)
            {
                tempPlayerNameStrHolder = playerInfo.player.displayName;
                ifPlayerNickname.text = playerInfo.player.displayName;
                ifPlayerNickname.onEndEdit.AddListener(OnEditedPlayerNickname);
            }

            // The flag is taken from the first currencyDetails entry whose currency matches the
            // player's, ignoring case. With no match, the sprite is left unchanged. The avatar
            // load is also gated here.
            if (!hasInit && imgPlayerFlag != null)
            {
                // get flag at the first time will be enough
                if (imgPlayerFlag)
                {
                    string currency = playerInfo.player.currency;
                    Sprite flag = null;

                    for (int i = 0; i < currencyDetails.Length; i++)
                    {
                        if (string.Compare(currencyDetails[i].currency, currency, true) == 0)
                        {
                            flag = currencyDetails[i].flagImage;
                            break;
                        }
                    }

                    if (flag != null)
                    {
                        imgPlayerFlag.sprite = flag;
                    }
                }

                if (imagePlayerAvatar != null)
                {
                    UpdateProfilePictureFromServer(playerInfo.player.pImgUrl);
                }
            }
        }

        void ChangeTabButton(TabButton _target)
        {
            // Returns early when the tab is already current or a page fade is running, so the
            // highlighted tab and the shown page stay in step.
            if (ReferenceEquals(currentTabButton, _target) || isTransitioning)
            {
                return;
            }

            if (currentTabButton != null)
            {
                currentTabButton.SetActive(false);
            }

            currentTabButton = _target;
            currentTabButton.SetActive(true);
        }

        #endregion Profie Tab Functions

        #region Achievement Tab Functions
        #endregion Achievement Tab Functions

        #region Page Transition Functions

        void ChangePage(CanvasGroup _target)
        {
            if (currentCanvasGroupPage == _target || isTransitioning)
            {
                return;
            }

            // The lock set here is cleared only in a fade's completion callback. Calls made in the
            // meantime are ignored.
            isTransitioning = true;

            // Initilize case
            if (currentCanvasGroupPage == null)
            {
                // On the first call there is no current page. The target fades in over 0.25 s and
                // becomes current only when the fade completes.
                LeanTween.alphaCanvas(_target, 1f, 0.25f).setOnComplete(
                    () =>
                    {
                        currentCanvasGroupPage = _target;
                        currentCanvasGroupPage.EnableCanvasGroup(true);

                        isTransitioning = false;
                    }
                );
            }
            // transtion case
            else
            {
                ChangePage(currentCanvasGroupPage, _target);
            }
        }
        void ChangePage(CanvasGroup _from, CanvasGroup _to)
        {
            // The old page fades out over 0.25 s before the new one fades in.
            // currentCanvasGroupPage still refers to _from inside the callback, because the lock
            // blocks any change to it during the fade.
            LeanTween.alphaCanvas(_from, 0f, 0.25f).setOnComplete(
                () =>
                {
                    currentCanvasGroupPage.EnableCanvasGroup(false);

                    LeanTween.alphaCanvas(_to, 1f, 0.25f).setEaseOutBack();
                    // The new page becomes current and the lock is released as soon as its fade-in
                    // starts, not when it ends.
                    currentCanvasGroupPage = _to;
                    currentCanvasGroupPage.EnableCanvasGroup(true);
                    isTransitioning = false;
                }
            );
        }

        #endregion Page Transition Functions

        #region New

        string GetSimplifiedString(string _target, int _maxChar)
        {
            if (_target.Length < _maxChar)
            {
                return _target;
            }
            return _target.Substring(0, _maxChar) + "...";
        }

        void OnEditedPlayerNickname(string _value)
        {
            // Only reacts when the submitted text differs from the last value seen. Pressing enter
            // on unchanged text does nothing.
            if (string.Compare(_value, tempPlayerNameStrHolder) != 0)
            {
                tempPlayerNameStrHolder = _value;

                // The regex needs at least one letter or digit and allows one space or hyphen
                // between runs. "John Doe-2" passes, while "John  Doe", " John" and an empty
                // string fail.
                if (regex.Match(tempPlayerNameStrHolder).Success)
                {
                    // Accepted input marks the popup modified, adds its flag and updates
                    // playerInfo, which is the fallback used when a later edit is rejected.
                    hasModified = true;
                    updateAction |= UpdateActionType.DisplayName;
                    playerInfo.player.displayName = tempPlayerNameStrHolder;
                    ifPlayerNickname.text = tempPlayerNameStrHolder;
                }
                else
                {
                    // revert back
                    Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(9998, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
                    ifPlayerNickname.text = playerInfo.player.displayName;
                }
            }
        }
        void OnEditedPlayerStatus(string _value)
        {
            if (string.Compare(_value, tempPlayerStatusStrHolder) != 0)
            {
                tempPlayerStatusStrHolder = _value;

                // Uses the same pattern as the nickname, so the status also has to be letters or
                // digits joined by single spaces or hyphens.
                if (regex.Match(tempPlayerStatusStrHolder).Success)
                {
                    hasModified = true;
                    updateAction |= UpdateActionType.PersonalMessage;
                    playerInfo.player.pMsg = tempPlayerStatusStrHolder;
                    ifPlayerStatus.text = tempPlayerStatusStrHolder;
                }
                else
                {
                    // revert back
                    Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(9998, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing);
                    ifPlayerStatus.text = playerInfo.player.pMsg;
                }
            }
        }

        void OnChangePlayerAvatar()
        {
            // Ignored while a gallery pick is already in progress.
            if (NativeGallery.IsMediaPickerBusy())
            {
                return;
            }

            NativeGallery.Permission permissionType = NativeGallery.CheckPermission(false);
            if (permissionType == NativeGallery.Permission.Denied)
            {
                // When permission is denied, an error is shown. Its callback opens the device
                // settings where the platform allows it.
                Singleton<ValbeTiaGameManager>.Instance.NotifyConnectionError(9997, string.Empty, ValbeTiaGameManager.ErrorAction.DoNothing, () =>
                {
                    if (NativeGallery.CanOpenSettings())
                    {
                        NativeGallery.OpenSettings();
                    }
                });
            }
            else
            {
                // The picked path arrives in OnPlayerAvatarPicked.
                NativeGallery.GetImageFromGallery(OnPlayerAvatarPicked, "Potrait", "image/*", -1);
            }
        }

        void StartPickAvatar()
        {
            isSelectingAvatar = true;
            cgCropImageParent.EnableCanvasGroup(true);
        }
        void StopPickAvatar()
        {
            isSelectingAvatar = false;
            cgCropImageParent.EnableCanvasGroup(false);
        }

        // texture conversion and set
        void OnPlayerAvatarPicked(string _path)
        {
            // No path means nothing was picked, so the crop panel stays closed.
            if (string.IsNullOrEmpty(_path))
            {
                return;
            }

            // enable crop avatar
            RectTransform cropScroller = imageCropPlayerAvatar.transform.parent.GetComponent<RectTransform>();

            // load texture
            loadedTexture = NativeGallery.LoadImageAtPath(_path, -1, true, true, false).ToReadableTexture2D((int)cropScroller.rect.width, (int)cropScroller.rect.height);
            if (loadedTexture == null)
            {
                return;
            }

            imageCropPlayerAvatar.texture = loadedTexture;

            // initialize mask
            imageCropPlayerAvatar.rectTransform.localScale = Vector3.one;
            imageCropPlayerAvatar.rectTransform.localPosition = Vector3.zero;
            float width = imageCropPlayerAvatar.rectTransform.rect.width / loadedTexture.width;
            float height = imageCropPlayerAvatar.rectTransform.rect.height / loadedTexture.height;

            // The larger of the two ratios is used so the image covers the viewport on both axes.
            // For example, a 400x400 rect with an 800x600 texture gives ratios 0.5 and 0.667.
            // Using 0.667 sizes the image to 533x400.
            float zoomFactor = width > height ? width : height;
            imageCropPlayerAvatar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, loadedTexture.width * zoomFactor);
            imageCropPlayerAvatar.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, loadedTexture.height * zoomFactor);

            cropScrollRect.SetCamera(GetComponentInParent<Canvas>().rootCanvas.worldCamera);
            cropScrollRect.SetMinZoom(1f, 10f);

            // The crop panel opens only after the texture and its sizing are ready.
            StartPickAvatar();
        }

        void OnCropPlayerAvatar()
        {
            RectTransform cropScroller = imageCropPlayerAvatar.transform.parent.GetComponent<RectTransform>();
            // Offset of the viewport's corner inside the scaled image. It is half the excess size
            // minus the image's local position. A scaled width of 600 against a viewport of 400 at
            // x 0 gives startX 100, which is centred. Moving the image to x 50 gives startX 50.
            int startX = (int)((((imageCropPlayerAvatar.rectTransform.rect.width * imageCropPlayerAvatar.rectTransform.localScale.x) - cropScroller.rect.width) / 2f) - imageCropPlayerAvatar.rectTransform.localPosition.x);
            int startY = (int)((((imageCropPlayerAvatar.rectTransform.rect.height * imageCropPlayerAvatar.rectTransform.localScale.y) - cropScroller.rect.height) / 2f) - imageCropPlayerAvatar.rectTransform.localPosition.y);
            int width = (int)cropScroller.rect.width;
            int height = (int)cropScroller.rect.height;

            // Called on loadedTexture with its displayed (scaled) size before GetPixels reads from
            // it, because the crop offsets above are in UI units of that displayed size.
            TextureResize.Bilinear(
                loadedTexture,
                (int)(imageCropPlayerAvatar.rectTransform.rect.width * imageCropPlayerAvatar.rectTransform.localScale.x),
                (int)(imageCropPlayerAvatar.rectTransform.rect.height * imageCropPlayerAvatar.rectTransform.localScale.y)
                );

            Color[] pixels = loadedTexture.GetPixels(startX, startY, width, height);

            // The viewport-sized block is copied into a new RGB texture without mipmaps and
            // applied. It is then passed to the resize at 100x100 and encoded as base64 for
            // upload.
            Texture2D avatarTex = new Texture2D(width, height, TextureFormat.RGB24, false);
            avatarTex.SetPixels(pixels);
            avatarTex.Apply();
            TextureResize.Bilinear(avatarTex, 100, 100);

            CreateUploadProfileRequest(avatarTex.ToBase64String());
        }

        void CreateUploadProfileRequest(string _texStr)
        {
            RequestUploadProfileImg request = new RequestUploadProfileImg();
            request.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
            request.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
            // The client platform is sent as its numeric enum value in string form.
            request.clientType = ((int)Configuration.ClientPlatform).ToString();
            request.img = _texStr;

            // This controller is passed as the resolver, so the reply comes back through
            // OnDataReceived.
            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.uploadProfileImg, HTTPMethods.Post, this, true, request);
        }

        void CreateUpdatePlayerProfileRequest(int _action, string _name, string _status)
        {
            RequestUpdatePlayerProfile request = new RequestUpdatePlayerProfile();
            request.token = Singleton<ValbeTiaGameManager>.Instance.lobbyServiceToken;
            request.opId = Singleton<ValbeTiaGameManager>.Instance.loginData.operatorId;
            request.clientType = ((int)Configuration.ClientPlatform).ToString();
            // updAction tells which fields changed. Both the name and the status are always sent,
            // whichever flags are set.
            request.updAction = _action;
            request.displayName = _name;
            request.pMsg = _status;

            ValbeTiaGameManager.mLobbyServiceManagerHandler.DoConnection(LobbyServiceAPI.updatePlayerProfile, HTTPMethods.Post, this, true, request);
        }

        void UpdateProfilePictureFromServer(string _url)
        {
            // Skips the request when the URL equals the last one requested. For example, an upload
            // that returns the URL already shown does not reload the avatar.
            if (tempProfileUrl != _url)
            {
                tempProfileUrl = _url;
            }
            else
            {
                return;
            }

            // The request is keyed by the login data's player id and uses the profileAvatar type.
            // The result arrives in OnAvatarTextureReceived.
            ValbeTiaGameManager.mStreamedContentManager.AddEmptyRequestContent(Singleton<ValbeTiaGameManager>.Instance.loginData, 0, true);

            ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(
                Singleton<ValbeTiaGameManager>.Instance.loginData.playerId,
                RequestType.profileAvatar,
                OnAvatarTextureReceived,
                0, true, false, false, false);
        }

        void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            // The avatar image is updated only if assigned, but the update event is raised in
            // every case so listeners receive the new texture.
            Texture2D avatarTex = StreamedContentManager.HandleRequestTextureData(_data);

            if (imagePlayerAvatar != null)
            {
                imagePlayerAvatar.texture = avatarTex;
            }

            OnPlayerAvatarUpdated.Invoke(avatarTex);
        }

        #endregion New
    }
}
