/*
 * Connects the lobby's wallet and service buttons to web pages whose addresses come from
 * LobbyServiceManager.Instance.serviceData. Start wires each assigned button's click to a handler,
 * greys out buttons whose configured address is empty, and subscribes to tournament start and end
 * events from the lobby event dispatcher; OnDestroy removes the same subscriptions. Wallet
 * handlers build a query string, store it with an HTML type on ValbeTiaGameManager.Instance and
 * call GoToHTMLScene, while the other handlers pass a URL to GoToExternalHTMLScene. A flag shared
 * by the two tournament handlers shows or hides a glow image on the tournament button.
 */
using UnityEngine;
using UnityEngine.UI;
using BriveMex.Network;

namespace BriveMex
{
    /// <summary>
    /// CheckButtonStatus reads the live show, tournament and free gift buttons without null checks,
    /// so those three must be assigned; the other buttons may be left empty.
    /// </summary>
    public class WalletController : MonoBehaviour
    {
        /// <summary>
        /// Each button's handler is chosen in Start, and the names do not pair one to one:
        /// btnActiveTopup opens OnActiveTransfer and btnActiveReload opens OnActiveTopup, so check
        /// Start before renaming anything.
        /// </summary>
        [SerializeField] Button btnActiveWallet;
        [SerializeField] Button btnActiveTopup;
        [SerializeField] Button btnActiveReload;
        [SerializeField] Button btnActiveGiftCode;
        [SerializeField] Button btnActiveFb;
        [SerializeField] Button btnActiveSupportUrl;
        [SerializeField] Button btnActiveLiveShow;
        [SerializeField] Button btnTournamentShow;
        [SerializeField] Button btnFreeGift;

        /// <summary>
        /// Child graphics cached by CheckButtonStatus; the icon and text are recoloured to grey out
        /// a button, and the glow is shown or hidden by tournament events.
        /// </summary>
        Image imgBtnLiveShow;
        Image imgIconProTournament;
        Text txtBtnProTournament;
        Image imgTournamentShowGlow;
        Text txtBtnLiveShow;

        /// <summary>
        /// True between a tournamentStart and the next tournamentEnd, so repeated start or end
        /// events do nothing and the glow changes only on a real transition.
        /// </summary>
        bool isStartProTournament;

        /// <summary>
        /// Listeners are added only for buttons that are assigned, so an empty Inspector slot is
        /// skipped instead of throwing.
        /// </summary>
        void Start()
        {
            if (btnActiveWallet != null)
                btnActiveWallet.onClick.AddListener(OnActiveWallet);
            if (btnActiveTopup != null)
                btnActiveTopup.onClick.AddListener(OnActiveTransfer);
            if (btnActiveReload != null)
                btnActiveReload.onClick.AddListener(OnActiveTopup);
            if (btnActiveGiftCode != null)
                btnActiveGiftCode.onClick.AddListener(OnActiveGiftCode);
            if (btnActiveFb != null)
                btnActiveFb.onClick.AddListener(OnActiveFb);
            if (btnActiveSupportUrl != null)
                btnActiveSupportUrl.onClick.AddListener(OnActiveLiveSupport);
            if (btnActiveLiveShow != null)
                btnActiveLiveShow.onClick.AddListener(OnActiveLiveShow);
            if (btnTournamentShow != null)
                btnTournamentShow.onClick.AddListener(OnActiveTournamentShow);
            if (btnFreeGift != null)
                btnFreeGift.onClick.AddListener(OnActiveGiveawayBtnEvent);

            // Runs before the event subscriptions, so the glow is found and hidden before any
            // tournamentStart handler could show it.
            CheckButtonStatus();
            if (ValbeTiaGameManager.mLobbyEventDispatcherHandler != null)
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.tournamentStart, OnTournamentStart);
            if (ValbeTiaGameManager.mLobbyEventDispatcherHandler != null)
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RegisterEvent(LobbyEventType.tournamentEnd, OnTournamentEnd);
        }

