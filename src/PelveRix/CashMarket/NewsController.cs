/*
 * Shows a news web page inside a popup that is offered only when the lobby service data has a news
 * address. ShowPopup builds the address, and LoadPage clones a rectangle template and a web view
 * template under webRef, hooks up callbacks and starts loading. When the page finishes with status
 * 200 the view is shown and the spinner is hidden; any other status reveals the close button.
 * Messages from the page can close the popup, mute or unmute the music, or open an address in an
 * external scene. HidePopup destroys all children of webRef, so each opening builds fresh clones.
 */
using UnityEngine;
using ValbeTia.Utils;
using BriveMex.Network;
using SimpleJSON;
using BriveMex;
using UnityEngine.UI;

namespace PelveRix.CashMarket
{
    public class NewsController : PopupPanelBehaviour, ILanguageManager, BriveMex.Language.ILocaleUpdated
    {
        #region Serialize Field

        /// <summary>
        /// Shown and hidden through its CanvasRenderer alpha (1 or 0), so it must carry a
        /// CanvasRenderer.
        /// </summary>
        [SerializeField]
        private GameObject spinner;
        /// <summary>
        /// Both template and parent: each load places its clones here, and ShowWeb(false) destroys
        /// all its children.
        /// </summary>
        [SerializeField]
        private GameObject webRef;
        [SerializeField]
        private UniWebView mobileWebview;

        #endregion /Serialize Field

        /// <summary>
        /// Hold the clones of the latest load, so ShowWeb(false) can remove handlers from that web
        /// view.
        /// </summary>
        private GameObject tempWebRef;
        private UniWebView tempWebView;

        protected override void Start()
        {
            if (btnShowPopup != null) btnShowPopup.onClick.AddListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.AddListener(HidePopup);

            // Hidden until a load fails; this line has no null check, so btnClosePopup must be
            // assigned.
            btnClosePopup.gameObject.SetActive(false);

            // The show button is only turned on here, never off, so without a news address it
            // keeps whatever state the scene gave it.
            if (!string.IsNullOrEmpty(LobbyServiceManager.Instance.serviceData.newsLinkUrl))
            {
                btnShowPopup.gameObject.SetActive(true);
            }

        }

        protected override void OnDisable()
        {
            if (btnShowPopup != null) btnShowPopup.onClick.RemoveListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.RemoveListener(HidePopup);
        }

        #region Protected Method

