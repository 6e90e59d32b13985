/*
 * Holds the lobby and app-start texts as LobbyLocale entries keyed in the inspector, and loads all
 * of them in Awake. Other code reads them through GetString on each field, which picks the current
 * locale and reloads any entry that is still empty. Nothing in this class registers it with the
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace BriveMex.Language
{
    public class LobbyLocaleDependentBehaviour : BaseLocaleDependentBehaviour
    {
        [SerializeField]
        public LobbyLocale LocaleString;
        [SerializeField]
        public LobbyLocale TitleVersion;

        [Header("App Start")]
        [SerializeField]
        public LobbyLocale TitleUpdate;
        [SerializeField]
        public LobbyLocale TitleUpdateDescription;
        [SerializeField]
        public LobbyLocale TitleUpdatingDescription;
        [SerializeField]
        public LobbyLocale TitleInstall;
        [SerializeField]
        public LobbyLocale TitleMaintainence;

        [Header("App Lobby")]
        [SerializeField]
        public LobbyLocale TitleLogout;
        [SerializeField]
        public LobbyLocale TitleOkay;
        [SerializeField]
        public LobbyLocale TitleCancel;
        [SerializeField]
        public LobbyLocale LobbyCashOutConfirmation;
        [SerializeField]
        public LobbyLocale LobbyCashOutLoading;
        [SerializeField]
        public LobbyLocale LobbyCashOutSuccess;
        [SerializeField]
        public LobbyLocale LobbyCashOutFailed;
        [SerializeField]
        public LobbyLocale LobbyCashOutConfirm;

        /// <summary>
        /// Awake runs before any Start, so the strings are cached before other components ask for
        /// them. If localization data is not loaded yet, every entry stays empty until GetString
        /// reloads it.
        /// </summary>
        private void Awake()
        {
            LocaleString.AssignString();
            TitleVersion.AssignString();
            TitleUpdate.AssignString();
            TitleUpdateDescription.AssignString();
            TitleUpdatingDescription.AssignString();
            TitleInstall.AssignString();
            TitleMaintainence.AssignString();

            TitleLogout.AssignString();
            TitleOkay.AssignString();
            TitleCancel.AssignString();
            LobbyCashOutConfirmation.AssignString();
            LobbyCashOutLoading.AssignString();
            LobbyCashOutSuccess.AssignString();
            LobbyCashOutFailed.AssignString();
            LobbyCashOutConfirm.AssignString();
        }
    }
}
