/*
 * A lobby button that opens the game whose id is set in the Inspector and, on tournament buttons,
 * shows a live countdown of the session time. Start waits one frame end, sizes the button so that
 * four thumbnails fit across the enclosing scroll view, and then subscribes tournament buttons to
 * the get-session event. Each session reply parses the manager's session string and restarts a
 * one-second countdown coroutine that writes localized text into txtDesc. A click looks up the
 * game data on MINITournamentManager, stores it as current and then branches on the game type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Language;
namespace BriveMex.MINITournament.Lobby
{
    /// <summary>
    /// Start relies on this Button being present when it adds the click listener.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonGameRoom : MonoBehaviour
    {
        #region Inspector Variables

        [SerializeField]
        private GameType thisGameType;

        [SerializeField, Header("UI References")]
        private Text txtDesc;
        #endregion Inspector Variables

        #region Private Variables
        /// <summary>
        /// Passed to GetAvailableGames on each click to find this button's game data.
        /// </summary>
        [SerializeField]
        private string thisGameId = string.Empty;

        /// <summary>
        /// Taken from the latest session data and lowered by one on each countdown tick.
        /// </summary>
        private long remainingSec;

        private Button thisButton;

        private GameProperties gameData;

        private MiniTournamentData tournamentData;

        /// <summary>
        /// One cached wait object is reused for every tick instead of a new one each second.
        /// </summary>
        private WaitForSeconds waitOneSec = new WaitForSeconds(1.0f);

        /// <summary>
        /// Kept so that a newer session reply can stop the countdown that is already running.
        /// </summary>
        private Coroutine countDownCoroutine;
        #endregion Private Variables

        #region Unitu Methods

        private IEnumerator Start()
        {
            thisButton = GetComponent<Button>();
            thisButton.onClick.AddListener(OnEnterScene);

            // Waiting until the end of the frame lets the layout run first, so the parent and
            // scroll view rects read below have their final sizes.
            yield return new WaitForEndOfFrame();

            //Auto resize thumbnail picture
            HorizontalLayoutGroup layout = GetComponentInParent<HorizontalLayoutGroup>();
            float paddingHori = layout.padding.horizontal;
            float paddingVert = layout.padding.vertical;
            float spacing = layout.spacing;
            Vector2 thumbnailOriSize = GetComponent<Image>().sprite.rect.size;
            // Room for four thumbnails at the sprite's own size side by side; the available width
            // subtracts the layout's horizontal padding and the three gaps between four
            // thumbnails.
            float totalRequiredWidth = thumbnailOriSize.x * 4;
            float totalRequiredHeight = thumbnailOriSize.y;
            float availableWidth = GetComponentInParent<ScrollRect>().GetComponent<RectTransform>().rect.width - paddingHori - spacing * 3; //with spacing
            float availableHeight = GetComponentInParent<ScrollRect>().GetComponent<RectTransform>().rect.height - paddingVert;
            float scaleFactorWidth = availableWidth / totalRequiredWidth;
            float scaleFactorHeight = availableHeight / totalRequiredHeight;
            // The smaller factor keeps both sides inside the view, e.g. a 200x300 sprite with 760
            // available width and 450 height gives 760/800 = 0.95 and 450/300 = 1.5, so 0.95 is
            // used and the button becomes 190x285.
            float scaleFactor = scaleFactorWidth < scaleFactorHeight ? scaleFactorWidth : scaleFactorHeight;
            GetComponent<RectTransform>().sizeDelta = thumbnailOriSize * scaleFactor;

            switch (thisGameType)
            {
                case GameType.typeTournament:
                    // Only tournament buttons listen for sessions; OnDestroy removes the same
                    // listener for the same type.
                    MINITournamentManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedGetSession, OnReceivedGetSession);
                    break;
                case GameType.typeDefault:
                    break;
                case GameType.typeDev:
                    break;
                default:
                    break;
            }
        }

        private void OnDestroy()
        {
            switch (thisGameType)
            {
                case GameType.typeTournament:
                    MINITournamentManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedGetSession, OnReceivedGetSession);
                    break;
                case GameType.typeDefault:
                case GameType.typeDev:
                default:
                    break;
            }
        }
        #endregion Unitu Methods



        #region Public Methods for Listeners

        private void OnEnterScene()
        {
            // When the id matches no game, only a log and a failed assert follow and nothing else
            // changes; on typeDev the data is stored as current but no further step is taken.
            gameData = MINITournamentManager.Instance.GetAvailableGames(thisGameId);

            if (gameData != null)
            {
                MINITournamentManager.Instance.CurrentGameData = gameData;
                switch (thisGameType)
                {
                    case GameType.typeDefault:
                        MINITournamentManager.Instance.DoConnectionGameLogin();
                        break;
                    case GameType.typeDev:
                        break;
                    case GameType.typeTournament:
                        MINITournamentManager.Instance.GoCurrentGameScene();
                        break;
                    default:
                        break;
                }
            }
            else
            {
                Debug.Log("Undefined game data.");
                Debug.Assert(false, "Check game data.");
            }
        }


        #endregion Public Methods for Listeners

        #region Private Methods

        private void OnReceivedGetSession()
        {
            tournamentData = MiniTournamentData.ResolveTournamentData(MINITournamentManager.Instance.getSessionInfoString);

            // Stopping the old coroutine first ensures that only one loop lowers remainingSec at a
            // time.
            if (countDownCoroutine != null)
            {
                StopCoroutine(countDownCoroutine);
                countDownCoroutine = null;
            }

            remainingSec = tournamentData.CurrentRemainingSec;

            countDownCoroutine = StartCoroutine(RemainingTimeCountDownCoroutine());
        }

        private IEnumerator RemainingTimeCountDownCoroutine()
        {
            while (true)
            {
                // The hours field holds the total hours, so days are counted in it; the seconds
                // are counted down locally from the session value.
                TimeSpan timeSpan = TimeSpan.FromSeconds(remainingSec);
                string result = string.Empty;
                // The end text is used while a session is running and the start text otherwise.
                string baseStr = tournamentData.HasSession ? LocalizationManager.Instance.GetCurrentLocaleStrings("tournament_thumbnailEnd") : LocalizationManager.Instance.GetCurrentLocaleStrings("tournament_thumbnailStart");
                // e.g. 3725 seconds is shown as the base text followed by " 01:02:05".
                result = baseStr + string.Format(" {0}:{1}:{2}", Mathf.Max((int)timeSpan.TotalHours, 0).ToString("00"), Mathf.Clamp(timeSpan.Minutes, 0, 60).ToString("00"), Mathf.Clamp(timeSpan.Seconds, 0, 60).ToString("00"));
                txtDesc.text = result;
                // The text is written before this check, so a value below 1 is still shown once
                // before the loop ends.
                if (remainingSec < 1)
                {
                    yield break;
                }
                yield return waitOneSec;
                --remainingSec;
            }
        }

        #endregion PrivateMethods



    }
}
