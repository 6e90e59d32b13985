/*
 * Drives one lobby tile for a slot game. It holds the tile's GameData and shows the room's state
 * (download needed, update available, pending, downloading, playable) through icons, a fill-based
 * dim overlay and thumbnail tints. FlexibleThumbnailAdjustment picks the tile size, from
 * thumbnailSize or, when that is Auto, from the parent object's name. It activates the matching
 * thumbnail, points grabThumbUtil at it, selects blackDim and writes gameData.isBigThumbnail.
 * GetThumbnailImage then asks grabThumbUtil for an image of that size in the current locale.
 * ChangeLanguage relabels the icons and may refetch the image, and OnDisable records locale and
 * size so later calls can tell what changed.
 */
using System;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine;
using ValbeTia.Utils;
using GameRoomState = BriveMex.Game.GameAssetState;

namespace ValbeTia.Lobby.Model
{
    /// <summary>
    /// Stores data for a game room. perhaps used to send info to the game when the player enter.
    /// </summary>
    public class OneSGameRoom : SlotGameRoom, ILanguageManager
    {
        /// <summary>
        /// Auto lets FlexibleThumbnailAdjustment choose big or small from the parent object's name;
        /// Big and Small force the choice regardless of the parent.
        /// </summary>
        [Header("UI Item")]
        public ThumbnailSize thumbnailSize = ThumbnailSize.Auto;
        public GameObject downloadIcon;
        /// <summary>
        /// Not serialized: it points at bigThumbnailDim or smallThumbnailDim only once
        /// FlexibleSetBig or FlexibleSetSmall has run. SetDownloadProgress, ShowDownloadRequired,
        /// ShowUpdateAvailable and ShowPendingDownload all use it, so a size has to be chosen
        /// before any of them is called.
        /// </summary>
        GameObject blackDim;

        [SerializeField]
        GameObject bigThumbnailDim;
        [SerializeField]
        GameObject smallThumbnailDim;

        public GameObject cancelIcon;
        public Text titleObject;
        public Toggle favouriteToggle;

        [Header("Colours")]
        [SerializeField]
        Color updateSignalColor;
        [SerializeField]
        Color downloadSignalColor;
        [SerializeField]
        Color colorAvailable;
        [SerializeField]
        Color colorUnavailable;

        [Header("Marker")]
        [SerializeField]
        Text textComingSoon;

        Image downloadProgressBar;
        [SerializeField]
        Sprite[] localizedThumbnails;

        [Header("Thumbnail object, Image/RawImage")]
        public GameObject bigThumbnail;
        public GameObject smallThumbnail;

        public Font[] fontType;

        public GrabThumbnailUtility grabThumbUtil;

        bool isWithinVisibility = false;

        bool isLastABigThumbnail = false;
        bool hasAFlexibleAdjustment = false;
        /// <summary>
        /// Indicates whether the player can see this room.
        /// </summary>
        public bool IsWithinVisibility { get => isWithinVisibility; set => isWithinVisibility = value; }

        /// <summary>
        /// Mono method.
        /// </summary>
        void Start()
        {
            // The tile's Button opens the room through RoomClicked, and registering with
            // LanguageManager lets this tile receive ChangeLanguage calls.
            GetComponent<Button>().onClick.AddListener(RoomClicked);
            LanguageManager.Register(this);
            if (favouriteToggle != null)
            {
                // The favourite toggle's object starts hidden; MarkAsFavourite still sets its
                // value while it is hidden.
                favouriteToggle.transform.gameObject.SetActive(false);
            }
        }
        /// <summary>
        /// Starts at -1. GetThumbnailImage forces a fetch whenever this differs from the current
        /// locale id, and both GetThumbnailImage and OnDisable overwrite it with the current
        /// locale.
        /// </summary>
        int lastUsedLocaleId = -1;

        /// <summary>
        /// Set up thumbnail colors when downloaded.
        /// </summary>
        /// <param name="color">Color of the downloaded thumbnail.</param>
        void SetThumbnailColor(Color color)
        {
            // Both thumbnails are tinted whichever one is active, so a later size switch keeps the
            // same tint.
            bigThumbnail.GetComponent<Image>().color = color;
            smallThumbnail.GetComponent<Image>().color = color;
        }

