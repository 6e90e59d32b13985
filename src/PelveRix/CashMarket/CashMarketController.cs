/*
 * Shows a cash market web page inside a popup. ShowPopup builds the page address, and LoadPage
 * clones a rectangle template and a web view template under webRef, hooks up their callbacks and
 * starts loading. When the page finishes with status 200 the view is shown and the spinner is
 * hidden; any other status reveals the close button. Messages from the page can close the popup or
 * pass an address to an external scene. HidePopup calls ShowWeb(false), which destroys all
 * children of webRef, so each opening starts from fresh clones.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using BriveMex;
using ValbeTia.Utils;
using BriveMex.Network;

namespace PelveRix.CashMarket
{
    public class CashMarketController : PopupPanelBehaviour, ILanguageManager, BriveMex.Language.ILocaleUpdated
    {
        /// <summary>
        /// Shown and hidden through its CanvasRenderer alpha (1 or 0), not by activating the
        /// object, so it must carry a CanvasRenderer.
        /// </summary>
        [SerializeField]
        private GameObject spinner;
        /// <summary>
        /// Acts as both template and parent: each load puts a clone of it and a clone of the web
        /// view under it, and ShowWeb(false) destroys all its children.
        /// </summary>
        [SerializeField]
        private GameObject webRef;
        /// <summary>
        /// Used only as a template that is cloned on each load; LoadPage does nothing while it is
        /// unassigned.
        /// </summary>
        [SerializeField]
        private UniWebView mobileWebview;

        /// <summary>
        /// Hold the clones made by the latest LoadPage, so ShowWeb(false) can remove handlers from
        /// that web view before dropping the references.
        /// </summary>
        private GameObject tempWebRef;
        private UniWebView tempWebView;

        protected override void Start()
        {
            if (btnShowPopup != null) btnShowPopup.onClick.AddListener(ShowPopup);
            if (btnClosePopup != null) btnClosePopup.onClick.AddListener(HidePopup);

            // The close button stays hidden until a load reports a status other than 200. This
            // line has no null check, so btnClosePopup must be assigned.
            btnClosePopup.gameObject.SetActive(false);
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
                // Backslashes are escaped before quotes, so the backslashes added for quotes are
                // not doubled again: the name O'Neil gives window.displayName = 'O\'Neil';.
                var userNameToken = "window.displayName = '" + (ValbeTiaGameManager.Instance.loginData.playerName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'") + "';";

                // Both clones are parented under webRef, so ShowWeb(false) finds and destroys them
                // as its children.
                var tempWebRefObj = Instantiate(webRef, webRef.transform);
                var tempWebViewObj = Instantiate(mobileWebview.gameObject, webRef.transform);
                var tempWebViewMobile = tempWebViewObj.GetComponent<UniWebView>();
                tempWebViewMobile.gameObject.SetActive(true);
                tempWebRefObj.gameObject.SetActive(true);

                tempWebRef = tempWebRefObj;
                tempWebView = tempWebViewMobile;

                tempWebRefObj.GetComponent<CanvasRenderer>().SetAlpha(1);

                // The web view takes its placement from the cloned rectangle, which was made fully
                // opaque just above.
                tempWebViewMobile.ReferenceRectTransform = tempWebRefObj.GetComponent<RectTransform>();
                tempWebViewMobile.SetContentInsetAdjustmentBehavior(UniWebViewContentInsetAdjustmentBehavior.Never);

                // The display name script is run once the page has finished loading, after the
                // page has replaced its window object.
                tempWebViewMobile.Load(targetURL);
                tempWebViewMobile.SetHorizontalScrollBarEnabled(false);
                tempWebViewMobile.SetVerticalScrollBarEnabled(false);
                tempWebViewMobile.SetOpenLinksInExternalBrowser(true);
                tempWebViewMobile.OnPageFinished += (view, status, message) => view.EvaluateJavaScript(userNameToken, (payload) => { return; });

                tempWebViewMobile.OnMessageReceived += OnWebViewReceivedMessage;
                tempWebViewMobile.OnPageFinished += OnWebViewLoadCompleted;
                // A close request from the page hides the whole popup, and returning true lets the
                // web view close.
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
                // Destroy only takes effect at the end of the frame, so childCount does not change
                // during the loop and every child is visited.
                if (webRef.gameObject.transform.childCount > 0)
                {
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
        /// With status 200 the view is shown over 0.25 seconds with no sliding edge, and the
        /// completion callback allows multiple windows and then hides the spinner through
        /// OnLoadComplete.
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
                // On a failed load the spinner is left showing, and the close button is the way
                // out.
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
        /// Removes this class's handlers and destroys the UniWebView component rather than its
        /// GameObject, then returns true to allow the close.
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

            // The query carries the platform as an integer (c), the current locale id (l) and the
            // lobby token (t).
            string cashUrl = LobbyServiceManager.Instance.serviceData.live22cashUrl +
                "?c=" + (int)Configuration.ClientPlatform +
                "&l=" + ValbeTiaGameManager.mLocalizationManagerHandler.CurrentLocaleIdString +
                "&t=" + ValbeTiaGameManager.Instance.lobbyServiceToken;

            LoadPage(cashUrl);

            ShowLoadingSpinner(true);
            base.ShowPopup();
        }

        public override void HidePopup()
        {
            // Tears down the clones before the base class hides the panel.
            ShowWeb(false);
            base.HidePopup();
        }

        #endregion /PopupPanelBehaviour
    }
}