        private void OnDisable()
        {
        }

        /// <summary>
        /// Removes exactly what Start added; UnityEvent matches listeners made from the same
        /// instance method, so removal works even though new delegates are created here.
        /// </summary>
        void OnDestroy()
        {
            if (btnActiveWallet != null)
                btnActiveWallet.onClick.RemoveListener(OnActiveWallet);
            if (btnActiveTopup != null)
                btnActiveTopup.onClick.RemoveListener(OnActiveTransfer);
            if (btnActiveReload != null)
                btnActiveReload.onClick.RemoveListener(OnActiveTopup);
            if (btnActiveGiftCode != null)
                btnActiveGiftCode.onClick.RemoveListener(OnActiveGiftCode);
            if (btnActiveFb != null)
                btnActiveFb.onClick.RemoveListener(OnActiveFb);
            if (btnActiveSupportUrl != null)
                btnActiveSupportUrl.onClick.RemoveListener(OnActiveLiveSupport);
            if (btnActiveLiveShow != null)
                btnActiveLiveShow.onClick.RemoveListener(OnActiveLiveShow);
            if (btnTournamentShow != null)
                btnTournamentShow.onClick.RemoveListener(OnActiveTournamentShow);
            if (btnFreeGift != null)
                btnFreeGift.onClick.RemoveListener(OnActiveGiveawayBtnEvent);

            // The dispatcher is reached through a static member and can outlive this component, so
            // without these removals it could still hold and call these handlers after
            // destruction.
            if (ValbeTiaGameManager.mLobbyEventDispatcherHandler != null)
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.tournamentStart, OnTournamentStart);
            if (ValbeTiaGameManager.mLobbyEventDispatcherHandler != null)
                ValbeTiaGameManager.mLobbyEventDispatcherHandler.RemoveEventListener(LobbyEventType.tournamentEnd, OnTournamentEnd);
        }

        /// <summary>
        /// A start event while the flag is already set returns early; otherwise the flag is set and
        /// the glow shown.
        /// </summary>
        void OnTournamentStart()
        {
            if (isStartProTournament) return;
            isStartProTournament = true;
            ActiveGlowImage();
        }

        /// <summary>
        /// Mirrors OnTournamentStart: an end event without a prior start is ignored.
        /// </summary>
        void OnTournamentEnd()
        {
            if (!isStartProTournament) return;
            isStartProTournament = false;
            ActiveGlowImage(false);
        }

        /// <summary>
        /// Shows the glow by default and hides it when passed false; it does nothing if the glow
        /// child was not found.
        /// </summary>
        void ActiveGlowImage(bool isActive = true)
        {
            if (imgTournamentShowGlow != null)
                imgTournamentShowGlow.gameObject.SetActive(isActive);
        }

        /// <summary>
        /// Caches "Icon" and "txtDesc" under the live show button and "imgGlow", "Icon" and
        /// "txtDesc" under the tournament button, then hides the glow and greys out buttons whose
        /// address is empty.
        /// </summary>
        void CheckButtonStatus()
        {
            if (btnActiveLiveShow.transform.Find("Icon").GetComponent<Image>() != null)
                imgBtnLiveShow = btnActiveLiveShow.transform.Find("Icon").GetComponent<Image>();
            if (btnActiveLiveShow.transform.Find("txtDesc").GetComponent<Text>() != null)
                txtBtnLiveShow = btnActiveLiveShow.transform.Find("txtDesc").GetComponent<Text>();

            if (btnTournamentShow.transform.Find("imgGlow").GetComponent<Image>() != null)
                imgTournamentShowGlow = btnTournamentShow.transform.Find("imgGlow").GetComponent<Image>();
            if (btnTournamentShow.transform.Find("Icon").GetComponent<Image>() != null)
                imgIconProTournament = btnTournamentShow.transform.Find("Icon").GetComponent<Image>();
            if (btnTournamentShow.transform.Find("txtDesc").GetComponent<Text>() != null)
                txtBtnProTournament = btnTournamentShow.transform.Find("txtDesc").GetComponent<Text>();
            
            string liveShowUrl = LobbyServiceManager.Instance.serviceData.liveShowUrl;
            imgTournamentShowGlow.transform.gameObject.SetActive(false);
            // Disabled look: icon at half grey (0.5, 0.5, 0.5) and text at 4/255, 8/255, 27/255,
            // about (0.016, 0.031, 0.106). The tournament button and both click handlers reuse
            // these colours.
            if(liveShowUrl == string.Empty)
            {
                btnActiveLiveShow.interactable = false;
                imgBtnLiveShow.color = new Color(0.5f, 0.5f, 0.5f);
                txtBtnLiveShow.color = new Color(4f / 255f, 8f / 255f, 27f / 255f);
            }

            string tourReplayUrl = LobbyServiceManager.Instance.serviceData.tourReplayUrl;
            if (tourReplayUrl == string.Empty)
            {
                btnTournamentShow.interactable = false;
                imgIconProTournament.color = new Color(0.5f, 0.5f, 0.5f);
                txtBtnProTournament.color = new Color(4f / 255f, 8f / 255f, 27f / 255f);
            }

            string freeGiftUrl = LobbyServiceManager.Instance.serviceData.freeGiftUrl;
            // The free gift button is only switched on here when its address is non-empty; an
            // empty address leaves it in whatever state the scene gave it.
            if (freeGiftUrl != string.Empty)
            {
                btnFreeGift.interactable = true;
                btnFreeGift.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Opens the wallet page with no rd parameter.
        /// </summary>
        void OnActiveWallet()
        {
            ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(1);
            ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.Wallet;
            // Builds walletUrl?c=P&l=L&t=T&a=A, where P is the platform enum as a number, L the
            // locale id, T the lobby token and A is 1 for an agent login, else 0. With P = 2 and
            // an agent login it ends in ?c=2&l=L&t=T&a=1.
            ValbeTiaGameManager.Instance.LoginHtmlUrl = LobbyServiceManager.Instance.serviceData.walletUrl + "?" + "c=" + (int)Configuration.ClientPlatform + "&l=" + ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString + "&t=" + ValbeTiaGameManager.Instance.lobbyServiceToken + "&a=" + (ValbeTiaGameManager.Instance.IsAgentLogin ? 1 : 0);
            ValbeTiaGameManager.Instance.GoToHTMLScene();
        }

        /// <summary>
        /// Reached from btnActiveReload; the same wallet request as OnActiveWallet with rd=1 added.
        /// </summary>
        void OnActiveTopup()
        {
            ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(1);
            ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.Wallet;
            // Unlike the other wallet handlers, an agent login sends a=2 here, so an agent gets
            // ...&a=2&rd=1 and a non-agent gets ...&a=0&rd=1.
            ValbeTiaGameManager.Instance.LoginHtmlUrl = LobbyServiceManager.Instance.serviceData.walletUrl + "?" + "c=" + (int)Configuration.ClientPlatform + "&l=" + ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString + "&t=" + ValbeTiaGameManager.Instance.lobbyServiceToken + "&a=" + (ValbeTiaGameManager.Instance.IsAgentLogin ? 2 : 0) + "&rd=1";
            ValbeTiaGameManager.Instance.GoToHTMLScene();
        }

        /// <summary>
        /// Reached from btnActiveTopup; the same query as OnActiveWallet with rd=2 appended.
        /// </summary>
        void OnActiveTransfer()
        {
            ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(1);
            ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.Wallet;
            ValbeTiaGameManager.Instance.LoginHtmlUrl = LobbyServiceManager.Instance.serviceData.walletUrl + "?" + "c=" + (int)Configuration.ClientPlatform + "&l=" + ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString + "&t=" + ValbeTiaGameManager.Instance.lobbyServiceToken + "&a=" + (ValbeTiaGameManager.Instance.IsAgentLogin ? 1 : 0) + "&rd=2";
            ValbeTiaGameManager.Instance.GoToHTMLScene();
        }

        /// <summary>
        /// The same query as OnActiveWallet with rd=3 appended.
        /// </summary>
        void OnActiveGiftCode()
        {
            ValbeTiaGameManager.mPopupManagerHandler.ShowLoading(1);
            ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.Wallet;
            ValbeTiaGameManager.Instance.LoginHtmlUrl = LobbyServiceManager.Instance.serviceData.walletUrl + "?" + "c=" + (int)Configuration.ClientPlatform + "&l=" + ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString + "&t=" + ValbeTiaGameManager.Instance.lobbyServiceToken + "&a=" + (ValbeTiaGameManager.Instance.IsAgentLogin ? 1 : 0) + "&rd=3";
            ValbeTiaGameManager.Instance.GoToHTMLScene();
        }

        /// <summary>
        /// The configured fbUrl is opened as it is, with no token or query string added.
        /// </summary>
        void OnActiveFb()
        {
            string externalUrl = LobbyServiceManager.Instance.serviceData.fbUrl;

            // No pass data
            ValbeTiaGameManager.Instance.GoToExternalHTMLScene(externalUrl);
        }

        /// <summary>
        /// Opens the internal HTML scene as HTMLType.LiveSupport; the address is read through
        /// mLobbyServiceManagerHandler rather than LobbyServiceManager.Instance, and nothing is
        /// added to it.
        /// </summary>
        void OnActiveLiveSupport()
        {
            ValbeTiaGameManager.Instance.CurrentHTMLType = HTMLType.LiveSupport;
            ValbeTiaGameManager.Instance.LoginHtmlUrl = ValbeTiaGameManager.mLobbyServiceManagerHandler.serviceData.liveSupportUrl;
            ValbeTiaGameManager.Instance.GoToHTMLScene();
        }

        /// <summary>
        /// Checks the address again on click; if it is empty, the button is disabled and greyed as
        /// in CheckButtonStatus instead of navigating.
        /// </summary>
        void OnActiveLiveShow()
        {
            string externalUrl = LobbyServiceManager.Instance.serviceData.liveShowUrl;
            if(externalUrl == string.Empty)
            {
                btnActiveLiveShow.interactable = false;
                imgBtnLiveShow.color = new Color(0.5f, 0.5f, 0.5f);
                txtBtnLiveShow.color = new Color(4f / 255f, 8f / 255f, 27f / 255f);
            }
            else
            {
                // The token is joined with no separator added here, so the configured address must
                // end where the token value should begin.
                externalUrl = externalUrl + ValbeTiaGameManager.Instance.lobbyServiceToken;
                ValbeTiaGameManager.Instance.GoToExternalHTMLScene(externalUrl);
            }
        }

        /// <summary>
        /// The same click-time check as OnActiveLiveShow, but the replay address is opened without
        /// the token.
        /// </summary>
        void OnActiveTournamentShow()
        {
            string externalUrl = LobbyServiceManager.Instance.serviceData.tourReplayUrl;
            if (externalUrl == string.Empty)
            {
                btnTournamentShow.interactable = false;
                imgIconProTournament.color = new Color(0.5f, 0.5f, 0.5f);
                txtBtnProTournament.color = new Color(4f / 255f, 8f / 255f, 27f / 255f);
            }
            else
            {
                ValbeTiaGameManager.Instance.GoToExternalHTMLScene(externalUrl);
            }
        }

        /// <summary>
        /// An empty address makes the click do nothing; otherwise the token is appended directly to
        /// freeGiftUrl, as in OnActiveLiveShow.
        /// </summary>
        void OnActiveGiveawayBtnEvent()
        {
            string externalUrl = LobbyServiceManager.Instance.serviceData.freeGiftUrl;
            if (externalUrl == string.Empty)
                return;
            externalUrl = externalUrl + ValbeTiaGameManager.Instance.lobbyServiceToken;
            ValbeTiaGameManager.Instance.GoToExternalHTMLScene(externalUrl);
        }
    }
}