        /// <summary>
        /// Show the download is in progress with the downloaded percentage.
        /// </summary>
        /// <param name="percentage">Downloaded percentage.</param>
        public override void SetDownloadProgress(int percentage)
        {
            state = GameRoomState.Downloading;
            cancelIcon.SetActive(false);
            downloadIcon.SetActive(false);
            progressText.GetComponent<Text>().text = percentage.ToString() + "%";

            // Overall progress counts 100 units per platform bundle. With 3 bundles, 1 already
            // downloaded and the current one at 50%, completed progress is 100 + 50 = 150 of 300.
            float totalAmountTillCompletion = gameData.platformBundles.Length * 100f;
            float totalAmountCompleted = totalBundleDownloaded * 100f;

            blackDim.SetActive(true);
           
            // The dim's fill shrinks as progress grows: in that example fillAmount = 1 - 150/300 =
            // 0.5, and it reaches 0 when the last bundle hits 100%.
            blackDim.GetComponent<Image>().fillAmount = 1 - ((percentage + totalAmountCompleted) / totalAmountTillCompletion);
            // The thumbnail is tinted as available while downloading, whereas ShowDownloadRequired
            // and ShowUpdateAvailable tint it unavailable.
            SetThumbnailColor(colorAvailable);
        }

        /// <summary>
        /// Display the room is playable.
        /// </summary>
        public override void ShowAsPlayable()
        {
            state = GameRoomState.Playable;
            downloadIcon.SetActive(false);
            SetThumbnailColor(colorAvailable);
        }

        /// <summary>
        /// Setup the game room's data.
        /// </summary>
        /// <param name="data">Game data.</param>
        public override void SetGameData(GameData data)
        {
            gameData = data;
            if(data.isDevMode)
            {
                devLabel.SetActive(true);
            }

            SetupComingSoonStatus();

            // Only one badge call runs, in priority order special, then hot, then new; the final
            // branch passes isNew even when it is false.
            if (gameData.isSpecial)
            {
                MarkAsSpecial(gameData.isSpecial);
            }
            else if (gameData.isHot)
            {
                MarkAsHot(gameData.isHot);
            }
            else
            {
                MarkAsNew(gameData.isNew);
            }
        }

        /// <summary>
        /// Display the room needs to be downloaded.
        /// </summary>
        public override void ShowDownloadRequired()
        {
            state = GameRoomState.NeedDownload;
            // Only the icon's child named "BG" is recoloured. The same icon serves both download
            // and update, told apart by this colour and by the label ChangeLanguage chooses from
            // state.
            downloadIcon.transform.Find("BG").GetComponent<Image>().color = downloadSignalColor;
            downloadIcon.SetActive(true);
            blackDim.SetActive(false);
            cancelIcon.SetActive(false);
            SetThumbnailColor(colorUnavailable);
        }

        /// <summary>
        /// Display the room has an update available.
        /// </summary>
        public override void ShowUpdateAvailable()
        {
            // Same layout as ShowDownloadRequired with the update colour; state NeedUpdate makes
            // ChangeLanguage label the icon with the update text instead of the download text.
            state = GameRoomState.NeedUpdate;
            downloadIcon.transform.Find("BG").GetComponent<Image>().color = updateSignalColor;
            downloadIcon.SetActive(true);
            blackDim.SetActive(false);
            cancelIcon.SetActive(false);
            SetThumbnailColor(colorUnavailable);
        }

        /// <summary>
        /// Display the room as "Coming Soon".
        /// </summary>
        public override void ShowComingSoon()
        {
            gameData.id = "999";
        }

        /// <summary>
        /// Display the room is pending for download.
        /// </summary>
        public override void ShowPendingDownload()
        {
            // SetDownloadProgress sets state to Downloading and hides the cancel icon, so both are
            // overridden after the call. With one bundle and none done, the dim fills to 1 - 1/100
            // = 0.99.
            SetDownloadProgress(1);
            downloadIcon.SetActive(false);
            blackDim.SetActive(true);
            cancelIcon.SetActive(true);
            state = GameRoomState.PendingDownload;
        }

        /// <summary>
        /// Mono method.
        /// </summary>
        void OnEnable()
        {
            // Size is re-evaluated on every enable, so moving the tile under another container
            // takes effect when it is shown again.
            FlexibleThumbnailAdjustment();
        }

