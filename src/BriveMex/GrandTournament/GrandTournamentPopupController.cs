/*
 * Shows the last tournament result popup. InsertLastGameResultData resets the view and then fills
 * either the win panel or the lose panel. The win panel gets rank text, the rankDetails slot at
 * index ranking minus one with the login name and turnover, and an avatar requested
 * asynchronously. The lose panel gets three localized lines. ShowPopup and HidePopup toggle
 * raycasting and the result particles, and hiding also triggers the "burstQuit" animation.
 */
using UnityEngine;
using UnityEngine.UI;
using ValbeTia.Utils.UI;
using BriveMex.Tournament.Utils;

namespace BriveMex.GrandTournament {
	public class GrandTournamentPopupController : PopupPanelBehaviour {

		private GrandTournamentController mGrandTournamentController = null;
		/// <summary>
		/// Cleared by Reset and read by the avatar callback to pick the rankDetails slot.
		/// </summary>
		private GrandTournamentPlayerLoginData.LastGameResult lastGameResult = null;

		[Space(5f)]
		[Header("UI info references")]
		[SerializeField] private CanvasGroup cgLastGameResultWin = null;
		[SerializeField] private CanvasGroup cgLastGameResultLose = null;
		[SerializeField] private Text txtRankWin = null;
		[SerializeField] private Text txtRankLose01 = null;
		[SerializeField] private Text txtRankLose02 = null;
		[SerializeField] private Text txtRankLose03 = null;
		/// <summary>
		/// Indexed by ranking minus one, so rank 1 uses element 0; a winning ranking of 0, or one
		/// larger than the array length, throws.
		/// </summary>
		[SerializeField] private RankDetails[] rankDetails = null;

		[Space(5f)]
		[Header("Effect references")]
		[SerializeField] private ParticleSystem[] lastGameResultParticles = null;
		[SerializeField] private Animator thisAnimator = null;

		[Space(5f)]
		[Header("Component")]
		[SerializeField] private GraphicRaycaster mGraphicRaycaster = null;

		#region MonoBehaviour Functions
		protected override void Start () {
			base.Start();
		}

		protected override void OnDestroy() {
			base.OnDestroy();
		}
		#endregion

		/// <summary>
		/// Enables the raycaster so the popup receives clicks, then activates and plays every
		/// result particle.
		/// </summary>
		public override void ShowPopup() {
			base.ShowPopup();
			mGraphicRaycaster.enabled = true;

			for(int i = 0; i < lastGameResultParticles.Length; i++) {
				lastGameResultParticles[i].gameObject.SetActive(true);
				lastGameResultParticles[i].Play();
			}
		}

		public override void HidePopup() {
			base.HidePopup();
			mGraphicRaycaster.enabled = false;

			for(int i = 0; i < lastGameResultParticles.Length; i++) {
				lastGameResultParticles[i].gameObject.SetActive(false);
				lastGameResultParticles[i].Stop();
			}
			
			// Triggered after the base hide and the particle shutdown.
			thisAnimator.SetTrigger("burstQuit");
		}

		public void InitGrand(GrandTournamentController _sceneController) {
			mGrandTournamentController = _sceneController;
		}

		/// <summary>
		/// Reset runs first so both panels and every rank slot start hidden. The localized message
		/// key depends on gameWon, and the message is used as a format string with the ranking as
		/// argument 0.
		/// </summary>
		public void InsertLastGameResultData(GrandTournamentPlayerLoginData.LastGameResult _result) {
			Reset();
			lastGameResult = _result;

			string fallbackMessage = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings(lastGameResult.gameWon ? "tournament_won" : "tournament_lose02");

			if(lastGameResult.gameWon) {
				cgLastGameResultWin.EnableCanvasGroup(true, true);
				txtRankWin.text = string.Format(fallbackMessage, lastGameResult.ranking.ToString());

				rankDetails[lastGameResult.ranking - 1].cgParent.EnableCanvasGroup(true, true);
				rankDetails[lastGameResult.ranking - 1].txtDisplayName.text = Singleton<GrandTournamentGameManager>.Instance.LastLoginDisplayName;
				rankDetails[lastGameResult.ranking - 1].txtTurnover.text = TournamentStaticUtilities.ConvertToFormat((ulong)lastGameResult.turnover, "#,###,###,##0");

				PlayerData playerData = new PlayerData();
				playerData.playerId = GrandTournamentGameManager.mLobbyGameManagerHandler.loginData.playerId;
				playerData.profileImgUrl = Singleton<GrandTournamentGameManager>.Instance.AvatarBaseUrl + Singleton<GrandTournamentGameManager>.Instance.AvatarCode;

				// request to static server
				GrandTournamentGameManager.mStreamedContentManager.AddEmptyRequestContent(GrandTournamentGameManager.mLobbyGameManagerHandler.loginData, 0);
				GrandTournamentGameManager.mStreamedContentManager.CreateAssetContentRequest(
					GrandTournamentGameManager.mLobbyGameManagerHandler.loginData.playerId,
					RequestType.profileAvatar,
					OnAvatarTextureReceived
				);

				thisAnimator.SetTrigger("burst");
			} else {
				cgLastGameResultLose.EnableCanvasGroup(true, true);

				txtRankLose01.text = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose01");
				txtRankLose02.text = string.Format(fallbackMessage, lastGameResult.ranking.ToString());
				txtRankLose03.text = GrandTournamentGameManager.mLobbyLocalizationManagerHandler.GetCurrentLocaleStrings("tournament_lose03");
			}
		}

		/// <summary>
		/// If a later Reset cleared lastGameResult, the texture is dropped. If a newer result was
		/// inserted, the texture goes to that result's slot.
		/// </summary>
		private void OnAvatarTextureReceived(string _gameId, StreamedContentManager.RequestData _data) {
			Texture2D playerAvatarTexture = StreamedContentManager.HandleRequestTextureData(_data);

			if(lastGameResult != null) {
				rankDetails[lastGameResult.ranking - 1].imgAvatar.texture = playerAvatarTexture;
			}
		}

		/// <summary>
		/// Hides the win panel, the lose panel and every rank slot, and forgets the stored result.
		/// </summary>
		private void Reset() {
			lastGameResult = null;

			cgLastGameResultWin.EnableCanvasGroup(false);
			cgLastGameResultLose.EnableCanvasGroup(false);

			for(int i = 0; i < rankDetails.Length; i++) {
				rankDetails[i].cgParent.EnableCanvasGroup(false);
			}
		}

		/// <summary>
		/// Marked serializable so the rankDetails entries can be filled in the Unity Inspector.
		/// </summary>
		[System.Serializable]
		public class RankDetails {
			public CanvasGroup cgParent;
			public Text txtDisplayName;
			public Text txtTurnover;
			public RawImage imgAvatar;
		}
	}
}
