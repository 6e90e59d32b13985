/*
 * Drives one lobby game tile. Init binds a GameData and the list controller; SetLabel,
 * SetFavourite and SetAnimatedThumbnailContent fill in the visuals; Show reveals the tile.
 * Thumbnail textures and animated prefabs arrive asynchronously through StreamedContentManager
 * callbacks, and each callback discards results whose game id no longer matches the bound data.
 * CheckAvailability turns the manager's download queries into gameAssetState and the icon
 * overlays, while FixedUpdate polls progress into the filler image. Animated content is
 * instantiated under this tile and its parts are placed in this tile's containers, so both cleanup
 * methods must run before the tile is rebound.
 */
using UnityEngine;
using UnityEngine.UI;

namespace BriveMex.Game {
	/// <summary>
	/// Init fetches the Button with GetComponent, so the component must be present.
	/// </summary>
	[RequireComponent(typeof(Button))]
	public class GameRoom : PoolableObject
	{
		#region normal ui reference
		[Space(5f)]
		[Header("Ui reference")]
		[SerializeField] private CanvasGroup thisCanvasGroup = default;
		[SerializeField] private RectTransform thisContainer = default;
		[SerializeField] private RawImage imgThumbnail = default;
		[SerializeField] private Image imgLabel = default;
		[SerializeField] private Image imgDownloadProgressFiller = default;
		[SerializeField] private CanvasGroup downloadThumbnailIndicatorContainer = default;
		[SerializeField] private CanvasGroup gameTitleContainer = default;
		[SerializeField] private CanvasGroup toggleFavouriteContainer = default;
		[SerializeField] private CanvasGroup cancelIconContainer = default;
		[SerializeField] private CanvasGroup updateIconContainer = default;
		[SerializeField] private CanvasGroup downloadIconContainer = default;
		[SerializeField] private CanvasGroup willBeBackContainer = default;
		[SerializeField] private Toggle toggleFavourite = default;
		#endregion

		#region animated ui reference
		[Space(5f)]
		[Header("Animated Ui reference")]
		[SerializeField] private RectTransform frameContainer = default;
		[SerializeField] private RectTransform thumbnailContainer = default;
		[SerializeField] private RectTransform infoContainer = default;

		//file prefab of the special game mode animated content bundle
		//this needs to be placed here so that when it has to be instantiated
		//it won't look for the defined file path like the rest
		[SerializeField] private GameModePrefabGameRoomHandler prefabGameMode = default;
		#endregion

		/// <summary>
		/// Cached in Awake together with its starting local position and scale, which are restored
		/// after game-mode content has had the image.
		/// </summary>
		private RectTransform rtThumbnailImg;

		//reference
		private Button thisButton;                                                  //image click button
		private BaseGameListController parentContainer;                             //reference to the container which manages this object

		//data
		private GameData gameData;                                                  //host the game data
		private bool isDownloading;                                                 //to keep the flag of whether it is downloading
		private GameAssetState gameAssetState;                                      //to keep the flag of current asset state
		private int totalBundleDownloaded;                                          //keep track of total bundle downloaded
		private BasePrefabGameRoomHandler contentHandler;							//anim prefab handler
		private GameModePrefabGameRoomHandler contentHandlerGameMode;               //anim game mode prefab handler
		/// <summary>
		/// Passed to animated content handlers through InsertData; it is separate from
		/// thisScaleFactor, which only scales the label and the favourite toggle.
		/// </summary>
		private float scaleFactor;
		private Vector3 defaultThumbnailPosition = Vector3.zero;
		private Vector3 defaultThumbnailScale = Vector3.zero;
		/// <summary>
		/// Starts true, so the locale overload of SetAnimatedThumbnailContent requests large
		/// textures until a size is set explicitly.
		/// </summary>
		private bool isLargeThumbnail = true;
		private float thisScaleFactor = 1f;

		private void Awake() {

			// Registered once per instance and removed only in OnDestroy, so the listeners stay
			// attached across Init and Cleanup cycles.
			ValbeTiaGameManager.mStreamedContentManager.AddDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
			ValbeTiaGameManager.mStreamedContentManager.AddDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
			ValbeTiaGameManager.mStreamedContentManager.AddDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);