        /// <summary>
        /// Mono method.
        /// </summary>
        void OnDisable()
        {
            // Recording the locale on disable lets GetThumbnailImage force a fetch if the locale
            // changed while the tile was hidden; HasChanged compares both recorded values.
            lastUsedLocaleId = LanguageManager.CurrentLocaleId;
            isLastABigThumbnail = gameData.isBigThumbnail;
        }

        bool HasChanged()
        {
            bool change = isLastABigThumbnail != gameData.isBigThumbnail || lastUsedLocaleId != LanguageManager.CurrentLocaleId;

            return change;
        }

        /// <summary>
        /// Fetch thumbnail image.
        /// </summary>
        /// <param name="forceReload">If set to <c>true</c> force reload.</param>
        public void GetThumbnailImage(bool forceReload = false)
        {
            // A locale change always forces a fetch; otherwise the caller's forceReload decides.
            bool isForceReload = LanguageManager.CurrentLocaleId == lastUsedLocaleId ? forceReload : true;
            if (!isForceReload)
            {
                // Without forcing, the fetch is skipped only when grabThumbUtil already holds the
                // current size and reports completion. A tile switched from small to big therefore
                // fetches again.
                if (grabThumbUtil.IsBigThumbnail == gameData.isBigThumbnail)
                {
                    if (grabThumbUtil.IsCompleted() == true)
                    {
                        return;
                    }
                }
            }

            // lastUsedLocaleId is updated after the request, so the next call compares against
            // this fetch's locale.
            grabThumbUtil.GrabImageFor(gameData.id, gameData.thumbnailVersion, gameData.isBigThumbnail,LanguageManager.CurrentLocaleId,titleObject);
            lastUsedLocaleId = LanguageManager.CurrentLocaleId;
        }

        /// <summary>
        /// Shows or hides the thumbnail image in use.
        /// </summary>
        /// <param name="_value"></param>
        public void EnableThumbnailImage(bool _value)
        {
            // Only the thumbnail matching gameData.isBigThumbnail is toggled; the other keeps its
            // current state.
            if (gameData.isBigThumbnail)
            {
                bigThumbnail.SetActive(_value);
            }
            else
            {
                smallThumbnail.SetActive(_value);
            }
        }


        public void FlexibleThumbnailAdjustment()
        {
            // A tile without a parent is left untouched: no size is chosen, so blackDim stays as
            // it was.
            if(transform.parent == null)
            {
                return;
            }

            if (thumbnailSize == ThumbnailSize.Auto)
            {
                // "Big" is checked before "Small", so a parent name containing both picks big.
                if (transform.parent.name.Contains("Big"))
                {
                    FlexibleSetBig();
                }
                else if (transform.parent.name.Contains("Small"))
                {
                    FlexibleSetSmall();
                }
                else
                {
                    // A parent named neither way hides both thumbnails but leaves blackDim,
                    // grabThumbUtil's target and isBigThumbnail as they were.
                    if (smallThumbnail)
                    {
                        smallThumbnail.gameObject.SetActive(false);
                    }
                    if (bigThumbnail)
                    {
                        bigThumbnail.gameObject.SetActive(false);
                    }
                }
            }
            else
            {
                if (thumbnailSize == ThumbnailSize.Big)
                {
                    FlexibleSetBig();
                }
                else if (thumbnailSize == ThumbnailSize.Small)
                {
                    FlexibleSetSmall();
                }
            }
        }

        void FlexibleSetBig()
        {
            if (bigThumbnail)
            {
                bigThumbnail.gameObject.SetActive(true);
            }

            if (smallThumbnail)
            {
                smallThumbnail.gameObject.SetActive(false);
            }
            // grabThumbUtil's target, blackDim and isBigThumbnail change together, so fetches, the
            // progress dim and HasChanged all refer to the same thumbnail.
            grabThumbUtil.SetThumbnailObject(bigThumbnail);
            blackDim = bigThumbnailDim;
            gameData.isBigThumbnail = true;
        }

