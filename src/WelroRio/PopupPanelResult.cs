/*
 * Shows the player's last tournament result as a win or lose popup. Once Start has run, OnEnable
 * subscribes to the dispatcher's receivedCurrentSession event. When that event fires and the
 * TournamentGameManager singleton has a last game result, InsertLastGameResultData fills the popup
 * and ShowPopup opens it. A win shows the rank, the reward and the player's entry in the rank slot
 * for that position, triggers the burst animation and requests the player's avatar, which
 * OnAvatarTextureReceived places into that slot. ShowPopup and HidePopup also switch the
 * GraphicRaycaster and the result particles on and off.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;

namespace WelroRio
{
    public class PopupPanelResult : BasePopupPanelPrototype
    {
        LastGameResult lastGameResult;
        bool _hasStarted;

        /* Panel Component Reference */
        [Space(5f), Header("PopupPanelResult references")]
        [SerializeField] CanvasGroup cgLastGameResultWin = default(CanvasGroup);
        [SerializeField] CanvasGroup cgLastGameResultLose = default(CanvasGroup);
        [SerializeField] CanvasGroup cgBgWin = default(CanvasGroup);
        [SerializeField] CanvasGroup cgBgLose = default(CanvasGroup);
        [SerializeField] Text txtRankWin = default(Text);
        [SerializeField] Text txtRankWinDesc1 = default(Text);
        [SerializeField] Text txtRankWinDesc2 = default(Text);
        [SerializeField] Text txtRankLose01 = default(Text);
        [SerializeField] Text txtRankLose02 = default(Text);
        [SerializeField] Text txtRankLose03 = default(Text);
        [SerializeField] RankDetails[] rankDetails = null;

        /* Effect Component Reference */
        [Space(5f), Header("Effect references")]
        [SerializeField] ParticleSystem[] lastGameResultParticles = default(ParticleSystem[]);
        [SerializeField] Animator thisAnimator = default(Animator);

        [Space(5f), Header("Component")]
        [SerializeField] GraphicRaycaster mGraphicRaycaster = default(GraphicRaycaster);

        protected override void Start()
        {
            base.Start();
            _hasStarted = true;
            OnEnable();
        }
        /// <summary>
        /// Registers again on each enable what OnDisable removes. The first time runs from Start,
        /// once the tournament manager has made its dispatcher.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            if (!_hasStarted) return;
            TournamentGameManager.mTournamentEventDispatcherHandler.RegisterEvent(TournamentEventType.receivedCurrentSession, OnShowPopup);
        }
        /// <summary>
        /// Unlike OnEnable, this override does not call the base method.
        /// </summary>
        protected override void OnDisable()
        {
            TournamentGameManager.mTournamentEventDispatcherHandler.RemoveEventListener(TournamentEventType.receivedCurrentSession, OnShowPopup);
        }
        public override void ShowPopup()
        {
            base.ShowPopup();
            // This canvas takes input only while the popup is shown, and HidePopup disables the
            // raycaster again.
            mGraphicRaycaster.enabled = true;

            for (int i = 0; i < lastGameResultParticles.Length; i++)
            {
                lastGameResultParticles[i].gameObject.SetActive(true);
                lastGameResultParticles[i].Play();
            }
        }
        public override void HidePopup()
        {
            base.HidePopup();
            mGraphicRaycaster.enabled = false;

            for (int i = 0; i < lastGameResultParticles.Length; i++)
            {
                lastGameResultParticles[i].gameObject.SetActive(false);
                lastGameResultParticles[i].Stop();
            }

            // burstQuit fires on every hide, whether the result was a win, which triggered burst,
            // or a loss.
            thisAnimator.SetTrigger("burstQuit");
        }

        /* Custom function */
        /// <summary>
        /// Call upon updating to pass in the amount obtained
        /// </summary>
        public void InsertLastGameResultData(LastGameResult _result)
        {
            // Reset clears the previous result and hides every win, lose and rank panel, so only
            // this result's panels end up enabled.
            Reset();
            lastGameResult = _result;

            // rankDesc1 is the win or lose rank template and receives the ranking as {0};
            // rankDesc2 is fetched in both cases but used only for a win.
            string rankDesc1 = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings(lastGameResult.GameWon ? "tournament_won_des1" : "tournament_lose02");
            string rankDesc2 = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_won_des2");

            if (lastGameResult.GameWon)
            {
                int amountObtained = lastGameResult.Reward;

                cgLastGameResultWin.EnableCanvasGroup(true, true);
                cgBgWin.EnableCanvasGroup(true, true);

                txtRankWin.text = string.Format(rankDesc1, lastGameResult.Ranking.ToString());
                txtRankWinDesc1.text = rankDesc2;
                // With this format, a reward of 1234567 shows as 1,234,567, with the separator
                // taken from the current culture.
                txtRankWinDesc2.text = TournamentHelpers.ConvertToFormat((ulong)amountObtained, "#,###,###,##0");

                // Ranking is 1-based: ranking 1 uses rankDetails[0] and ranking 3 uses
                // rankDetails[2], while 0 or a ranking above rankDetails.Length is out of range.
                rankDetails[(lastGameResult.Ranking - 1)].cgParent.EnableCanvasGroup(true, true);
                // GetSimplifiedString cuts names of 8 or more characters to their first 8 followed
                // by "...", so a 10-character name loses its last 2.
                rankDetails[(lastGameResult.Ranking - 1)].txtDisplayName.text = TournamentHelpers.GetSimplifiedString(TournamentGameManager.mLobbyGameManagerHandler.loginData.playerName, 8);

                // Turnover is written only when that slot's text is active and enabled in the
                // hierarchy.
                if (rankDetails[(lastGameResult.Ranking - 1)].txtTurnover.isActiveAndEnabled)
                {
                    rankDetails[(lastGameResult.Ranking - 1)].txtTurnover.text = TournamentHelpers.ConvertToFormat((ulong)lastGameResult.Amount, "#,###,###,##0");
                }

                /* profile Img */
                TournamentGameManager.mLobbyGameManagerHandler.loginData.profileImgUrl = Singleton<TournamentGameManager>.Instance.resolvedLoginData.avatarUrl;
                // loginData receives the avatar URL just above, then gets an empty content entry
                // before the profileAvatar request keyed by playerId is made; the texture arrives
                // later in OnAvatarTextureReceived.
                TournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(TournamentGameManager.mLobbyGameManagerHandler.loginData, 0);

                TournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(
                    TournamentGameManager.mLobbyGameManagerHandler.loginData.playerId, 
                    RequestType.profileAvatar, OnAvatarTextureReceived, 0f, false, false, false, false);

                thisAnimator.SetTrigger("burst");
            }
            else
            {
                cgLastGameResultLose.EnableCanvasGroup(true, true);
                cgBgLose.EnableCanvasGroup(true, true);

                txtRankLose01.text = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose01");
                txtRankLose02.text = string.Format(rankDesc1, lastGameResult.Ranking.ToString());
                txtRankLose03.text = TournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose03");
            }
        }
        void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data)
        {
            Texture2D _tex = StreamedContentManager.HandleRequestTextureData(_data);

            // If Reset has cleared lastGameResult by the time the texture arrives, the texture is
            // not assigned.
            if (lastGameResult != null)
            {
                rankDetails[(lastGameResult.Ranking - 1)].imgAvatar.texture = _tex;
            }
        }
        void OnShowPopup()
        {
            // Without a last game result, nothing is filled and the popup stays closed.
            if (Singleton<TournamentGameManager>.Instance.HasLastGameResult)
            {
                InsertLastGameResultData(Singleton<TournamentGameManager>.Instance.resolvedLoginData.lastGameResult);

                ShowPopup();
            }
        }
        /// <summary>
        /// Unity also calls a MonoBehaviour method named Reset in the editor when the component is
        /// added or reset.
        /// </summary>
        void Reset()
        {
            lastGameResult = null;

            cgLastGameResultWin.EnableCanvasGroup(false, false);
            cgLastGameResultLose.EnableCanvasGroup(false, false);
            cgBgLose.EnableCanvasGroup(false, false);
            cgBgWin.EnableCanvasGroup(false, false);

            for (int i = 0; i < rankDetails.Length; i++)
            {
                rankDetails[i].cgParent.EnableCanvasGroup(false, false);
            }
        }

        /// <summary>
        /// Serializable so each slot's references can be set in the inspector; the entry at index
        /// ranking - 1 is used for that ranking.
        /// </summary>
        [Serializable]
        public class RankDetails
        {
            public CanvasGroup cgParent = default(CanvasGroup);
            public Text txtDisplayName = default(Text);
            public Text txtTurnover = default(Text);
            public RawImage imgAvatar = default(RawImage);
        }
    }
}