			rtThumbnailImg = imgThumbnail.gameObject.GetComponent<RectTransform>();
			defaultThumbnailPosition = rtThumbnailImg.localPosition;
			defaultThumbnailScale = rtThumbnailImg.localScale;
		}

		private void FixedUpdate() {

			if(gameData != null) {
				// Polled on every fixed step, which overwrites any value set by the download
				// callbacks while data is bound.
				isDownloading = ValbeTiaGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.scene, gameData.gameId);
			}
			if(isDownloading) {
				// The progress comes from the manager's scene progress as a whole, which is not
				// filtered by this tile's game id.
				ShowDownloading(ValbeTiaGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.scene));
			}
		}

		private void OnDestroy() {
			ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadStartListener(RequestAssetType.scene, OnDownloadStart);
			ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadCompleteListener(RequestAssetType.scene, OnDownloadComplete);
			ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadAbortListener(RequestAssetType.scene, OnDownloadAbort);
		}

		public override void EnableBehaviour(bool _value) {
			// Only the disable path does anything here; showing the tile again is done by Show.
			if(!_value) {
				thisCanvasGroup.alpha = _value ? 1f : 0f;
				thisCanvasGroup.blocksRaycasts = _value;
				thisCanvasGroup.interactable = _value;

				// Both animated handlers are torn down before the data is cleared, so a rebound
				// tile starts with neither.
				CleanupAnimatedThumbnail();
				CleanupGameModeAnimatedThumbnail();
				Cleanup();
			}
		}

		/// <summary>
		/// To initialize the game room
		/// </summary>
		/// <param name="_parentContainer">Parent</param>
		/// <param name="_data">Game data</param>
		/// <param name="_scaleFactor">Scale factor</param>
		public void Init(BaseGameListController _parentContainer, GameData _data, float _scaleFactor) {
			parentContainer = _parentContainer;
			gameData = _data;
			thisButton = GetComponent<Button>();
			// A listener is added on every Init, and Cleanup removes all of them; each Init
			// therefore needs a Cleanup in between, or one click would invoke OnClick more than
			// once.
			thisButton.onClick.AddListener(OnClick);

			//prefill it with data even if it doesn't has the real content
			SetGameTitle();

			//hide all the download indicator
			downloadIconContainer.alpha = 0f;
			downloadThumbnailIndicatorContainer.alpha = 0f;
			gameTitleContainer.alpha = 0f;

			// Must be set before SetAnimatedThumbnailContent, because the prefab callbacks pass
			// this value to the handlers they create.
			scaleFactor = _scaleFactor;
		}

		public void InitNothing() {
			Cleanup();
			EnableBehaviour(false);
		}

		public void SetFavourite(bool _isFavourite) {
			if(gameData.isFavouriteAllowed) {
				toggleFavouriteContainer.alpha = 1f;
				toggleFavouriteContainer.interactable = true;
				toggleFavouriteContainer.blocksRaycasts = true;

				// isOn is set before the listener is attached, so the initial state does not
				// trigger an add or remove on the controller.
				toggleFavourite.isOn = _isFavourite;
				toggleFavourite.onValueChanged.AddListener(OnToggleFavouriteChanged);
			}
		}

		private void SetGameTitle() {
			gameTitleContainer.GetComponentInChildren<Text>().text = gameData.TitleLocalized;
		}

		public void SetLabel(bool _withBanner, Sprite _comingSoon, Sprite _hot, Sprite _new) {
			bool _valid = true;
			// A label is shown only for a tile with no banner that is not special or coming soon,
			// whose type is DEFAULT or HTML5 and whose gameModeIndex is still the default -99, and
			// then only if it is new or hot.
			if(_withBanner || gameData.isSpecial || gameData.isComingSoon || (gameData.type != GameData.Type.DEFAULT && gameData.type != GameData.Type.HTML5) || gameData.gameModeIndex != -99) {
				_valid = false;
			}
			else if(gameData.isNew) {
				// New takes precedence when a game is both new and hot.
				imgLabel.sprite = _new;
			}
			else if(gameData.isHot) {
				imgLabel.sprite = _hot;
			}
			else {
				_valid = false;
			}

			// Alpha is set on the CanvasRenderer, which hides the image without disabling it.
			imgLabel.canvasRenderer.SetAlpha(_valid ? 1f : 0f);
		}

		/// <summary>
		/// To overwrite the imgThumbnail with the animated content (only for animated thumbnail)
		/// </summary>
		public void SetAnimatedThumbnailContent(int _localeId, Texture2D _unknownSmall, Texture2D _unknownLarge) {
			// Reuses the size stored by the last call of the other overload (true by default) and
			// then refreshes the title.
			SetAnimatedThumbnailContent(isLargeThumbnail, isLargeThumbnail ? _unknownLarge : _unknownSmall);
			SetGameTitle();
		}

		/// <summary>
		/// To overwrite the imgThumbnail with the animated content (only for animated thumbnail)
		/// </summary>
		/// <param name="_isLarge">animated thumbnail size large</param>
		/// <param name="_unknown">unknown unassigned custom thumbnail</param>
		public void SetAnimatedThumbnailContent(bool _isLarge, Texture2D _unknown) {

			isLargeThumbnail = _isLarge;

			//show the game title
			gameTitleContainer.alpha = 1f;

			// The loading indicator and title stay visible until OnThumbnailTextureReceived hides
			// them.
			downloadThumbnailIndicatorContainer.alpha = 1f;

			//assign the thumbnail first (then override it later with animation)
			imgThumbnail.texture = _unknown == null ? imgThumbnail.texture : _unknown;

			//Get the bundle and texture ready for the animation
			ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(gameData.gameId, (_isLarge) ? RequestType.thumbnailTextureLarge : RequestType.thumbnailTextureSmall, OnThumbnailTextureReceived);

			//attempt to retrieve the prefab bundle data
			if(gameData.isThumbnailAnimated && gameData.gameModeIndex == -99) {
				ValbeTiaGameManager.mStreamedContentManager.CreateAssetContentRequest(gameData.gameId, RequestType.thumbnailAnimatedPrefab, OnThumbnailPrefabReceived);
			}

			//check if the game mode animated content is still within range of serving it
			if(gameData.gameModeIndex != -99 && gameData.gameModeEndTime > Singleton<ValbeTiaGameManager>.Instance.CurrentServerTS) {
				OnGameModeThumbnailPrefabReceived();
			}
		}

		/// <summary>
		/// Event client requests the anim thumbnail prefab
		/// </summary>
		/// <param name="_gameId">Game id</param>
		/// <param name="_data">Contains the prefab object</param>
		private void OnThumbnailPrefabReceived(string _gameId, StreamedContentManager.RequestData _data) {
			//only handle the prefab if client still exist and it is for this object
			if(this == null || gameData == null || _gameId != gameData.gameId) {
				return;
			}
			try {
				// Any earlier animated content is removed first, so a repeated callback replaces
				// it instead of stacking a second copy.
				CleanupAnimatedThumbnail();

				//prepare the prefab
				GameObject _prefab = StreamedContentManager.HandleRequestPrefabData(_data);

				//instantiate the prefab
				GameObject _instantiatedPrefab = Instantiate(_prefab, transform);
				// If the prefab has no BasePrefabGameRoomHandler, the calls below throw and the
				// catch logs the stack trace.
				contentHandler = _instantiatedPrefab.GetComponent<BasePrefabGameRoomHandler>();
				// InsertData must come before the Set*Parent calls, because they apply the scale
				// factor it stores.
				contentHandler.InsertData(this, gameData, scaleFactor);
				contentHandler.SetFrameParent(frameContainer);
				contentHandler.SetThumbnailParent(thumbnailContainer);
				contentHandler.SetInfoParent(infoContainer);
			}
			catch(System.Exception e) {
				Debug.LogError("Loaded animated content bundle doesn't contain valid prefab... " + e.StackTrace);
			}
		}

		/// <summary>
		/// To host the special game mode animated content prefab (i.e. high rtp, full screen)
		/// </summary>
		private void OnGameModeThumbnailPrefabReceived() {
			try {
				CleanupGameModeAnimatedThumbnail();

				//prepare the prefab
				GameObject _defaultPrefab = prefabGameMode.gameObject;

				//instantiate the prefab
				GameObject _instantiatedPrefab = Instantiate(_defaultPrefab, transform);
				contentHandlerGameMode = _instantiatedPrefab.GetComponent<GameModePrefabGameRoomHandler>();

				contentHandlerGameMode.InsertData(this, gameData, scaleFactor);
				contentHandlerGameMode.InsertGameModeData(this);
				contentHandlerGameMode.SetFrameParent(frameContainer);
				contentHandlerGameMode.SetThumbnailParent(thumbnailContainer);
				// The thumbnail image is handed over before DetectAndSetGameMode and SetTime run;
				// CleanupGameModeAnimatedThumbnail later takes it back.
				contentHandlerGameMode.ReassignThumbnailImage(rtThumbnailImg);
				contentHandlerGameMode.DetectAndSetGameMode(gameData);
				contentHandlerGameMode.SetInfoParent(infoContainer);
				contentHandlerGameMode.SetTime(Singleton<ValbeTiaGameManager>.Instance.CurrentServerTS, gameData.gameModeEndTime);
			}
			catch(System.Exception e) {
				Debug.LogError("Loaded game mode animated content bundle doesn't contain valid prefab... " + e.StackTrace);
			}
		}

		/// <summary>
		/// Event client requested an imgThumbnail for this object
		/// </summary>
		/// <param name="_gameId">game id</param>
		/// <param name="_data">Request data</param>
		private void OnThumbnailTextureReceived(string _gameId, StreamedContentManager.RequestData _data) {
			//if client still exist and the imgThumbnail received is for this object
			if(this != null && gameData != null && _gameId == gameData.gameId) {
				// The real art has arrived, so the placeholder indicator and the title overlay are
				// hidden.
				downloadThumbnailIndicatorContainer.alpha = 0f;
				gameTitleContainer.alpha = 0f;

				//prepare the imgThumbnail
				Texture2D texture = StreamedContentManager.HandleRequestTextureData(_data);

				//assign the texture to the thumbnail
				thisButton.targetGraphic = imgThumbnail;
				imgThumbnail.texture = texture;

				//if it is currently downloading or have downloaded before
				if(isDownloading || imgDownloadProgressFiller.fillAmount > 0f) {
					UpdateFillerImage();
				}
			}
		}

		public void SetScaleFactor(float _scaleFactor = 1f) {
			thisScaleFactor = _scaleFactor;
			// The default of 1 restores the label and the favourite toggle to their natural size.
			imgLabel.rectTransform.localScale = new Vector3(thisScaleFactor, thisScaleFactor, 1f);
			toggleFavouriteContainer.transform.localScale = new Vector3(thisScaleFactor, thisScaleFactor, 1f);
		}

		public bool GetIsActiveButton() {
			return gameObject.activeInHierarchy;
		}

		/// <summary>
		/// To display the game room
		/// </summary>
		/// <param name="_hasTransition">if has transition</param>
		/// <param name="_delay">transition delay</param>
		public void Show(bool _hasTransition = false, float _delay = 0f) {
			if(_hasTransition) {
				float _duration = 0.5f;

				//move the container 50% of its size away from its original position
				thisContainer.anchoredPosition = thisContainer.anchoredPosition + (Vector2.right * (thisContainer.rect.width * 0.5f));

				//make this object to appear on screen using tween
				LeanTween.alphaCanvas(thisCanvasGroup, 1f, _duration).setDelay(_delay).setEaseInOutBack();
				// Ease-in-out-back overshoots slightly before settling.
				LeanTween.moveX(thisContainer, 0f, _duration).setDelay(_delay).setEaseInOutBack();
			}
			else {
				thisCanvasGroup.alpha = 1f;
				thisContainer.anchoredPosition = Vector2.zero;
			}

			thisCanvasGroup.blocksRaycasts = true;
			thisCanvasGroup.interactable = true;
			// The icons are refreshed on every show, because the download state may have changed
			// while the tile was hidden.
			CheckAvailability();
		}

		public void CleanupGameModeAnimatedThumbnail() {

			if(contentHandlerGameMode != null) {

				// relocate imgThumbnail back to original
				rtThumbnailImg.SetParent(thumbnailContainer, true);
				rtThumbnailImg.localPosition = defaultThumbnailPosition;
				rtThumbnailImg.localScale = defaultThumbnailScale;

				// ResetAll pulls the handler's lent parts back under it before DestroyImmediate,
				// so they are destroyed with it right away, not at the end of the frame.
				contentHandlerGameMode.ResetAll();
				DestroyImmediate(contentHandlerGameMode.gameObject);
			}
		}

		private void OnClick() {

			// Taps on coming-soon or offline games do nothing, matching the "will be back" overlay
			// that CheckAvailability shows for them.
			if(gameData.isComingSoon || !gameData.isOnline) {
				return;
			}

			if(gameData.category == GameData.Category.CASINO_SELECTOR) {
				parentContainer.ShowLiveCasino();
			}
			else if(gameData.category == GameData.Category.TOURNAMENT_SELECTOR) {
				parentContainer.ShowTournamentGame();
			}
			else {
				// The state is refreshed before the controller is told, so DoGameRoomClicked
				// receives the state from before this tap's action.
				CheckAvailability();
				DoGameRoomClicked();

				switch(gameAssetState) {
					case GameAssetState.Playable:
						break;

					case GameAssetState.NeedDownload: {
							// A missing download and a required update are handled alike: both
							// queue a scene download for this game.
							ValbeTiaGameManager.mStreamedContentManager.CreateDownloadSceneRequest(gameData.gameId);
						}
						break;

					case GameAssetState.NeedUpdate: {
							ValbeTiaGameManager.mStreamedContentManager.CreateDownloadSceneRequest(gameData.gameId);
						}
						break;

					case GameAssetState.Downloading:
						break;

					case GameAssetState.PendingDownload: {
							// Tapping a tile that is queued but not yet downloading removes it
							// from the queue.
							OnCancelDownload();
						}
						break;
				}
				// Runs again so the icons reflect the queue change made above.
				CheckAvailability();
			}
		}

		private void OnCancelDownload() {
			cancelIconContainer.alpha = 0f;
			ValbeTiaGameManager.mStreamedContentManager.RemoveDownloadFromQueue(RequestType.scene, gameData.gameId);
		}

		private void OnDownloadStart() {
			CheckAvailability();
		}

		private void OnDownloadAbort() {
			// Only the flag is cleared; the icons update on the next CheckAvailability.
			isDownloading = false;
		}

		private void OnDownloadComplete() {
			isDownloading = false;
			CheckAvailability();
		}

		private void OnToggleFavouriteChanged(bool _value) {
			if(_value) {
				parentContainer.AddFavouriteGame(gameData.gameId);
			}
			else {
				parentContainer.RemoveFavouriteGame(gameData.gameId);
			}
		}

		private void DoGameRoomClicked() {
			parentContainer.DoGameRoomClicked(gameAssetState, gameData);
		}

		/// <summary>
		/// The branches are checked in order and the first match wins, so for example a game that
		/// needs an update but is already queued shows as pending.
		/// </summary>
		private void CheckAvailability() {

			if(gameData == null) {
				return;
			}

			// Tournament selectors are always treated as playable, without any download queries.
			if(gameData.category == GameData.Category.TOURNAMENT_SELECTOR) {
				ShowPlayable();
			}
			else if(!ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredDownload(RequestType.scene, gameData.gameId)) {
				ShowPlayable();
			}
			else if(ValbeTiaGameManager.mStreamedContentManager.GetIsDownloading(RequestAssetType.scene, gameData.gameId)) {
				cancelIconContainer.alpha = 0f;
				updateIconContainer.alpha = 0f;

				// The filler sprite is rebuilt only when downloading is first detected here, not
				// on every check.
				if(!isDownloading) {
					isDownloading = true;
					UpdateFillerImage();
					ShowDownloading(ValbeTiaGameManager.mStreamedContentManager.GetDownloadProgress(RequestAssetType.scene));
				}
			}
			else if(ValbeTiaGameManager.mStreamedContentManager.GetIsInDownloadQueue(RequestType.scene, gameData.gameId)) {
				ShowPendingDownload();
			}
			else if(ValbeTiaGameManager.mStreamedContentManager.GetIsRequiredUpdate(RequestType.scene, gameData.gameId)) {
				ShowUpdateRequired();
			}
			else {
				ShowDownloadRequired();
			}

			// These overrides run after the state branches, so a coming-soon or offline game shows
			// a full filler and the overlay whatever its download state is.
			if(gameData.isComingSoon) {
				imgDownloadProgressFiller.fillAmount = 1f;
				willBeBackContainer.alpha = 1f;
			}

			if(!gameData.isOnline) {
				imgDownloadProgressFiller.fillAmount = 1f;
				willBeBackContainer.alpha = 1f;
			}
		}

		private void ShowUpdateRequired() {
			gameAssetState = GameAssetState.NeedUpdate;
			updateIconContainer.alpha = 1f;
		}

		private void ShowPlayable() {
			gameAssetState = GameAssetState.Playable;
			downloadIconContainer.alpha = 0f;
			imgDownloadProgressFiller.fillAmount = 0f;
		}

		private void ShowDownloading(int _progress) {
			// The downloaded bundle count is shared across all scene downloads and is not specific
			// to this game id.
			totalBundleDownloaded = ValbeTiaGameManager.mStreamedContentManager.GetDownloadedBundleCount(RequestAssetType.scene, RequestType.scene);

			gameAssetState = GameAssetState.Downloading;

			// The math treats progress as 0 to 100 within the current bundle; with 3 bundles, 1 of
			// them done and progress 50, the fill is 1 - (50 + 100) / 300 = 0.5, so the cover
			// shrinks as the download advances.
			float _totalbundle = gameData.platformBundles.Length * 100f;
			float _bundleDownloaded = totalBundleDownloaded * 100f;
			imgDownloadProgressFiller.fillAmount = 1f - ((_progress + _bundleDownloaded) / _totalbundle);

			downloadIconContainer.alpha = 0f;
		}

		private void ShowPendingDownload() {
			gameAssetState = GameAssetState.PendingDownload;
			cancelIconContainer.alpha = 1f;
			updateIconContainer.alpha = 0f;
			downloadIconContainer.alpha = 0f;
		}

		private void ShowDownloadRequired() {
			gameAssetState = GameAssetState.NeedDownload;
			downloadIconContainer.alpha = 1f;
			imgDownloadProgressFiller.fillAmount = 0f;
		}

		/// <summary>
		/// Animated handlers are not touched here; EnableBehaviour(false) removes them before
		/// calling this.
		/// </summary>
		private void Cleanup() {
			parentContainer = null;
			gameData = null;
			isDownloading = false;
			totalBundleDownloaded = 0;
			imgDownloadProgressFiller.fillAmount = 0f;

			toggleFavouriteContainer.alpha = 0f;
			cancelIconContainer.alpha = 0f;
			updateIconContainer.alpha = 0f;
			willBeBackContainer.alpha = 0f;

			if(thisButton != null) {
				thisButton.onClick.RemoveAllListeners();
			}
			if(toggleFavourite != null) {
				toggleFavourite.onValueChanged.RemoveAllListeners();
			}
		}

		private void CleanupAnimatedThumbnail() {
			if(contentHandler != null) {
				contentHandler.ResetAll();
				DestroyImmediate(contentHandler.gameObject);
			}
		}

		/// <summary>
		/// To reassign the fillerimage sprite's whenever the imgThumbnail is updated
		/// NOTE: not an optimized implementation, but used for loading 'from/as' animated thumbnail
		/// </summary>
		private void UpdateFillerImage() {
			// Requires imgThumbnail.texture to be set; the sprite covers the whole texture, with a
			// centred pivot and 100 pixels per unit.
			Rect _rect = new Rect(0f, 0f, imgThumbnail.texture.width, imgThumbnail.texture.height);
			Sprite _sprite = Sprite.Create((Texture2D)imgThumbnail.texture, _rect, new Vector2(0.5f, 0.5f), 100f);

			imgDownloadProgressFiller.sprite = _sprite;
			// Moved to last sibling so the filler draws over the thumbnail image.
			imgDownloadProgressFiller.transform.SetAsLastSibling();
		}
	}
}