        void FlexibleSetSmall()
        {
            if (bigThumbnail)
            {
                bigThumbnail.gameObject.SetActive(false);
            }
            if (smallThumbnail)
            {
                smallThumbnail.gameObject.SetActive(true);
            }
            grabThumbUtil.SetThumbnailObject(smallThumbnail);
            blackDim = smallThumbnailDim;
            gameData.isBigThumbnail = false;
        }


        /// <summary>
        /// Triggers when language changes.
        /// </summary>
        /// <param name="data">Language data.</param>
        public override void ChangeLanguage(LanguageData data)
        {
            // The download label depends on the state at the time of the call: NeedUpdate shows
            // the update text, and every other state shows the download text.
            Text downloadText = downloadIcon.transform.GetComponentInChildren<Text>();
            if (downloadText)
            {
                if (state == GameRoomState.NeedUpdate)
                {
                    downloadText.text = data.titleTapUpdate;
                }
                else
                {
                    downloadText.text = data.titleTapDownload;
                }
                // fontType is indexed by the locale code's integer value, so it needs an entry for
                // every locale code in use.
                downloadText.font = fontType[(int)data.localeCode];

            }


            Text cancelText = cancelIcon.transform.GetComponentInChildren<Text>();
            if (cancelText)
            {
                cancelText.text = data.titleTapCancel;
                cancelText.font = fontType[(int)data.localeCode];
            }

            titleObject.text = gameData.TitleLocalized;

            SetupComingSoonStatus();

            // The thumbnail is refetched only for a visible tile whose previous fetch finished;
            // passing true skips GetThumbnailImage's early return.
            if (grabThumbUtil.isActiveAndEnabled && grabThumbUtil.IsCompleted() && IsWithinVisibility)
            {
                GetThumbnailImage(true);
            }
        }

        void SetupComingSoonStatus()
        {
            // With no coming-soon label assigned, the marker is skipped entirely.
            if (!textComingSoon)
            {
                return;
            }

            // The label's parent object is what gets shown or hidden; the text is only set while
            // the game is coming soon.
            textComingSoon.transform.parent.gameObject.SetActive(gameData.isComingSoon);

            if (gameData.isComingSoon)
            {             
                textComingSoon.text = gameData.ComingSoonText;
            }
        }

        /// <summary>
        /// Re-setup the room. Score, tag, etc.
        /// </summary>
        /// <param name="data">Game Data.</param>
        public void SetupRoom(GameData data)
        {
            // The data is set before the size, so gameData.isBigThumbnail then follows the
            // tile's container.
            SetGameData(data);
            FlexibleThumbnailAdjustment();
            // Only hides the icon for non-downloadable games; a downloadable one keeps whatever
            // the state methods set.
            if (data.isDownloadable == false)
            {
                downloadIcon.SetActive(false);
            }

            // A forced title is shown and filled immediately; otherwise the title's visibility is
            // left as it is.
            if (data.isForcedDisplayTitle)
            {
                DisplayGameTitle(true);
                titleObject.text = gameData.TitleLocalized;
            }

        }

        void DisplayGameTitle(bool isShown)
        {
            titleObject.gameObject.SetActive(isShown);
            titleObject.transform.parent.gameObject.SetActive(isShown);


        }


        public override void MarkAsFavourite(bool isFavourite)
        {
            // A destroyed toggle compares equal to null in Unity; a null field is skipped as
            // well.
            if (favouriteToggle != null)
            {
                // Listeners are removed before setting isOn because changing isOn fires
                // onValueChanged, which would raise onMarkFavourite for a value that came from
                // data rather than from the player.
                favouriteToggle.onValueChanged.RemoveAllListeners();

                favouriteToggle.isOn = isFavourite;

                favouriteToggle.onValueChanged.AddListener(FavouriteToggleListener);

                gameData.isFavourite = isFavourite;
            }
        }

        void FavouriteToggleListener(bool isTick)
        {
            onMarkFavourite?.Invoke(this, isTick);
        }

        /// <summary>
        /// this methos is to call when this game is downloaded,updated or deleted, and the profile needs to be re-validate
        /// </summary>
        public override void UpdateToDownloading()
        {
            // Unlike SetDownloadProgress, it leaves the dim, the progress text and the tint
            // unchanged.
            downloadIcon.SetActive(false);
            state = GameRoomState.Downloading;
        }

        public enum ThumbnailSize
        {
            Auto,
            Big,
            Small
        }
    }
}
