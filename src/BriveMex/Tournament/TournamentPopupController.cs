/*
 * Shows the player's last tournament result in a popup that has a win panel and a lose panel. Init
 * stores the scene controller. InsertLastGameResultData first clears both panels and every rank
 * row. It then fills the panel matching gameWon with localized text, and on a win it also fills
 * the player's rank row and requests the avatar. The avatar arrives later through
 * OnAvatarTextureReceived, which uses the stored result to find the same row. ShowPopup and
 * HidePopup turn raycasting and the result particles on or off alongside the base popup behaviour,
 * and hiding also fires the quit animation trigger.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Tournament.Utils;

namespace BriveMex.Tournament {
    public class TournamentPopupController : PopupPanelBehaviour {
        private TournamentController mTournamentController = null;

        /// <summary>
        /// Holds the result currently on screen, and the avatar callback reads its ranking to pick
        /// the row; with no stored result, a received avatar is not applied.
        /// </summary>
        private TournamentPlayerLoginData.LastGameResult lastGameResult = null;

        [Space(5)]
        [Header("UI info references")]
        [SerializeField]
        private CanvasGroup cgLastGameResultWin;
        [SerializeField]
        private CanvasGroup cgLastGameResultLose;

        [SerializeField]
        private Text txtRankWin = null;
        [SerializeField]
        private Text txtRankLose01 = null;
        [SerializeField]
        private Text txtRankLose02 = null;
        [SerializeField]
        private Text txtRankLose03 = null;
        /// <summary>
        /// Holds one row per ranking position, so a ranking of N uses element N-1.
        /// </summary>
        [SerializeField]
        private RankDetails[] rankDetails = null;

        [Space(5)]
        [Header("Effect references")]
        [SerializeField]
        private ParticleSystem[] lastGameResultParticles = null;
        [SerializeField]
        private Animator thisAnimator = null;

        [Space(5)]
        [Header("Component")]
        [SerializeField]
        private GraphicRaycaster mGraphicRaycaster;

        [System.Serializable]
        public class RankDetails {
            public CanvasGroup cgParent = null;
            public Text txtDisplayName = null;
            public Text txtTurnover = null;
            public RawImage imgAvatar = null;
        }

        protected override void Start() {
            base.Start();
        }

        protected override void OnDestroy() {
            base.OnDestroy();
        }

        public override void ShowPopup() {
            base.ShowPopup();

            // Raycasting is on only while the popup is shown, so its graphics take clicks only
            // then.
            mGraphicRaycaster.enabled = true;

            for (int i = 0; i < lastGameResultParticles.Length; i++) {
                lastGameResultParticles[i].gameObject.SetActive(true);
                lastGameResultParticles[i].Play();
            }
        }

        public override void HidePopup() {
            base.HidePopup();

            mGraphicRaycaster.enabled = false;

            for (int i = 0; i < lastGameResultParticles.Length; i++) {
                lastGameResultParticles[i].gameObject.SetActive(false);
                lastGameResultParticles[i].Stop();
            }

            thisAnimator.SetTrigger("burstQuit");
        }

        public void Init(TournamentController _sceneController) {
            mTournamentController = _sceneController;
        }

        public void InsertLastGameResultData(TournamentPlayerLoginData.LastGameResult _result) {
            // Reset runs first, so a panel or rank row left from an earlier result is hidden
            // before the new one appears.
            Reset();

            lastGameResult = _result;
            // One format string covers the rank line on either panel, and the ranking is passed as
            // its format argument.
            string _strRank = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings(lastGameResult.gameWon ? "tournament_won" : "tournament_lose02");

            if (lastGameResult.gameWon) {
                cgLastGameResultWin.EnableCanvasGroup(true, true);
                txtRankWin.text = string.Format(_strRank, lastGameResult.ranking.ToString());

                // Ranking is 1-based, so ranking 1 fills rankDetails[0]; it must lie between 1 and
                // the length of rankDetails.
                rankDetails[lastGameResult.ranking - 1].cgParent.EnableCanvasGroup(true, true);
                rankDetails[lastGameResult.ranking - 1].txtDisplayName.text = TournamentGameManager.mLobbyGameManagerHandler.loginData.playerName;
                rankDetails[lastGameResult.ranking - 1].txtTurnover.text = TournamentStaticUtilities.ConvertToFormat((ulong)lastGameResult.turnover, "#,###,###,##0");

                // An empty content entry is registered for the login data before the avatar is
                // requested by player id, and the texture is delivered to OnAvatarTextureReceived.
                TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(TournamentGameManager.mLobbyGameManagerHandler.loginData, 0);
                TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(TournamentGameManager.mLobbyGameManagerHandler.loginData.playerId, RequestType.profileAvatar, OnAvatarTextureReceived);

                thisAnimator.SetTrigger("burst");
            } else {
                // The lose panel has three lines, and only the middle one carries the ranking.
                cgLastGameResultLose.EnableCanvasGroup(true, true);
                txtRankLose01.text = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose01");
                txtRankLose02.text = string.Format(_strRank, lastGameResult.ranking.ToString());
                txtRankLose03.text = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose03");
            }
        }

        private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data) {
            Texture2D _avatar = StreamedContentManager.HandleRequestTextureData(_data);
            if (lastGameResult != null) {
                rankDetails[lastGameResult.ranking - 1].imgAvatar.texture = _avatar;
            }
        }

        /// <summary>
        /// Clears the stored result and hides both result panels and every rank row.
        /// </summary>
        private void Reset() {
            lastGameResult = null;
            cgLastGameResultWin.EnableCanvasGroup(false, false);
            cgLastGameResultLose.EnableCanvasGroup(false, false);

            for (int i = 0; i < rankDetails.Length; i++) {
                rankDetails[i].cgParent.EnableCanvasGroup(false, false);
            }
        }
    }
}