        protected void LoadPage(string targetURL = null)
        {
            if (mobileWebview != null)
            {
                // Backslashes are escaped first, then quotes, so O'Neil becomes 'O\'Neil' inside
                // the script without doubling the added backslash.
                var userNameToken = "window.displayName = '" + (ValbeTiaGameManager.Instance.loginData.playerName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "';";

                // Parenting both clones under webRef is what lets ShowWeb(false) find and destroy
                // them.
                var tempWebRefObj = Instantiate(webRef, webRef.transform);
                var tempWebViewObj = Instantiate(mobileWebview.gameObject, webRef.transform);
                var tempWebViewMobile = tempWebViewObj.GetComponent<UniWebView>();
                tempWebViewMobile.gameObject.SetActive(true);
                tempWebRefObj.gameObject.SetActive(true);

                tempWebRef = tempWebRefObj;
                tempWebView = tempWebViewMobile;

                tempWebRefObj.GetComponent<CanvasRenderer>().SetAlpha(1);

                tempWebViewMobile.ReferenceRectTransform = tempWebRefObj.GetComponent<RectTransform>();
                tempWebViewMobile.SetContentInsetAdjustmentBehavior(UniWebViewContentInsetAdjustmentBehavior.Never);

                tempWebViewMobile.Load(targetURL);
                tempWebViewMobile.SetHorizontalScrollBarEnabled(false);
                tempWebViewMobile.SetVerticalScrollBarEnabled(false);
                tempWebViewMobile.SetOpenLinksInExternalBrowser(true);
                // This script is run once the page has finished loading and set up its window object.
                tempWebViewMobile.OnPageFinished += (view, status, message) => view.EvaluateJavaScript(userNameToken, (payload) => { return; });

                tempWebViewMobile.OnMessageReceived += OnWebViewReceivedMessage;
                tempWebViewMobile.OnPageFinished += OnWebViewLoadCompleted;
                // A close request from the page hides the whole popup, and returning true lets the
                // view close.
                tempWebViewMobile.OnShouldClose += (webView) =>
                {
                    HidePopup();
                    return true;
                };
            }
        }

        protected void OnLoadComplete()
        {
            ShowLoadingSpinner(false);
        }

        #endregion /Protected Method

        #region Private Method

        private void ShowWeb(bool isShow = true)
        {
            if (isShow == false)
            {
                if (webRef.gameObject.transform.childCount > 0)
                {
                    // Destroy is deferred to the end of the frame, so childCount stays fixed and
                    // each child is visited once.
                    for (int i = 0; i < webRef.gameObject.transform.childCount; i++)
                    {
                        Destroy(webRef.transform.GetChild(i).gameObject);
                    }
                    if (tempWebRef != null) tempWebRef = null;
                    if (tempWebView != null)
                    {
                        tempWebView.OnMessageReceived -= OnWebViewReceivedMessage;
                        tempWebView.OnPageFinished -= OnWebViewLoadCompleted;
                        tempWebView.OnShouldClose -= OnWebViewShouldClose;
                        tempWebView = null;
                    }
                }
            }
        }

        private void ShowLoadingSpinner(bool isShow = true)
        {
            spinner.GetComponent<CanvasRenderer>().SetAlpha(isShow == true ? 1F : 0F);
        }

        #endregion /Private Method

        #region OnWebview Callback

        /// <summary>
        /// On 200 the view appears over 0.25 seconds with no sliding edge, then allows multiple
        /// windows and hides the spinner; on any other status the spinner stays and the close
        /// button appears.
        /// </summary>
        private void OnWebViewLoadCompleted(UniWebView _webView, int _status, string _message)
        {
            if (_status == 200)
            {
                _webView.Frame = new Rect(0, Screen.height, Screen.width, Screen.height);
                _webView.UpdateFrame();
                _webView.Show(true, UniWebViewTransitionEdge.None, 0.25f, () =>
                {
                    _webView.SetSupportMultipleWindows(true);

                    OnLoadComplete();
                });
            }
            else
            {
                btnClosePopup.gameObject.SetActive(true);
            }
        }

        private void OnWebViewReceivedMessage(UniWebView _webView, UniWebViewMessage _message)
        {
            if (string.Equals(_message.Path, "button"))
            {
                if (_message.Args["action"] == "close")
                {
                    HidePopup();
                }
                else if (_message.Args["action"] == "mute")
                {
                    ValbeTiaGameManager.Instance.SetMusicVolume(0);
                }
                else if (_message.Args["action"] == "unmute")
                {
                    ValbeTiaGameManager.Instance.SetMusicVolume(1);
                }
            }
            else if (string.Equals(_message.Path, "launch"))
            {
                if (!string.IsNullOrEmpty(_message.Args["urlLaunch"]))
                {
                    var msg = _message.RawMessage.Replace("uniwebview://launch?urlLaunch=", string.Empty);
                    ValbeTiaGameManager.Instance.GoToExternalHTMLScene(msg);
                }
            }
        }

        /// <summary>
        /// Removes this class's handlers and destroys only the UniWebView component, then allows
        /// the close.
        /// </summary>
        private bool OnWebViewShouldClose(UniWebView _webview)
        {
            _webview.OnMessageReceived -= OnWebViewReceivedMessage;
            _webview.OnPageFinished -= OnWebViewLoadCompleted;
            _webview.OnShouldClose -= OnWebViewShouldClose;

            Destroy(_webview);

            return true;
        }

        #endregion /OnWebview CallBack

        #region ILanguageManager

        public void ChangeLanguage(ValbeTia.Utils.LanguageData _data)
        {
        }

        public void OnLocaleUpdated(BriveMex.Language.LocaleDataAdapter _localeData)
        {
        }

        #endregion /ILanguageManager

        #region PopupPanelBehaviour

        public override void ShowPopup()
        {
            gameObject.GetComponent<CanvasGroup>().EnableCanvasGroup();

            // Besides platform (c), locale (l) and token (t), the query passes the current music
            // volume (m), so the page gets the same volume that its mute and unmute messages
            // change.
            string newsUrl = LobbyServiceManager.Instance.serviceData.newsLinkUrl +
                "?c=" + (int)Configuration.ClientPlatform +
                "&l=" + ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString +
                "&t=" + ValbeTiaGameManager.Instance.lobbyServiceToken +
                "&m=" + ValbeTiaGameManager.Instance.GetMusicVolume();

            LoadPage(newsUrl);

            ShowLoadingSpinner(true);
            base.ShowPopup();
        }

        public override void HidePopup()
        {
            // Removes the web view clones before the base class hides the panel.
            ShowWeb(false);
            base.HidePopup();
        }

        #endregion /PopupPanelBehaviour
    }
}
