/*
 * Drives one slot game's lobby tile. SetGameData shows the game's thumbnail (or a fixed
 * placeholder sprite), sets it to half opacity and turns tapping back on. Start then hooks press
 * and release handlers and shows one badge. The Show… methods set the inherited state field and
 * the tile opacity, and some of them also switch the collider on or off. A release opens the game
 * popup only if the tile's parent has not moved since the press, so dragging the lobby does not
 * count as a tap. SetDownloadProgress drives the percentage text and the width of the progress
 * bar.
 */
using UnityEngine;
using ValbeTia.SlotMachine.Sound;
using Models.Action;
using ValbeTia.Utils;
using GameRoomState = BriveMex.Game.GameAssetState;

namespace ValbeTia.Lobby.Model
{
    public class SlotGameRoom : GameRoom
    {
        /// <summary>
        /// Sprite used when the sprite collection has nothing named after the game's scene.
        /// </summary>
        private const string BLANK_NEW_GAME_THUMBNAIL = "new_game";

        private enum StatusSprite
        {
            gameroom_download,
            gameroom_cancel,
            gameroom_update
        }

        #region items and components
        [Header("Items")]
        public GameObject progressText;
        public GameObject progressBar;

        private tk2dUIItem thisRoom;
        private tk2dSlicedSprite progressBarSlicedSprite;
        private float progressBarFullLength;
        /// <summary>
        /// Parent's local position at press time, compared on release to tell a tap from a scroll
        /// drag.
        /// </summary>
        private Vector3 clickedPosition;

		/// <summary>
		/// Opacity for tiles that need a download or are shown as coming soon.
		/// </summary>
		private float dimValue = 0.75f;
        /// <summary>
        /// Minimum progress bar width, in the sprite's dimension units.
        /// </summary>
        private float downloadStartValue = 20f;
        #endregion
        
        public override void SetGameData(GameData data)
        {
            gameData = data;
            // GetSpriteIdByName returns -1 when no sprite matches, which selects the placeholder
            // below.
            int availableThumbnailId = GetComponent<tk2dSprite>().Collection.GetSpriteIdByName(gameData.Scene);
            if (availableThumbnailId == -1)
            {
                GetComponent<tk2dSprite>().SetSprite(BLANK_NEW_GAME_THUMBNAIL);
            }
            else
            {
                GetComponent<tk2dSprite>().SetSprite(availableThumbnailId);
            }

            devLabel.SetActive(gameData.isDevMode);
            // Half opacity lasts until a Show… method sets 1 or dimValue; the collider and
            // component are re-enabled in case ShowComingSoon disabled them earlier.
            GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 0.5f);
			GetComponent<BoxCollider>().enabled = true;
			enabled = true;
        }

        void Start()
        {
            thisRoom = GetComponent<tk2dUIItem>();

            progressBarSlicedSprite = progressBar.GetComponent<tk2dSlicedSprite>();
            // Full length is the sprite's starting width, so the percentage gives a share of that
            // width. Any length below downloadStartValue shows as downloadStartValue.
            progressBarFullLength = progressBarSlicedSprite.dimensions.x;

            // Without a tk2dUIItem there is no tap handling and no badge, but language
            // registration still happens.
            if (thisRoom)
            {
                thisRoom.OnDown += SaveParentPosition;
                thisRoom.OnRelease += DoPopUpForTheClickedGame;

                // Only one badge is shown, with priority special, then hot, then new.
                if(gameData.isSpecial)
                {
                    MarkAsSpecial(gameData.isSpecial);
                }
                else if(gameData.isHot)
                {
                    MarkAsHot(gameData.isHot);
                }
                else
                {
                    MarkAsNew(gameData.isNew);
                }
            }
            LanguageManager.Register(this);
        }

        void SaveParentPosition()
        {
            clickedPosition = gameObject.transform.parent.localPosition;
        }

        void DoPopUpForTheClickedGame()
        {
            // For example, a parent that moved 0.004 on x still opens the popup, while a move of
            // 0.01 does not.
            float xDifference = Mathf.Abs(gameObject.transform.parent.localPosition.x - clickedPosition.x);
            if(xDifference < 0.005f)
            {
                SM_GamePopUpManager.Instance.OnSlotRoomButtonClick(this);
            }
        }

