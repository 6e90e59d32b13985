/*
 * Switches the top bar between a home button and a back button by toggling their CanvasGroups.
 * Start collects the leaderboard views, whose opening shows the back button, and the landing tab
 * and landing current views, whose closing shows the home button. Home returns to the lobby. Back
 * reads the static CurrentActive navigator type and sends the matching landing navigator to its
 * previous view.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    public class TopBarBackButton : MonoBehaviour
    {
        [SerializeField]
        private Button btnHome;
        [SerializeField]
        private Button btnBack;

        private CanvasGroup _cgBtnHome;
        private CanvasGroup _cgBtnBack;

        //Represent group of tab that will trigger back button
        private BaseTournamentViewPrototype[] focusGroup1;
        
        //Represent group of tab that will trigger home button
        private BaseTournamentViewPrototype[] focusGroup2;
        
        private void Awake()
        {
            // Both buttons must carry a CanvasGroup, because visibility is switched only through
            // these.
            _cgBtnHome = btnHome.GetComponent<CanvasGroup>();
            _cgBtnBack = btnBack.GetComponent<CanvasGroup>();

            btnHome.onClick.AddListener(OnHomeButtonClicked);
            btnBack.onClick.AddListener(OnBackButtonClicked);
        }

        private void Start()
        {
            focusGroup1 = BaseTournamentViewPrototype.Get(TrackableType.LANDING_CURRENT_LEADERBOARD)
                .Concat(BaseTournamentViewPrototype.Get(TrackableType.LANDING_PREVIOUS_LEADERBOARD)).ToArray();

            focusGroup2 = BaseTournamentViewPrototype.Get(TrackableType.LANDING_TAB).ToArray()
                .Concat(BaseTournamentViewPrototype.Get(TrackableType.LANDING_CURRENT)).ToArray();

            for (int i = 0; i < focusGroup1.Length; i++)
            {
                // The listeners are added once in Start and are never removed here.
                focusGroup1[i].OnViewOpening.AddListener(() =>
                {
                    ShowBackButton();
                });
            }

            for (int i = 0; i < focusGroup2.Length; i++)
            {
                focusGroup2[i].OnViewClosing.AddListener(() =>
                {
                    ShowHomeButton();
                });
            }
        }

        /// <summary>
        /// Alpha, interactable and blocksRaycasts change together, so the hidden button can neither
        /// be seen nor clicked.
        /// </summary>
        void ShowHomeButton()
        {
            _cgBtnHome.alpha = 1f;
            _cgBtnHome.interactable = true;
            _cgBtnHome.blocksRaycasts = true;

            _cgBtnBack.alpha = 0f;
            _cgBtnBack.interactable = false;
            _cgBtnBack.blocksRaycasts = false;
        }

        void ShowBackButton()
        {
            _cgBtnHome.alpha = 0f;
            _cgBtnHome.interactable = false;
            _cgBtnHome.blocksRaycasts = false;

            _cgBtnBack.alpha = 1f;
            _cgBtnBack.interactable = true;
            _cgBtnBack.blocksRaycasts = true;
        }

        void OnHomeButtonClicked()
        {
            TournamentGameManager.mLobbyGameManagerHandler.BackToLobby();
        }

        void OnBackButtonClicked()
        {
            // CurrentActive holds the type of the navigator that last navigated; for any type
            // other than the two leaderboards, pressing back does nothing.
            switch (BaseTournamentNavigatorPrototype.CurrentActive)
            {
                case TrackableType.LANDING_CURRENT_LEADERBOARD:
                    ShowHomeButton();
                    BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_CURRENT).NavigateToPrevious();
                    break;
                case TrackableType.LANDING_PREVIOUS_LEADERBOARD:
                    ShowHomeButton();
                    BaseTournamentNavigatorPrototype.Get(TrackableType.LANDING_PREVIOUS).NavigateToPrevious();
                    break;
            }
        }
    }
}
