/*
 * Drives a kiosk lobby panel that lists game thumbnails in a scroll view and in a slide-out side
 * panel of recently played games. Start wires the recent-played toggle and the filter buttons and
 * highlights the Hot filter. OnPopulateGameList builds a pooled supply of thumbnail buttons and
 * toggles the side panel once. Each OnRefreshGameList returns every thumbnail to the pool, then
 * rebuilds both containers from the base class's filtered list. A filter click restyles the
 * buttons and leaves the filtering itself to the base class's FilterGame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.SlotMachine.Sound;
using BriveMex.Language;

namespace BriveMex.Game
{
    public class LobbyKioskGameListPanelController : BaseGameListController
    {
        /// <summary>
        /// The side panel always gets exactly this many slots, and unused slots are filled with
        /// InitNothing.
        /// </summary>
        private const int MaxRecentPlayedGame = 4;

        [Header("Ui container reference")]
        [Space(10f)]
        [SerializeField] private ScrollRect mScrollRect;
        private RectTransform mScrollRectContent;

        [Header("Prefabs reference")]
        [Space(10f)]
        [SerializeField] private GameObject gameRoomButton;

        [Header("Trigger filter button")]
        [Space(10f)]
        [SerializeField] private Sprite activeFilterButtonBg;
        [SerializeField] private Sprite defaultFilterButtonBg;
        [SerializeField] private FilterButton[] filterToggleButtonArr;
        private FilterButton currentFilterButton;

        [Header("Side panel recent game container")]
        [Space(10f)]
        [SerializeField] private RectTransform recentPlayedContainer;
        [SerializeField] private Sprite recentPlayedButtonSelectedSprite;
        [SerializeField] private Vector3 openPosition = Vector3.zero;
        [SerializeField] private Vector3 closePosition = Vector3.zero;
        [SerializeField] private Button btnRecentPlayed;
        private Image ImgRecentPlayedButton;
        private Sprite recentPlayedButtonDefaultSprite;

        [Header("Game content helper object")]
        [Space(10f)]
        [SerializeField] private RectTransform rectEmpty;
        [SerializeField] private RectTransform rectEmptyFavourite;
        
        /// <summary>
        /// Starts true, so the first OnTriggerTab (made from OnPopulateGameList) tweens to
        /// closePosition and leaves the panel marked closed with the default sprite.
        /// </summary>
        private bool isOpened = true;
        private NewLobbyAudioManager audioManager;

        protected override void Start()
        {
            base.Start();

            if (btnRecentPlayed != null)
            {
                btnRecentPlayed.onClick.AddListener(OnTriggerTab);
            }
            for (int i = 0; i < filterToggleButtonArr.Length; i++)
            {
                filterToggleButtonArr[i].SetOnClicked(OnFilterButtonClick);   
            }
            audioManager = FindObjectOfType<NewLobbyAudioManager>();

            // This only changes the look of the Hot button and does not call FilterGame. First
            // throws if no entry in filterToggleButtonArr has FilterType.Hot.
            UpdateFilterButtonStatus(filterToggleButtonArr.First(x => x.filterType == FilterType.Hot));
            
            // OnTriggerTab reads ImgRecentPlayedButton, so the toggle must not run before these
            // two assignments. The sprite found here is kept as the closed-state sprite.
            ImgRecentPlayedButton = btnRecentPlayed.GetComponent<Image>();
            recentPlayedButtonDefaultSprite = ImgRecentPlayedButton.sprite;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();

            if (btnRecentPlayed != null)
            {
                btnRecentPlayed.onClick.RemoveListener(OnTriggerTab);
            }
        }

        protected override void OnPopulateGameList()
        {
            // The pool is created as a child of this panel and placed at x = 9999. It starts with
            // 20 copies of gameRoomButton, keyed by the prefab's name, and uses INCREMENT
            // inflation.
            poolController = new GameObject(typeof(ResourcePoolController).ToString(), typeof(ResourcePoolController)).GetComponent<ResourcePoolController>();
            poolController.transform.parent = transform;
            poolController.transform.position = new Vector3(9999, 0, 0);
            poolController.InitPool(gameRoomButton.gameObject.name, gameRoomButton, 20, PoolInflationType.INCREMENT);

            mScrollRectContent = mScrollRect.content;
            
            OnTriggerTab();
        }

        protected override void OnRefreshGameList()
        {
            // Both containers are recycled first, so thumbnails from the previous filter go back
            // to the pool instead of piling up.
            Recycle(mScrollRectContent.transform);
            Recycle(recentPlayedContainer.transform);

            rectEmpty.gameObject.SetActive(false);
            rectEmptyFavourite.gameObject.SetActive(false);
            // When the filter yields nothing, one placeholder is shown, and the favourite
            // placeholder only for the Favourite filter. The method then returns before the side
            // panel is refilled, so the side panel stays empty too.
            if (filteredGameDataList.Count == 0)
            {
                if (CurrentFilterType == FilterType.Favourite)
                {
                    rectEmptyFavourite.gameObject.SetActive(true);
                }
                else
                {
                    rectEmpty.gameObject.SetActive(true);
                }
                return;
            }

            for (int i = 0; i < filteredGameDataList.Count; i++)
            {
                GameObject newThumbnail = CreateChildFromPool(mScrollRectContent.transform, gameRoomButton.gameObject.name);
                GameRoom gameRoom = newThumbnail.GetComponent<GameRoom>();
                gameRoom.Init(this, filteredGameDataList[i], 1);
                // Favourite state is looked up by gameId for each thumbnail, so it follows
                // favouriteGameIdList as it stands at this refresh.
                gameRoom.SetFavourite(favouriteGameIdList.Contains(filteredGameDataList[i].gameId));
                gameRoom.SetLabel(false, labelIsComingSoon, labelIsHot, labelIsNew);
            }

            List<GameData> recentPlayedList = FilterGameDataByRecentPlayedOnly();
            // Example: with 2 recent games, slots 0 and 1 show those games and slots 2 and 3 get
            // InitNothing. With more than 4, only the first 4 are shown.
            for (int i = 0; i < MaxRecentPlayedGame; i++)
            {
                GameObject newThumbnail = CreateChildFromPool(recentPlayedContainer.transform, gameRoomButton.gameObject.name);
                GameRoom gameRoom = newThumbnail.GetComponent<GameRoom>();
                if (i < recentPlayedList.Count)
                {
                    gameRoom.Init(this, recentPlayedList[i], 1);
                }
                else
                {
                    gameRoom.InitNothing();
                }
            }
        }

        protected override void OnRefreshExternalGameList()
        {}

        private void OnTriggerTab()
        {
            // The tween target is picked from the state before the flip: an open panel moves to
            // closePosition, a closed one to openPosition, over 0.5 s.
            LeanTween.moveLocal(btnRecentPlayed.gameObject, isOpened ? closePosition : openPosition, .5f)
                .setEase(LeanTweenType.easeOutQuad);

            isOpened = !isOpened;
            ImgRecentPlayedButton.sprite = isOpened ? recentPlayedButtonSelectedSprite : recentPlayedButtonDefaultSprite;
        }

        private void OnFilterButtonClick(FilterButton _current)
        {
            // Restyle first, then filter, then play the click sound through the audio manager
            // looked up once in Start.
            UpdateFilterButtonStatus(_current);
            
            FilterGame(_current.filterType);
            
            audioManager.PlaySfx(audioManager.generalClick);
        }

        private void UpdateFilterButtonStatus(FilterButton _current)
        {
            // The previous button is reset before the new one is highlighted, so clicking the
            // active button again leaves it highlighted.
            if (currentFilterButton != null)
            {
                currentFilterButton.targetButton.GetComponent<Image>().sprite = defaultFilterButtonBg;
                currentFilterButton.SwapSprite(false);
            }
            
            _current.targetButton.GetComponent<Image>().sprite = activeFilterButtonBg;
            _current.SwapSprite(true);
            
            currentFilterButton = _current;
        }
    }
}