        #region setter
        /// <summary>
        /// The text shows the raw percentage, but the bar uses the value clamped to 0 to 100. The
        /// bar is never narrower than downloadStartValue. A computed length below that minimum
        /// shows as downloadStartValue.
        /// </summary>
        public override void SetDownloadProgress(int percentage)
        {
            progressText.GetComponent<EasyFontTextMesh>().Text = percentage + "%";

            int localProgressValue = Mathf.Clamp(percentage, 0, 100);
            // With a full length of 200, 50% gives 100; 5% gives 10, which is not above 20, so the
            // bar shows 20. An input of 150 gives the text "150%" with a full bar.
            float currentLength = progressBarFullLength * localProgressValue / 100;
            if (currentLength > downloadStartValue)
            {
                progressBarSlicedSprite.dimensions = new Vector2(currentLength, progressBarSlicedSprite.dimensions.y);
            }
            else
            {
                progressBarSlicedSprite.dimensions = new Vector2(downloadStartValue, progressBarSlicedSprite.dimensions.y);
            }
        }
        #endregion

        public override void ChangeLanguage(LanguageData data)
        {
            // Unity's overloaded equality makes a destroyed tile compare equal to null, so the
            // child lookups are skipped after destruction.
            if (this != null && transform != null)
            {
                // The label is found by the child path UpdateBg/Update; a missing child is ignored
                // silently.
                Transform gameRoomElement = transform.Find("UpdateBg");
                if (gameRoomElement != null)
                {
                    Transform labelBoundary = gameRoomElement.Find("Update");
                    if(labelBoundary != null)
                    {
                        labelBoundary.GetComponent<EasyFontTextMesh>().Text = data.titleUpdateRequired;
                    }
                }
            }

            if(progressText != null)
            {
                // This overwrites any percentage currently shown with the pending title.
                progressText.GetComponent<EasyFontTextMesh>().Text = data.titlePending;
            }
            
        }

        public override void ShowUpdateAvailable()
        {
            // Only state and opacity change here; the collider keeps whatever setting it had.
            state = GameRoomState.NeedUpdate;
            GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);
        }

        #region visual manipulation
        public override void MarkAsNew(bool isNew = true)
        {
            newLabel.SetActive(isNew);
        }

        public override void MarkAsHot(bool isHot = true)
        {
            hotLabel.SetActive(isHot);
        }

        public override void MarkAsSpecial(bool isSpecial = true)
        {
            specialLabel.SetActive(isSpecial);
        }

        public override void MarkAsFavourite(bool isFavourite)
        {
            gameData.isFavourite = isFavourite;
        }

        public override void ShowComingSoon()
        {
            gameData.id = "999";
            GetComponent<tk2dSprite>().SetSprite("game_comingSoon01");
            GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, dimValue);
            // This is the same component, so it is disabled together with the collider and cannot
            // be tapped; SetGameData turns both back on.
            GetComponent<SlotGameRoom>().enabled = false;

            BoxCollider boxColl = GetComponent<BoxCollider>();
            if (boxColl)
            {
                boxColl.enabled = false;
            }

            MarkAsNew(false);
            MarkAsHot(false);
            MarkAsSpecial(false);
        }

        public override void ShowDownloadRequired()
        {
            state = GameRoomState.NeedDownload;
            GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, dimValue);
        }

        public override void ShowAsPlayable()
        {
            state = GameRoomState.Playable;
            GetComponent<tk2dSprite>().color = new Color(1f, 1f, 1f, 1f);

            BoxCollider boxColl = GetComponent<BoxCollider>();
            if (boxColl)
            {
                boxColl.enabled = true;
            }
        }

        public override void ShowPendingDownload()
        {
            // Keeps the state held before the pending download in the inherited previousState
            // field.
            previousState = state;
            state = GameRoomState.PendingDownload;

            // SetDownloadProgress(1) gives a tiny length (2 for a full length of 200), so the bar
            // stays at the minimum width. The percentage text is then replaced by the pending
            // title.
            progressBarSlicedSprite.dimensions = new Vector2(downloadStartValue, progressBarSlicedSprite.dimensions.y);
            SetDownloadProgress(1);
            progressText.GetComponent<EasyFontTextMesh>().Text = LanguageManager.CurrentLocaleData().titlePending;
        }

        public override void UpdateToDownloading()
        {
            base.UpdateToDownloading();

            // Blocks taps while downloading; ShowAsPlayable turns the collider back on.
            BoxCollider boxColl = GetComponent<BoxCollider>();
            if (boxColl)
            {
                boxColl.enabled = false;
            }
        }
        #endregion
    }
}
