	/*
	 * Builds the mobile lobby's paged, horizontally snapping game list. The first
	 * bigThumbnailCount filtered games get one large thumbnail per column, and the rest get two
	 * small thumbnails per column, with four columns per page. The base controller calls
	 * OnPopulateGameList to set up the pools and listeners, then calls OnRefreshGameList or
	 * OnRefreshExternalGameList whenever the filtered list changes. Two scroll snaps, the scene
	 * one and a clone made in Start, take turns on each rebuild so the old list can slide out
	 * while the new one slides in. Pages are created empty, and OnPageChanged fills only the
	 * current page and its neighbours from the pool, recycling the rest.
	 */
	using System;
	using System.Linq;
	using System.Collections.Generic;

	using UnityEngine;
	using UnityEngine.Events;
	using UnityEngine.UI;
  using UnityEngine.UI.Extensions;

  using BriveMex.Game.MiniGame;
  using BriveMex.Network;
	namespace BriveMex.Game{

		public class LobbyMobileGameListPanelController : BaseGameListController {
			/// <summary>
			/// Number of leading games drawn as large thumbnails. OnRefreshGameList sets it to 8 or
			/// 12 before every SetupGameList, so the inspector value is replaced before the layout
			/// uses it.
			/// </summary>
			[Space (10f)][Header ("Game list setup")]
			[SerializeField][Range(5, 100)]
			int bigThumbnailCount = 10;
			int pageWithBanner = 1;

			[Space (10f)][Header ("Ui container reference")]
			[SerializeField]
			Transform mPoolParent;
			[SerializeField]
			HorizontalScrollSnap mHorizontalScrollSnap;
			[SerializeField]
			ScrollSnapPagination mPagination;
			[SerializeField]
			CanvasGroup mComingSoon;
			[SerializeField]
			CanvasGroup mEmptyFavorite;
			[SerializeField]
			CanvasGroup mEmptyRecent;

			RectTransform mContentParent;
			/// <summary>
			/// Min.x and Max.x become each page's left and right padding, Max.y the top and Min.y
			/// the bottom. Banner pages move Max.y worth of padding from the bottom to the top.
			/// </summary>
			[SerializeField]
			Vector2Int LayoutPaddingMin = Vector2Int.zero;
			[SerializeField]
			Vector2Int LayoutPaddingMax = Vector2Int.zero;
			[SerializeField]
			float LayoutSpacing;

			[Space (10f)][Header ("External List Content")]
			[SerializeField]
			HorizontalScrollSnap mSpecialEventScrollRectParent;
			[SerializeField]
			MiniGameListController mMiniGameParentIdentifier;

			/// <summary>
			/// Each column holds one large game or two small games, so a page shows 4 large or 8
			/// small games.
			/// </summary>
			const int MAX_COL_PER_PAGE = 4;
			const int CachePages = 1;
			/// <summary>
			/// Extra distance beyond a scroll rect's height, used to park it fully off-screen above
			/// or below during transitions.
			/// </summary>
			const float transitionOffset = 100f;
			int totalPagesCount;
			int totalVisibleGamesCount;
			/// <summary>
			/// Page objects under the current content; after SetupGameList each index equals its
			/// page number.
			/// </summary>
			GameObject[] gameRoomParents;
			/// <summary>
			/// Stays -1 until a page is known. Start restores the cached page and filter clicks
			/// reset it to 0.
			/// </summary>
			int currentPage = -1;
			const float StagingScaleFactor = 1.05f;

			/// <summary>
			/// Set by SetupGameList so that the OnPageChanged call it makes itself does not play
			/// the page-scroll sound.
			/// </summary>
			bool hasFilterGameList;
			bool hasTransition;
			bool hasButton;
			/// <summary>
			/// Its parity picks the snap the next SetupGameList builds into: even uses
			/// mHorizontalScrollSnap, odd uses the backup clone.
			/// </summary>
			uint filterCount = 0;

			/// <summary>
			/// Clone of mHorizontalScrollSnap made in Start. The previous and current fields track
			/// the snap sliding out and the snap in use.
			/// </summary>
			HorizontalScrollSnap mBackupScrollRectParent;
			HorizontalScrollSnap mCurrentScrollRectParent;
			HorizontalScrollSnap mPreviousScrollRectParent;

			bool isEmptyGamelist;

			[Space (10f)][Header ("Prefabs reference")]
			[SerializeField]
			GameObject gameDataPage;
			[SerializeField]
			GameObject gameDataItemParent;
			[SerializeField]
			GameObject gameRoomButton;
			[SerializeField]
      GameObject topGameBanner;
      /// <summary>
      /// Banner objects taken from the pool, indexed by page, so HideBanner can return them.
      /// </summary>
      GameObject[] topGameBannerArr;

			[Space (10f)][Header ("Trigger filter button")]
			[SerializeField]
			FilterButton[] filterToggleButtonArr;
			FilterButton previousFilterButton;
			FilterButton currentFilterButton;
			GameObject btnGiveAway;

			[Space (10f)][Header ("Sound")]
			[SerializeField]
			NewAppLobbySoundController soundController;

			protected override void Start () {
				base.Start ();

				// The clone is made before anything is moved. Then both list snaps and the
				// special-event snap are parked below by their height plus transitionOffset, and
				// the first SetupGameList moves its snap to zero.
				if (mHorizontalScrollSnap != null) {
					mBackupScrollRectParent 										  = Instantiate(mHorizontalScrollSnap, mHorizontalScrollSnap.transform.parent);
					mHorizontalScrollSnap.GetComponent<RectTransform>().localPosition = new Vector3(mHorizontalScrollSnap.GetComponent<RectTransform>().localPosition.x, -mHorizontalScrollSnap.GetComponent<RectTransform>().rect.height - transitionOffset, 0f);
					mBackupScrollRectParent.GetComponent<RectTransform>().localPosition = new Vector3(mBackupScrollRectParent.GetComponent<RectTransform>().localPosition.x, -mBackupScrollRectParent.GetComponent<RectTransform>().rect.height - transitionOffset, 0f);
					mSpecialEventScrollRectParent.GetComponent<RectTransform>().localPosition = new Vector3(mSpecialEventScrollRectParent.GetComponent<RectTransform>().localPosition.x, -mSpecialEventScrollRectParent.GetComponent<RectTransform>().rect.height - transitionOffset, 0f);
				}
				// Restores the page saved in OnDisable so ResumePreviousPage can return to it
				// after the next refresh.
				if(cachedGameListPage >= 0) {
					currentPage = cachedGameListPage;
				}
				// Every filter button reports clicks to OnFilterButtonClick. The giveaway button's
				// object is kept so its visibility can follow the free-gift URL.
				for (int a = 0; a < filterToggleButtonArr.Length; a++) {
					filterToggleButtonArr [a].Init ();
					filterToggleButtonArr [a].SetOnClicked (OnFilterButtonClick);
					if (filterToggleButtonArr[a].filterType == FilterType.GiveawayEvent) {
						btnGiveAway = filterToggleButtonArr[a].targetButton.gameObject;
					}
				}
				// First throws when no button has the matching filter type, so the array must hold
				// an All button and a button for any cached filter.
				if(cachedFilterType != FilterType.Unassigned) {
					UpdateFilterButtonStatus (filterToggleButtonArr.First(x => x.filterType == cachedFilterType));
				} else {
					UpdateFilterButtonStatus (filterToggleButtonArr.First(x => x.filterType == FilterType.All));
				}
				// A LiveCasino button must exist in the array even when casino is unsupported,
				// because First is used to find and hide it.
				if(isSupportCasino == false) {
					filterToggleButtonArr.First(x => x.filterType == FilterType.LiveCasino).targetButton.gameObject.SetActive(false);

				}

			}

			void Update() {

				// These keys call FilterGame directly, so they skip the button sprite swap and do
				// not reset currentPage as a click does.
				if(Input.GetKeyUp(KeyCode.Z)) {
					FilterGame(FilterType.Slot);
				}
				if(Input.GetKeyUp(KeyCode.X)) {
					FilterGame(FilterType.Arcade);
				}
				if(Input.GetKeyUp(KeyCode.C)) {
					FilterGame(FilterType.LiveCasino);
				}

			}

			protected override void OnDisable () {
				base.OnDisable ();

				// Saves the visible page of the active snap; Start copies it back into
				// currentPage.
				if(mCurrentScrollRectParent != null) {
					cachedGameListPage = mCurrentScrollRectParent.CurrentPage;
				}
				if (mMiniGameParentIdentifier != null) {
					mMiniGameParentIdentifier.RemoveIdentity ();
				}

			}

			protected override void OnDestroy () {
				base.OnDestroy ();
			}

			//implementation of BaseGameListController
			protected override void OnPopulateGameList() {
				// The pool lives on its own GameObject under mPoolParent, moved far right so
				// pooled items sit out of view. Pools are keyed by prefab name, which
				// CreateChildFromPool later uses, and start with 10 column groups, 40 thumbnail
				// buttons and 2 banners.
				poolController = new GameObject (typeof(ResourcePoolController).ToString (), typeof(ResourcePoolController)).GetComponent<ResourcePoolController> ();
				poolController.transform.parent = mPoolParent;
				poolController.transform.position = new Vector3 (9999f, 0f, 0f);
				poolController.InitPool (gameDataItemParent.gameObject.name, gameDataItemParent, 10, PoolInflationType.INCREMENT);
				poolController.InitPool (gameRoomButton.gameObject.name, gameRoomButton, 40, PoolInflationType.INCREMENT);
				poolController.InitPool (topGameBanner.gameObject.name, topGameBanner, 2, PoolInflationType.INCREMENT);

				// Routes base-class events to the sound and state handlers below.
				OnGameRoomClicked.AddListener(BaseTriggerGameRoomClicked);
				OnUpdateFavouriteGame.AddListener(BaseTriggerUpdateFavouriteGame);
				OnUpdateRecentPlayedGame.AddListener(BaseTriggerUpdateRecentPlayedGame);

				// The mini-game list receives this controller and the mini-game data; OnDisable
				// removes the identity set here.
				if (mMiniGameParentIdentifier != null) {
					mMiniGameParentIdentifier.Identify ();
					mMiniGameParentIdentifier.InitMiniGameList(this, filteredCategoryMiniGameDataList);
				}

			}

			protected override void OnRefreshGameList() {

				// This flag is passed to SetupGameList as _hasTransition. The listed filters get
				// the animated slide, while the others, such as Favourite and RecentPlayed, switch
				// instantly.
				bool isSortByPrioritize = CurrentFilterType == FilterType.All || CurrentFilterType == FilterType.Hot || CurrentFilterType == FilterType.Arcade || CurrentFilterType == FilterType.FunGame || CurrentFilterType == FilterType.Slot || CurrentFilterType == FilterType.LiveCasino || CurrentFilterType == FilterType.Table || CurrentFilterType == FilterType.Tournament || CurrentFilterType == FilterType.SpecialEvent;

				// All and Hot use 12 large thumbnails for the three named app keys and 8 for the
				// rest, and keep only games in the seven listed categories.
				if(CurrentFilterType == FilterType.Hot || CurrentFilterType == FilterType.All) {
					switch(currentAppKey) {
						case AppKey._slotsft:
						case AppKey._live22:
							bigThumbnailCount = 12;
							break;
						case AppKey._vlive22:
							bigThumbnailCount = 12;
							break;
						default:
							bigThumbnailCount = 8;
							break;
					}

					filteredGameDataList = filteredGameDataList.Where(x => x.category == GameData.Category.EVENT || x.category == GameData.Category.ARCADE || x.category == GameData.Category.FUN_GAME || x.category == GameData.Category.LIVE_CASINO || x.category == GameData.Category.TABLE || x.category == GameData.Category.TOURNAMENT || x.category == GameData.Category.SLOT ).ToList();
				} else if(CurrentFilterType == FilterType.Favourite) {
					// Favourites are capped at 12, and with bigThumbnailCount also 12 every
					// favourite is large. For example, 15 favourites keep the first 12, which fill
					// three pages.
					bigThumbnailCount = 12;
					filteredGameDataList = filteredGameDataList.GetRange(0, Mathf.Min(filteredGameDataList.Count, bigThumbnailCount));
				} else {
					bigThumbnailCount = 8;
				}

				// SetupGameList fills currentPage through OnPageChanged; ResumePreviousPage then
				// scrolls the snap there when the page is above 0.
				SetupGameList (isSortByPrioritize);
				ResumePreviousPage();

			}

			protected override void OnRefreshExternalGameList() {

        // The special-event snap keeps its own content. Only the active snap is switched and its
        // pagination set from the existing child count, without rebuilding pages or advancing
        // filterCount.
        mPreviousScrollRectParent = mCurrentScrollRectParent;
        mCurrentScrollRectParent = mSpecialEventScrollRectParent;
	      mContentParent = mCurrentScrollRectParent._scroll_rect.content;

	      // When the new filter has a higher filterPriority, the new snap starts above and the old
	      // one leaves downward; otherwise the reverse. For example, height 600 parks the new snap
	      // at y 700 and sends the old to -700, with each move taking 0.25 s.
	      if (mPreviousScrollRectParent != null && previousFilterButton != null) {
		      hasTransition = true;
		      RectTransform mPreviousScrollRect = mPreviousScrollRectParent.GetComponent<RectTransform>();
		      RectTransform mCurrentScrollRect = mCurrentScrollRectParent.GetComponent<RectTransform>();
		      mCurrentScrollRect.localPosition = new Vector3(0f, currentFilterButton.filterPriority > previousFilterButton.filterPriority ? mCurrentScrollRect.rect.height + transitionOffset : -mCurrentScrollRect.rect.height - transitionOffset, 0f);

		      float previousTargetPos = currentFilterButton.filterPriority > previousFilterButton.filterPriority ? -(mPreviousScrollRect.rect.height) - transitionOffset : mPreviousScrollRect.rect.height + transitionOffset;

		      LeanTween.moveLocalY (mPreviousScrollRectParent.gameObject, previousTargetPos, .25f).setEaseInBack ().setOnComplete (() => {
			      // Turning the component off and on re-runs whatever the snap does in OnDisable
			      // and OnEnable before it slides in.
			      mCurrentScrollRectParent.enabled = false;
			      mCurrentScrollRectParent.enabled = true;

			      LeanTween.moveLocalY(mCurrentScrollRectParent.gameObject, 0f, .25f).setEaseOutBack().setOnComplete (() => {
				      // hasTransition stays true until the incoming snap reaches y 0.
				      hasTransition = false;
			      });

		      });
				} else {

		      mCurrentScrollRectParent.GetComponent<RectTransform>().localPosition = Vector3.zero;
				}


	      mCurrentScrollRectParent.OnSelectionPageChangedEvent.RemoveAllListeners ();
	      mPagination.Init(mCurrentScrollRectParent, mContentParent.childCount);
			}

			//Implementation of BaseGameListController events
			void BaseTriggerGameRoomClicked (GameAssetState _assetState) {
				
				// Playable games get a sound by type, with the tournament sound for TOURNAMENT
				// games and for HTML5 games in the tournament category. Missing or outdated assets
				// get the download sound, and other states are silent.
				switch (_assetState) {

					case GameAssetState.Playable:

						switch (currentSelectedGameData.type) {

							case GameData.Type.DEFAULT:
							case GameData.Type.MINIGAME:
								soundController.PlayAudio ("selectgame");
								break;

							case GameData.Type.HTML5:
								string selectHtml5Sound = "selectgame";
								if(currentSelectedGameData.category == GameData.Category.TOURNAMENT) {
									selectHtml5Sound = "selectgame-tournament";
								} 
								soundController.PlayAudio (selectHtml5Sound);
								break;

							case GameData.Type.TOURNAMENT:
								soundController.PlayAudio ("selectgame-tournament");
								break;
						}

						break;

					case GameAssetState.NeedUpdate:
					case GameAssetState.NeedDownload:
						soundController.PlayAudio ("downloadgame");
						break;

				}

			}

			void BaseTriggerUpdateFavouriteGame (bool _value) {
				
				// The sound plays only when a game is favourited, not when it is removed.
				if (_value) {
					soundController.PlayAudio ("favourite");
				}

		    // Filling the missing previous references lets the transition check in SetupGameList
		    // pass on the next rebuild. With equal priorities, the new list then enters from
		    // below.
		    if (mPreviousScrollRectParent == null) {
		      mPreviousScrollRectParent = mCurrentScrollRectParent;
		    }

		    if (previousFilterButton == null) {
		      previousFilterButton = currentFilterButton;
		    }

			}

			void BaseTriggerUpdateRecentPlayedGame (bool _value) {
      }

			//Private Method
			void SetupGameList (bool _hasTransition = true) {

				// Each call builds into the snap not used last time. filterCount 0 picks
				// mHorizontalScrollSnap, 1 the backup and 2 the original again, since the count is
				// incremented near the end.
				mPreviousScrollRectParent = mCurrentScrollRectParent;
        mCurrentScrollRectParent = filterCount % 2 == 0 ? mHorizontalScrollSnap : mBackupScrollRectParent;
        mContentParent = mCurrentScrollRectParent._scroll_rect.content;
        
        // The slide runs only once both a previous snap and a previous filter button exist; the
        // very first build just places its snap at zero.
        if (mPreviousScrollRectParent != null && previousFilterButton != null) {
		      hasTransition = true;
          RectTransform mPreviousScrollRect = mPreviousScrollRectParent.GetComponent<RectTransform>();
          RectTransform mCurrentScrollRect = mCurrentScrollRectParent.GetComponent<RectTransform>();
          mCurrentScrollRect.localPosition = new Vector3(0f, currentFilterButton.filterPriority > previousFilterButton.filterPriority ? mCurrentScrollRect.rect.height + transitionOffset : -mCurrentScrollRect.rect.height - transitionOffset, 0f);

          float previousTargetPos = currentFilterButton.filterPriority > previousFilterButton.filterPriority ? -(mPreviousScrollRect.rect.height) - transitionOffset : mPreviousScrollRect.rect.height + transitionOffset;

          if (_hasTransition) {
            LeanTween.moveLocalY (mPreviousScrollRectParent.gameObject, previousTargetPos, .25f).setEaseInBack ().setOnComplete (() => {

              // Once the old snap is off-screen it is reset to page 0 for its next use. GoToScreen
              // is skipped when the snap has no pages.
              if (mPreviousScrollRectParent._scroll_rect.content.childCount > 0) {
                mPreviousScrollRectParent.GoToScreen(0);
              }

              LeanTween.moveLocalY(mCurrentScrollRectParent.gameObject, 0f, .25f).setEaseOutBack().setOnComplete (() => {
                hasTransition = false;
              });
            });
          } else {
            // Zero-duration tweens give the instant switch used for filters outside the
            // prioritized set.
            LeanTween.moveLocalY (mPreviousScrollRectParent.gameObject, previousTargetPos, 0f).setOnComplete (() => {
              if (mPreviousScrollRectParent._scroll_rect.content.childCount > 0) {
                mPreviousScrollRectParent.GoToScreen(0);
              }
            });
            LeanTween.moveLocalY(mCurrentScrollRectParent.gameObject, 0f, 0f);
            hasTransition = false;
          }

        } else {
          if (mPreviousScrollRectParent != null) {
            float height = mCurrentScrollRectParent.GetComponent<RectTransform>().rect.height + transitionOffset;
            mCurrentScrollRectParent.GetComponent<RectTransform>().localPosition = new Vector3(0f, height, 0f);
          }
          mCurrentScrollRectParent.GetComponent<RectTransform>().localPosition = Vector3.zero;
        }

				// Pages left in this snap's content from its use two rebuilds ago are collected so
				// Cleanup can recycle and destroy them. The outgoing snap keeps its pages while it
				// slides away.
				List<GameObject> mListOfChild = new List<GameObject> ();
	      foreach (Transform _child in mContentParent.transform) {
		      if (_child != mContentParent.transform) {
			      mListOfChild.Add(_child.gameObject);
		      }
	      }

				gameRoomParents = mListOfChild.ToArray ();
				Cleanup ();

				totalVisibleGamesCount = filteredGameDataList.Count;
				hasFilterGameList = true;

				// With bigThumbnailCount 8 and 30 games, the count is 8/4 + 22/8 = 4.75, rounded
				// up to 5 pages. With 6 games, fewer than 8, it is ceil(6/4) = 2.
				if (totalVisibleGamesCount >= bigThumbnailCount) {
					totalPagesCount = Mathf.CeilToInt(bigThumbnailCount / (float)MAX_COL_PER_PAGE + (totalVisibleGamesCount - bigThumbnailCount) / ((float)MAX_COL_PER_PAGE * 2));
				} else {
					totalPagesCount = Mathf.CeilToInt(totalVisibleGamesCount / (float)MAX_COL_PER_PAGE);
				}

				// Shows the placeholder matching the filter when nothing is visible, and removes
				// it otherwise.
				if (totalVisibleGamesCount == 0) {
					isEmptyGamelist = true;
					UpdateEmptyList (isEmptyGamelist);
				} else {
					isEmptyGamelist = false;
					UpdateEmptyList (isEmptyGamelist);
				}

				mContentParent.localPosition = Vector3.zero;
				mContentParent.localScale = Vector3.one;

				// Pages are instantiated fresh from gameDataPage rather than pooled, and start
				// empty until OnPageChanged fills them.
				gameRoomParents = new GameObject[totalPagesCount];
				for (int a = 0; a < gameRoomParents.Length; a++) {
					gameRoomParents [a] = Instantiate (gameDataPage, mContentParent);
					gameRoomParents [a].transform.localPosition = Vector3.zero;
					gameRoomParents [a].transform.localScale = Vector3.one;
				}

				mContentParent.ForceUpdateRectTransforms ();

				// Listeners are replaced rather than added, since the same snap is reused on every
				// other rebuild.
				mCurrentScrollRectParent.OnSelectionPageChangedEvent.RemoveAllListeners ();
				mCurrentScrollRectParent.OnSelectionPageChangedEvent.AddListener (OnPageChanged);

				// Dragging, page buttons and infinite scrolling are turned on only when there is
				// more than one page.
				mCurrentScrollRectParent._scroll_rect.horizontal = (totalPagesCount > 1);
				mCurrentScrollRectParent.UpdateLayout ();
				EnablePageButton (totalPagesCount > 1);

				mCurrentScrollRectParent.GetComponent<UI_InfiniteScroll> ().Cleanup ();
				if (totalPagesCount > 1) {
					mCurrentScrollRectParent.GetComponent<UI_InfiniteScroll> ().Init ();
				}


				filterCount += 1;

				// With currentPage still at its initial -1, only page 0 lies in the window and
				// gets filled.
				mPagination.Init(mCurrentScrollRectParent, totalPagesCount);
				OnPageChanged (currentPage);

			}

			/// <summary>
			/// Called by the snap on each page change and once by SetupGameList. Pages from one
			/// before to one after the current page are kept filled, and only pages with no
			/// children yet are built.
			/// </summary>
			void OnPageChanged (int _current) {
				
				currentPage = _current;

				int previousPage = currentPage - 1;
				int nextPage = currentPage + 1;

				// The placeholder sprite sizes give the base large and small thumbnail sizes
				// before scaling.
				Vector2 gameSizeLarge = unknownLarge.rect.size;
				Vector2 gameSizeSmall = unknownSmall.rect.size;

				if (hasFilterGameList) {
					hasFilterGameList = false;
				} else {
					soundController.PlayAudio ("pagescroll");
				}
				CheckAndRecycleUnused (previousPage, currentPage, nextPage);

        EnablePagination (GetHasPagination(CurrentFilterType, currentPage));

				for (int a = previousPage; a <= nextPage; a++) {

					if (a < 0 || a >= totalPagesCount) {
						continue;
					}

					if (gameRoomParents [a].transform.childCount <= 0) {

						bool targetHasBanner = GetHasBanner (CurrentFilterType, a);

            // bannerHeight equals LayoutPaddingMax.y. For example, Max.y 20 and Min.y 30 give top
            // 40 and bottom 10 on banner pages, and 20 and 30 elsewhere.
            int bannerHeight = LayoutPaddingMax.y * 2 - LayoutPaddingMax.y;
            HorizontalLayoutGroup _layoutGroup = gameRoomParents[a].GetComponent<HorizontalLayoutGroup>();
            _layoutGroup.spacing = LayoutSpacing;
            _layoutGroup.padding = new RectOffset (
                                                  LayoutPaddingMin.x,
                                                  LayoutPaddingMax.x,
                                                  (targetHasBanner) ? LayoutPaddingMax.y + bannerHeight : LayoutPaddingMax.y,
                                                  (targetHasBanner) ? LayoutPaddingMin.y - bannerHeight : LayoutPaddingMin.y);

            float paddingWidth = _layoutGroup.padding.horizontal;
            float paddingHeight = _layoutGroup.padding.vertical;
				    float spaceWidth = _layoutGroup.spacing;

				    // The smaller ratio is used so four large columns fit both ways. A 1200x600
				    // snap with 40 horizontal and 40 vertical padding, spacing 10 and a 300x500
				    // large size gives (1200-40-30)/1200 ≈ 0.94 against 560/500 = 1.12, so 0.94 is
				    // used.
				    float totalGameSize = gameSizeLarge.x * MAX_COL_PER_PAGE;
				    float groupHeight = gameSizeLarge.y;

				    float transformWidth = mCurrentScrollRectParent.GetComponent<RectTransform>().rect.width - paddingWidth - (spaceWidth * (MAX_COL_PER_PAGE - 1));
				    float transformHeight = mCurrentScrollRectParent.GetComponent<RectTransform>().rect.height - paddingHeight;

				    float widthRatio = transformWidth / totalGameSize;
				    float heightRatio = transformHeight / groupHeight;

				    float totalSpacing = spaceWidth * (MAX_COL_PER_PAGE - 1);

				    float childWidth = 0f;

				    for (int j = 0; j < MAX_COL_PER_PAGE; j++) {
					    RectTransform mTargetGroup = CreateChildFromPool(gameRoomParents[a].transform, gameDataItemParent.gameObject.name).GetComponent<RectTransform>();

					    mTargetGroup.sizeDelta = (widthRatio < heightRatio) ? gameSizeLarge * widthRatio : gameSizeLarge * heightRatio;

					    // Column 4a+j past the large ones takes two games, so its index becomes
					    // 2*column - bigThumbnailCount. With 8 large games, column 7 shows game 7
					    // large, column 8 shows games 8 and 9, and column 9 shows games 10 and 11.
					    int itemIndex = j + (a * MAX_COL_PER_PAGE);
					    float pageRatio = (widthRatio < heightRatio) ? widthRatio : heightRatio;

					    itemIndex += Mathf.Clamp (itemIndex - bigThumbnailCount, 0, totalVisibleGamesCount);

					    // Columns past the end of the list remain as empty groups.
					    if (itemIndex >= totalVisibleGamesCount) {
						    continue;
					    }

					    if (itemIndex < bigThumbnailCount) {

						    //Big Thumbnail
						    RectTransform mBigThumbnail = CreateChildFromPool(mTargetGroup.transform, gameRoomButton.gameObject.name).GetComponent<RectTransform> ();
						    mBigThumbnail.sizeDelta = gameSizeLarge * pageRatio;

						    SetupGameData(mBigThumbnail.GetComponent<GameRoom>(), itemIndex, targetHasBanner, true, pageRatio);

					    } else {									
						    //Small Thumbnail Top
						    RectTransform mSmallThumbTop = CreateChildFromPool (mTargetGroup.transform, gameRoomButton.gameObject.name).GetComponent<RectTransform> ();
						    mSmallThumbTop.sizeDelta = gameSizeSmall * pageRatio;

						    SetupGameData(mSmallThumbTop.GetComponent<GameRoom>(), itemIndex, targetHasBanner, false, pageRatio);

						    //Small Thumbnail Bottom
						    RectTransform mSmallThumbBottom = CreateChildFromPool (mTargetGroup.transform, gameRoomButton.gameObject.name).GetComponent<RectTransform> ();
						    mSmallThumbBottom.sizeDelta = gameSizeSmall * pageRatio;

						    // The bottom slot can be one past the list when the number of small
						    // games is odd; SetupGameData then blanks it.
						    SetupGameData(mSmallThumbBottom.GetComponent<GameRoom>(), itemIndex + 1, targetHasBanner, false, pageRatio);


					    }

					    // Keeps the last column's width so the banner can span four columns.
					    childWidth = mTargetGroup.rect.width;
					    totalSpacing += childWidth;


				    }

				    topGameBannerArr = new GameObject[totalPagesCount];
				    // Banner pages get a pooled banner as their first child, four columns wide.
				    if (targetHasBanner) {
					    CanvasGroup mBannerAsset = CreateChildFromPool(gameRoomParents[a].transform, topGameBanner.gameObject.name).GetComponent<CanvasGroup>();
					    mBannerAsset.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
					    mBannerAsset.GetComponent<RectTransform>().localScale = Vector3.one;
					    mBannerAsset.GetComponent<RectTransform>().sizeDelta = new Vector2(childWidth * 4f, mBannerAsset.GetComponent<RectTransform>().sizeDelta.y);
					    mBannerAsset.EnableCanvasGroup (true);
					    mBannerAsset.transform.SetSiblingIndex (0);

					    if (a < topGameBannerArr.Length) {
						    topGameBannerArr [a] = mBannerAsset.gameObject;
					    }

				    } else {
					    if (a < topGameBannerArr.Length && topGameBannerArr[a] != null) {
						    poolController.ReturnObjectToPool(topGameBannerArr [a]);
					    }
				    }
					}

				}

			}
			//Private Method
			void SetupGameData(GameRoom _gameData, int _dataId, bool _hasBanner, bool _isLarge = true, float _scaleFactor = 1f) {

				// Indexes past the list get InitNothing and are not added to activeGameRoom. The
				// show delay is 0.05 s per list position, so game 10 waits 0.5 s, and the first
				// argument of Show is true only for Favourite and RecentPlayed.
				GameRoom mGameData = _gameData;
				if (_dataId < filteredGameDataList.Count) {
					activeGameRoom.Add (mGameData);
					mGameData.Init(this, filteredGameDataList [_dataId], _scaleFactor);
					mGameData.SetFavourite (favouriteGameIdList.Contains (filteredGameDataList [_dataId].gameId));
					mGameData.SetAnimatedThumbnailContent (_isLarge, _isLarge ? unknownLarge.texture : unknownSmall.texture);
					mGameData.SetLabel (_hasBanner, labelIsComingSoon, labelIsHot, labelIsNew);
					mGameData.SetScaleFactor (_scaleFactor);
					mGameData.Show (CurrentFilterType == FilterType.Favourite || CurrentFilterType == FilterType.RecentPlayed, filteredGameDataList.IndexOf (filteredGameDataList [_dataId]) * 0.05f);
				} else {
					mGameData.InitNothing ();
				}
			}

			/// <summary>
			/// Pages outside _previous.._next return their pooled children, so at most three pages
			/// hold thumbnails at once.
			/// </summary>
			void CheckAndRecycleUnused (int _previous, int _current, int _next) {
				for (int a = 0; a < gameRoomParents.Length; a++) {
					if (a >= _previous && a <= _next) {
						continue;
					}
					Recycle (gameRoomParents [a].transform, 2);
				}
			}

			/// <summary>
			/// Page 0 needs no scroll, and the starting value -1 is skipped too.
			/// </summary>
			void ResumePreviousPage() {
				if(currentPage > 0) {
					mCurrentScrollRectParent.GoToScreen(currentPage);
				}
			}

			/// <summary>
			/// Placeholders are hidden and detached first; UpdateEmptyList reparents one into the
			/// content when the new list is empty.
			/// </summary>
			void Cleanup () {

				mEmptyFavorite.EnableCanvasGroup (false);
				mEmptyFavorite.transform.SetParent (null);

				mEmptyRecent.EnableCanvasGroup (false);
				mEmptyRecent.transform.SetParent (null);

				mComingSoon.EnableCanvasGroup (false);
				mComingSoon.transform.SetParent (null);

				// Each old page returns its pooled children before the page itself is destroyed,
				// so the pooled items are kept.
				if (gameRoomParents != null) {
					for (int a = 0; a < gameRoomParents.Length; a++) {
						Recycle (gameRoomParents [a].transform, 2);
						DestroyImmediate(gameRoomParents [a].gameObject);
					}
				
					if (mContentParent != null) {
						mContentParent.DetachChildren ();
          }

        }

        // SetupGameData refills activeGameRoom as pages are built.
        activeGameRoom.Clear ();
			}

			//Trigger event
			void OnFilterButtonClick(FilterButton _current) {

				// Reselecting the active filter does nothing, and the giveaway button does not
				// change the list here.
				if (_current.filterType == CurrentFilterType || _current.filterType == FilterType.GiveawayEvent) {
					return;
				}

        // When a free-gift URL is set, the giveaway button is hidden while SpecialEvent is shown
        // and reappears on any other filter.
        string _giveaway_url = Singleton<LobbyServiceManager>.Instance.serviceData.freeGiftUrl;
				if (_current.filterType == FilterType.SpecialEvent) {
					if(_giveaway_url != string.Empty) {
						btnGiveAway.SetActive (false);
					}
        }
				else if(_giveaway_url != string.Empty && btnGiveAway.activeInHierarchy == false){
					btnGiveAway.SetActive (true);
				}

        // New filters start at page 0. The button status must update before FilterGame, since
        // SetupGameList compares the current and previous buttons' priorities to pick the slide
        // direction.
        currentPage = 0;

				UpdateFilterButtonStatus (_current);
				FilterGame(_current.filterType);

			}

			void UpdateFilterButtonStatus(FilterButton _current) {
				
				// The old current button becomes previous, which drives the transition check and
				// the slide direction.
				previousFilterButton = currentFilterButton;
				currentFilterButton = _current;

				if (previousFilterButton != null) {

					previousFilterButton.SwapSprite (false);
				}
					
				currentFilterButton.SwapSprite (true);

			}

			void UpdateEmptyList(bool _value) {
				
				// Favourite and RecentPlayed have their own empty placeholders; every other filter
				// shows the coming-soon one.
				switch (CurrentFilterType) {

					case FilterType.Favourite:
						mEmptyFavorite.transform.SetParent (_value ? mContentParent.transform : null);
						mEmptyFavorite.EnableCanvasGroup (_value);
						break;

					case FilterType.RecentPlayed:
						mEmptyRecent.transform.SetParent (_value ? mContentParent.transform : null);
						mEmptyRecent.EnableCanvasGroup (_value);
						break;

					default:
						mComingSoon.transform.SetParent (_value ? mContentParent.transform : null);
						mComingSoon.EnableCanvasGroup (_value);
						break;

				}

			}

			bool GetHasBanner(FilterType _type, int _page) {

				// For All and Hot, _gsoft and _kingslot show a banner on page 1 only, and other
				// app keys on pages 1 and 2. Page 0 and all other filters have none.
				switch (_type) {

					case FilterType.All:
					case FilterType.Hot:
						return ((Configuration.CurrentAppKey == AppKey._gsoft || Configuration.CurrentAppKey == AppKey._kingslot) ? (_page > 0 && _page < 2) : (_page > 0 && _page < 3));
					default:
						return false;

				}

			}

      bool GetHasPagination(FilterType _type, int _page) {

        // Page dots are hidden on the first pages of All and Hot, pages 0 to 1 for _gsoft and
        // _kingslot and 0 to 2 otherwise, and shown on every page for other filters.
        switch (_type) {

          case FilterType.All:
          case FilterType.Hot:
            return ((Configuration.CurrentAppKey == AppKey._gsoft || Configuration.CurrentAppKey == AppKey._kingslot) ? (_page > 1) : (_page > 2));
          default:
            return true;

        }

      }

      /// <summary>
      /// Returns every recorded banner to the pool.
      /// </summary>
      void HideBanner() {
        if (topGameBannerArr != null) {
		      for (int a = 0; a < topGameBannerArr.Length; a++) {
			      if (topGameBannerArr[a] != null) {
				      poolController.ReturnObjectToPool(topGameBannerArr[a]);
			      }
		      }
        }
      }

			void EnablePageButton(bool _enabled) {
				// hasButton records whether the active snap's next and previous buttons are shown.
				hasButton = _enabled;
				mCurrentScrollRectParent.NextButton.SetActive (_enabled);
				mCurrentScrollRectParent.PrevButton.SetActive (_enabled);
			}

			void EnablePagination (bool _enabled) {
				mPagination.DisplayPagination (_enabled);
			}

			public override void ShowTournamentGame() {
				// Marks the tournament button as selected so its sprite and priority are in place
				// before the base class switches the list.
				UpdateFilterButtonStatus(filterToggleButtonArr.First(x => x.filterType == FilterType.Tournament));
				base.ShowTournamentGame ();
			}

		}

	}
